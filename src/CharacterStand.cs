/*
 * Keeps one character's choices on a customization stand and shows the matching model as a child
 * of the stand. LoadCharacter stores the team and the CharacterData, then builds the model. Each
 * Load, LoadNext and LoadPrevious method writes one index into that same data object and rebuilds
 * the whole model through ShowCharacter, which replaces the old model with a new prefab plus its
 * materials and head parts. Because the uniform is picked by team, LoadCharacter should run before
 * the other loaders; until then team is 0. Rotation is separate from these calls: Update turns the
 * stand while isRotating is set, and ResetRotation restores the pose from Awake.
 */
using UnityEngine;

/// <summary>
/// One stand of the customization screen: holds a character's choices, shows the character built
/// from them as a child of the stand, and turns while rotation is on.
/// </summary>
public class CharacterStand : MonoBehaviour
{
    public Collider colliderRef;
    /// <summary>
    /// The loaders write into this object rather than into a copy, so the caller that passed it to
    /// LoadCharacter sees every change.
    /// </summary>
    public CharacterData characterData;
    /// <summary>
    /// uniform is indexed by team to name the uniform material used by ShowCharacter.
    /// </summary>
    public TeamAssetData teamAssetData;

    // Degrees per second around the vertical axis.
    public float rotationSpeed = 90f;

    private bool isRotating;
    /// <summary>
    /// The local rotation at load, which ResetRotation goes back to after any spinning.
    /// </summary>
    private Quaternion startRotation;
    /// <summary>
    /// The model currently shown; ShowCharacter destroys it before building the next one.
    /// </summary>
    private GameObject characterObject;
    /// <summary>
    /// Index into teamAssetData.uniform; only LoadCharacter sets it.
    /// </summary>
    private int team;

    void Awake()
    {
        startRotation = transform.localRotation;
    }

    void Update()
    {
        if (isRotating)
        {
            // The turn scales with frame time, so at 90 degrees per second and 60 frames per
            // second each frame turns the stand 1.5 degrees.
            transform.Rotate(0f, rotationSpeed * Time.deltaTime, 0f);
        }
    }

    public void LoadCharacter(int index, int team, bool isMale, CharacterData data)
    {
        // Set before ShowCharacter, because the uniform material is chosen from it.
        this.team = team;
        characterData = data;
        ShowCharacter(isMale);
    }

    /// <summary>
    /// The selected character turns to face the camera; the stand's collider stays on.
    /// </summary>
    public void SelectThisCharacter()
    {
        ResetRotation();
    }

    public void DeselectThisCharacter()
    {
        StopRotation();
    }

    public void StartRotation()
    {
        isRotating = true;
    }

    public void StopRotation()
    {
        isRotating = false;
    }

    public void ResetRotation()
    {
        transform.localRotation = startRotation;
    }

    /// <summary>
    /// Pulls every choice into the given ranges (the last valid value for one that is too high);
    /// a female character has no facial hair.
    /// </summary>
    public void CheckLimitsForGender(bool isMale, int characterMeshCount, int skinToneCount, int hairCount, int hairColorCount, int hatCount, int glassesCount)
    {
        // Character and skin have no "none", so they stay in 0..count-1. For example,
        // characterIndex 7 with 5 meshes becomes 4.
        characterData.characterIndex = Mathf.Clamp(characterData.characterIndex, 0, characterMeshCount - 1);
        characterData.skinIndex = Mathf.Clamp(characterData.skinIndex, 0, skinToneCount - 1);
        // Hair, hat and glasses keep -1 as a valid "none" value. Facial hair is left unclamped for
        // men.
        characterData.hairIndex = Mathf.Clamp(characterData.hairIndex, -1, hairCount - 1);
        characterData.hairColorIndex = Mathf.Clamp(characterData.hairColorIndex, 0, hairColorCount - 1);
        characterData.hatIndex = Mathf.Clamp(characterData.hatIndex, -1, hatCount - 1);
        characterData.glassesIndex = Mathf.Clamp(characterData.glassesIndex, -1, glassesCount - 1);

        if (!isMale)
        {
            characterData.facialHairIndex = -1;
        }
    }

