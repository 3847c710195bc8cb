using UnityEngine;

public static class DM_Random
{
    /// <summary>
    /// True or false with even odds, drawn from UnityEngine.Random so a saved Random.state replays
    /// the same choices.
    /// </summary>
    public static bool RandomBoolean()
    {
        return Random.Range(0, 2) == 1;
    }
}
