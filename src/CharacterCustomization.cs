/*
 * Runs a customization screen for a team of two characters. It picks a team and a gender mode,
 * loads both characters' saved appearance from prefs into two CharacterStand objects, and routes
 * UI button presses to the selected stand. Two fields hold the shared state. teamGenderType
 * decides each stand's gender and the hair and hat counts; in mixed mode stand 0 is female and
 * stand 1 is male. activeCharacterIndex is set by SelectCharacter and reset to -1 by
 * DeselectCharacter, which also writes the edits back to prefs. Most GUI_ handlers index
 * characterStand with activeCharacterIndex, so a character must be selected before they are
 * called.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CharacterCustomization : MonoBehaviour
{
    /// <summary>
    /// Indexed as 0 and 1 throughout (1 - index, fixed loops of 2, teamData[0] and teamData[1]), so
    /// two stands are expected.
    /// </summary>
    public CharacterStand[] characterStand;
    public CharacterCamController camController;
    public TeamCustomizationData teamCustomizationData;

    public AudioSource buttonClickSound;

    public GameObject mainPanel;
    public GameObject characterPanel;

    public ToggleGroup characterPanelToggles;

    /// <summary>
    /// -1 means no character is selected; the edit handlers check the range before zooming the
    /// camera.
    /// </summary>
    public int activeCharacterIndex = -1;

    public Toggle characterToggle;
    public GameObject characterMeshPanel;
    public GameObject characterColorPanel;

    public Toggle hairToggle;
    public GameObject hairMeshPanel;
    public GameObject hairColorPanel;

    public Toggle facialHairToggle;
    public GameObject facialHairMeshPanel;
    public GameObject facialHairColorPanel;

    public Toggle eyeToggle;
    public GameObject eyeColorPanel;

    public Toggle glassesToggle;
    public GameObject glassesMeshPanel;
    public Toggle hatToggle;
    public GameObject hatMeshPanel;

    /// <summary>
    /// Option counts passed to the stands' next/previous loaders and to CheckLimitsForGender; hair
    /// and hat have separate male (_Man) and female (_Girl) counts.
    /// </summary>
    public int characterMeshCount = 3;

    public int skinToneCount = 5;

    public int hairCount_Man = 6;
    public int hairCount_Girl = 4;
    public int hairColorCount = 5;

    public int facialHairCount = 3;
    public int facialHairColorCount = 5;

    public int eyeColorCount = 3;

    public int hatCount_Man = 2;
    public int hatCount_Girl = 1;
    public int glassesCount = 2;

    public Image flag;
    public Text teamName;
    public Text genderName;
    public TeamAssetData teamAssetData;
    /// <summary>
    /// Set only by SelectMale, SelectFemale and SelectMixed, and read by every gender-dependent
    /// branch below.
    /// </summary>
    private TeamCustomizationData.TeamGenderType teamGenderType;
    /// <summary>
    /// Index into teamAssetData's per-team arrays; the team buttons wrap it within nation.Length.
    /// </summary>
    public int currentTeam;

    /// <summary>
    /// Returns true for a male character and false for a female one. Male mode gives true and
    /// Female mode gives false for any index; Mixed gives false for index 0 and true for any other
    /// index.
    /// </summary>
    public bool GetCharacterGender(int index)
    {
        bool result = false;
        switch (teamGenderType)
        {
            case TeamCustomizationData.TeamGenderType.Male:
                result = true;
                break;
            case TeamCustomizationData.TeamGenderType.Female:
                result = false;
                break;
            case TeamCustomizationData.TeamGenderType.Mixed:
                if (index == 0)
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
                break;
        }

        return result;
    }

    public void LoadInitialCharacters()
    {
        // Prefs must be loaded first so that teamData holds this team's data before entries 0 and
        // 1 are handed to the two stands.
        teamCustomizationData.LoadCharacterDataFromPrefs(currentTeam, teamGenderType);
        characterStand[0].LoadCharacter(0, currentTeam, GetCharacterGender(0), teamCustomizationData.teamData[0]);
        characterStand[1].LoadCharacter(1, currentTeam, GetCharacterGender(1), teamCustomizationData.teamData[1]);
    }

    public void LoadTeam()
    {
        // The sprite is loaded from a Resources folder path built from the team's flag name; if it
        // is missing, the previous flag sprite stays visible and only a warning is logged.
        Sprite sprite = Resources.Load<Sprite>("GUI/menu_new/Elements/Flags/" + teamAssetData.flag[currentTeam]);

        if (sprite != null)
        {
            flag.sprite = sprite;
            Debug.Log("Flag Sprite loaded successfully");
        }
        else
        {
            Debug.LogWarning("Flag Sprite failed to load");
        }

        teamName.text = ManagerLanguages.instance.L(teamAssetData.smartLocalizationID[currentTeam]);

        // Every team or gender change ends here, so both stands reload from prefs each time.
        LoadInitialCharacters();
    }

    public void SelectCharacter(int index)
    {
        activeCharacterIndex = index;

        // close all other chars colliders to allow selection
        int otherIndex = 1 - index;
        characterStand[otherIndex].colliderRef.enabled = false;

        characterStand[index].SelectThisCharacter();
        // activeCharacterIndex is assigned above before this call; GUI_ZoomIn reads it to pick the
        // camera locator.
        GUI_ZoomIn();
        mainPanel.SetActive(false);
        characterPanel.SetActive(true);
        // Clearing the toggles and then closing the panels opens the character panel with no edit
        // category chosen.
        characterPanelToggles.SetAllTogglesOff();
        CloseAllEditPanels();

        // The facial hair option is shown only for a male character: always in Male mode, and in
        // Mixed mode only for stand 1, matching GetCharacterGender.
        switch (teamGenderType)
        {
            case TeamCustomizationData.TeamGenderType.Male:
                facialHairToggle.transform.parent.gameObject.SetActive(true);
                break;
            case TeamCustomizationData.TeamGenderType.Female:
                facialHairToggle.transform.parent.gameObject.SetActive(false);
                break;
            case TeamCustomizationData.TeamGenderType.Mixed:
                if (index == 0)
                {
                    facialHairToggle.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    facialHairToggle.transform.parent.gameObject.SetActive(true);
                }
                break;
        }
    }

    public void DeselectCharacter()
    {
        // Saving happens before deselecting, while activeCharacterIndex still points at the edited
        // stand; this needs a valid index, 0 or 1.
        teamCustomizationData.WriteCharacterDataToPrefs(activeCharacterIndex, characterStand[activeCharacterIndex].characterData);
        characterStand[activeCharacterIndex].DeselectThisCharacter();
        for (int i = 0; i < 2; i++)
        {
            characterStand[i].ResetRotation();

            // reactivate colliders
            characterStand[i].colliderRef.enabled = true;
        }
        // Reset only after the save above, since the save uses the old index.
        activeCharacterIndex = -1;
        GUI_ZoomOut();
        mainPanel.SetActive(true);
        characterPanelToggles.SetAllTogglesOff();
        characterPanel.SetActive(false);
    }

    void Start()
    {        
        // Sets the initial gender mode and loads the inspector-chosen currentTeam; this also plays
        // the click sound once at startup.
        SelectMale();
        mainPanel.SetActive(true);
        characterPanel.SetActive(false);
        CloseAllEditPanels();
    }

    // Update is called once per frame
    void Update ()
    {

	}

    public void SelectMale()
    {
        buttonClickSound.Play();
        genderName.text = ManagerLanguages.instance.L("L_PLAYER_MALE");
        teamGenderType = TeamCustomizationData.TeamGenderType.Male;
        LoadTeam();
    }

    public void SelectFemale()
    {
        buttonClickSound.Play();
        genderName.text = ManagerLanguages.instance.L("L_PLAYER_FEMALE");
        teamGenderType = TeamCustomizationData.TeamGenderType.Female;

        // Both stands get the female option counts before the team is reloaded.
        for (int i = 0; i < 2; i++)
        {
            characterStand[i].CheckLimitsForGender(false, characterMeshCount, skinToneCount, hairCount_Girl, hairColorCount, hatCount_Girl, glassesCount);
        }

        LoadTeam();
    }

    public void SelectMixed()
    {
        buttonClickSound.Play();
        genderName.text = ManagerLanguages.instance.L("L_PLAYER_MIXED");
        teamGenderType = TeamCustomizationData.TeamGenderType.Mixed;

        // Only stand 0 gets the female counts, since it is the female character in mixed mode.
        characterStand[0].CheckLimitsForGender(false, characterMeshCount, skinToneCount, hairCount_Girl, hairColorCount, hatCount_Girl, glassesCount);

        LoadTeam();
    }

    /// <summary>
    /// Cycles Male to Female to Mixed and back to Male; GUI_PreviousGender walks the same cycle in
    /// reverse.
    /// </summary>
    public void GUI_NextGender()
    {
        switch (teamGenderType)
        {
            case TeamCustomizationData.TeamGenderType.Male:
                SelectFemale();
                break;
            case TeamCustomizationData.TeamGenderType.Female:
                SelectMixed();
                break;
            case TeamCustomizationData.TeamGenderType.Mixed:
                SelectMale();
                break;
        }
    }

    public void GUI_PreviousGender()
    {
        switch (teamGenderType)
        {
            case TeamCustomizationData.TeamGenderType.Male:
                SelectMixed();
                break;
            case TeamCustomizationData.TeamGenderType.Female:
                SelectMale();
                break;
            case TeamCustomizationData.TeamGenderType.Mixed:
                SelectFemale();
                break;
        }
    }

    /// <summary>
    /// Hides all nine edit panels; each edit handler calls this before opening its own panels, so
    /// at most one category shows.
    /// </summary>
    public void CloseAllEditPanels()
    {
        characterMeshPanel.SetActive(false);
        characterColorPanel.SetActive(false);
        hairMeshPanel.SetActive(false);
        hairColorPanel.SetActive(false);
        facialHairMeshPanel.SetActive(false);
        facialHairColorPanel.SetActive(false);
        eyeColorPanel.SetActive(false);
        glassesMeshPanel.SetActive(false);
        hatMeshPanel.SetActive(false);
    }

    //GUI BUTTON FUNCTIONS
    public void GUI_EditCharacterMesh()
    {
        buttonClickSound.Play();

        // The range check keeps the camera from being asked for locator -1 when no character is
        // selected.
        if (activeCharacterIndex >= 0 && activeCharacterIndex < characterStand.Length)
        {
            camController.ZoomIn(activeCharacterIndex);
        }

        CloseAllEditPanels();

        // Panels open only while the toggle is on; with it off, the call just leaves every panel
        // closed.
        if (characterToggle.isOn)
        {
            characterMeshPanel.SetActive(true);
            characterColorPanel.SetActive(true);
        }
    }

    public void GUI_EditHair()
    {
        buttonClickSound.Play();

        if (activeCharacterIndex >= 0 && activeCharacterIndex < characterStand.Length)
        {
            camController.ZoomIn(activeCharacterIndex);
        }

        CloseAllEditPanels();

        if (hairToggle.isOn)
        {
            hairMeshPanel.SetActive(true);
            hairColorPanel.SetActive(true);
        }
    }

    public void GUI_EditFacialHair()
    {
        buttonClickSound.Play();

        if (activeCharacterIndex >= 0 && activeCharacterIndex < characterStand.Length)
        {
            camController.ZoomIn(activeCharacterIndex);
        }

        CloseAllEditPanels();

        if (facialHairToggle.isOn)
        {
            facialHairMeshPanel.SetActive(true);
            facialHairColorPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Unlike the other edit handlers, this one closes the panels first and chooses the zoom from
    /// the toggle. On shows a face close-up and resets the stand's rotation; off returns to the
    /// body zoom and exits with the panels closed.
    /// </summary>
    public void GUI_EditEyes()
    {
        buttonClickSound.Play();
        CloseAllEditPanels();

        if (activeCharacterIndex >= 0 && activeCharacterIndex < characterStand.Length)
        {
            if (eyeToggle.isOn)
            {
                camController.ZoomInFace(activeCharacterIndex);
                characterStand[activeCharacterIndex].ResetRotation();
            }
            else
            {
                camController.ZoomIn(activeCharacterIndex);
                return;
            }
        }
        // Reached with the eye toggle on, or with no character selected, where the toggle is not
        // checked.
        eyeColorPanel.SetActive(true);
    }

    /// <summary>
    /// Glasses and hat open only a mesh panel, with no color panel.
    /// </summary>
    public void GUI_EditGlasses()
    {
        buttonClickSound.Play();
        if (activeCharacterIndex >= 0 && activeCharacterIndex < characterStand.Length)
        {
            camController.ZoomIn(activeCharacterIndex);
        }

        CloseAllEditPanels();

        if (glassesToggle.isOn)
        {
            glassesMeshPanel.SetActive(true);
        }
    }

    public void GUI_EditHat()
    {
        buttonClickSound.Play();

        if (activeCharacterIndex >= 0 && activeCharacterIndex < characterStand.Length)
        {
            camController.ZoomIn(activeCharacterIndex);
        }
        
        CloseAllEditPanels();

        if (hatToggle.isOn)
        {
            hatMeshPanel.SetActive(true);
        }
    }

    /// <summary>
    /// This and the following option handlers index characterStand directly, so
    /// activeCharacterIndex must be 0 or 1 here. The gender from GetCharacterGender goes along with
    /// each call.
    /// </summary>
    public void GUI_NextCharacterMesh()
    {
        buttonClickSound.Play();
        characterStand[activeCharacterIndex].LoadNextCharacter(characterMeshCount, GetCharacterGender(activeCharacterIndex));
    }

    public void GUI_PreviousCharacterMesh()
    {
        buttonClickSound.Play();
        characterStand[activeCharacterIndex].LoadPreviousCharacter(characterMeshCount, GetCharacterGender(activeCharacterIndex));
    }

    /// <summary>
    /// index comes from the clicked skin tone button rather than from a count.
    /// </summary>
    public void GUI_SelectSkinTone(int index)
    {
        buttonClickSound.Play();
        characterStand[activeCharacterIndex].LoadSkin(index,GetCharacterGender(activeCharacterIndex));
    }

    public void GUI_NextSkinTone()
    {
        buttonClickSound.Play();
        characterStand[activeCharacterIndex].LoadNextSkin(skinToneCount, GetCharacterGender(activeCharacterIndex));
    }

    public void GUI_PreviousSkinTone()
    {
        buttonClickSound.Play();
        characterStand[activeCharacterIndex].LoadPreviousSkin(skinToneCount, GetCharacterGender(activeCharacterIndex));
    }

    /// <summary>
    /// The hair count follows the same mapping as GetCharacterGender. With the defaults, Mixed mode
    /// with stand 0 gives hairCount_Girl = 4, and stand 1 gives hairCount_Man = 6.
    /// </summary>
    public void GUI_NextHair()
    {
        buttonClickSound.Play();
        int hairCount = 0;
        switch (teamGenderType)
        {
            case TeamCustomizationData.TeamGenderType.Male:
                hairCount = hairCount_Man;
                break;
            case TeamCustomizationData.TeamGenderType.Female:
                hairCount = hairCount_Girl;
                break;
            case TeamCustomizationData.TeamGenderType.Mixed:
                if (activeCharacterIndex == 0)
                {
                    hairCount = hairCount_Girl;
                }
                else
                {
                    hairCount = hairCount_Man;
                }
                break;
        }
        characterStand[activeCharacterIndex].LoadNextHair(hairCount, GetCharacterGender(activeCharacterIndex));
    }

    /// <summary>
    /// Same count selection as GUI_NextHair, moving in the other direction.
    /// </summary>
    public void GUI_PreviousHair()
    {
        buttonClickSound.Play();
        int hairCount = 0;
        switch (teamGenderType)
        {
            case TeamCustomizationData.TeamGenderType.Male:
                hairCount = hairCount_Man;
                break;
            case TeamCustomizationData.TeamGenderType.Female:
                hairCount = hairCount_Girl;
                break;
            case TeamCustomizationData.TeamGenderType.Mixed:
                if (activeCharacterIndex == 0)
                {
                    hairCount = hairCount_Girl;
                }
                else
                {
                    hairCount = hairCount_Man;
                }
                break;
        }
        characterStand[activeCharacterIndex].LoadPreviousHair(hairCount, GetCharacterGender(activeCharacterIndex));
    }

    public void GUI_SelectHairColor(int index)
    {
        buttonClickSound.Play();
        characterStand[activeCharacterIndex].LoadHairColor(index, GetCharacterGender(activeCharacterIndex));
    }

    public void GUI_NextHairColor()
    {
        buttonClickSound.Play();
        characterStand[activeCharacterIndex].LoadNextHairColor(hairColorCount, GetCharacterGender(activeCharacterIndex));
    }

    public void GUI_PreviousHairColor()
    {
        buttonClickSound.Play();
        characterStand[activeCharacterIndex].LoadPreviousHairColor(hairColorCount, GetCharacterGender(activeCharacterIndex));
    }

    public void GUI_NextFacialHair()
    {
        buttonClickSound.Play();
        characterStand[activeCharacterIndex].LoadNextFacialHair(facialHairCount, GetCharacterGender(activeCharacterIndex));
    }

    public void GUI_PreviousFacialHair()
    {
        buttonClickSound.Play();
        characterStand[activeCharacterIndex].LoadPreviousFacialHair(facialHairCount, GetCharacterGender(activeCharacterIndex));
    }

    public void GUI_SelectFacialHairColor(int index)
    {
        buttonClickSound.Play();
        characterStand[activeCharacterIndex].LoadFacialHairColor(index, GetCharacterGender(activeCharacterIndex));
    }

    public void GUI_SelectEyeColor(int index)
    {
        buttonClickSound.Play();
        characterStand[activeCharacterIndex].LoadEyeColor(index, GetCharacterGender(activeCharacterIndex));
    }

    public void GUI_LoadNextEyeColor()
    {
        buttonClickSound.Play();
        characterStand[activeCharacterIndex].LoadNextEyeColor(eyeColorCount, GetCharacterGender(activeCharacterIndex));
    }

    public void GUI_LoadPreviousEyeColor()
    {
        buttonClickSound.Play();
        characterStand[activeCharacterIndex].LoadPreviousEyeColor(eyeColorCount, GetCharacterGender(activeCharacterIndex));
    }

    /// <summary>
    /// Hat counts use the same mapping as hair: Mixed mode with stand 0 gives hatCount_Girl = 1,
    /// and stand 1 gives hatCount_Man = 2.
    /// </summary>
    public void GUI_LoadNextHat()
    {
        buttonClickSound.Play();
        int hatCount = 0;
        switch (teamGenderType)
        {
            case TeamCustomizationData.TeamGenderType.Male:
                hatCount = hatCount_Man;
                break;
            case TeamCustomizationData.TeamGenderType.Female:
                hatCount = hatCount_Girl;
                break;
            case TeamCustomizationData.TeamGenderType.Mixed:
                if (activeCharacterIndex == 0)
                {
                    hatCount = hatCount_Girl;
                }
                else
                {
                    hatCount = hatCount_Man;
                }
                break;
        }
        characterStand[activeCharacterIndex].LoadNextHat(hatCount, GetCharacterGender(activeCharacterIndex));
    }

    /// <summary>
    /// Same count selection as GUI_LoadNextHat, moving in the other direction.
    /// </summary>
    public void GUI_LoadPreviousHat()
    {
        buttonClickSound.Play();
        int hatCount = 0;
        switch (teamGenderType)
        {
            case TeamCustomizationData.TeamGenderType.Male:
                hatCount = hatCount_Man;
                break;
            case TeamCustomizationData.TeamGenderType.Female:
                hatCount = hatCount_Girl;
                break;
            case TeamCustomizationData.TeamGenderType.Mixed:
                if (activeCharacterIndex == 0)
                {
                    hatCount = hatCount_Girl;
                }
                else
                {
                    hatCount = hatCount_Man;
                }
                break;
        }
        characterStand[activeCharacterIndex].LoadPreviousHat(hatCount, GetCharacterGender(activeCharacterIndex));
    }

    public void GUI_LoadNextGlasses()
    {
        buttonClickSound.Play();
        characterStand[activeCharacterIndex].LoadNextGlasses(glassesCount, GetCharacterGender(activeCharacterIndex));
    }

    public void GUI_LoadPreviousGlasses()
    {
        buttonClickSound.Play();
        characterStand[activeCharacterIndex].LoadPreviousGlasses(glassesCount, GetCharacterGender(activeCharacterIndex));
    }

    /// <summary>
    /// Rotation starts and stops on every stand, not only the selected one.
    /// </summary>
    public void GUI_StartRotation()
    {
        for (int i = 0; i < characterStand.Length; i++)
        {
            characterStand[i].StartRotation();
        }
    }

    public void GUI_StopRotation()
    {
        for (int i = 0; i < characterStand.Length; i++)
        {
            characterStand[i].StopRotation();
        }
    }

    /// <summary>
    /// No range check here, unlike the edit handlers; callers must have set activeCharacterIndex
    /// first.
    /// </summary>
    public void GUI_ZoomIn()
    {
        camController.ZoomIn(activeCharacterIndex);
    }

    public void GUI_ZoomOut()
    {
        camController.ZoomOut();
    }

    public void GUI_NextTeam()
    {
        buttonClickSound.Play();
        // Wraps past the end. With three nations: 2 becomes 3, which resets to 0. The flag and
        // localization arrays are indexed with the same value.
        currentTeam++;
        if (currentTeam >= teamAssetData.nation.Length)
        {
            currentTeam = 0;
        }
        LoadTeam();
    }

    public void GUI_PreviousTeam()
    {
        buttonClickSound.Play();
        // Wraps below zero. With three nations: 0 becomes -1, which resets to 2.
        currentTeam--;
        if (currentTeam < 0)
        {
            currentTeam = teamAssetData.nation.Length - 1;
        }
        LoadTeam();
    }

    public void GUI_ReturnToTeam()
    {
        buttonClickSound.Play();
        DeselectCharacter();
    }

    public void GUI_ReturnToMenu()
    {
        // Switches scene directly; prefs are written only by DeselectCharacter.
        SceneManager.LoadScene("Menu");
    }

}
