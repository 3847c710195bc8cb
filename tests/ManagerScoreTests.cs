/*
 * Unit tests of ManagerScore's rules, with sets to 21 and a deciding set to 15. A set is won at
 * its length by two points. Sides change every 7 points, or every 5 in the deciding set. The match
 * goes to the team with more than half the sets, and GetWinner names the winner of the last set.
 * NewScore sets these rules and calls Reset, Add scores points one by one and returns only the
 * last result, and SetTo writes the current set's score directly.
 */
using Xunit;

public class ManagerScoreTests
{
    static ManagerScore NewScore(int countSet = 3)
    {
        ManagerScore score = new ManagerScore();
        score.countSet = countSet;
        score.scoreToWinSet = 21;
        score.scoreToWinLastSet = 15;
        score.Reset();
        return score;
    }

    static ManagerScore.ScoredResult Add(ManagerScore score, PlayerTeam team, int points = 1)
    {
        bool courtChange = false;
        // UNKNOWN is what comes back when points is 0.
        ManagerScore.ScoredResult result = ManagerScore.ScoredResult.UNKNOWN;
        for (int i = 0; i < points; i++)
        {
            result = score.AddScore(team, "point", ref courtChange);
        }
        return result;
    }

    // Puts the current set at a:b.
    static void SetTo(ManagerScore score, int a, int b)
    {
        score.currentMatch.scoreTeamA = a;
        score.currentMatch.scoreTeamB = b;
    }

    [Fact]
    public void SetIsWonAtItsLengthByTwoPoints()
    {
        ManagerScore score = NewScore();
        SetTo(score, 20, 19);

        // 20-19 plus one is 21-19, two clear, so the set ends. A has one set, the set index moves
        // to 1 and both scores go back to 0.
        Assert.Equal(ManagerScore.ScoredResult.END_SET, Add(score, PlayerTeam.TEAM_A));
        Assert.Equal(1, score.currentMatch.setTeamA);
        Assert.Equal(1, score.currentMatch.currentSet);
        Assert.Equal(0, score.currentMatch.scoreTeamA);
        Assert.Equal(0, score.currentMatch.scoreTeamB);
    }

    [Fact]
    public void PlayGoesOnPastTheLengthAtAOnePointLead()
    {
        ManagerScore score = NewScore();
        SetTo(score, 20, 20);

        Assert.Equal(ManagerScore.ScoredResult.CONTINUE, Add(score, PlayerTeam.TEAM_A));   // 21-20
        Assert.Equal(ManagerScore.ScoredResult.CONTINUE, Add(score, PlayerTeam.TEAM_B));   // 21-21
        Assert.Equal(ManagerScore.ScoredResult.CONTINUE, Add(score, PlayerTeam.TEAM_B));   // 21-22
        Assert.Equal(ManagerScore.ScoredResult.END_SET, Add(score, PlayerTeam.TEAM_B));    // 21-23
        Assert.Equal(1, score.currentMatch.setTeamB);
    }

    [Fact]
    public void DecidingSetIsPlayedToItsOwnLength()
    {
        ManagerScore score = NewScore();
        // One set each makes the third set the deciding one, played to 15.
        Add(score, PlayerTeam.TEAM_A, 21);
        Add(score, PlayerTeam.TEAM_B, 21);
        SetTo(score, 14, 14);

        Assert.Equal(ManagerScore.ScoredResult.CONTINUE, Add(score, PlayerTeam.TEAM_B));   // 14-15, one point ahead
        Assert.Equal(ManagerScore.ScoredResult.END_MATCH, Add(score, PlayerTeam.TEAM_B));  // 14-16
    }

    [Fact]
    public void SidesChangeEverySevenPointsAndEveryFiveInTheDecidingSet()
    {
        ManagerScore score = NewScore();
        bool courtChange = false;
        for (int points = 1; points <= 14; points++)
        {
            score.AddScore(points % 2 == 0 ? PlayerTeam.TEAM_A : PlayerTeam.TEAM_B, "point", ref courtChange);
            Assert.Equal(points % 7 == 0, courtChange);
        }

        // one set each, then the deciding set
        score.Reset();
        Add(score, PlayerTeam.TEAM_A, 21);
        Add(score, PlayerTeam.TEAM_B, 21);
        for (int points = 1; points <= 10; points++)
        {
            score.AddScore(points % 2 == 0 ? PlayerTeam.TEAM_A : PlayerTeam.TEAM_B, "point", ref courtChange);
            // In the deciding set the flag is set after the 5th and 10th points only.
            Assert.Equal(points % 5 == 0, courtChange);
        }
    }

    [Fact]
    public void MatchIsWonByMoreThanHalfTheSets()
    {
        ManagerScore bestOfThree = NewScore(3);
        Assert.Equal(ManagerScore.ScoredResult.END_SET, Add(bestOfThree, PlayerTeam.TEAM_A, 21));
        // In a best of three, winning the second set gives 2 of 3, more than half, so the match
        // ends.
        Assert.Equal(ManagerScore.ScoredResult.END_MATCH, Add(bestOfThree, PlayerTeam.TEAM_A, 21));
    }

    [Fact]
    public void WinnerIsTheTeamThatWonTheLastSet()
    {
        ManagerScore score = NewScore();
        Assert.Equal(PlayerTeam.TEAM_NONE, score.GetWinner());

        Add(score, PlayerTeam.TEAM_B, 21);
        // After one set B is already reported as the winner, though the match is not over.
        Assert.Equal(PlayerTeam.TEAM_B, score.GetWinner());

        Add(score, PlayerTeam.TEAM_A, 21);
        Add(score, PlayerTeam.TEAM_A, 15);
        // A takes the second set at 21 and the deciding set at 15, so A won the last set.
        Assert.Equal(PlayerTeam.TEAM_A, score.GetWinner());
    }
}
