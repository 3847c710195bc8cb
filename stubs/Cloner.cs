// Stands in for the engine's Instantiate: everything the game instantiates is a prefab asset, rebuilt by
// its registered builder.
namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (original == null)
			{
				Debug.LogError("The Object you want to instantiate is null.");
				return null;
			}
			GameObject go = (GameObject)original;
			GameObject root = null;
			Engine.Build(() =>
			{
				root = go.m_PrefabBuilder();
				root.m_Name = go.m_Name + "(Clone)";
				if (place)
				{
					root.transform.position = position;
					root.transform.rotation = rotation;
				}
			});
			return root;
		}
	}
}