    // Next/Previous step through 0..count-1 and wrap at both ends. Hair, facial hair, hat and
    // glasses also have -1 (none) as the step before 0, so their cycle is -1..count-1.
    private static int Step(int value, int step, int count, bool hasNone)
    {
        // For example, with hasNone and count 3, stepping forward from 2 gives 3, which wraps to
        // -1, and stepping back from -1 gives -2, which wraps to 2. Without none and count 4,
        // stepping back from 0 wraps to 3. Only a step of ±1 lands correctly.
        int first = hasNone ? -1 : 0;
        value += step;
        if (value > count - 1)
            value = first;
        if (value < first)
            value = count - 1;
        return value;
    }

    public void LoadNextCharacter(int count, bool isMale)
    {
        characterData.characterIndex = Step(characterData.characterIndex, 1, count, false);
        ShowCharacter(isMale);
    }

    public void LoadPreviousCharacter(int count, bool isMale)
    {
        characterData.characterIndex = Step(characterData.characterIndex, -1, count, false);
        ShowCharacter(isMale);
    }

    public void LoadSkin(int index, bool isMale)
    {
        characterData.skinIndex = index;
        ShowCharacter(isMale);
    }

    public void LoadNextSkin(int count, bool isMale)
    {
        characterData.skinIndex = Step(characterData.skinIndex, 1, count, false);
        ShowCharacter(isMale);
    }

    public void LoadPreviousSkin(int count, bool isMale)
    {
        characterData.skinIndex = Step(characterData.skinIndex, -1, count, false);
        ShowCharacter(isMale);
    }

    public void LoadNextHair(int count, bool isMale)
    {
        characterData.hairIndex = Step(characterData.hairIndex, 1, count, true);
        ShowCharacter(isMale);
    }

    public void LoadPreviousHair(int count, bool isMale)
    {
        characterData.hairIndex = Step(characterData.hairIndex, -1, count, true);
        ShowCharacter(isMale);
    }

    public void LoadHairColor(int index, bool isMale)
    {
        characterData.hairColorIndex = index;
        ShowCharacter(isMale);
    }

    public void LoadNextHairColor(int count, bool isMale)
    {
        characterData.hairColorIndex = Step(characterData.hairColorIndex, 1, count, false);
        ShowCharacter(isMale);
    }

    public void LoadPreviousHairColor(int count, bool isMale)
    {
        characterData.hairColorIndex = Step(characterData.hairColorIndex, -1, count, false);
        ShowCharacter(isMale);
    }

    public void LoadNextFacialHair(int count, bool isMale)
    {
        characterData.facialHairIndex = Step(characterData.facialHairIndex, 1, count, true);
        ShowCharacter(isMale);
    }

    public void LoadPreviousFacialHair(int count, bool isMale)
    {
        characterData.facialHairIndex = Step(characterData.facialHairIndex, -1, count, true);
        ShowCharacter(isMale);
    }

    public void LoadFacialHairColor(int index, bool isMale)
    {
        characterData.facialHairColorIndex = index;
        ShowCharacter(isMale);
    }

    public void LoadEyeColor(int index, bool isMale)
    {
        characterData.eyeColorIndex = index;
        ShowCharacter(isMale);
    }

    public void LoadNextEyeColor(int count, bool isMale)
    {
        characterData.eyeColorIndex = Step(characterData.eyeColorIndex, 1, count, false);
        ShowCharacter(isMale);
    }

    public void LoadPreviousEyeColor(int count, bool isMale)
    {
        characterData.eyeColorIndex = Step(characterData.eyeColorIndex, -1, count, false);
        ShowCharacter(isMale);
    }

    public void LoadNextHat(int count, bool isMale)
    {
        characterData.hatIndex = Step(characterData.hatIndex, 1, count, true);
        ShowCharacter(isMale);
    }

    public void LoadPreviousHat(int count, bool isMale)
    {
        characterData.hatIndex = Step(characterData.hatIndex, -1, count, true);
        ShowCharacter(isMale);
    }

    public void LoadNextGlasses(int count, bool isMale)
    {
        characterData.glassesIndex = Step(characterData.glassesIndex, 1, count, true);
        ShowCharacter(isMale);
    }

    public void LoadPreviousGlasses(int count, bool isMale)
    {
        characterData.glassesIndex = Step(characterData.glassesIndex, -1, count, true);
        ShowCharacter(isMale);
    }

