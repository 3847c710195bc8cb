/*
 * Holds scene references to gesture buttons, attack panels and serve sliders, shared through a
 * static instance that stays null until Start runs.
 */
using UnityEngine;
using UnityEngine.UI;


public class GestureButtonsReferences : MonoBehaviour
{
    public static GestureButtonsReferences instance = null;
    public GameObject[] buttonBlock;
    public GameObject[] buttonServe;
    public GameObject[] panelSuperAttack;
    public GameObject[] buttonOverhand;
    public GameObject[] buttonUnderhand;
    public GameObject[] panelAttack;
    public Slider[] serveSlider;
    // Use this for initialization
    public void Start()
    {
        // Each Start overwrites the shared reference, so the last object to start is the one
        // others reach.
        instance = this;
    }
}
