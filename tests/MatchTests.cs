/*
 * Plays whole points and matches in the Game scene and checks the outcome. It covers the score
 * rules of a computer match, and where a landing ball scores on either side. It also covers what a
 * failed or missed human prompt does, that each serve waits for its press, the block prompt and
 * the third touch going over. Open restarts the world, seeds Random with 11 so runs repeat, writes
 * mode, difficulty, set count and equal set lengths into the ManagerVolleyGame settings, and loads
 * the scene. Tests then advance with Play.Until, checking state on every frame.
 */
using UnityEngine;
using Xunit;
using GS = ManagerGame.GameState;
using Mode = ManagerGesture.GestureMode;

public class MatchTests
{
	static ManagerGame Open(Mode mode, int sets, int length, ManagerGame.GameplayDifficulty level = ManagerGame.GameplayDifficulty.EASY)
	{
		Play.Fresh();
		Random.InitState(11);
		ManagerVolleyGame s = ManagerVolleyGame.instance();
		s.playMode = mode;
		s.levelDifficulty = level;
		s.setCount = sets;
		s.setLength = length;
		s.lastSetLength = length;
		Play.Open("Game");
		Play.Frames(1);
		return ManagerGame.instance;
	}

	/// <summary>
	/// The three states that end a point, whether or not they also end a set or the match.
	/// </summary>
	static bool IsPoint(GS s)
	{
		return s == GS.STATE_POINT || s == GS.STATE_POINT_SET || s == GS.STATE_POINT_MATCH;
	}

	[Fact]
	public void ComputerMatchIsPlayedToAWinnerByTheScoreRules()
	{
		ManagerGame g = Open(Mode.MODE_AI, 3, 3);
		ManagerScore sc = g.managerScore;
		int points = 0, sets = 0;
		GS last = g.stateCurrent;
		Assert.True(Play.Until(() =>
		{
			// Counting only on a change of state counts each point once, however many frames its
			// state lasts.
			if (g.stateCurrent != last && IsPoint(g.stateCurrent))
			{
				points++;
				Assert.False(g.ball.IsInGame());
				Assert.InRange(g.ballTouchesTotal, 1, 99);
				if (g.stateCurrent == GS.STATE_POINT_SET) sets++;
			}
			last = g.stateCurrent;
			return g.stateCurrent == GS.STATE_POINT_MATCH;
		}, 60000));
		ManagerScore.MatchScore m = sc.currentMatch;
		bool aWon = sc.GetWinner() == PlayerTeam.TEAM_A;
		int won = aWon ? m.scoreTeamA : m.scoreTeamB, lost = aWon ? m.scoreTeamB : m.scoreTeamA;
		Assert.NotEqual(PlayerTeam.TEAM_NONE, sc.GetWinner());
		// The final set's score must be at least 3 and two ahead, and either exactly 3 or exactly
		// two ahead. For example, 3-1 and 5-3 pass, but 6-3 does not.
		Assert.True(won >= 3 && won - lost >= 2 && (won == 3 || won - lost == 2));
		Assert.Equal(2, aWon ? m.setTeamA : m.setTeamB);
		// Every set but the last ended in STATE_POINT_SET, and currentSet is then the index of the
		// final set.
		Assert.Equal(sets + 1, m.setTeamA + m.setTeamB);
		Assert.Equal(m.currentSet, sets);
		// Each set takes at least 3 points.
		Assert.True(points >= 3 * (sets + 1));
		Assert.Equal(TeamAI.TeamState.MATCH_WIN, g.managerAI.teams[aWon ? 0 : 1].stateCurrent);
	}

