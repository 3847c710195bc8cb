/*
 * Drives the character customization screen by clicking named buttons, then checks several things:
 * the CharacterData held by the two stands, the PlayerPrefs keys written on ReturnToTeam, the
 * prefab copies shown under each stand, the team and gender labels, and the camera. Open restarts
 * the world unless told not to, loads the scene, runs one frame and returns the screen's
 * component. Each test then works through Click, and Data reads back the values the clicks
 * changed. Open(false) keeps the earlier world, so a test can leave, reopen the screen and see
 * what was saved.
 */
using UnityEngine;
using Xunit;

public class CustomizationTests
{
	/// <summary>
	/// With fresh false the world is not restarted, so choices saved on an earlier visit are still
	/// there when the scene opens again.
	/// </summary>
	static CharacterCustomization Open(bool fresh = true)
	{
		if (fresh) Play.Fresh();
		Play.Open("Customization");
		Play.Frames(1);
		return GameObject.Find("CharacterCustomization").GetComponent<CharacterCustomization>();
	}

	/// <summary>
	/// Each click must succeed, and the button name is the failure message, so a failing assertion
	/// names the button that could not be clicked.
	/// </summary>
	static void Click(params string[] names)
	{
		foreach (string name in names) Assert.True(Scenes.Click(name), name);
	}

	static CharacterData Data(CharacterCustomization cc, int stand)
	{
		return cc.characterStand[stand].characterData;
	}

	/// <summary>
	/// Depth-first search of the stand and all its descendants for an object named part +
	/// "(Clone)", the name instantiated copies get.
	/// </summary>
	static bool Shows(Transform t, string part)
	{
		if (t.name == part + "(Clone)") return true;
		for (int i = 0; i < t.childCount; i++) if (Shows(t.GetChild(i), part)) return true;
		return false;
	}

	/// <summary>
	/// The ranges these tests hold a female character to: hair -1 to 3, hat -1 or 0, and facial
	/// hair always -1.
	/// </summary>
	static void AssertFemale(CharacterData d)
	{
		Assert.InRange(d.hairIndex, -1, 3);
		Assert.InRange(d.hatIndex, -1, 0);
		Assert.Equal(-1, d.facialHairIndex);
	}

	[Fact]
	public void ChoicesAreSavedOnReturnAndComeBackWithTheTeam()
	{
		CharacterCustomization cc = Open();
		// Works on team 1, stand 1. Hair goes from 0 to 2, and hair colour, hat and glasses each
		// take one step. Facial hair colour becomes 2 and eye colour 1, and facial hair and skin
		// tone each take one step. ReturnToTeam then writes the keys checked below.
		Click("NextTeam", "SelectCharacter1", "HairToggle", "NextHair", "NextHair", "NextHairColor", "HatToggle", "LoadNextHat",
			"GlassesToggle", "LoadNextGlasses", "FacialHairToggle", "NextFacialHair", "SelectFacialHairColor2",
			"EyeToggle", "SelectEyeColor1", "CharacterToggle", "NextSkinTone", "ReturnToTeam");
		Assert.Equal(2, PlayerPrefs.GetInt("Customization_1_Male_1_hairIndex"));
		// The default of -9 tells a stored 0 apart from a missing key.
		Assert.Equal(0, PlayerPrefs.GetInt("Customization_1_Male_1_hatIndex", -9));
		// Only the edited stand is saved; stand 0 of the same team wrote nothing.
		Assert.False(PlayerPrefs.HasKey("Customization_1_Male_0_hairIndex"));
		Assert.True(cc.characterStand[0].colliderRef.enabled);

		cc = Open(false);	// the screen opened again: team 0, then back to team 1
		// The reopened screen starts on team 0, whose stand 1 still has the default hair 0.
		Assert.Equal(0, Data(cc, 1).hairIndex);
		Click("NextTeam");
		CharacterData d = Data(cc, 1);
		// Each value comes from one click above: hair 0 to 2 after two NextHair, facial hair
		// colour 2 from SelectFacialHairColor2, skin 0 to 1 after NextSkinTone.
		Assert.Equal(new[] { 2, 1, 0, 0, 2, 1, 0, 1 }, new[] { d.hairIndex, d.hairColorIndex, d.hatIndex, d.glassesIndex, d.facialHairColorIndex, d.eyeColorIndex, d.facialHairIndex, d.skinIndex });
		// The shown prefabs follow the loaded data: hair 2 and hat 0 appear on stand 1, and there
		// is no hat copy on stand 0.
		Assert.True(Shows(cc.characterStand[1].transform, "ManHair2_Prefab"));
		Assert.True(Shows(cc.characterStand[1].transform, "ManHat0_Prefab"));
		Assert.False(Shows(cc.characterStand[0].transform, "ManHat0_Prefab"));

		// Editing resumes from the saved hair 2, so one NextHair saves 3.
		Click("SelectCharacter1", "HairToggle", "NextHair", "ReturnToTeam");	// picked again
		Assert.Equal(3, PlayerPrefs.GetInt("Customization_1_Male_1_hairIndex"));
	}

