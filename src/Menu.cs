/*
 * Shows or hides a UI panel and tracks whether it is open; subclasses can override Show and Hide
 * to add side effects.
 */
using UnityEngine;

public class Menu : MonoBehaviour
{
    [SerializeField]
    private RectTransform mainPanel;

    bool open = false;

    void Awake()
    {
        // Because Hide is virtual, a subclass's Hide also runs here at startup, so the menu starts
        // closed with its side effects applied.
        Hide();
    }

    public void Toggle()
    {
        if (open)
        {
            Hide();
        }
        else
        {
            Show();
        }
    }

    public virtual void Show()
    {
        mainPanel.gameObject.SetActive(true);
        open = true;

    }

    public virtual void Hide()
    {
        mainPanel.gameObject.SetActive(false);
        open = false;
    }
}
