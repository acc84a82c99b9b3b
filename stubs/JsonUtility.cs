// Stand-in for UnityEngine.JsonUtility: FromJson only (no ToJson, FromJsonOverwrite, dictionaries or polymorphism).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using K = System.Text.Json.JsonValueKind;

namespace UnityEngine
{
    public static class JsonUtility
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default(T);
            }
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                return (T)Read(doc.RootElement, typeof(T), null);
            }
        }

        // Converts e to type t; a value that does not fit leaves cur, the field's present value.
        static object Read(JsonElement e, Type t, object cur)
        {
            K k = e.ValueKind;
            bool scalar = k == K.String || k == K.Number || k == K.True || k == K.False;
            string s = k == K.String ? e.GetString() : e.GetRawText();
            if (t == typeof(string))
            {
                return scalar ? s : cur;
            }
            if (t.IsPrimitive || t == typeof(decimal))
            {
                if (!scalar || !double.TryParse(k == K.True ? "1" : k == K.False ? "0" : s, NumberStyles.Float, CultureInfo.InvariantCulture, out double d))
                {
                    return t == typeof(bool) && bool.TryParse(s, out bool b) ? b : cur;
                }
                try
                {
                    return t == typeof(bool) ? d != 0 : Convert.ChangeType(d, t, CultureInfo.InvariantCulture);
                }
                catch
                {
                    return cur;
                }
            }
            Type el = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
            if (el != null)
            {
                if (k != K.Array)
                {
                    return cur;
                }
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(el));
                foreach (JsonElement i in e.EnumerateArray())
                {
                    list.Add(Read(i, el, el.IsValueType ? Activator.CreateInstance(el) : null));
                }
                if (!t.IsArray)
                {
                    return list;
                }
                Array a = Array.CreateInstance(el, list.Count);
                list.CopyTo(a, 0);
                return a;
            }
            if (k != K.Object || t.IsAbstract || t.IsInterface || typeof(Object).IsAssignableFrom(t))
            {
                return cur;
            }
            object o = cur ?? (t.GetConstructor(All, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t));
            for (Type b = t; b != null; b = b.BaseType)
            {
                foreach (FieldInfo f in b.GetFields(All | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && e.TryGetProperty(f.Name, out JsonElement v))
                    {
                        f.SetValue(o, Read(v, f.FieldType, f.GetValue(o)));
                    }
                }
            }
            return o;
        }
    }
}
