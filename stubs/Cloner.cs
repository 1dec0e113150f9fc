// Stand-in for the Unity engine's Instantiate: clones a hierarchy the way the engine serializes it.
// Written from what src/ calls and the engine's documented serialization rules, not from the engine's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly Assembly Stubs = typeof(Cloner).Assembly;

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
            where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component component && !(component is Transform))
                {
                    CopyFields(component, pair.Value, map);
                    if (pair.Value is Behaviour behaviour)
                    {
                        behaviour.enabled = ((Behaviour)component).enabled;
                    }
                }
            }
            if (parent != null)
            {
                clone.transform.SetParent(parent, worldPositionStays);
            }
            if (position.HasValue)
            {
                clone.transform.position = position.Value;
                clone.transform.rotation = rotation.Value;
            }
            Engine.AwakeTree(clone);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name);
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone.SetActiveQuietly(source.activeSelf);
            if (source.transform is RectTransform rect)
            {
                RectTransform cloneRect = Transform.SwapToRect(clone);
                cloneRect.anchorMin = rect.anchorMin;
                cloneRect.anchorMax = rect.anchorMax;
                cloneRect.pivot = rect.pivot;
                cloneRect.sizeDelta = rect.sizeDelta;
            }
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localRotation = source.transform.localRotation;
            clone.transform.localScale = source.transform.localScale;
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component component in source.components)
            {
                if (component is Transform || component.destroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.gameObject = clone;
                clone.components.Add(copy);
                map[component] = copy;
            }
            foreach (Transform child in source.transform)
            {
                GameObject childClone = CloneTree(child.gameObject, map);
                childClone.transform.SetParent(clone.transform, false);
            }
            return clone;
        }

        // Game scripts keep their public and [SerializeField] fields; stand-in types all but [NonSerialized] ones.
        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type type = source.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(Behaviour)
                && type != typeof(Component) && type != typeof(object); type = type.BaseType)
            {
                bool stub = type.Assembly == Stubs;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsNotSerialized || field.IsInitOnly || typeof(Delegate).IsAssignableFrom(field.FieldType))
                    {
                        continue;
                    }
                    if (!stub && !field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
                    {
                        continue;
                    }
                    object value = field.GetValue(source);
                    if (Copy(value, map, out object copy))
                    {
                        field.SetValue(target, copy);
                    }
                }
            }
        }

        // Returns false for values the engine does not serialize, so the target keeps its own.
        private static bool Copy(object value, Dictionary<Object, Object> map, out object copy)
        {
            copy = value;
            // Null and every value type are copied as they are here. Unity serializes a custom
            // struct only if it is marked [Serializable], and gives a field of a [Serializable]
            // class type a new instance rather than null.
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return true;
            }
            if (value is Object obj)
            {
                copy = map.TryGetValue(obj, out Object mapped) ? mapped : obj;
                return true;
            }
            Type type = value.GetType();
            if (value is Array array)
            {
                Array result = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    Copy(array.GetValue(i), map, out object element);
                    result.SetValue(element, i);
                }
                copy = result;
                return true;
            }
            // Lists of lists are copied here as well, while Unity's serializer does not serialize
            // nested lists or arrays of arrays directly.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList result = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    Copy(item, map, out object element);
                    result.Add(element);
                }
                copy = result;
                return true;
            }
            if ((type.Attributes & TypeAttributes.Serializable) != 0 && !(value is Delegate))
            {
                copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map);
                return true;
            }
            return false;
        }
    }
}
