// Headless stand-in for the Unity engine (4.6 API shape): messages by reflection, Instantiate's cloning, and the static reset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static Dictionary<(Type, string), MethodInfo[]> named = new Dictionary<(Type, string), MethodInfo[]>();

        // Methods of that name from the most derived class up to (not into) MonoBehaviour, public or private.
        static MethodInfo[] Named(Type type, string name)
        {
            var key = (type, name);
            MethodInfo[] found;
            if (!named.TryGetValue(key, out found))
            {
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                {
                    list.AddRange(t.GetMethods(Declared).Where(m => m.Name == name && !m.IsGenericMethodDefinition));
                }
                named[key] = found = list.ToArray();
            }
            return found;
        }

        static bool Accepts(Type p, object value)
        {
            return value == null ? !p.IsValueType || Nullable.GetUnderlyingType(p) != null : p.IsInstanceOfType(value);
        }

        static bool RestOptional(ParameterInfo[] ps, int from)
        {
            for (int i = from; i < ps.Length; i++)
            {
                if (!ps[i].IsOptional)
                {
                    return false;
                }
            }
            return true;
        }

        // A receiver for a message: with a value, one taking it as first parameter, else one needing no parameters.
        internal static MethodInfo Pick(Type type, string name, object value, bool hasValue)
        {
            MethodInfo[] ms = Named(type, name);
            if (hasValue)
            {
                foreach (MethodInfo m in ms)
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length >= 1 && Accepts(ps[0].ParameterType, value) && RestOptional(ps, 1))
                    {
                        return m;
                    }
                }
            }
            foreach (MethodInfo m in ms)
            {
                if (RestOptional(m.GetParameters(), 0))
                {
                    return m;
                }
            }
            return null;
        }

        internal static object Invoke(object target, MethodInfo m, object value, bool hasValue)
        {
            ParameterInfo[] ps = m.GetParameters();
            var args = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                args[i] = i == 0 && hasValue && Accepts(ps[0].ParameterType, value) ? value : (ps[i].HasDefaultValue ? ps[i].DefaultValue : Type.Missing);
            }
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Engine.Error(e.InnerException ?? e);
                return null;
            }
        }

        // An engine message (Awake, Update, OnTriggerEnter2D(other), ...): called if the class has it.
        internal static object CallMessage(MonoBehaviour mb, string name, params object[] args)
        {
            foreach (MethodInfo m in Named(mb.GetType(), name))
            {
                if (m.GetParameters().Length == args.Length)
                {
                    try
                    {
                        return m.Invoke(mb, args);
                    }
                    catch (TargetInvocationException e)
                    {
                        Engine.Error(e.InnerException ?? e);
                        return null;
                    }
                }
            }
            return null;
        }

        internal static void CallByName(MonoBehaviour mb, string name)
        {
            MethodInfo m = Pick(mb.GetType(), name, null, false);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            Invoke(mb, m, null, false);
        }

        // SendMessage: every MonoBehaviour on an active object that has the method; none found logs an error.
        internal static void Send(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
        {
            bool received = false;
            if (go.activeInHierarchy)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour && !c.destroyed)
                    {
                        MethodInfo m = Pick(c.GetType(), name, value, hasValue);
                        if (m != null)
                        {
                            received = true;
                            Invoke(c, m, value, hasValue);
                        }
                    }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + name + " has no receiver!");
            }
        }

        internal static void SendToAll(GameObject go, string name, object arg)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed)
                {
                    CallMessage((MonoBehaviour)c, name, arg);
                }
            }
        }
    }

    internal static class Cloner
    {
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject src = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (src == null)
            {
                Object copy = original.ShallowCopy();
                copy.objName = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(src, null, map);
            foreach (var pair in map.ToArray())
            {
                var from = pair.Key as Component;
                if (from != null && !(from is Transform))
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            root.objName = src.objName + "(Clone)";
            root.tr.localPosition = position ?? src.tr.position;
            root.tr.localRotation = rotation ?? src.tr.rotation;
            root.assetRoot = false;
            Engine.Refresh(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.objName);
            if (parent == null)
            {
                go.assetRoot = true;
            }
            else
            {
                go.tr.parentTr = parent;
                parent.children.Add(go.tr);
            }
            go.activeFlag = src.activeFlag;
            go.tag = src.tag;
            go.layer = src.layer;
            go.tr.localPosition = src.tr.localPosition;
            go.tr.localRotation = src.tr.localRotation;
            go.tr.localScale = src.tr.localScale;
            map[src] = go;
            map[src.tr] = go.tr;
            foreach (Component c in src.components)
            {
                if (!(c is Transform) && !c.destroyed)
                {
                    var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    go.Attach(copy);
                    map[c] = copy;
                }
            }
            foreach (Transform child in src.tr.children)
            {
                CopyTree(child.gameObject, go.tr, map);
            }
            return go;
        }

        static bool BuiltIn(Type t) { return t.Assembly == typeof(Object).Assembly && t.Namespace != null && t.Namespace.StartsWith("UnityEngine"); }

        // Unity's serialized fields: public or [SerializeField], not static/readonly/[NonSerialized], not delegates,
        // not dictionaries or other generic collections than List<T>, not classes without [Serializable].
        static bool Serialized(FieldInfo f)
        {
            Type t = f.FieldType;
            if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
            {
                return false;
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsPointer)
            {
                return false;
            }
            if (t.IsGenericType)
            {
                return t.GetGenericTypeDefinition() == typeof(List<>);
            }
            // Any array passes this check, including jagged and multidimensional ones, which Unity
            // does not serialize, so such fields are copied here but not by Unity's Instantiate.
            return !t.IsClass || t == typeof(string) || t.IsArray || typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false);
        }

        // Copies field values; references into the cloned tree (also in arrays and lists) point to the clones.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool builtIn = BuiltIn(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (builtIn ? !f.IsInitOnly : Serialized(f))
                    {
                        f.SetValue(to, Remap(f.GetValue(from), map, builtIn));
                    }
                }
            }
            var b = from as Behaviour;
            if (b != null)
            {
                ((Behaviour)to).enabledFlag = b.enabledFlag;
            }
            to.OnCloned();
        }

        static object Remap(object value, Dictionary<Object, Object> map, bool builtIn)
        {
            // Null stays null here, while for a field of a [Serializable] class Unity's serializer
            // creates a new instance instead, so a Unity clone never holds null there.
            if (value == null)
            {
                return null;
            }
            var o = value as Object;
            if (o != null)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : value;
            }
            var array = value as Array;
            if (array != null)
            {
                var copy = (Array)array.Clone();
                if (!array.GetType().GetElementType().IsValueType)
                {
                    for (int i = 0; i < copy.Length; i++)
                    {
                        copy.SetValue(Remap(copy.GetValue(i), map, builtIn), i);
                    }
                }
                return copy;
            }
            Type t = value.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    list.Add(Remap(item, map, builtIn));
                }
                return list;
            }
            if (builtIn && value is IDictionary)
            {
                return Activator.CreateInstance(t, value);
            }
            if (t.IsClass && t != typeof(string) && t.IsDefined(typeof(SerializableAttribute), false))
            {
                // a [Serializable] class is copied as Unity does: a new one with its serialized fields
                bool plain = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
                // The copy has the value's runtime class, while Unity's serializer builds the
                // field's declared type and drops fields that a derived class adds.
                object copy = plain ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (Serialized(f))
                    {
                        f.SetValue(copy, Remap(f.GetValue(value), map, false));
                    }
                }
                return copy;
            }
            return value;
        }
    }

    internal static class Runtime
    {
        internal static Type[] TypesOf(Assembly a)
        {
            try
            {
                return a.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null).ToArray();
            }
        }

        static bool Generated(Type t)
        {
            for (; t != null; t = t.DeclaringType)
            {
                if (t.Name.StartsWith("<") || t.IsDefined(typeof(CompilerGeneratedAttribute), false))
                {
                    return true;
                }
            }
            return false;
        }

        static bool IsEngineOwn(Type t)
        {
            for (; t != null; t = t.DeclaringType)
            {
                if (t == typeof(Engine))
                {
                    return true;
                }
            }
            return false;
        }

        // Static fields back to their initial values: defaults, then the type's static initializer again.
        // The stubs' UnityEngine namespaces always; the game's and every assembly referencing the stubs always;
        // the stubs' other namespaces (the SDK stand-ins) only when sdks is true.
        internal static void ResetStatics(bool sdks)
        {
            Assembly stubs = typeof(Object).Assembly;
            string stubsName = stubs.GetName().Name;
            var types = new List<Type>();
            var seen = new HashSet<Type>();
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                bool isStubs = a == stubs;
                if (!isStubs && !a.GetReferencedAssemblies().Any(n => n.Name == stubsName))
                {
                    continue;
                }
                foreach (Type t in TypesOf(a))
                {
                    bool engineSide = isStubs && t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                    if (isStubs && (engineSide ? IsEngineOwn(t) : !sdks))
                    {
                        continue;
                    }
                    for (Type b = t; b != null; b = b.BaseType)
                    {
                        if (b == t || (b.IsGenericType && !b.ContainsGenericParameters && (b.Assembly == stubs || b.Assembly.GetReferencedAssemblies().Any(n => n.Name == stubsName))))
                        {
                            Add(b, types, seen);
                        }
                    }
                }
            }
            foreach (Type t in types)
            {
                ResetType(t);
            }
        }

        static void Add(Type t, List<Type> types, HashSet<Type> seen)
        {
            if (!t.ContainsGenericParameters && !Generated(t) && seen.Add(t))
            {
                types.Add(t);
            }
        }

        // Non-readonly statics to their defaults, then the static initializer runs again (reflection cannot re-run it,
        // so a small dynamic method calls it). Static readonly fields keep their objects: code compiled meanwhile
        // may hold them as constants.
        static void ResetType(Type t)
        {
            var fields = t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => !f.IsLiteral).ToArray();
            FieldInfo[] kept = fields.Where(f => f.IsInitOnly).ToArray();
            try
            {
                object[] saved = kept.Select(f => f.GetValue(null)).ToArray();
                foreach (FieldInfo f in fields)
                {
                    if (!f.IsInitOnly)
                    {
                        f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                    }
                }
                if (t.TypeInitializer == null)
                {
                    return;
                }
                var dm = new DynamicMethod("reset", null, new[] { typeof(object[]) }, t.Module, true);
                ILGenerator il = dm.GetILGenerator();
                il.Emit(OpCodes.Call, t.TypeInitializer);
                for (int i = 0; i < kept.Length; i++)
                {
                    il.Emit(OpCodes.Ldarg_0);
                    il.Emit(OpCodes.Ldc_I4, i);
                    il.Emit(OpCodes.Ldelem_Ref);
                    il.Emit(OpCodes.Unbox_Any, kept[i].FieldType);
                    il.Emit(OpCodes.Stsfld, kept[i]);
                }
                il.Emit(OpCodes.Ret);
                ((Action<object[]>)dm.CreateDelegate(typeof(Action<object[]>)))(saved);
            }
            catch (Exception e)
            {
                Engine.Error(e);
            }
        }
    }
}
