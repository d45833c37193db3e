using TMPro;
using UnityEngine;

public class SoundScript : MonoBehaviour
{
    public AudioSource relaxSound;
    public AudioSource combatSound;
    private GameHandler gameHandler;
    private bool wasInCombat = false;

    void Start()
    {
        gameHandler = GameHandler.instance;
        
        if (relaxSound != null)
        {
            relaxSound.loop = true;
            relaxSound.Play();
        }

        if (combatSound != null)
        {
            combatSound.loop = true;
            combatSound.Stop();
        }
    }

    public void StopAllSounds()
    {
        if (relaxSound != null)
        {
            relaxSound.Stop();
            relaxSound.time = 0;
        }

        if (combatSound != null)
        {
            combatSound.Stop();
            combatSound.time = 0;
        }
    }

    public void PlayCombatSound()
    {
        StopAllSounds();
        if (combatSound != null)
        {
            combatSound.Play();
        }
    }

    public void PlayRelaxSound()
    {
        StopAllSounds();
        if (relaxSound != null)
        {
            relaxSound.Play();
        }
    }

    public void EnsureCorrectSoundPlaying(bool inCombat)
    {
        if (inCombat)
        {
            if (relaxSound != null && relaxSound.isPlaying)
            {
                relaxSound.Stop();
            }
            if (combatSound != null && !combatSound.isPlaying)
            {
                combatSound.Play();
            }
        }
        else
        {
            if (combatSound != null && combatSound.isPlaying)
            {
                combatSound.Stop();
            }
            if (relaxSound != null && !relaxSound.isPlaying)
            {
                relaxSound.Play();
            }
        }
    }

    void Update()
    {
        // gameHandler is read only in Start, so if it was null then, the music stays as Start left
        // it. While paused, on the death and win screens too, the music stays as it was left.
        if (gameHandler == null || gameHandler.isPaused)
        {
            return;
        }

        // A state change restarts the new track from the beginning. wasInCombat starts false, so a
        // fight already running on the first frame also counts as a change.
        if (gameHandler.inCombat != wasInCombat)
        {
            if (gameHandler.inCombat)
            {
                PlayCombatSound();
            }
            else
            {
                PlayRelaxSound();
            }
            wasInCombat = gameHandler.inCombat;
        }

        // Runs every frame in play, so a track that was stopped elsewhere is started again.
        EnsureCorrectSoundPlaying(gameHandler.inCombat);
    }
}
