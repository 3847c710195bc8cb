/// <summary>
/// The two sides of a match. TEAM_NONE means no team, e.g. no point scored yet or no winner.
/// </summary>
public enum PlayerTeam
{
    TEAM_A = 0,
    TEAM_B = 1,
    TEAM_NONE
}
