// Stand-in for the Unity engine's GameObject (its prefab rule, continued): a state's text lies on the object that shows the state, a badge's background in its count, a section's title and contents in the panel that shows the section.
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
            LayBadgeSprites(c, made);
        }

        // A sprite `<x>Sprite` that its holder's code never shows or hides, declared right before the label `<x>Label` that the code
        // shows or hides, lies in that label, as a prefab lays a badge's background under its count: it shows only with the count
        // (FriendCategoryMenu.PopSprite in PopLabel, hidden with no request waiting).
        static void LayBadgeSprites(Component c, List<GameObject> made)
        {
            var fields = SerializedFields(c.GetType());
            Func<int, GameObject> part = i => (fields[i].GetValue(c) as Component)?.m_gameObject;
            for (int a = 0; a + 1 < fields.Length; a++)
            {
                string x = fields[a].Name;
                if (fields[a].FieldType != typeof(global::UISprite) || fields[a + 1].FieldType != typeof(global::UILabel) || !x.EndsWith("Sprite", StringComparison.Ordinal)
                    || x.TrimStart('_').Length <= 6 || fields[a + 1].Name != x.Substring(0, x.Length - 6) + "Label") continue;
                if (part(a) != null && part(a + 1) != null && made.Contains(part(a)) && made.Contains(part(a + 1)) && part(a).m_transform.m_parent == c.m_gameObject.m_transform
                    && part(a + 1).m_transform.m_parent == c.m_gameObject.m_transform && SetActiveSites(fields[a]) == 0 && SetActiveSites(fields[a + 1]) > 0)
                    part(a).m_transform.SetParent(part(a + 1).m_transform, false);
            }
        }

        // A section's panel `_<x>ContentsPanel` that its holder's code shows or hides holds the run of parts declared around it
        // named `_<x>…`, as its prefab draws the section's title and contents in it: shown only with it (DetailPanelControl's
        // _bossRushSpecialSkillContentsPanel: _bossRushSpecialSkillTitleLabel, _bossRushSpecialSkillContentsParent); and the section
        // lies in the nearest root `_<y>Root…` declared before it that has parts named `_<y>…` declared after it, the window its
        // prefab stacks the sections in (DetailPanelControl._buffRootWidget, hidden on a follower's detail with no buff).
        static void LayPartsInSectionPanels(Component c, List<GameObject> made)
        {
            var fields = SerializedFields(c.GetType());
            Func<int, GameObject> part = i => (fields[i].GetValue(c) as Component)?.m_gameObject ?? fields[i].GetValue(c) as GameObject;
            for (int a = 0; a < fields.Length; a++)
            {
                string x = fields[a].Name;
                if (fields[a].FieldType != typeof(global::UIPanel) || !x.EndsWith("ContentsPanel", StringComparison.Ordinal) || x.TrimStart('_').Length <= 13
                    || part(a) == null || !made.Contains(part(a)) || SetActiveSites(fields[a]) == 0) continue;
                x = x.Substring(0, x.Length - 13);
                Func<int, bool> named = i => fields[i].Name.Length > x.Length && fields[i].Name.StartsWith(x, StringComparison.Ordinal) && char.IsUpper(fields[i].Name[x.Length]);
                int from = a, to = a;
                while (from > 0 && named(from - 1)) from--;
                while (to < fields.Length - 1 && named(to + 1)) to++;
                for (int i = from; i <= to; i++)
                    if (i != a && part(i) != null && made.Contains(part(i)) && part(i).m_transform.m_parent == part(a).m_transform.m_parent)
                        part(i).m_transform.SetParent(part(a).m_transform, false);
                int r = Enumerable.Range(0, from).Reverse().FirstOrDefault(i => fields[i].Name.IndexOf("Root", StringComparison.Ordinal) > 1, -1);
                string y = r < 0 ? null : fields[r].Name.Substring(0, fields[r].Name.IndexOf("Root", StringComparison.Ordinal));
                if (r >= 0 && part(r) != null && part(r).m_transform.m_parent == part(a).m_transform.m_parent
                    && fields.Skip(to + 1).Any(f => f.Name.Length > y.Length && f.Name.StartsWith(y, StringComparison.Ordinal) && char.IsUpper(f.Name[y.Length])))
                    part(a).m_transform.SetParent(part(r).m_transform, false);
            }
        }

                // A section's title `_<x>TitleLabel` that its holder's code never shows or hides lies in the section's panel `_<x>Panel` that the
        // code shows or hides, as its prefab draws the title in it: shown only with it (DetailPanelControl._buffTitleLabel in _buffPanel,
        // hidden with it on a leader's detail that lists the boss rush's special skills but no buff).
        static void LaySectionTitles(Component c, List<GameObject> made)
        {
            var fields = SerializedFields(c.GetType());
            Func<FieldInfo, GameObject> part = f => (f?.GetValue(c) as Component)?.m_gameObject;
            foreach (var p in fields.Where(f => f.FieldType == typeof(global::UIPanel) && f.Name.EndsWith("Panel", StringComparison.Ordinal) && f.Name.TrimStart('_').Length > 5))
            {
                var t = fields.FirstOrDefault(f => f.FieldType == typeof(global::UILabel) && f.Name == p.Name.Substring(0, p.Name.Length - 5) + "TitleLabel");
                if (part(p) != null && part(t) != null && made.Contains(part(p)) && made.Contains(part(t)) && part(t).m_transform.m_parent == part(p).m_transform.m_parent
                    && SetActiveSites(p) > 0 && SetActiveSites(t) == 0) part(t).m_transform.SetParent(part(p).m_transform, false);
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
