/// <summary>
/// The nations a squad can play for. The arrays run in parallel, one entry per squad: the nation,
/// its flag sprite (under GUI/menu_new/Elements/Flags/), its name key in the language file, and its
/// uniform material (under Characters Customizable/Man Materials/ and Girl Materials/).
/// </summary>
[System.Serializable]
public class TeamAssetData
{
    public string[] nation = new string[]
    {
        "Brazil", "USA", "Germany", "Italy", "Netherlands", "Norway", "Australia", "Spain", "Canada", "Poland"
    };

    public string[] flag = new string[]
    {
        "Flag_Brazil", "Flag_USA", "Flag_Germany", "Flag_Italy", "Flag_Netherlands", "Flag_Norway", "Flag_Australia", "Flag_Spain", "Flag_Canada", "Flag_Poland"
    };

    public string[] smartLocalizationID = new string[]
    {
        "L_TEAM_BRAZIL", "L_TEAM_USA", "L_TEAM_GERMANY", "L_TEAM_ITALY", "L_TEAM_NETHERLANDS", "L_TEAM_NORWAY", "L_TEAM_AUSTRALIA", "L_TEAM_SPAIN", "L_TEAM_CANADA", "L_TEAM_POLAND"
    };

    public string[] uniform = new string[]
    {
        "Uniform_Brazil", "Uniform_USA", "Uniform_Germany", "Uniform_Italy", "Uniform_Netherlands", "Uniform_Norway", "Uniform_Australia", "Uniform_Spain", "Uniform_Canada", "Uniform_Poland"
    };
}
