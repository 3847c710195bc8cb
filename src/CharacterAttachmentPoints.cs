using UnityEngine;

/// <summary>
/// Where hair, facial hair, hats and glasses are attached to a character.
/// </summary>
public class CharacterAttachmentPoints : MonoBehaviour
{
    public Transform head;
}