	[Fact]
	public void ChoicesAndTeamsWrapAtBothEnds()
	{
		CharacterCustomization cc = Open();
		// Teams wrap: before the first team, Brazil, comes the last, Poland.
		Click("PreviousTeam");
		Assert.Equal("Poland", cc.teamName.text);
		Click("NextTeam");
		Assert.Equal("Brazil", cc.teamName.text);

		Click("SelectCharacter0", "HairToggle", "PreviousHair");
		CharacterData d = Data(cc, 0);
		// For men, hair runs from -1 to 5: 0 steps back to -1, then wraps to 5, and 5 steps
		// forward to -1.
		Assert.Equal(-1, d.hairIndex);
		Click("PreviousHair");
		Assert.Equal(5, d.hairIndex);
		Click("NextHair");
		Assert.Equal(-1, d.hairIndex);
		Click("PreviousHairColor");
		// Hair colour has five values, 0 to 4, and the character mesh has three, 0 to 2; both wrap
		// the same way.
		Assert.Equal(4, d.hairColorIndex);
		Click("NextHairColor");
		Assert.Equal(0, d.hairColorIndex);
		Click("CharacterToggle", "PreviousCharacterMesh");
		Assert.Equal(2, d.characterIndex);
		Click("NextCharacterMesh");
		Assert.Equal(0, d.characterIndex);
	}

