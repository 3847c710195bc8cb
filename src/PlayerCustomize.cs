using UnityEngine;

/// <summary>
/// The body renderer of a replay player and the material whose texture shows the squad's kit.
/// </summary>
public class PlayerCustomize : MonoBehaviour
{
    public GameObject m_Body;
    public Material m_BodyMaterial;

    /// <summary>
    /// The parameter is the Resources path of a skin material (for example
    /// "Characters Customizable/Man Materials/Skin_Color2"); it replaces the body's skin slots,
    /// the materials named Skin_Color*. An empty string or a missing material keeps the skin.
    /// </summary>
    public void ConfigurePlayer(string szParams)
    {
        if (string.IsNullOrEmpty(szParams))
            return;

        Material skinMaterial = Resources.Load(szParams, typeof(Material)) as Material;
        if (skinMaterial == null)
            return;

        // materials returns a copy, so the array is written back after the change.
        Renderer bodyRenderer = m_Body.GetComponent<Renderer>();
        Material[] materials = bodyRenderer.materials;
        for (int i = 0; i < materials.Length; i++)
        {
            if (materials[i].name.StartsWith("Skin_Color"))
            {
                materials[i] = skinMaterial;
            }
        }
        bodyRenderer.materials = materials;
    }
}
