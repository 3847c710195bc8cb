/*
 * Plays the Game scene along paths that end a point or a match, then checks what follows. It
 * covers the set-point replay, the reward and page stored for the menu after a quick or tournament
 * match, the tournament bracket and an online serve. Open writes the mode, set count and one-point
 * set lengths into the ManagerVolleyGame settings before loading the scene. EndMatch waits for a
 * serve, sets one team's score, reports a floor hit in the other half and waits for the Menu
 * scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using GS = ManagerGame.GameState;
using Mode = ManagerGesture.GestureMode;

public class MatchPathTests
{
	static ManagerGame Open(Mode mode, int sets)
	{
		ManagerVolleyGame s = ManagerVolleyGame.instance();
		s.playMode = mode;
		// Only network mode is played as multiplayer.
		s.isMultiplayer = mode == Mode.MODE_NETWORK;
		s.setCount = sets;
		// Sets last one point, so each set ends with its first point.
		s.setLength = 1;
		s.lastSetLength = 1;
		Play.Open("Game");
		Play.Frames(1);
		return ManagerGame.instance;
	}

	// A team takes the match point as the serve is due: one point short, the ball lands in the other half.
	static void EndMatch(bool teamA = true)
	{
		ManagerGame g = ManagerGame.instance;
		Assert.True(Play.Until(() => g.stateCurrent == GS.STATE_SERVE_GO, 1500));
		if (teamA) g.managerScore.currentMatch.scoreTeamA = g.managerScore.scoreToWinLastSet;
		else g.managerScore.currentMatch.scoreTeamB = g.managerScore.scoreToWinLastSet;
		// A ball sent over lands at x of the sign opposite to the hitter's teamSign. So x = -3 ×
		// team 0's teamSign lies in team 1's half and A scores, while +3 × teamSign lies in team
		// 0's half and B scores.
		g.NotifyBallCollision(g.managerAI.teams[1].players[0], new Vector3((teamA ? -3f : 3f) * g.managerAI.teams[0].teamSign, 0f, 1f), "Floor");
		Assert.True(Play.Until(() => SceneManager.GetActiveScene().name == "Menu", 600));
	}

	[Fact]
	public void SetPointWithReplayPlaysTheRallyBackThenServes()
	{
		Play.Fresh();
		// A fixed seed makes the rallies, and so the replay start, repeat from run to run.
		Random.InitState(7);
		ManagerVolleyGame.instance().gameSpeedIndex = 3;
		ManagerGame g = Open(Mode.MODE_AI, 3);
		g.doReplay = true;
		// no aces or serve faults, so every point has a rally to replay
		foreach (TeamAI t in g.managerAI.teams) t.successChance = new[] { 1f, 1f, 1f };
		// the ball's place at each time of the last rally, as the player saw it
		List<KeyValuePair<float, Vector3>> seen = new List<KeyValuePair<float, Vector3>>();
		Assert.True(Play.Until(() =>
		{
			if (g.stateCurrent == GS.STATE_GAME)
			{
				// A setTime lower than the last one recorded means a new rally, so the list starts
				// over and holds only the last rally.
				if (seen.Count > 0 && g.setTime < seen[seen.Count - 1].Key) seen.Clear();
				seen.Add(new KeyValuePair<float, Vector3>(g.setTime, g.ball.transform.position));
			}
			return g.stateCurrent == GS.STATE_POINT_SET;
		}, 30000));
		// Replay mode 1 goes with STATE_REPLAY; mode 0 is back once serving resumes.
		Assert.True(Play.Until(() => EZReplayManager.getCurrentMode() == 1, 400));
		Assert.Equal(GS.STATE_REPLAY, g.stateCurrent);
		Vector3 at = g.ball.transform.position;
		// at speed 1.4 the replay starts where the ball was at the start time it was given
		KeyValuePair<float, Vector3> start = seen.OrderBy(p => Mathf.Abs(p.Key - g.setTime)).First();
		// The start lies more than 1 s into the rally, and the ball is within 1 unit of where it
		// was seen then.
		Assert.True(start.Key > 1f);
		Assert.True(Vector3.Distance(start.Value, at) < 1f);
		Play.Frames(40);
		Assert.NotEqual(at, g.ball.transform.position);
		Assert.False(g.cameraMain.activeSelf);
		Assert.True(g.cameraReplayLast.activeSelf);
		// The ball trail appears one frame after these checks, as a child of the ball.
		Assert.Null(GameObject.Find("BallTrail(Clone)"));
		Play.Frames(1);
		GameObject trail = GameObject.Find("BallTrail(Clone)");
		Assert.Same(g.ball.transform, trail.transform.parent);
		// After the replay, play returns to the serve camera state, the replay camera is off and
		// the main camera is Camera.main again.
		Assert.True(Play.Until(() => g.stateCurrent == GS.STATE_SERVE_READY_CAMERA, 3000));
		Assert.Equal(0, EZReplayManager.getCurrentMode());
		Assert.False(g.cameraReplayLast.activeSelf);
		Assert.Same(g.cameraMain.GetComponent<Camera>(), Camera.main);
		// the trail removes itself once its life is over
		Assert.True(Play.Until(() => trail == null, 130));
	}

	[Fact]
	public void WonQuickMatchStoresRewardOneAndOpensTheMainMenu()
	{
		Play.Fresh();
		Open(Mode.MODE_SINGLE, 1);
		EndMatch();
		// A won quick match stores reward 1, opens the main menu page and clears the tournament
		// team to -1.
		Assert.Equal(1, PlayerPrefs.GetInt("GiveReward"));
		Assert.Equal(Menu.MenuPageId.MAIN_MENU, ManagerVolleyGame.instance().currentPage);
		Assert.Equal(-1, PlayerPrefs.GetInt("TournamentPlayerTeam"));
	}

	[Fact]
	public void TournamentWinsClimbTheBracketAndTheFinalPaysFive()
	{
		Play.Fresh();
		ManagerTournament t = ManagerTournament.singleton;
		// The 2 given here comes back below as the player's team, both in TournamentPlayerTeam and
		// as m_SquadIdA.
		t.StartTournament(2, new TeamAssetData().nation.Length);
		t.PickPlayerMatch();
		Open(Mode.MODE_AI, 1);
		Assert.Equal(t.m_Plays[0].m_SquadIdB, ManagerGame.instance.squadIdTeamB);
		EndMatch();
		Assert.Equal(PlayerTeam.TEAM_A, t.m_Plays[0].m_Winner);
		// The winner moves on as team A of the player's stage 2 match.
		Assert.Equal(2, t.m_Plays.Find(p => p.m_PlayerTeam && p.m_Stage == 2).m_SquadIdA);
		Assert.Equal((int)Menu.MenuPageId.TOURNAMENT_PAGE, PlayerPrefs.GetInt("CurrentPage"));
		Assert.Equal(2, PlayerPrefs.GetInt("TournamentPlayerTeam"));
		// No reward is stored until the tournament ends.
		Assert.False(PlayerPrefs.HasKey("GiveReward"));

		// The loop plays stage 2, then stage 1, the final; halving 1 gives 0 and ends it. Each
		// Play click opens the player's match for that stage.
		for (int stage = 2; stage >= 1; stage /= 2)
		{
			Assert.True(Scenes.Click("Play"));
			Assert.Equal(t.m_Plays.Find(p => p.m_PlayerTeam && p.m_Stage == stage).m_SquadIdB, ManagerGame.instance.squadIdTeamB);
			EndMatch();
		}
		// Winning the final stores reward 5, opens the tournament win page and sets m_PlayerTeam
		// to -1.
		Assert.Equal(5, PlayerPrefs.GetInt("GiveReward"));
		Assert.Equal((int)Menu.MenuPageId.TOURNAMENT_WIN, PlayerPrefs.GetInt("CurrentPage"));
		Assert.Equal(-1, t.m_PlayerTeam);
	}

	[Fact]
	public void LostTournamentMatchEndsTheTournament()
	{
		Play.Fresh();
		ManagerTournament.singleton.StartTournament(0, new TeamAssetData().nation.Length);
		ManagerTournament.singleton.PickPlayerMatch();
		Open(Mode.MODE_AI, 1);
		// Team B takes the match, so the lose page is stored, the tournament team is cleared and
		// no reward is given.
		EndMatch(false);
		Assert.Equal((int)Menu.MenuPageId.TOURNAMENT_LOSE, PlayerPrefs.GetInt("CurrentPage"));
		Assert.Equal(-1, PlayerPrefs.GetInt("TournamentPlayerTeam"));
		Assert.False(PlayerPrefs.HasKey("GiveReward"));
	}

	[Fact]
	public void OnlineMatchIsServedByThePlayerOnTheSessionsBall()
	{
		Play.Fresh();
		ManagerGame g = Open(Mode.MODE_NETWORK, 1);
		// In network mode the ball is a NetworkBall and the difficulty is HARD.
		Assert.IsType<NetworkBall>(g.ball);
		Assert.Equal(ManagerGame.GameplayDifficulty.HARD, g.levelDifficulty);
		// the session's part, as the example plays it: the gameplay objects exist now
		ManagerVolleyGame.instance().NotifyGameplayCreated();
		CameraTracker tracker = Camera.main.GetComponent<CameraTracker>();
		// After NotifyGameplayCreated the camera is locked for the serve, with its target at its
		// current local position.
		Assert.True(tracker.servePositionLock);
		Assert.Equal(tracker.transform.localPosition, tracker.targetPosition);
		Assert.True(Play.Until(() => g.managerGesture.m_Serve.actionState1.valid, 1500));
		// Holding Space for 32 frames serves; the first touch comes within 300 frames and belongs
		// to the local team.
		Play.Tap(KeyCode.Space, 32);
		Assert.True(Play.Until(() => g.ballTouchesTotal == 1, 300));
		Assert.True(g.ball.IsInGame());
		Assert.Same(g.managerAI.teams[g.LocalTeam], g.ball.GetLastHitter().team);
		Assert.Equal(Mode.MODE_NETWORK, ManagerVolleyGame.instance().playMode);
	}
}
