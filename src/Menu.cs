/// <summary>
/// Pages of the menu scene; the game tells the menu which page to open through
/// ManagerVolleyGame.currentPage.
/// </summary>
public class Menu
{
    public enum MenuPageId
    {
        MAIN_MENU = 0,
        GAME_MODE,
        TOURNAMENT_PAGE,
        TOURNAMENT_WIN,
        TOURNAMENT_LOSE
    }
}
