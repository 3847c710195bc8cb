using UnityEngine;
using System.Text;

/// <summary>
/// Saves the menu's progress to PlayerPrefs when a match ends. One instance lives for the whole run.
/// </summary>
public class ManagerMenu
{
    private static ManagerMenu singleInstance = null;

    public static ManagerMenu instance
    {
        get
        {
            if (singleInstance == null)
            {
                singleInstance = new ManagerMenu();
            }
            return singleInstance;
        }
    }

    /// <summary>
    /// Writes the page the menu opens on, the arcade count and the tournament to PlayerPrefs. Each
    /// play of the bracket is saved as "squadA,squadB,stage,winner,playerTeam", plays separated by
    /// ';' (winner as the PlayerTeam number, playerTeam as 0 or 1).
    /// </summary>
    public void SaveStatus()
    {
        ManagerVolleyGame game = ManagerVolleyGame.instance();
        ManagerTournament tournament = ManagerTournament.singleton;

        PlayerPrefs.SetInt("CurrentPage", (int)game.currentPage);
        PlayerPrefs.SetInt("LevelArcadeCount", game.levelArcadeCount);
        PlayerPrefs.SetInt("TournamentPlayerTeam", tournament.m_PlayerTeam);

        StringBuilder plays = new StringBuilder();
        for (int i = 0; i < tournament.m_Plays.Count; ++i)
        {
            ManagerTournament.Play play = tournament.m_Plays[i];
            if (i > 0)
            {
                plays.Append(';');
            }
            plays.Append(play.m_SquadIdA).Append(',')
                 .Append(play.m_SquadIdB).Append(',')
                 .Append(play.m_Stage).Append(',')
                 .Append((int)play.m_Winner).Append(',')
                 .Append(play.m_PlayerTeam ? 1 : 0);
        }
        PlayerPrefs.SetString("TournamentPlays", plays.ToString());

        PlayerPrefs.Save();
    }
}
