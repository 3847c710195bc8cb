using UnityEngine;
using Xunit;

public class SceneScriptTests
{
	static ManagerGame OpenGame()
	{
		Play.Fresh();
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
			ball.transform.position = cam.transform.position + new Vector3(0f, 0f, 5f + 10f * i);
			tracker.ForceLook();
			fov[i] = cam.fieldOfView;
		}
		Assert.Equal(new[] { 45f, 35f, 25f }, fov);
		Assert.True(Vector3.Distance(cam.transform.forward, Vector3.forward) < 0.001f);

		Assert.True(Play.Until(() => tracker.orbiting, 60));
		Transform rig = cam.transform.parent;
		float yaw = rig.eulerAngles.y;
		Play.Frames(60);
		Assert.Equal(yaw + tracker.orbitingDelta, rig.eulerAngles.y, 1);
	}

	[Fact]
	public void CustomizationCameraReachesALocatorAndStopsOnIt()
	{
		Play.Fresh();
		Play.Open("Customization");
		Play.Frames(1);
		CharacterCamController cam = GameObject.Find("Main Camera").GetComponent<CharacterCamController>();
		Vector3 start = cam.transform.position;
		Scenes.Click("SelectCharacter0");
		Play.Frames(1);
		Assert.Equal(cam.maxDistanceDelta / 60f, Vector3.Distance(start, cam.transform.position), 3);
		Assert.True(Play.Until(() => cam.transform.position == cam.characterLocator[0].position, 120));
		Play.Frames(10);
		Assert.True(cam.transform.position == cam.characterLocator[0].position);
	}

	[Fact]
	public void RefereeHeadFollowsTheBallWithinItsLimit()
	{
		ManagerGame game = OpenGame();
		game.enabled = false;
		game.ball.enabled = false;
		NeckTracker neck = GameObject.FindGameObjectWithTag("Referee").GetComponent<NeckTracker>();
		Vector3 head = neck.neck.transform.position;
		foreach (float[] yaws in new[] { new[] { 30f, 30f }, new[] { -45f, 315f }, new[] { 100f, 60f }, new[] { 200f, 300f }, new[] { 160f, 60f } })
		{
			float a = yaws[0] * Mathf.Deg2Rad;
			game.ball.transform.position = head + new Vector3(Mathf.Sin(a), 0f, Mathf.Cos(a)) * 5f;
			Play.Frames(1);
			Assert.Equal(yaws[1], neck.neck.transform.eulerAngles.y, 1);
		}
	}

	[Fact]
	public void SeaTextureKeepsScrollingWhileHidden()
	{
		OpenGame();
		ScrollingUVs uvs = GameObject.Find("Sea").GetComponent<ScrollingUVs>();
		Renderer sea = uvs.GetComponent<Renderer>();
		Vector2 before = sea.materials[0].GetTextureOffset("_MainTex");
		sea.enabled = false;
		Play.Frames(59);
		Assert.Equal(before, sea.materials[0].GetTextureOffset("_MainTex"));
		sea.enabled = true;
		Play.Frames(1);
		Vector2 moved = sea.materials[0].GetTextureOffset("_MainTex") - before;
		Assert.Equal(uvs.uvAnimationRate.x, moved.x, 4);
		Assert.Equal(uvs.uvAnimationRate.y, moved.y, 4);
	}

	[Fact]
	public void BallTrailFadesOverItsLastSecondAndIsRemoved()
	{
		ManagerGame game = OpenGame();
		GameObject trail = (GameObject)Object.Instantiate(game.ballTrail, Vector3.zero, Quaternion.identity);
		float life = trail.GetComponent<Suicide>().lifeTime;
		Renderer renderer = trail.GetComponent<Renderer>();
		Play.Frames((int)((life - 1f) * 60f) - 6);
		Assert.Equal(1f, renderer.material.GetColor("_Color").a);
		Play.Frames(36);
		Assert.Equal(0.5f, renderer.material.GetColor("_Color").a, 2);
		Play.Frames(28);
		Assert.True(trail != null);
		Assert.True(Play.Until(() => trail == null, 3));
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
