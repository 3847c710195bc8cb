using UnityEngine;

/// <summary>
/// Pause screen of the mouse/keyboard input. A pause press stops time; while paused, resume
/// brings it back and exit leaves the match. Presses act on their first frame only, so a held key
/// does not repeat. The on-screen buttons call PressPause/PressExit/PressResume.
/// </summary>
public class GUI_Pause : MonoBehaviour
{
    public GameObject pausePanel;   // shown while paused, with a Text telling the keys

    public bool isPaused = false;

    // set by the on-screen buttons, consumed by the next updateStatus
    public bool buttonPausePressed = false;
    public bool buttonExitPressed = false;
    public bool buttonResumePressed = false;

    protected bool exitRequested = false;
    protected float savedTimeScale = 1f;

    protected bool prevPause = false;
    protected bool prevExit = false;
    protected bool prevResume = false;

    public void PressPause()
    {
        buttonPausePressed = true;
    }

    public void PressExit()
    {
        buttonExitPressed = true;
    }

    public void PressResume()
    {
        buttonResumePressed = true;
    }

    public void reset()
    {
        if (isPaused)
        {
            Time.timeScale = savedTimeScale;
        }
        isPaused = false;
        exitRequested = false;
        buttonPausePressed = false;
        buttonExitPressed = false;
        buttonResumePressed = false;
        prevPause = false;
        prevExit = false;
        prevResume = false;
        pausePanel.SetActive(false);
    }

    public bool getExitRequested()
    {
        return exitRequested;
    }

    /// <summary>
    /// pause, exit and resume are the held state of each control this frame.
    /// </summary>
    public void updateStatus(bool pause, bool exit, bool resume)
    {
        bool pausePressed = pause && !prevPause;
        bool exitPressed = exit && !prevExit;
        bool resumePressed = resume && !prevResume;

        prevPause = pause;
        prevExit = exit;
        prevResume = resume;

        buttonPausePressed = false;
        buttonExitPressed = false;
        buttonResumePressed = false;

        if (!isPaused)
        {
            if (pausePressed)
            {
                savedTimeScale = Time.timeScale;
                Time.timeScale = 0f;
                isPaused = true;
                exitRequested = false;
            }
            return;
        }

        if (exitPressed)
        {
            Time.timeScale = savedTimeScale;
            isPaused = false;
            exitRequested = true;

            // nothing else polls the exit request during a match, so the match is left here
            if (ManagerGame.instance != null)
            {
                ManagerGame.instance.ExitGame();
            }
        }
        else if (resumePressed)
        {
            Time.timeScale = savedTimeScale;
            isPaused = false;
        }
    }

    public void doOnGUI()
    {
        if (pausePanel.activeSelf != isPaused)
        {
            pausePanel.SetActive(isPaused);
        }
    }
}
