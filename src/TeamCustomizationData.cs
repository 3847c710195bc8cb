using UnityEngine;

/// <summary>
/// The choices of a team's two characters, stored in PlayerPrefs per team and gender type under
/// "Customization_{team}_{gender}_{index}_{field}", for example "Customization_3_Mixed_1_hatIndex".
/// </summary>
[System.Serializable]
public class TeamCustomizationData
{
    public enum TeamGenderType
    {
        Male,
        Female,
        Mixed
    }

    // The serializer only makes a null array empty, so both characters are created here.
    public CharacterData[] teamData = new CharacterData[2] { new CharacterData(), new CharacterData() };

    private int loadedTeam;
    private TeamGenderType loadedGenderType;

    /// <summary>
    /// A character that was never saved gets CharacterData's defaults, which have no facial hair,
    /// hat or glasses and so fit a male or a female character alike (in Mixed, index 0 is the
    /// female).
    /// </summary>
    public void LoadCharacterDataFromPrefs(int team, TeamGenderType gender)
    {
        loadedTeam = team;
        loadedGenderType = gender;

        for (int i = 0; i < teamData.Length; i++)
        {
            CharacterData data = new CharacterData();
            data.characterIndex = PlayerPrefs.GetInt(Key(i, "characterIndex"), data.characterIndex);
            data.skinIndex = PlayerPrefs.GetInt(Key(i, "skinIndex"), data.skinIndex);
            data.hairIndex = PlayerPrefs.GetInt(Key(i, "hairIndex"), data.hairIndex);
            data.hairColorIndex = PlayerPrefs.GetInt(Key(i, "hairColorIndex"), data.hairColorIndex);
            data.facialHairIndex = PlayerPrefs.GetInt(Key(i, "facialHairIndex"), data.facialHairIndex);
            data.facialHairColorIndex = PlayerPrefs.GetInt(Key(i, "facialHairColorIndex"), data.facialHairColorIndex);
            data.eyeColorIndex = PlayerPrefs.GetInt(Key(i, "eyeColorIndex"), data.eyeColorIndex);
            data.hatIndex = PlayerPrefs.GetInt(Key(i, "hatIndex"), data.hatIndex);
            data.glassesIndex = PlayerPrefs.GetInt(Key(i, "glassesIndex"), data.glassesIndex);
            teamData[i] = data;
        }
    }

    /// <summary>
    /// Writes under the team and gender type of the last LoadCharacterDataFromPrefs.
    /// </summary>
    public void WriteCharacterDataToPrefs(int index, CharacterData data)
    {
        PlayerPrefs.SetInt(Key(index, "characterIndex"), data.characterIndex);
        PlayerPrefs.SetInt(Key(index, "skinIndex"), data.skinIndex);
        PlayerPrefs.SetInt(Key(index, "hairIndex"), data.hairIndex);
        PlayerPrefs.SetInt(Key(index, "hairColorIndex"), data.hairColorIndex);
        PlayerPrefs.SetInt(Key(index, "facialHairIndex"), data.facialHairIndex);
        PlayerPrefs.SetInt(Key(index, "facialHairColorIndex"), data.facialHairColorIndex);
        PlayerPrefs.SetInt(Key(index, "eyeColorIndex"), data.eyeColorIndex);
        PlayerPrefs.SetInt(Key(index, "hatIndex"), data.hatIndex);
        PlayerPrefs.SetInt(Key(index, "glassesIndex"), data.glassesIndex);
        PlayerPrefs.Save();
    }

    private string Key(int index, string field)
    {
        return "Customization_" + loadedTeam + "_" + loadedGenderType + "_" + index + "_" + field;
    }
}
