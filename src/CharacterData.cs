using UnityEngine;

/// <summary>
/// One character's choices. Hair, facial hair, hat and glasses use -1 for none; the field values
/// here are the plain defaults of a character that was never saved.
/// </summary>
[System.Serializable]
public class CharacterData
{
    public int characterIndex = 0;
    public int skinIndex = 0;
    public int hairIndex = 0;
    public int hairColorIndex = 0;
    public int facialHairIndex = -1;
    public int facialHairColorIndex = 0;
    public int eyeColorIndex = 0;
    public int hatIndex = -1;
    public int glassesIndex = -1;
}
