using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The events of the current rally with their times (seconds since the serve), used to pick where
/// the replay starts.
/// </summary>
[System.Serializable]
public class ManagerGameEvents
{
    public enum Events
    {
        NET = 0,
        POINT_TEAM_A,
        POINT_TEAM_B
    }

    /// <summary>
    /// Seconds of play shown before the last event.
    /// </summary>
    public const float REPLAY_LEAD_TIME = 3.0f;

    /// <summary>
    /// Seconds of play in one recorded replay frame: ManagerGame sets it with the recording
    /// interval (one frame of the measured frame rate) times the game speed of the rally.
    /// </summary>
    public float replayFrameTime;

    protected List<Events> events = new List<Events>();
    protected List<float> times = new List<float>();

    public void Save(Events _event, float _time)
    {
        events.Add(_event);
        times.Add(_time);
    }

    public void Reset()
    {
        events.Clear();
        times.Clear();
    }

    /// <summary>
    /// The replay starts REPLAY_LEAD_TIME before the last saved event (the one that ended the
    /// rally), and not before the serve. Returns false, leaving frame and time alone, when nothing
    /// was saved.
    /// </summary>
    public bool GetMostInterestingTime(ref int frame, ref float time)
    {
        if (times.Count == 0)
        {
            return false;
        }

        float start = times[times.Count - 1] - REPLAY_LEAD_TIME;
        if (start < 0f)
        {
            start = 0f;
        }

        time = start;
        frame = Mathf.RoundToInt(start / replayFrameTime);
        return true;
    }
}
