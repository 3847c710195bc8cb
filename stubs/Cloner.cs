// Stands in for the engine's Instantiate: a prefab asset is rebuilt by its registered builder; a live
// GameObject (or a component's object) is copied with its children, components and serialized fields;
// other assets (materials etc.) are copied member by member.
using System;
using System.Collections.Generic;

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
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (!ReferenceEquals(comp, null)) go = comp.m_GameObject;
			if (ReferenceEquals(go, null)) return original.CloneShallow();

			GameObject root = null;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			Engine.Build(() =>
			{
				if (go.m_PrefabBuilder != null)
				{
					root = go.m_PrefabBuilder();
					if (ReferenceEquals(root, null)) return;
				}
				else
				{
					root = CopyHierarchy(go, map);
					root.transform.position = go.transform.position;
					root.transform.rotation = go.transform.rotation;
				}
				root.m_Name = go.m_Name + "(Clone)";
				if (place)
				{
					root.transform.position = position;
					root.transform.rotation = rotation;
				}
			});
			if (ReferenceEquals(root, null)) return null;
			if (ReferenceEquals(comp, null)) return root;
			Object mapped;
			if (map.TryGetValue(comp, out mapped)) return mapped;
			return root.GetComponent(comp.GetType());
		}

		static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
		{
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject copy = CopyObject(source, null, map, pairs);
			foreach (KeyValuePair<Component, Component> p in pairs)
			{
				Serializer.CopyFields(p.Key, p.Value, map);
				if (p.Key is Behaviour b) ((Behaviour)p.Value).m_Enabled = b.m_Enabled;
			}
			return copy;
		}

		static GameObject CopyObject(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject copy = new GameObject(source.m_Name);
			copy.m_ActiveSelf = source.m_ActiveSelf;
			copy.tag = source.tag;
			map[source] = copy;
			map[source.transform] = copy.transform;
			if (!ReferenceEquals(parent, null))
			{
				copy.transform.m_Parent = parent;
				parent.m_Children.Add(copy.transform);
			}
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			foreach (Component c in source.m_Components.ToArray())
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component cc = copy.AddComponent(c.GetType());
				map[c] = cc;
				pairs.Add(new KeyValuePair<Component, Component>(c, cc));
			}
			foreach (Transform child in source.transform.m_Children.ToArray())
			{
				CopyObject(child.m_GameObject, copy.transform, map, pairs);
			}
			return copy;
		}
	}
}
