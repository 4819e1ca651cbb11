using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>Fills the inspector references a scene leaves unset with blank placeholder objects and assets.</summary>
public static class Placeholders
{
    /// <summary>
    /// DeclaredOnly because FillObject walks the base types itself. Each field is gathered once,
    /// from the type that declares it.
    /// </summary>
    const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    /// <summary>Fills every null serialized field of the component; arrays of references get arraySize entries.</summary>
    public static T Fill<T>(T component, int arraySize = 4) where T : Component
    {
        FillObject(component, component.transform, "", arraySize, 0);
        return component;
    }

    /// <summary>A fresh blank asset (Sprite, AudioClip, Material ...) with the given name, or null if it can't be made.</summary>
    public static UnityEngine.Object MakeAsset(Type type, string name)
    {
        object made = null;
        // Tries constructors with the fewest parameters first, passing default values for value
        // types and null for the rest. The first one that doesn't throw wins. If every one throws,
        // or the result isn't a UnityEngine.Object, null is returned.
        foreach (ConstructorInfo ctor in type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).OrderBy(c => c.GetParameters().Length))
        {
            try { made = ctor.Invoke(ctor.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray()); break; }
            catch (Exception) { }
        }
        var asset = made as UnityEngine.Object;
        if (asset != null) asset.name = name;
        return asset;
    }

    static void FillObject(object target, Transform parent, string prefix, int n, int depth)
    {
        // Caps recursion so that classes containing their own type end. Anything deeper than depth
        // 4 is left as it is.
        if (depth > 4) return;
        var fields = new System.Collections.Generic.List<FieldInfo>();
        // Stops at the engine base types so their fields are never touched. Inserting at 0 puts
        // base-class fields ahead of derived ones.
        for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            fields.InsertRange(0, t.GetFields(Flags).Where(Serialized));

        // In a [Serializable] class an unset GameObject field named "...holder" holds the rest of its placeholders.
        if (!(target is Component))
        {
            // Only the first unset holder field is used. Every placeholder after it is parented
            // under that holder instead of under parent.
            FieldInfo holder = fields.FirstOrDefault(f => f.FieldType == typeof(GameObject) && f.Name.ToLower().Contains("holder") && f.GetValue(target) as GameObject == null);
            if (holder != null)
            {
                GameObject h = Child(prefix + holder.Name, parent, false);
                holder.SetValue(target, h);
                parent = h.transform;
            }
        }

        foreach (FieldInfo f in fields)
        {
            object value = f.GetValue(target);
            Type ft = f.FieldType;
            string name = prefix + f.Name;
            if (ft == typeof(string)) { if (value == null) f.SetValue(target, ""); }
            else if (ft.IsArray)
            {
                Type et = ft.GetElementType();
                var array = value as Array;
                bool fillable = typeof(UnityEngine.Object).IsAssignableFrom(et) || IsSerializableClass(et);
                // A missing array of element types that can't be filled becomes empty. An existing
                // array keeps its length, and only its null or destroyed slots are replaced.
                if (array == null) array = Array.CreateInstance(et, fillable ? n : 0);
                for (int i = 0; i < array.Length; i++)
                    if (array.GetValue(i) == null || (array.GetValue(i) is UnityEngine.Object o && o == null))
                        array.SetValue(Make(et, name + "[" + i + "]", parent, n, depth), i);
                    else if (IsSerializableClass(et)) FillObject(array.GetValue(i), parent, name + "[" + i + "].", n, depth + 1);
                f.SetValue(target, array);
            }
            else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
            {
                if (value == null) f.SetValue(target, Activator.CreateInstance(ft));
            }
            else if (typeof(UnityEngine.Object).IsAssignableFrom(ft))
            {
                // Unity's == treats destroyed objects as null, so a destroyed reference is
                // replaced as well.
                if (value as UnityEngine.Object == null) f.SetValue(target, Make(ft, name, parent, n, depth));
            }
            else if (IsSerializableClass(ft))
            {
                if (value == null) f.SetValue(target, Make(ft, name, parent, n, depth));
                else FillObject(value, parent, name + ".", n, depth + 1);
            }
        }
    }

    static object Make(Type type, string name, Transform parent, int n, int depth)
    {
        if (type == typeof(GameObject)) return Child(name, parent, false);
        if (type == typeof(Transform)) return Child(name, parent, true).transform;
        if (typeof(Component).IsAssignableFrom(type))
        {
            // An abstract component type can't be added, so the field stays null.
            if (type.IsAbstract) return null;
            Component c = Child(name, parent, true).AddComponent(type);
            // Only MonoBehaviours are filled in turn. Built-in components keep their defaults.
            if (c is MonoBehaviour) FillObject(c, c.transform, "", n, depth + 1);
            return c;
        }
        if (typeof(UnityEngine.Object).IsAssignableFrom(type)) return MakeAsset(type, name);
        if (IsSerializableClass(type))
        {
            // The true argument allows a non-public parameterless constructor.
            object o = Activator.CreateInstance(type, true);
            FillObject(o, parent, name + ".", n, depth + 1);
            return o;
        }
        return null;
    }

    static GameObject Child(string name, Transform parent, bool active)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        // Placeholder children made inactive stay hidden until the code using them enables them.
        if (!active) go.SetActive(false);
        return go;
    }

    static bool Serialized(FieldInfo f)
    {
        // Follows Unity's rules: public or [SerializeField], and not static, readonly, const or
        // [NonSerialized]. [HideInInspector] fields are skipped as well.
        if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
        if (f.IsDefined(typeof(HideInInspector), true)) return false;
        return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
    }

    static bool IsSerializableClass(Type t)
    {
        // Only non-generic [Serializable] classes that aren't engine objects are built and filled
        // field by field.
        return t.IsClass && !t.IsArray && t != typeof(string) && !typeof(UnityEngine.Object).IsAssignableFrom(t)
            && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType;
    }
}
