// Stand-in for the engine's serializer: which fields it keeps (public or [SerializeField]), the
// defaults it gives them (a null string "", a null array or List an empty one, a null
// [Serializable] class a new instance), and the field copy that Instantiate makes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serializer
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField)));

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Declared))
                    if (IsSerialized(f)) yield return f;
        }

        static bool IsPlainSerializable(Type t) =>
            t.IsClass && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);

        static bool IsKept(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsPlainSerializable(t) || (t.IsValueType && t.Assembly == engine);

        static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        /// <summary>Gives each null serialized field the value the engine's serializer would.</summary>
        internal static void FillDefaults(object target, int depth = 0)
        {
            // Nesting below depth 7 is left with its nulls here; the engine's serializer goes ten
            // levels deep.
            if (target == null || depth > 7) return;
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (f.DeclaringType.Assembly == engine) continue;
                Type t = f.FieldType;
                object v = f.GetValue(target);
                if (v != null)
                {
                    if (IsPlainSerializable(t)) FillDefaults(v, depth + 1);
                    continue;
                }
                Type element = ElementType(t);
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray && IsKept(element)) f.SetValue(target, Array.CreateInstance(element, 0));
                else if (element != null && IsKept(element)) f.SetValue(target, Activator.CreateInstance(t));
                else if (IsPlainSerializable(t) && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    object inner = Activator.CreateInstance(t);
                    FillDefaults(inner, depth + 1);
                    f.SetValue(target, inner);
                }
            }
        }

        /// <summary>Copies a component's state into its clone, pointing references inside the copied tree at the copies.</summary>
        internal static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue;
                bool engineType = t.Assembly == engine;
                foreach (FieldInfo f in t.GetFields(Declared))
                    if (!f.IsStatic && (engineType || IsSerialized(f)))
                        f.SetValue(to, Copy(f.GetValue(from), map, 0));
            }
            if (from is Behaviour b) ((Behaviour)to).SetEnabledQuietly(b.enabled);
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _: return v;
                // A delegate is shared with the clone here; the engine does not serialize delegate
                // types, so its Instantiate copies none.
                case Delegate _: return v;
                case Array a:
                    Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                    return copy;
            }
            Type t = v.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v) list.Add(Copy(item, map, depth + 1));
                return list;
            }
            if (IsPlainSerializable(t) && depth < 10)
            {
                object inner = Activator.CreateInstance(t, true);
                // All instance fields of a nested class are copied, private ones without
                // [SerializeField] too, while the engine's Instantiate carries over only
                // serialized fields.
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (FieldInfo f in bt.GetFields(Declared))
                        if (!f.IsStatic) f.SetValue(inner, Copy(f.GetValue(v), map, depth + 1));
                return inner;
            }
            // Other values, such as a Dictionary, are shared with the original here; the engine
            // does not copy fields of types it cannot serialize.
            return v;
        }
    }
}
