/*
 * Switches the background music to match the game phase, listening to the game manager's phase
 * event and also running once at start so the opening phase has a song.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public AudioClip phase1Song;
    public AudioClip phase2Song;
    public AudioSource musicSource;

    // Start is called before the first frame update
    void Start()
    {
        GameManager.Instance.OnNewPhase.AddListener(PhaseChange);
        PhaseChange();
    }

    private void PhaseChange()
    {
        int phase = GameManager.Instance.Phase;

        // Phase 1 plays phase2Song, while phase 0 and any later phase fall through to phase1Song.
        if (phase == 1)
        {
            musicSource.clip = phase2Song;
            musicSource.Play();
        }
        else
        {
            musicSource.clip = phase1Song;
            musicSource.Play();
        }
    }
}
