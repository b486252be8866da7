/*
 * Shows the round result when GameManager raises OnGameOver, choosing win or lose by whether the
 * scene's BigGuy still has search objects. Continue then advances the round and level counters
 * kept on GameManager and loads the next scene. Start must subscribe Show before game over, and
 * Continue relies on the wonRound flag that Show sets.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class RoundEndMenu : Menu
{
    public AudioClip winAudio;
    public AudioClip loseAudio;
    public AudioSource audioSrc;

    public TextMeshProUGUI winLabel;

    public string WinText = "HA HA BIG GUYS LATE NOW";
    public string LoseText = "OH NO BIG GUY FOUND EVERYTHIN";

    bool wonRound;
    // Start is called before the first frame update
    void Start()
    {
        GameManager.Instance.OnGameOver.AddListener(Show);
    }

    public override void Show() {
        // An empty list counts as a loss; any remaining object counts as a win.
        if (FindObjectOfType<BigGuy>().AllSearchObjects.Count == 0) {
            winLabel.text = LoseText;
            wonRound = false;

            audioSrc.PlayOneShot(loseAudio);
        }
        else {
            winLabel.text = WinText;
            wonRound = true;
            audioSrc.PlayOneShot(winAudio);
        }

        base.Show();
    }

    public void Continue() {
        if (wonRound) {

            LevelParameters[] levels = GameManager.Instance.levelParameters;
            // Pre-increment stores the new count before comparing. With numRounds 3 and
            // currentRound 2, newRound becomes 3, so the level advances and the round resets to 0.
            int newRound = ++GameManager.currentRound;
            if (newRound == levels[GameManager.currentLevel].numRounds) {
                GameManager.currentLevel++;
                GameManager.currentRound = 0;

                if (GameManager.currentLevel == levels.Length) {
                    GameManager.currentLevel = 0;
                    SceneManager.LoadScene("YouWin");
                    return;
                }
            }

            SceneManager.LoadScene("GameScene");
        }
    }
}