	// After the serve hit, team t's player hits the ball to "at"; nobody plays it and it lands there.
	static int[] Land(ManagerGame g, int t, Vector3 at)
	{
		// Waits until the serve is the only touch and the ball is in play.
		Assert.True(Play.Until(() => g.stateCurrent == GS.STATE_GAME && g.ballTouchesTotal == 1 && g.ball.IsInGame(), 3000));
		g.BallToTarget(g.managerAI.teams[t].players[0], at, Ball.BallHitMode.ATTACK, false);
		// SetIgnoreBall keeps the players from playing the ball, so it lands where it was sent.
		g.ball.SetIgnoreBall();
		Assert.True(Play.Until(() => IsPoint(g.stateCurrent), 600));
		return new[] { g.managerScore.currentMatch.scoreTeamA, g.managerScore.currentMatch.scoreTeamB };
	}

	[Fact]
	public void LandingInOrOutScoresForTheRightTeamOnEitherCourt()
	{
		ManagerGame g = Open(Mode.MODE_AI, 1, 15);
		TeamAI a = g.managerAI.teams[0];
		// hitter, landing x, z, scorer; teams change sides after the fifth point
		int[,] cases = { { 0, 3, 1, 0 }, { 1, -3, -2, 1 }, { 0, 9, 1, 1 }, { 1, -2, 5, 0 }, { 1, -13, 0, 0 },
			{ 0, -3, 1, 0 }, { 1, 3, -2, 1 } };
		int[] score = { 0, 0 };
		for (int i = 0; i < cases.GetLength(0); i++)
		{
			int[] now = Land(g, cases[i, 0], new Vector3(cases[i, 1], 0f, cases[i, 2]));
			// A starts on the -1 side. A hitting x 3 lands in B's half and scores for A, and B
			// hitting x -3 scores for B. A hitting x 9 is out, so B scores, and B hitting z 5 or x
			// -13 is out, so A scores. From the sixth point A is on +1, so A hitting x -3 and B
			// hitting x 3 land in.
			Assert.Equal(i < 5 ? -1f : 1f, a.teamSign);
			Assert.Equal(-a.teamSign, a.other.teamSign);
			score[cases[i, 3]]++;
			Assert.Equal(score, now);
		}
	}

	[Fact]
	public void FailedHumanPromptLosesTheTouch()
	{
		ManagerGame g = Open(Mode.MODE_SINGLE, 1, 15, ManagerGame.GameplayDifficulty.HARD);
		ManagerGesture mg = g.managerGesture;
		TeamAI b = g.managerAI.teams[1];
		// B makes every touch, so each point below is decided by A's input.
		b.successChance = new[] { 1f, 1f, 1f };
		// serve held past its window: the serve fails
		Assert.True(Play.Until(() => mg.m_Serve.actionState1.valid, 1500));
		Input.PressKey(KeyCode.Space);
		Assert.True(Play.Until(() => IsPoint(g.stateCurrent), 1500));
		Input.ReleaseKey(KeyCode.Space);
		// The failed serve still counts as one touch and gives B the point.
		Assert.Equal(1, g.ballTouchesTotal);
		Assert.Equal(new[] { 0, 1 }, new[] { g.managerScore.currentMatch.scoreTeamA, g.managerScore.currentMatch.scoreTeamB });
		// the wrong key on the bump prompt: the ball drops in A's court
		Assert.True(Play.Until(() => mg.m_Underarm.actionState1.valid, 1500));
		// D is not the bump key, so A misses and B's ball drops.
		Input.PressKey(KeyCode.D);
		Assert.True(Play.Until(() => IsPoint(g.stateCurrent), 600));
		Input.ReleaseKey(KeyCode.D);
		Assert.Same(b, g.ball.GetLastHitter().team);
		Assert.Equal(2, g.managerScore.currentMatch.scoreTeamB);
		// the right key in time plays it
		Assert.True(Play.Until(() => mg.buttonUnderhand.activeSelf, 1500));
		// Holding A for 2 frames while the underhand button shows is in time.
		Play.Tap(KeyCode.A, 2);
		Assert.True(Play.Until(() => g.ballTouchesTotal == 2 || IsPoint(g.stateCurrent), 600));
		Assert.Same(g.managerAI.teams[0], g.ball.GetLastHitter().team);
	}