    /// <summary>
    /// Replaces the shown character with one built from characterData, from the same resources
    /// as the match's players. A female character never shows facial hair.
    /// </summary>
    private void ShowCharacter(bool isMale)
    {
        // Cleared in the data itself, so a switch to a female model also drops a facial hair index
        // saved for a male.
        if (!isMale)
        {
            characterData.facialHairIndex = -1;
        }

        if (characterObject != null)
        {
            Destroy(characterObject);
        }

        string folder = "Characters Customizable/";
        string gender = isMale ? "Man" : "Girl";
        string materialFolder = folder + gender + " Materials/";

        // The prefab path is built from the folder, the gender and the index; characterIndex 2 for
        // a man loads "Characters Customizable/Man2_Prefab".
        characterObject = Instantiate(Resources.Load(folder + gender + characterData.characterIndex + "_Prefab")) as GameObject;
        // The local position and rotation are zeroed after parenting, so the model stands at the
        // stand's origin, faces the stand's forward and turns with it.
        characterObject.transform.SetParent(transform);
        characterObject.transform.localPosition = Vector3.zero;
        characterObject.transform.localRotation = Quaternion.identity;

        // materials returns a copy, so the array is written back after the three slots change.
        SkinnedMeshRenderer meshRenderer = characterObject.GetComponentInChildren<SkinnedMeshRenderer>();
        CharacterMaterialIndexes materialIndexes = characterObject.GetComponent<CharacterMaterialIndexes>();
        Material[] characterMaterials = meshRenderer.materials;
        // Every character of one team gets the same uniform material name; only the gender folder
        // differs.
        characterMaterials[materialIndexes.uniform] = LoadMaterial(materialFolder + teamAssetData.uniform[team]);
        // For example, skinIndex 1 for a woman loads "Characters Customizable/Girl
        // Materials/Skin_Color1".
        characterMaterials[materialIndexes.skin] = LoadMaterial(materialFolder + "Skin_Color" + characterData.skinIndex);
        characterMaterials[materialIndexes.eyes] = LoadMaterial(materialFolder + "Eye_Color" + characterData.eyeColorIndex);
        meshRenderer.materials = characterMaterials;

        // The prefab's root must carry CharacterAttachmentPoints; every part below is attached to
        // its head transform.
        Transform head = characterObject.GetComponent<CharacterAttachmentPoints>().head;
        if (characterData.hairIndex > -1)
        {
            // The hair material depends on both style and colour, for example "Hair2_Color0", so
            // each hair style has its own colour set.
            Attach(head, folder + gender + "Hair" + characterData.hairIndex + "_Prefab",
                   materialFolder + "Hair" + characterData.hairIndex + "_Color" + characterData.hairColorIndex);
        }
        // Facial hair only exists for men.
        if (characterData.facialHairIndex > -1)
        {
            // Reached only for men, because a female model's index was set to -1 above.
            Attach(head, folder + "Man_FacialHair" + characterData.facialHairIndex + "_Prefab",
                   folder + "Man Materials/FacialHair_Color" + characterData.facialHairColorIndex);
        }
        if (characterData.hatIndex > -1)
        {
            // Hats and glasses pass no material path, so they keep the material their prefab
            // brings.
            Attach(head, folder + gender + "Hat" + characterData.hatIndex + "_Prefab", null);
        }
        if (characterData.glassesIndex > -1)
        {
            Attach(head, folder + gender + "Glasses" + characterData.glassesIndex + "_Prefab", null);
        }
    }

    private static Material LoadMaterial(string path)
    {
        // The typed load combined with the cast yields null when the path holds no Material.
        return Resources.Load(path, typeof(Material)) as Material;
    }

    /// <summary>
    /// Puts a part on the head; with a material path, the part's renderer gets that material.
    /// </summary>
    private static void Attach(Transform head, string prefabPath, string materialPath)
    {
        GameObject part = Instantiate(Resources.Load(prefabPath)) as GameObject;
        part.transform.SetParent(head);
        part.transform.localPosition = Vector3.zero;
        // Zeroing the local position and angles puts the part's pivot on the head, so each part
        // prefab must be modelled relative to that point.
        part.transform.localEulerAngles = Vector3.zero;

        if (materialPath != null)
        {
            // Only the first Renderer found under the part gets the material, and setting
            // .material gives that renderer its own material instance.
            part.GetComponentInChildren<Renderer>().material = LoadMaterial(materialPath);
        }
    }
}
