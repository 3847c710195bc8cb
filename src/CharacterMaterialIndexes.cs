using UnityEngine;

/// <summary>
/// The material slots of a character's mesh that hold the uniform, the skin and the eyes.
/// </summary>
public class CharacterMaterialIndexes : MonoBehaviour
{
    public int uniform = 0;
    public int skin = 1;
    public int eyes = 2;
}
