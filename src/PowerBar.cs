using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// A team's super spike energy: each perfect gesture adds one unit, and when the bar is full the
/// super spike can be used, which empties it. The fill is shown by fillImage.fillAmount.
/// </summary>
public class PowerBar : MonoBehaviour
{
    public Image fillImage;
    public int energyMax = 5;           // perfect gestures needed to fill the bar
    public float flashSpeed = 10f;

    public bool startedFlash = false;   // a filledBarFlash coroutine is running

    protected int energy = 0;

    void Start()
    {
        ShowEnergy();
    }

    public void AddEnergy()
    {
        if (energy < energyMax)
        {
            energy++;
            ShowEnergy();
        }
    }

    public bool IsFilled()
    {
        return energy >= energyMax;
    }

    /// <summary>
    /// Empties the bar once the super spike has been used; a running flash stops with it.
    /// </summary>
    public void ResetEnergy()
    {
        energy = 0;
        ShowEnergy();
    }

    /// <summary>
    /// Blinks the fill while the bar stays full, then restores its colour.
    /// </summary>
    public IEnumerator filledBarFlash()
    {
        startedFlash = true;
        Color color = fillImage.color;

        while (IsFilled())
        {
            float alpha = 0.5f + 0.5f * Mathf.Sin(Time.realtimeSinceStartup * flashSpeed);
            fillImage.color = new Color(color.r, color.g, color.b, alpha);
            yield return null;
        }

        fillImage.color = color;
        startedFlash = false;
    }

    void ShowEnergy()
    {
        fillImage.fillAmount = (float)energy / energyMax;
    }
}
