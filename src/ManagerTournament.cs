using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's tournament bracket: quarter-finals (stage 4), semi-finals (stage 2) and the final
/// (stage 1); the winner of a play at stage s plays at stage s / 2. Created on first use and kept
/// for the whole run.
/// </summary>
public class ManagerTournament
{
    [System.Serializable]
    public class Play
    {
        public int m_SquadIdA = -1;                         // -1 while the squad is not known yet
        public int m_SquadIdB = -1;
        public int m_Stage = 1;
        public PlayerTeam m_Winner = PlayerTeam.TEAM_NONE;  // TEAM_NONE until the play is decided
        public bool m_PlayerTeam = false;                   // the player plays (or will play) here
    }

    public const int SQUAD_COUNT = 8;

    private static ManagerTournament singleInstance = null;

    public static ManagerTournament singleton
    {
        get
        {
            if (singleInstance == null)
            {
                singleInstance = new ManagerTournament();
            }
            return singleInstance;
        }
    }

    public int m_PlayerTeam = -1;   // the player's squad, -1 when no tournament is running
    public List<Play> m_Plays = new List<Play>();

    /// <summary>
    /// Builds a bracket of eight squads: the player's squad and seven others drawn from the
    /// nationCount squads. The player's plays are listed before the later stages they lead to, and
    /// the player always sits in slot A. The plays between computer squads are decided at once, so
    /// the player's semi-final and final already know their opponent in slot B.
    /// </summary>
    public void StartTournament(int playerSquad, int nationCount)
    {
        m_PlayerTeam = playerSquad;
        m_Plays.Clear();

        List<int> others = new List<int>();
        for (int i = 0; i < nationCount; i++)
        {
            if (i != playerSquad)
            {
                others.Add(i);
            }
        }

        // squads[0] is the player, then seven opponents in random order
        List<int> squads = new List<int>();
        squads.Add(playerSquad);
        while (squads.Count < SQUAD_COUNT)
        {
            int pick = Random.Range(0, others.Count);
            squads.Add(others[pick]);
            others.RemoveAt(pick);
        }

        List<Play> quarters = new List<Play>();
        for (int i = 0; i < 4; i++)
        {
            quarters.Add(NewPlay(4, squads[i * 2], squads[i * 2 + 1], i == 0));
        }

        List<Play> semis = new List<Play>();
        semis.Add(NewPlay(2, -1, -1, true));
        semis.Add(NewPlay(2, -1, -1, false));

        Play final = NewPlay(1, -1, -1, true);

        // the computer squads' plays: quarter i feeds semi i / 2, semi 1 feeds the final's slot B
        for (int i = 1; i < 4; i++)
        {
            DecidePlay(quarters[i], semis[i / 2], i % 2 == 1);
        }
        DecidePlay(semis[1], final, true);

        m_Plays.AddRange(quarters);
        m_Plays.AddRange(semis);
        m_Plays.Add(final);
    }

    /// <summary>
    /// True when the player's undecided play is the final, i.e. the match being played (or just
    /// played) ends the tournament.
    /// </summary>
    public bool IsTournamentFinished()
    {
        Play play = GetPlayerPlay();
        return play != null && play.m_Stage == 1;
    }

    /// <summary>
    /// What the menu does before a match: while a tournament runs, the player's squad plays its next
    /// undecided play of the bracket, as team A against that play's other squad. Otherwise the
    /// player's choices stay.
    /// </summary>
    public void PickPlayerMatch()
    {
        Play play = m_PlayerTeam >= 0 ? GetPlayerPlay() : null;
        if (play == null)
        {
            return;
        }
        ManagerVolleyGame settings = ManagerVolleyGame.instance();
        settings.levelMode = ManagerGame.GameplayMode.GAMEPLAY_ARCADE;
        settings.chooseTeamA = play.m_SquadIdA;
        settings.chooseTeamB = play.m_SquadIdB;
    }

    /// <summary>
    /// The player's next undecided play, null when there is none.
    /// </summary>
    public Play GetPlayerPlay()
    {
        for (int i = 0; i < m_Plays.Count; ++i)
        {
            Play play = m_Plays[i];
            if (play.m_PlayerTeam && play.m_Winner == PlayerTeam.TEAM_NONE && play.m_SquadIdA == m_PlayerTeam)
            {
                return play;
            }
        }
        return null;
    }

    private Play NewPlay(int stage, int squadA, int squadB, bool playerTeam)
    {
        Play play = new Play();
        play.m_Stage = stage;
        play.m_SquadIdA = squadA;
        play.m_SquadIdB = squadB;
        play.m_PlayerTeam = playerTeam;
        return play;
    }

    private void DecidePlay(Play play, Play next, bool toSlotB)
    {
        play.m_Winner = DM_Random.RandomBoolean() ? PlayerTeam.TEAM_A : PlayerTeam.TEAM_B;
        int winner = play.m_Winner == PlayerTeam.TEAM_A ? play.m_SquadIdA : play.m_SquadIdB;

        if (toSlotB)
        {
            next.m_SquadIdB = winner;
        }
        else
        {
            next.m_SquadIdA = winner;
        }
    }
}
