// Stand-in for Unity's serialization as Instantiate uses it (headless .NET build): a clone gets
// the serialized fields of its original, with references inside the copied hierarchy pointed at
// the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class FieldCopy
    {
        static readonly Dictionary<Type, List<FieldInfo>> s_fields = new Dictionary<Type, List<FieldInfo>>();

        internal static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                f.SetValue(to, Copy(f.GetValue(from), map));
            }
        }

        // The fields Unity would serialize: a script's public and [SerializeField] fields, and
        // every field of the engine's own components but those marked [NonSerialized].
        static List<FieldInfo> Fields(Type type)
        {
            List<FieldInfo> list;
            if (s_fields.TryGetValue(type, out list))
            {
                return list;
            }
            list = new List<FieldInfo>();
            for (Type t = type; t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                    {
                        list.Add(f);
                    }
                }
            }
            s_fields[type] = list;
            return list;
        }

        static object Copy(object value, Dictionary<Object, Object> map)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object o)
            {
                Object copy;
                return map.TryGetValue(o, out copy) ? copy : o;
            }
            Type type = value.GetType();
            // Listeners added at run time are not serialized, so a clone's event has none.
            if (value is UnityEngine.Events.UnityEventBase)
            {
                return Activator.CreateInstance(type, true);
            }
            if (value is Array array)
            {
                Array result = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    result.SetValue(Copy(array.GetValue(i), map), i);
                }
                return result;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList result = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    result.Add(Copy(item, map));
                }
                return result;
            }
            // Every instance field of such a class is copied here, including private and
            // [NonSerialized] ones. Unity applies the same public-or-[SerializeField] rule to
            // these fields as it does to a script's.
            if (type.IsClass && type != typeof(string) && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(Object).Assembly)
            {
                object result = Activator.CreateInstance(type, true);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        f.SetValue(result, Copy(f.GetValue(value), map));
                    }
                }
                return result;
            }
            // Anything else comes back as is, including structs, dictionaries and classes without
            // [Serializable]. A clone therefore shares such an object with its original, and
            // object references inside a struct still point into the original hierarchy. Unity
            // remaps references inside serializable structs, and it leaves a field of a type it
            // does not serialize at the clone's own default.
            return value;
        }
    }
}
