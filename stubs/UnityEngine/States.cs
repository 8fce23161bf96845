// Stand-in for the Unity engine's GameObject (its prefab rule, continued): a state's text lies on the object that shows the state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace UnityEngine
{
    public sealed partial class GameObject
    {
        // A label `_<y>Label` that its holder's code never shows or hides, declared after the holder's one object `_<x><Y>` that the
        // code shows or hides, lies in that object, as a prefab lays a state's text on that state's mark: it shows only with it
        // (CompetitionLobby._lockedLabel in _battleLocked, shown before a free trial's permanent entry only).
        static void LayStateTexts(Component c, List<GameObject> made)
        {
            var fields = SerializedFields(c.GetType());
            Func<int, GameObject> part = i => (fields[i].GetValue(c) as Component)?.m_gameObject ?? fields[i].GetValue(c) as GameObject;
            Func<int, bool> laid = i => part(i) != null && made.Contains(part(i)) && part(i).m_transform.m_parent == c.m_gameObject.m_transform;
            for (int a = 0; a < fields.Length; a++)
            {
                string y = fields[a].Name.TrimStart('_');
                if (fields[a].FieldType != typeof(global::UILabel) || !y.EndsWith("Label", StringComparison.Ordinal) || y.Length < 6 || !laid(a) || SetActiveSites(fields[a]) > 0) continue;
                y = char.ToUpperInvariant(y[0]) + y.Substring(1, y.Length - 6);
                var states = Enumerable.Range(0, a).Where(i => fields[i].FieldType == typeof(GameObject) && fields[i].Name.TrimStart('_').Length > y.Length && fields[i].Name.EndsWith(y, StringComparison.Ordinal)).ToList();
                if (states.Count == 1 && laid(states[0]) && SetActiveSites(fields[states[0]]) > 0) part(a).m_transform.SetParent(part(states[0]).m_transform, false);
            }
        }

        // The places where the holder's code shows or hides the part of a field by any value (`_x.SetActive(state)`, `_x.gameObject.SetActive(!y.Z)`).
        static int SetActiveSites(FieldInfo f)
        {
            if (f.DeclaringType.IsGenericType) return 0;
            int n = 0;
            lock (s_copiedOnly)
                foreach (var (m, il) in CodeOf(f.DeclaringType))
                    for (int i = 0; i < il.Count; i++)
                    {
                        if (il[i].Op != OpCodes.Ldfld || il[i].Token != f.MetadataToken || m.Module != f.Module) continue;
                        int j = i + 1 < il.Count && Getter(m, il[i + 1], "get_gameObject") ? i + 2 : i + 1;
                        // The value's loads and getters, up to the call they feed (a store ends it).
                        for (int k = j; k < il.Count && k < j + 8; k++)
                        {
                            if (SetsActive(m, il[k])) { n++; break; }
                            bool getter = il[k].Op.FlowControl == FlowControl.Call && Called(m, il[k]) is MethodInfo g && g.Name.StartsWith("get_", StringComparison.Ordinal) && g.GetParameters().Length == 0;
                            if ((il[k].Op.FlowControl != FlowControl.Next && !getter) || il[k].Op.Name.StartsWith("st", StringComparison.Ordinal) || il[k].Op == OpCodes.Pop) break;
                        }
                    }
            return n;
        }
    }
}
