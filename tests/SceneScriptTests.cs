/*
 * Tests that Game scene scripts steer the camera, the referee's neck and a player's shadow; each
 * test calls OpenGame for a fresh AI-mode match, then places objects and runs frames.
 */
using UnityEngine;
using Xunit;

public class SceneScriptTests
{
	static ManagerGame OpenGame()
	{
		Play.Fresh();
		// Set before Open, so the mode is already chosen when the Game scene loads.
		ManagerVolleyGame.instance().playMode = ManagerGesture.GestureMode.MODE_AI;
		Play.Open("Game");
		Play.Frames(2);
		return ManagerGame.instance;
	}

	[Fact]
	public void MatchCameraWidensNearTheBallAndOrbitsItsRig()
	{
		OpenGame();
		Camera cam = Camera.main;
		CameraTracker tracker = cam.GetComponent<CameraTracker>();
		GameObject ball = GameObject.FindGameObjectWithTag("Ball");
		float[] fov = new float[3];
		for (int i = 0; i < 3; i++)
		{
			// The ball goes 5, 15 and 25 units straight ahead, so the expected field of view drops
			// from 45 to 25 as it recedes.
			ball.transform.position = cam.transform.position + new Vector3(0f, 0f, 5f + 10f * i);
			tracker.ForceLook();
			fov[i] = cam.fieldOfView;
		}
		Assert.Equal(new[] { 45f, 35f, 25f }, fov);
		Assert.True(Vector3.Distance(cam.transform.rotation * Vector3.forward, Vector3.forward) < 0.001f);

		Assert.True(Play.Until(() => tracker.orbiting, 60));
		Transform rig = cam.transform.parent;
		float yaw = rig.eulerAngles.y;
		Play.Frames(60);
		Assert.Equal(yaw + tracker.orbitingDelta, rig.eulerAngles.y, 1);
	}

	[Fact]
	public void RefereeHeadFollowsTheBallWithinItsLimit()
	{
		ManagerGame game = OpenGame();
		// With the game and ball scripts off, the ball stays where the loop puts it.
		game.enabled = false;
		game.ball.enabled = false;
		NeckTracker neck = GameObject.FindGameObjectWithTag("Referee").GetComponent<NeckTracker>();
		Vector3 head = neck.neck.transform.position;
		// Each pair is the ball's yaw around the head and the neck yaw read back; -45 reads as 315
		// in eulerAngles' 0 to 360 range.
		foreach (float[] yaws in new[] { new[] { 30f, 30f }, new[] { -45f, 315f }, new[] { 100f, 60f }, new[] { 200f, 300f } })
		{
			float a = yaws[0] * Mathf.Deg2Rad;
			game.ball.transform.position = head + new Vector3(Mathf.Sin(a), 0f, Mathf.Cos(a)) * 5f;
			Play.Frames(1);
			Assert.Equal(yaws[1], neck.neck.transform.eulerAngles.y, 1);
		}
	}

	[Fact]
	public void BlobShadowStaysUnderThePlayersSpine()
	{
		ManagerGame game = OpenGame();
		BlobShadow shadow = game.managerAI.players[0].GetComponentInChildren<BlobShadow>();
		Play.Frames(30);
		Vector3 spine = shadow.track.transform.position;
		Assert.Equal(new Vector3(spine.x, 0.02f, spine.z), shadow.transform.position);
	}
}
