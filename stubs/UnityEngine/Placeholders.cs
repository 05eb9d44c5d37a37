// Stand-in of the Unity engine (not the engine): what a scene would have serialized into a
// component's fields. An empty field of an engine object or of a component gets a blank
// placeholder (a child object with that component) when the component is added, an empty array or
// list an empty one, as the engine's loader would leave them. A scene's singletons are found, not
// placed, so their fields stay empty.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        static int _depth;

        internal static void Fill(Component component)
        {
            if (_depth > 2) return;
            _depth++;
            try { FillFields(component); } finally { _depth--; }
        }

        static void FillFields(Component component)
        {
            for (var t = component.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.GetValue(component) != null) continue;
                    if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) continue;
                    var value = Create(field.FieldType, field.Name, component);
                    if (value != null) field.SetValue(component, value);
                }
            }
        }

        static object Create(Type type, string name, Component owner)
        {
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>)) return Activator.CreateInstance(type);
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type) || IsSingleton(type)) return null;
            if (type.Assembly != typeof(Object).Assembly && !typeof(Component).IsAssignableFrom(type)) return null;
            if (type == typeof(GameObject)) return Child(owner, name);
            if (typeof(Component).IsAssignableFrom(type))
            {
                // A reference to another component on the same object, or to a game component
                // further up the hierarchy, points at that one, as the scene's would.
                for (var t = owner.transform; t != null; t = type.Assembly == typeof(Object).Assembly ? null : t.parent)
                    if (t.gameObject.GetComponent(type) is Component existing && existing != owner) return existing;
                var child = Child(owner, name);
                return type == typeof(Transform) ? child.transform : child.GetComponent(type) ?? child.AddComponent(type);
            }
            var constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (constructor == null) return null;
            var blank = (Object)constructor.Invoke(null);
            blank.name = name;
            return blank;
        }

        static bool IsSingleton(Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
                if (t.IsGenericType && t.Name.StartsWith("SingletonMonobehaviour")) return true;
            return false;
        }

        static GameObject Child(Component owner, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(owner.transform);
            return child;
        }
    }
}
