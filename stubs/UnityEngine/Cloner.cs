// Stand-in for Unity's Instantiate: clones a GameObject tree and its components' serialized fields, pointing in-tree references at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Assembly msEngine = typeof(Object).Assembly;
		static readonly Dictionary<Type, FieldInfo[]> msFields = new Dictionary<Type, FieldInfo[]>();

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if(original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if((object)go == null && (object)comp == null)
			{
				Object copy = (Object)CloneObject(original, new Dictionary<object, object>(), 0);
				copy.mName = original.mName + "(Clone)";
				return copy;
			}
			GameObject root = (object)go != null ? go : comp.mGameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject clone = CloneTree(root, null, map);
			clone.mName = root.mName + "(Clone)";
			foreach(KeyValuePair<object, object> e in new List<KeyValuePair<object, object>>(map))
				if(e.Key is Component)
					CopyFields(e.Key, e.Value, map);
			clone.mTransform.mLocalPosition = position ?? root.mTransform.position;
			clone.mTransform.mLocalRotation = rotation ?? root.mTransform.rotation;
			if(clone.activeInHierarchy)
				Engine.Propagate(clone, true);
			return (object)go != null ? (Object)clone : (Object)map[comp];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject clone = new GameObject(source.mName, source.mTransform is RectTransform);
			clone.mActiveSelf = source.mActiveSelf;
			clone.mLayer = source.mLayer;
			map[source] = clone;
			map[source.mTransform] = clone.mTransform;
			foreach(Component c in source.mComponents)
			{
				if(c is Transform)
					continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				clone.Attach(copy);
				map[c] = copy;
			}
			if(parent != null)
			{
				clone.mTransform.mParent = parent;
				parent.mChildren.Add(clone.mTransform);
			}
			foreach(Transform child in source.mTransform.mChildren)
				CloneTree(child.mGameObject, clone.mTransform, map);
			return clone;
		}

		// Serialized fields as Unity picks them: in game types the public or [SerializeField] ones of a
		// serializable type; in the stand-in's own types every field not marked [NonSerialized].
		static FieldInfo[] SerializedFields(Type type)
		{
			lock(msFields)
			{
				FieldInfo[] result;
				if(msFields.TryGetValue(type, out result))
					return result;
				List<FieldInfo> list = new List<FieldInfo>();
				for(Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach(FieldInfo f in t.GetFields(Fields))
					{
						if(f.IsStatic || f.IsLiteral || f.IsNotSerialized)
							continue;
						if(t.Assembly == msEngine)
						{
							if(!f.IsInitOnly)
								list.Add(f);
						}
						else if(!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))
							list.Add(f);
					}
				result = list.ToArray();
				msFields[type] = result;
				return result;
			}
		}

		static bool IsSerializable(Type t)
		{
			if(t.IsArray)
				return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
			if(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializableElement(t.GetGenericArguments()[0]);
			return IsSerializableElement(t);
		}

		static bool IsSerializableElement(Type t)
		{
			if(t.IsPrimitive || t.IsEnum || t == typeof(string))
				return true;
			if(typeof(Object).IsAssignableFrom(t) || t.Assembly == msEngine)
				return !typeof(Delegate).IsAssignableFrom(t);
			if(t.IsArray || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t))
				return false;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			foreach(FieldInfo f in SerializedFields(source.GetType()))
				f.SetValue(target, CopyValue(f.GetValue(source), map, 0));
		}

		static object CopyValue(object value, Dictionary<object, object> map, int depth)
		{
			// A null field stays null in the clone, whereas Unity's serializer gives a null field
			// of a custom serializable class a new instance.
			if(value == null)
				return null;
			Object obj = value as Object;
			if((object)obj != null)
			{
				object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			Type t = value.GetType();
			if(t.IsPrimitive || t.IsEnum || value is string)
				return value;
			if(value is Delegate)
				return CopyDelegate((Delegate)value, map);
			if(depth > 10)
				return value;
			Array array = value as Array;
			if(array != null)
			{
				Array copy = (Array)array.Clone();
				for(int i = 0; i < copy.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach(object item in (IList)value)
					list.Add(CopyValue(item, map, depth + 1));
				return list;
			}
			if(t.Assembly == msEngine && t.IsValueType)
				return value;
			if(t.Assembly == msEngine || t.IsDefined(typeof(SerializableAttribute), false))
				return CloneObject(value, map, depth + 1);
			return value;
		}

		static object CloneObject(object value, Dictionary<object, object> map, int depth)
		{
			Type t = value.GetType();
			object copy;
			if(t.IsValueType)
				copy = RuntimeHelpers.GetUninitializedObject(t);
			else if(t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				copy = Activator.CreateInstance(t, true);
			else
				copy = RuntimeHelpers.GetUninitializedObject(t);
			foreach(FieldInfo f in SerializedFields(t))
				f.SetValue(copy, CopyValue(f.GetValue(value), map, depth));
			return copy;
		}

		// A listener whose target lies in the cloned tree calls the clone's method instead.
		static Delegate CopyDelegate(Delegate d, Dictionary<object, object> map)
		{
			Delegate result = null;
			foreach(Delegate part in d.GetInvocationList())
			{
				object target;
				Delegate copy = part;
				if(part.Target != null && map.TryGetValue(part.Target, out target))
					copy = Delegate.CreateDelegate(part.GetType(), target, part.Method);
				result = Delegate.Combine(result, copy);
			}
			return result;
		}
	}
}
