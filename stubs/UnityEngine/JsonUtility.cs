// Stand-in for UnityEngine.JsonUtility over System.Text.Json with Unity's rules (fields only, enums as numbers, no constructor needed); also the serialized-field rules Instantiate uses.
#pragma warning disable SYSLIB0050
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions compact = Options(false);
        static readonly JsonSerializerOptions pretty = Options(true);

        static JsonSerializerOptions Options(bool indented)
        {
            var resolver = new DefaultJsonTypeInfoResolver();
            resolver.Modifiers.Add(UseFields);
            return new JsonSerializerOptions
            {
                TypeInfoResolver = resolver,
                WriteIndented = indented,
                NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
            };
        }

        // Replaces the property list with Unity's serialized fields; null strings, lists and nested objects are written empty as Unity does.
        static void UseFields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            info.Properties.Clear();
            foreach (var field in Serialization.UnityFields(info.Type))
            {
                // Fields that hold a UnityEngine.Object reference are left out of the JSON in this
                // stub, whereas Unity's JsonUtility writes such references as instance IDs.
                if (typeof(Object).IsAssignableFrom(field.FieldType)) continue;
                var f = field;
                var p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                p.Get = o => f.GetValue(o) ?? Serialization.Empty(f.FieldType);
                p.Set = (o, v) => f.SetValue(o, v);
                info.Properties.Add(p);
            }
            if (!info.Type.IsValueType)
            {
                var type = info.Type;
                info.CreateObject = () => Serialization.Create(type);
            }
        }

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : compact);
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            try
            {
                // In this stub, a type derived from UnityEngine.Object is deserialized like any
                // other class, while Unity's FromJson rejects MonoBehaviour and ScriptableObject
                // types with an ArgumentException and leaves them to FromJsonOverwrite.
                return JsonSerializer.Deserialize(json, type, compact);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }
    }

    // Which fields Unity serializes, shared by JsonUtility (any thread) and Instantiate.
    internal static class Serialization
    {
        static readonly Assembly stubs = typeof(Object).Assembly;
        static readonly ConcurrentDictionary<Type, FieldInfo[]> unityFields = new ConcurrentDictionary<Type, FieldInfo[]>();
        static readonly ConcurrentDictionary<Type, FieldInfo[]> cloneFields = new ConcurrentDictionary<Type, FieldInfo[]>();
        static readonly ConcurrentDictionary<Type, ConstructorInfo> constructors = new ConcurrentDictionary<Type, ConstructorInfo>();

        internal static bool IsStubType(Type t)
        {
            return t.Assembly == stubs;
        }

        // Public or [SerializeField]; not static, readonly, const or [NonSerialized]; of a type Unity serializes.
        static bool UnityRule(FieldInfo f)
        {
            return (f.Attributes & (FieldAttributes.NotSerialized | FieldAttributes.InitOnly | FieldAttributes.Literal)) == 0
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && CanSerialize(f.FieldType);
        }

        internal static FieldInfo[] UnityFields(Type type)
        {
            return unityFields.GetOrAdd(type, t => Collect(t, UnityRule));
        }

        // Stand-in types (this assembly) copy every field but [NonSerialized] ones; project types follow Unity's rule.
        internal static FieldInfo[] CloneFields(Type type)
        {
            return cloneFields.GetOrAdd(type, t => Collect(t, f => IsStubType(f.DeclaringType)
                ? (f.Attributes & (FieldAttributes.NotSerialized | FieldAttributes.Literal)) == 0
                : UnityRule(f)));
        }

        static FieldInfo[] Collect(Type type, Func<FieldInfo, bool> keep)
        {
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType) chain.Insert(0, t);
            var list = new List<FieldInfo>();
            foreach (var t in chain)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (keep(f)) list.Add(f);
            return list.ToArray();
        }

        static bool CanSerialize(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            Type e = t.IsArray && t.GetArrayRank() == 1 ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;
            if (e != null) return !e.IsArray && !IsList(e) && CanSerialize(e);
            if (t.IsArray) return false;
            if (IsStubType(t) && t.IsValueType) return true;
            return IsSerializableClass(t);
        }

        static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        // A [Serializable] class or struct of the project or the stand-ins (not a .NET type, delegate or abstract type).
        internal static bool IsSerializableClass(Type t)
        {
            return (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract && !t.IsGenericTypeDefinition
                && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
        }

        // With the parameterless constructor when there is one, else without any constructor.
        internal static object Create(Type t)
        {
            var c = constructors.GetOrAdd(t, x => x.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null));
            return c != null ? c.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        // As Unity's serializer leaves a new project component or asset: null strings, arrays, lists and
        // serializable classes among its serialized fields become empty ones.
        internal static void FillNulls(object o, int depth = 0)
        {
            if (depth > 7 || IsStubType(o.GetType())) return;
            foreach (var f in UnityFields(o.GetType()))
            {
                if (typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                var v = f.GetValue(o);
                if (v == null && (v = Empty(f.FieldType)) != null) f.SetValue(o, v);
                if (v != null && !f.FieldType.IsValueType && IsSerializableClass(f.FieldType)) FillNulls(v, depth + 1);
            }
        }

        internal static object Empty(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (IsList(t)) return Activator.CreateInstance(t);
            return IsSerializableClass(t) ? Create(t) : null;
        }
    }
}
