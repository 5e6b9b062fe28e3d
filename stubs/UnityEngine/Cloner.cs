// Stand-in for the Unity engine's Instantiate: clones a whole hierarchy, gives the new components
// their field initialisers and then copies only the serialized fields, pointing references inside
// the hierarchy at their clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Fields are copied by reflection rather than through Unity's serializer. Unlike Unity, this
    /// stub copies fields typed object, lists of lists and arrays of arrays. Unity leaves those
    /// out, so in Unity the clone would keep its own field initialiser for them.
    /// </summary>
    static class Cloner
    {
        /// <summary>
        /// Given a null original, this stub fails with a NullReferenceException from source.name,
        /// while Unity throws an ArgumentException saying the object to instantiate is null.
        /// </summary>
        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var source = original is Component component ? component.gameObject : (GameObject)(Object)original;
            var clones = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = CloneTree(source, clones);
            foreach (var pair in clones.ToArray())
                if (pair.Key is Component from)
                    CopyFields(from, pair.Value, clones);
            copy.name = source.name + "(Clone)";
            copy.transform.Attach(parent);
            Messages.Refresh(copy);
            return (T)clones[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> clones)
        {
            var copy = new GameObject(source.name);
            copy.SetActiveSilently(source.activeSelf);
            clones[source] = copy;
            clones[source.transform] = copy.transform;
            foreach (var component in source.components.Skip(1).Where(c => !c.destroyed))
                clones[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType(), true));
            foreach (var child in source.transform.children)
                CloneTree(child.gameObject, clones).transform.Attach(copy.transform);
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> clones)
        {
            for (var type = from.GetType(); type != null && type != typeof(Object); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(field))
                        field.SetValue(to, CloneValue(field.GetValue(from), clones));
        }

        static bool IsSerialized(FieldInfo field) =>
            !field.IsInitOnly && !field.IsNotSerialized && (field.IsPublic || field.IsDefined(typeof(SerializeField))) && IsSerializable(field.FieldType);

        static bool IsSerializable(Type type)
        {
            if (typeof(Delegate).IsAssignableFrom(type))
                return false;
            if (type.IsArray)
                return IsSerializable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializable(type.GetGenericArguments()[0]);
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(object)
                || typeof(Object).IsAssignableFrom(type) || type.Namespace == "UnityEngine" && type.IsValueType
                || type.Attributes.HasFlag(TypeAttributes.Serializable);
        }

        static object CloneValue(object value, Dictionary<object, object> clones)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object engineObject:
                    return clones.TryGetValue(engineObject, out var clone) ? clone : engineObject;
                case string _:
                case ValueType _:
                    return value;
                case Array array:
                    var arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                        arrayCopy.SetValue(CloneValue(array.GetValue(i), clones), i);
                    return arrayCopy;
                case IList list:
                    var listCopy = (IList)Activator.CreateInstance(list.GetType());
                    foreach (var item in list)
                        listCopy.Add(CloneValue(item, clones));
                    return listCopy;
                default:
                    var copy = Activator.CreateInstance(value.GetType(), true);
                    CopyFields(value, copy, clones);
                    return copy;
            }
        }
    }
}
