using UnityEngine;

/// <summary>
/// Match settings written by the menu and read by the Game scene. One instance lives for the whole
/// run; it is a plain object, so scene loads do not touch it.
/// </summary>
public class ManagerVolleyGame
{
    private static ManagerVolleyGame singleInstance = null;

    public ManagerGesture.GestureMode playMode = ManagerGesture.GestureMode.MODE_SINGLE;
    public bool isMultiplayer = false;
    public ManagerGame.GameplayDifficulty levelDifficulty = ManagerGame.GameplayDifficulty.EASY;
    public ManagerGame.GameplayMode levelMode = ManagerGame.GameplayMode.GAMEPLAY_QUICK_MATCH;

    // squads (indices into TeamAssetData) of the two sides; team A is the player's
    public int chooseTeamA = 0;
    public int chooseTeamB = 1;
    public TeamCustomizationData.TeamGenderType teamGenderType = TeamCustomizationData.TeamGenderType.Male;

    // beach rules: best of three, sets to 21, the deciding set to 15
    public int setCount = 3;
    public int setLength = 21;
    public int lastSetLength = 15;

    /// <summary>
    /// Time scales the player can choose, and their inverses at the same index. ManagerGesture
    /// interpolates its timings between entry 0 and entry Length - 2.
    /// </summary>
    public float[] gameSpeed = new float[] { 0.8f, 1.0f, 1.2f, 1.4f };
    public float[] gameSpeedInverse = new float[] { 1.25f, 1.0f, 0.8333333f, 0.7142857f };
    public int gameSpeedIndex = 1;

    // progress between matches
    public bool wonLastTournamentMatch = false;
    public Menu.MenuPageId currentPage = Menu.MenuPageId.MAIN_MENU;
    public int levelArcadeCount = 0;

    public static ManagerVolleyGame instance()
    {
        if (singleInstance == null)
        {
            singleInstance = new ManagerVolleyGame();
        }
        return singleInstance;
    }

    public float GetGameSpeed()
    {
        return gameSpeed[gameSpeedIndex];
    }

    public bool IsOnlineGame()
    {
        return playMode == ManagerGesture.GestureMode.MODE_NETWORK;
    }

    /// <summary>
    /// Tells the main camera's tracker that the gameplay objects (ball, players) now exist.
    /// </summary>
    public void NotifyGameplayCreated()
    {
        Camera camera = Camera.main;
        if (camera == null)
        {
            return;
        }

        CameraTracker tracker = camera.GetComponent<CameraTracker>();
        if (tracker != null)
        {
            tracker.GameplayCreated();
        }
    }

    /// <summary>
    /// Clears the progress of a finished run of matches (the last tournament result and the arcade
    /// count). The player's menu choices and the page the menu is told to open stay as they are,
    /// because ManagerGame sets currentPage just before calling this.
    /// </summary>
    public void ResetAll()
    {
        wonLastTournamentMatch = false;
        levelArcadeCount = 0;
    }
}
