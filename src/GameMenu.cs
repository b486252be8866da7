/*
 * Pause menu toggled by the Menu input button; showing it freezes game time with timeScale 0, and
 * hiding it restores timeScale to 1.
 */
using UnityEngine;

public class GameMenu : Menu
{
    void Update()
    {
        if (Input.GetButtonDown("Menu"))
        {
            Toggle();
        }
    }

    public void Quit()
    {
        Application.Quit();
    }

    public override void Show()
    {
        Time.timeScale = 0f;
        base.Show();
    }

    public override void Hide()
    {
        Time.timeScale = 1f;
        base.Hide();
    }
}
