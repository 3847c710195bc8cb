// Stands in for the engine's serializer: what a new component's serialized fields hold (null [Serializable]
// classes, lists, arrays and strings are filled in, as the engine does when it loads a component), and the
// field-by-field copy that Instantiate makes of a live object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Serializer
	{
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

		/// <summary>Copies the serialized fields of `from` into `to`; references to objects in `map` are redirected to their copies.</summary>
		internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType()))
			{
				f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null) return null;
			Object uo = value as Object;
			if (!ReferenceEquals(uo, null))
			{
				Object copy;
				return map.TryGetValue(uo, out copy) ? copy : uo;
			}
			Type t = value.GetType();
			if (depth > MaxDepth) return value;
			if (t.IsArray && t.GetArrayRank() == 1)
			{
				Array src = (Array)value;
				Array dst = Array.CreateInstance(t.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++) dst.SetValue(CopyValue(src.GetValue(i), map, depth + 1), i);
				return dst;
			}
			if (ListElement(t) != null)
			{
				IList src = (IList)value;
				IList dst = (IList)Activator.CreateInstance(t);
				foreach (object o in src) dst.Add(CopyValue(o, map, depth + 1));
				return dst;
			}
			if (IsInlineClass(t))
			{
				object dst = Activator.CreateInstance(t, true);
				foreach (FieldInfo f in SerializedFields(t)) f.SetValue(dst, CopyValue(f.GetValue(value), map, depth + 1));
				return dst;
			}
			return value;
		}
	}
}
