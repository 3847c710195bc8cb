// Stands in for the engine's rendering types (UnityEngine.Camera, Renderer, MeshRenderer, SkinnedMeshRenderer,
// Material, Texture, Texture2D, Sprite, Light). Nothing is drawn; they keep the state the game reads back.

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		/// <summary>The first active, enabled camera whose GameObject is tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					foreach (Camera cam in go.GetComponents<Camera>())
					{
						if (cam.enabled)
							return cam;
					}
				}
				return null;
			}
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;

		[SerializeField] Material[] m_Materials = new Material[] { new Material { name = "Default-Material" } };
		// Whether m_Materials holds this renderer's own instances (the first read of `materials` makes them).
		bool m_Instanced;

		Material[] Slots
		{
			get { return m_Materials ?? (m_Materials = new Material[0]); }
		}

		static Material Instance(Material m)
		{
			if (m == null)
				return null;
			Material copy = new Material(m);
			string name = copy.name ?? "";
			if (!name.EndsWith(" (Instance)"))
				copy.name = name + " (Instance)";
			return copy;
		}

		/// <summary>This renderer's own material instances; the first read replaces the shared ones by copies.</summary>
		public Material[] materials
		{
			get
			{
				if (!m_Instanced)
					materials = Slots;
				return (Material[])m_Materials.Clone();
			}
			set
			{
				Material[] own = new Material[value == null ? 0 : value.Length];
				for (int i = 0; i < own.Length; i++)
					own[i] = Instance(value[i]);
				m_Materials = own;
				m_Instanced = true;
			}
		}

		public Material material
		{
			get
			{
				Material[] all = materials;
				return all.Length > 0 ? all[0] : null;
			}
			set
			{
				Material[] all = materials;
				if (all.Length == 0)
					all = new Material[1];
				all[0] = value;
				materials = all;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])Slots.Clone(); }
			set
			{
				m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
				m_Instanced = false;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	/// <summary>Nothing reads a texture, colour or offset back, so none is kept.</summary>
	public class Material : Object
	{
		public Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
		}

		public void SetTexture(string propertyName, Texture texture)
		{
		}

		public void SetColor(string propertyName, Color color)
		{
		}

		public void SetTextureOffset(string propertyName, Vector2 offset)
		{
		}
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class Sprite : Object
	{
	}

	public class Light : Behaviour
	{
	}
}