	[Fact]
	public void GendersCycleAndFemaleCharactersKeepToFemaleRanges()
	{
		CharacterCustomization cc = Open();
		Assert.Equal("Men", cc.genderName.text);
		// Stand 0 gets male-only choices: hair goes 0 to -1 to 5, the hat steps back from its
		// start, and facial hair steps forward.
		Click("SelectCharacter0", "HairToggle", "PreviousHair", "PreviousHair", "HatToggle", "LoadPreviousHat",
			"FacialHairToggle", "NextFacialHair", "ReturnToTeam");

		// Genders cycle Men, Women, Mixed, and switching to Women holds both stands to female
		// ranges.
		Click("NextGender");
		Assert.Equal("Women", cc.genderName.text);
		AssertFemale(Data(cc, 0));
		AssertFemale(Data(cc, 1));
		Click("SelectCharacter1", "HairToggle", "PreviousHair", "PreviousHair", "HatToggle", "LoadPreviousHat");
		// Under Women, hair wraps within -1 to 3, so two steps back reach 3.
		Assert.Equal(3, Data(cc, 1).hairIndex);
		Assert.Equal(0, Data(cc, 1).hatIndex);
		Click("ReturnToTeam", "NextGender");
		Assert.Equal("Mixed", cc.genderName.text);
		AssertFemale(Data(cc, 0));
		Click("SelectCharacter1", "HairToggle", "PreviousHair", "PreviousHair", "HatToggle", "LoadPreviousHat", "ReturnToTeam");
		Click("SelectCharacter0", "HairToggle", "PreviousHair", "PreviousHair", "ReturnToTeam");

		Click("PreviousGender", "NextGender");	// Mixed, Female, Mixed: only stand 0 is held to female ranges
		Assert.Equal("Mixed", cc.genderName.text);
		// Under Mixed, stand 1 keeps male ranges: two steps back give hair 5, and one step back
		// gives hat 1.
		Assert.Equal(5, Data(cc, 1).hairIndex);
		Assert.Equal(1, Data(cc, 1).hatIndex);
		Assert.Equal(3, Data(cc, 0).hairIndex);
		AssertFemale(Data(cc, 0));

		Click("NextGender");
		Assert.Equal("Men", cc.genderName.text);
		// Back on Men, stand 0 shows the male choices set at the start, so each gender brings back
		// its own values.
		Assert.Equal(new[] { 5, 1, 0 }, new[] { Data(cc, 0).hairIndex, Data(cc, 0).hatIndex, Data(cc, 0).facialHairIndex });
		Click("PreviousGender");
		Assert.Equal("Mixed", cc.genderName.text);
		Click("PreviousGender");
		Assert.Equal("Women", cc.genderName.text);
		// Likewise, the hair 3 chosen under Women returns when Women is picked again.
		Assert.Equal(3, Data(cc, 1).hairIndex);
		Click("PreviousGender");
		Assert.Equal("Men", cc.genderName.text);
	}

	[Fact]
	public void FemaleLimitsHitBothStandsOnFemaleAndStand0OnMixed()
	{
		CharacterCustomization cc = Open();
		Click("SelectCharacter0", "HairToggle", "PreviousHair", "PreviousHair", "FacialHairToggle", "NextFacialHair", "ReturnToTeam");
		Click("SelectCharacter1", "HairToggle", "PreviousHair", "PreviousHair", "ReturnToTeam");
		// a and b are the data objects held before the switch and are read after it, so the
		// clamping is done on those same objects.
		CharacterData a = Data(cc, 0), b = Data(cc, 1);
		Click("PreviousGender");	// Men to Mixed: the choices the stands held are clamped first
		// Stand 0's hair 5 is cut to 3 and its facial hair to -1. Stand 1 is not held to female
		// limits on Mixed, so it keeps 5.
		Assert.Equal(new[] { 3, -1, 5 }, new[] { a.hairIndex, a.facialHairIndex, b.hairIndex });
		Click("NextGender");
		a = Data(cc, 0); b = Data(cc, 1);
		Click("NextGender");	// Men to Women
		// On Women both stands are clamped, so stand 1's hair 5 also becomes 3.
		Assert.Equal(new[] { 3, -1, 3 }, new[] { a.hairIndex, a.facialHairIndex, b.hairIndex });
	}

	[Fact]
	public void SecondCharacterZoomsAndItsEyePanelFollowsTheToggle()
	{
		CharacterCustomization cc = Open();
		Transform cam = cc.camController.transform;
		// ZoomOut then HairToggle on stand 1 sends the camera to that stand's character locator.
		Click("SelectCharacter1", "ZoomOut", "HairToggle");
		// == on Vector3 is approximate, so the wait ends once the camera is within 1e-5 of the
		// locator; the limit is 120 frames.
		Assert.True(Play.Until(() => cam.position == cc.camController.characterLocator[1].position, 120));
		Click("EyeToggle");
		Assert.True(cc.eyeColorPanel.activeSelf);
		// Opening the eye panel brings the camera in to the face locator, and closing it sends the
		// camera back out.
		Assert.True(Play.Until(() => cam.position == cc.camController.faceLocator[1].position, 120));
		Click("EyeToggle");
		Assert.False(cc.eyeColorPanel.activeSelf);
		Assert.True(Play.Until(() => cam.position == cc.camController.characterLocator[1].position, 120));
	}
}
