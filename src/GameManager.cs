/*
 * Global singleton that runs the round clock: phase 0 lasts Phase1Time seconds, phase 1 lasts
 * Phase2Time seconds, and reaching phase 2 ends the game. Each phase change resets the timer and
 * raises OnNewPhase, while OnGameOver fires from EndGame, which other scripts also call. It also
 * holds the per-level parameters, indexed by the static currentLevel.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public float Phase1Time = 10f;
    public float Phase2Time = 50f;
    public float CurrentTime => currTime;
    /// <summary>
    /// Length of the current phase; it is 0 in phase 2, which the HUD uses to blank its target
    /// texts.
    /// </summary>
    public float RoundTime 
    {
        get
        {
            switch (phase)
            {
                case 0:
                    return Phase1Time;
                case 1:
                    return Phase2Time;
                default:
                    return 0;
            }
        }
    }

    private float currTime;

    public static GameManager Instance;
    public UnityEvent OnGameOver = new UnityEvent();
    public UnityEvent OnNewPhase = new UnityEvent();

    /// <summary>
    /// These fields are static, so their values are shared by every instance and kept across scene
    /// loads.
    /// </summary>
    public static int currentLevel;
    public static int currentRound;
    private int phase;
    public int Phase
    {
        get
        {
            return phase;
        }
    }
    public LevelParameters[] levelParameters;

    private void Awake()
    {
        // Destroy duplicate gamemanager upon load.
        if (Instance != null)
        {
            Destroy(this.gameObject);
            return;
        }

        Instance = this;
    }

    private void Update()
    {
        currTime += Time.deltaTime;

        // Phase 2 has no case, so the clock keeps counting but the phase never changes again.
        switch (phase)
        {
            case 0:
                if (currTime > Phase1Time)
                {
                    NextPhase();
                }
                break;
            case 1:
                if (currTime > Phase2Time)
                {
                    NextPhase();
                }
                break;
        }
    }

    private void NextPhase()
    {
        phase++;
        currTime = 0f;
        // EndGame runs before OnNewPhase, so game-over listeners already see phase 2.
        if (phase == 2)
        {
            EndGame();
        }
        OnNewPhase.Invoke();
    }

    public void EndGame()
    {
        OnGameOver.Invoke();
    }

    public LevelParameters getLevelParams(int index)
    {
        // Returns null for any index at or past the array length.
        if(index >= levelParameters.Length)
        {
            return null;
        }
        return levelParameters[index];
    }

    // returns whether the BigGuy can interact with a given item based on its name
    public bool IsPickupable(string name)
    {
        LevelParameters levelParams = levelParameters[currentLevel];
        for (int i = 0; i < levelParams.shelfObjects.Length; i++)
        {
            // Matches when the configured name contains the given name, and the first match
            // decides; if nothing matches, the result is false.
            if (levelParams.shelfObjects[i].name.Contains(name))
            {
                return levelParams.shelfObjects[i].pickupable;
            }
        }

        return false;
    }
}
