/*
 * Refreshes on-screen text every frame: the time left in the phase with a phase label, the giant's
 * current target, a count of visible items by kind, and the level and round numbers. The target
 * and count texts are blanked when the giant has no target or the phase has no time.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class HUD : MonoBehaviour
{
    public TextMeshProUGUI timeText;

    public TextMeshProUGUI levelInfo;

    public TextMeshProUGUI pickupsInfo;

    public TextMeshProUGUI bigGuyTarget;

    private BigGuy guy;
    private GameManager gameManager;

    private void Awake()
    {
        guy = FindObjectOfType<BigGuy>();
        gameManager = FindObjectOfType<GameManager>();
    }

    // Update is called once per frame
    private void Update()
    {

        // Clamped at zero; for example, 75.4 seconds left shows as 01 : 15.
        float timeLeft = gameManager.RoundTime - gameManager.CurrentTime;
        timeLeft = Mathf.Max(timeLeft, 0);

        // Current time.
        string timerStr = Mathf.Floor(timeLeft / 60).ToString("00") + " : " + Mathf.Floor(timeLeft % 60).ToString("00");
        // Phase 2 leaves the label empty, and its RoundTime of 0 shows 00 : 00.
        string phaseStr = "";
        switch(GameManager.Instance.Phase)
        {
            case 0:
                phaseStr = "SETUP!   ";
                break;
            case 1:
                phaseStr = "HIDE STUFF!   ";
                break;

        }
        timeText.text = phaseStr + timerStr;

        setBigGuyTargetText();
        setPickupsInfo();
        setLevelInfo(GameManager.currentLevel, GameManager.currentRound);
    }

    public void setPickupsInfo()
    {
        if (guy.CurrentTarget == null || Mathf.Approximately(0f, GameManager.Instance.RoundTime))
        {
            pickupsInfo.text = "";
            return;
        }

        // Every visible object's stripped name must be one of these five keys, because the
        // increment below needs the key to exist.
        Dictionary<string, int> visibleObjs = new Dictionary<string, int>();

        visibleObjs["Keys"] = 0;
        visibleObjs["Phone"] = 0;
        visibleObjs["Sandwich"] = 0;
        visibleObjs["Wallet"] = 0;
        visibleObjs["Watch"] = 0;

        for (int i = 0; i < guy.VisibleObjects.Count; i++)
        {
            // For example, PR_Keys(Clone) becomes Keys.
            string itemName = guy.VisibleObjects[i].name.Replace("PR_", "").Replace("(Clone)", "");
            visibleObjs[itemName]++;

        }

        pickupsInfo.text = "Big Guy can see ...\n"
            + string.Format("Keys: {0}\n", visibleObjs["Keys"])
            + string.Format("Phones: {0}\n", visibleObjs["Phone"])
            + string.Format("Sandwiches: {0}\n", visibleObjs["Sandwich"])
            + string.Format("Wallets: {0}\n", visibleObjs["Wallet"])
            + string.Format("Watches: {0}\n", visibleObjs["Watch"]);
    }

    public void setBigGuyTargetText()
    {
        if (guy.CurrentTarget == null || Mathf.Approximately(0f, GameManager.Instance.RoundTime))
        {
            bigGuyTarget.text = "";
            return;
        }

        string target_name = guy.CurrentTarget.name.Replace("PR_", "").Replace("(Clone)", "");

        // The level's pickupable flag chooses between the "sees" and "investigating" wording.
        if (GameManager.Instance.IsPickupable(target_name))
        {
            bigGuyTarget.text = string.Format("Big Guy sees {0}!", target_name);
        }
        else
        {
            bigGuyTarget.text = string.Format("Big Guy is investigating {0}.", target_name);

        }
    }

    public void setLevelInfo(int level, int round)
    {
        int numRounds = gameManager.getLevelParams(level).numRounds;
        // Shown numbers are one-based; level index 0 and round index 0 of 3 rounds read Level 1
        // and Round: 1/3.
        levelInfo.text = string.Format("Level {0}\nRound: {1}/{2}", level + 1, round + 1, numRounds);
    }
}
