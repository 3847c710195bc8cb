using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The match's screen, on the object named "Canvas": messages, the score panel, the power bars and
/// the grey backdrop that fades in between scenes.
/// </summary>
public class ManagerGUI : MonoBehaviour
{
    public Text pnlUnderText;
    public Text txtCountdowns;
    public Image imgGreyBackground;
    public GameObject btnSkip;

    public GameObject pnlScore;
    public GameObject pnlPowerBar;
    public GameObject pnlMenu;

    public PowerBar powerBarA;
    public PowerBar powerBarB;
    public Text txtSmash;

    // score panel
    public Text txtTeamNameA;
    public Text txtTeamNameB;
    public Image imgFlagA;
    public Image imgFlagB;
    public Text txtScoreA;
    public Text txtScoreB;
    public Text txtSetA;
    public Text txtSetB;

    public float fadeSpeed = 0.5f;  // backdrop alpha per second

    /// <summary>
    /// Puts the two squads' names and flags into the score panel.
    /// </summary>
    public void Configure()
    {
        ManagerGame game = ManagerGame.instance;

        txtTeamNameA.text = ManagerLanguages.instance.L_Squad(game.squadIdTeamA);
        txtTeamNameB.text = ManagerLanguages.instance.L_Squad(game.squadIdTeamB);

        imgFlagA.sprite = Resources.Load<Sprite>("GUI/menu_new/Elements/Flags/" + game.teamAssetData.flag[game.squadIdTeamA]);
        imgFlagB.sprite = Resources.Load<Sprite>("GUI/menu_new/Elements/Flags/" + game.teamAssetData.flag[game.squadIdTeamB]);
    }

    /// <summary>
    /// Writes the points of the current set and the sets won.
    /// </summary>
    public void DrawPoint()
    {
        ManagerScore.MatchScore match = ManagerGame.instance.managerScore.currentMatch;

        txtScoreA.text = match.scoreTeamA.ToString();
        txtScoreB.text = match.scoreTeamB.ToString();
        txtSetA.text = match.setTeamA.ToString();
        txtSetB.text = match.setTeamB.ToString();
    }

    /// <summary>
    /// Shows the grey backdrop and moves its alpha one frame's step towards 1; called on every
    /// frame of a fade.
    /// </summary>
    public void FadeOut()
    {
        if (!imgGreyBackground.gameObject.activeSelf)
        {
            imgGreyBackground.gameObject.SetActive(true);
        }

        Color color = imgGreyBackground.color;
        float alpha = Mathf.MoveTowards(color.a, 1f, fadeSpeed * Time.deltaTime);
        imgGreyBackground.color = new Color(color.r, color.g, color.b, alpha);
    }

    /// <summary>
    /// True when the backdrop has reached full alpha, or when it is not shown (a state change hides
    /// it), so there is no fade left to wait for.
    /// </summary>
    public bool FadeOutEnded()
    {
        if (!imgGreyBackground.gameObject.activeSelf)
        {
            return true;
        }
        return imgGreyBackground.color.a >= 1f;
    }
}
