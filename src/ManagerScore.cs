/// <summary>
/// Beach volley scoring: a set is won on reaching its length with a two-point lead (the deciding
/// set, the last one countSet allows, has its own length), and the match by winning more than
/// half of countSet sets. Teams change sides every 7 points of a set, every 5 in the deciding set.
/// </summary>
[System.Serializable]
public class ManagerScore
{
    public enum ScoredResult
    {
        UNKNOWN = 0,
        CONTINUE,
        END_SET,
        END_MATCH
    }

    [System.Serializable]
    public class MatchScore
    {
        public int scoreTeamA = 0;      // points in the current set
        public int scoreTeamB = 0;
        public int setTeamA = 0;        // sets won
        public int setTeamB = 0;
        public int currentSet = 0;      // index of the set being played, from 0
    }

    public const int COURT_CHANGE_POINTS = 7;
    public const int COURT_CHANGE_POINTS_LAST_SET = 5;

    public int countSet = 3;
    public int scoreToWinSet = 21;
    public int scoreToWinLastSet = 15;

    public MatchScore currentMatch = new MatchScore();

    protected PlayerTeam lastWinner = PlayerTeam.TEAM_NONE;

    public void Reset()
    {
        currentMatch = new MatchScore();
        lastWinner = PlayerTeam.TEAM_NONE;
    }

    protected bool IsLastSet()
    {
        return currentMatch.currentSet >= countSet - 1;
    }

    /// <summary>
    /// Gives a point to _team. needCourtChange tells whether the teams change sides before the
    /// next serve; it is false once the match is over. When a set ends the next set starts from
    /// 0-0; when the match ends the final score stays.
    /// </summary>
    public ScoredResult AddScore(PlayerTeam _team, string _reason, ref bool needCourtChange)
    {
        needCourtChange = false;

        if (_team == PlayerTeam.TEAM_A)
        {
            currentMatch.scoreTeamA++;
        }
        else if (_team == PlayerTeam.TEAM_B)
        {
            currentMatch.scoreTeamB++;
        }
        else
        {
            return ScoredResult.UNKNOWN;
        }

        bool lastSet = IsLastSet();
        int scoreToWin = lastSet ? scoreToWinLastSet : scoreToWinSet;
        int setPoints = currentMatch.scoreTeamA + currentMatch.scoreTeamB;

        needCourtChange = setPoints % (lastSet ? COURT_CHANGE_POINTS_LAST_SET : COURT_CHANGE_POINTS) == 0;

        int score = (_team == PlayerTeam.TEAM_A) ? currentMatch.scoreTeamA : currentMatch.scoreTeamB;
        int other = (_team == PlayerTeam.TEAM_A) ? currentMatch.scoreTeamB : currentMatch.scoreTeamA;

        if (score < scoreToWin || score - other < 2)
        {
            return ScoredResult.CONTINUE;
        }

        // set won
        lastWinner = _team;
        int setsWon;
        if (_team == PlayerTeam.TEAM_A)
        {
            setsWon = ++currentMatch.setTeamA;
        }
        else
        {
            setsWon = ++currentMatch.setTeamB;
        }

        if (setsWon > countSet / 2)
        {
            needCourtChange = false;
            return ScoredResult.END_MATCH;
        }

        currentMatch.currentSet++;
        currentMatch.scoreTeamA = 0;
        currentMatch.scoreTeamB = 0;
        return ScoredResult.END_SET;
    }

    /// <summary>
    /// The winner of the last set played, which after the last point is the match winner;
    /// TEAM_NONE before any set has ended.
    /// </summary>
    public PlayerTeam GetWinner()
    {
        return lastWinner;
    }
}
