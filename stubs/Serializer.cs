// Stands in for the engine's serializer: what a new component's serialized fields hold (null [Serializable]
// classes, lists, arrays and strings are filled in, as the engine does when it loads a component).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Serializer
	{
		/// <summary>
		/// Nesting is filled to depth 7, which is eight levels counting the component itself;
		/// Unity's serializer goes ten levels deep before it warns about the depth limit.
		/// </summary>
		const int MaxDepth = 7;
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		/// <summary>Public and [SerializeField] instance fields, base classes included, up to the engine's own types.</summary>
		internal static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] result;
			if (s_Fields.TryGetValue(type, out result)) return result;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) list.Add(f);
				}
			}
			result = list.ToArray();
			s_Fields[type] = result;
			return result;
		}

		/// <summary>A class the serializer stores inline: [Serializable], not an engine object, not a system type.</summary>
		static bool IsInlineClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
				&& !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
				&& t.Assembly != typeof(object).Assembly && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
		}

		static Type ListElement(Type t)
		{
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
		}

		internal static void FillDefaults(object target) { Fill(target, 0, new HashSet<Type>()); }

		static void Fill(object target, int depth, HashSet<Type> stack)
		{
			Type type = target.GetType();
			// A type already being filled further up the chain is skipped, so a field that refers
			// back to its own type stays null. Unity instead keeps creating instances down to its
			// depth limit and warns about a possible cycle.
			if (depth > MaxDepth || !stack.Add(type)) return;
			foreach (FieldInfo f in SerializedFields(type))
			{
				Type ft = f.FieldType;
				object value = f.GetValue(target);
				if (ft == typeof(string))
				{
					if (value == null) f.SetValue(target, "");
				}
				else if (ft.IsArray && ft.GetArrayRank() == 1)
				{
					Array a = value as Array;
					if (a == null) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
					else FillElements(a, ft.GetElementType(), depth, stack);
				}
				else if (ListElement(ft) != null)
				{
					IList l = value as IList;
					if (l == null) f.SetValue(target, Activator.CreateInstance(ft));
					else FillElements(l, ListElement(ft), depth, stack);
				}
				else if (IsInlineClass(ft) && !stack.Contains(ft))
				{
					if (value == null)
					{
						value = Activator.CreateInstance(ft, true);
						f.SetValue(target, value);
					}
					Fill(value, depth + 1, stack);
				}
			}
			stack.Remove(type);
		}

		static void FillElements(IList list, Type element, int depth, HashSet<Type> stack)
		{
			if (!IsInlineClass(element) || stack.Contains(element)) return;
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i] == null) list[i] = Activator.CreateInstance(element, true);
				Fill(list[i], depth + 1, stack);
			}
		}
	}
}