	[Fact]
	public void EachServeWaitsForItsOwnPress()
	{
		ManagerGame g = Open(Mode.MODE_SINGLE, 1, 15, ManagerGame.GameplayDifficulty.HARD);
		ManagerGesture mg = g.managerGesture;
		// B never succeeds, so A wins the first point and serves again.
		g.managerAI.teams[1].successChance = new[] { 0f, 0f, 0f };
		Assert.True(Play.Until(() => mg.m_Serve.actionState1.valid, 1500));
		Play.Tap(KeyCode.Space, 32);
		// B misses, A serves again: its timer and serve bar stand still until Space is pressed
		Assert.True(Play.Until(() => !mg.m_Serve.actionState1.valid, 1500));
		Assert.True(Play.Until(() => mg.m_Serve.actionState1.valid, 3000));
		Play.Frames(60);
		Assert.Equal(1, g.managerScore.currentMatch.scoreTeamA);
		// Sixty frames after the serve prompt, neither the serve timer nor the slider has moved.
		Assert.Equal(new[] { 0f, 0f }, new[] { mg.m_Serve.actionState1.timer, mg.serveSlider.value });
	}

	[Fact]
	public void BlockPromptShowsWithTheSpikeAndIsJudgedInItsWindow()
	{
		ManagerGame g = Open(Mode.MODE_SINGLE, 1, 15, ManagerGame.GameplayDifficulty.HARD);
		ManagerGesture mg = g.managerGesture;
		// Blocks are on and B always succeeds, so B's attack brings up the block prompt.
		g.doBlocks = true;
		g.managerAI.teams[1].successChance = new[] { 1f, 1f, 1f };
		Assert.True(Play.Until(() => mg.m_Serve.actionState1.valid, 1500));
		Play.Tap(KeyCode.Space, 32);
		Assert.True(Play.Until(() => mg.buttonBlock.activeSelf, 1500));
		Assert.Equal(Ball.BallHitMode.ATTACK, g.ball.GetHitMode());
		// The prompt shows while the ball is in attack mode, before the fail time runs out and
		// before the ball reaches the midpoint.
		Assert.True(mg.m_Block.timeUntilFailAction > 0f && g.ball.GetTimeToMidpoint() > 0f);
		// Tapping S for one frame inside the window gives the best result; the ball then turns to
		// BLOCK with A as last hitter.
		Play.Tap(KeyCode.S, 1);
		Assert.True(mg.m_Block.actionState1.successBest);
		Assert.True(Play.Until(() => g.ball.GetHitMode() == Ball.BallHitMode.BLOCK, 120));
		Assert.Same(g.managerAI.teams[0], g.ball.GetLastHitter().team);
	}

	[Fact]
	public void ThirdTouchGoesOverTheNet()
	{
		ManagerGame g = Open(Mode.MODE_AI, 1, 15);
		// Every touch succeeds and nobody blocks, so rallies run to third touches.
		foreach (TeamAI t in g.managerAI.teams) { t.successChance = new[] { 1f, 1f, 1f }; t.blockChance = 0f; }
		int seen = g.ball.GetHitCount(), thirds = 0;
		Assert.True(Play.Until(() =>
		{
			// Acts only on frames where the hit count changed, so once per hit.
			if (g.ball.GetHitCount() == seen) return false;
			seen = g.ball.GetHitCount();
			Assert.InRange(g.ballTouches, 1, 3);
			if (g.ballTouches < 3) return false;
			float side = g.ball.GetLastHitter().team.teamSign;
			// The third touch goes to the other half: the target and wall positions have x of the
			// opposite sign to the hitter's teamSign, and the ball has yet to reach the midpoint.
			Assert.Equal(-side, Mathf.Sign(g.ball.GetTargetPosition().x));
			Assert.Equal(-side, Mathf.Sign(g.ball.GetWallPosition().x));
			Assert.True(g.ball.GetTimeToMidpoint() > 0f);
			// Ends after four third touches.
			return ++thirds == 4;
		}, 20000));
	}
}
