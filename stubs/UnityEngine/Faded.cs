// Stand-in for the Unity engine's GameObject (its prefab rule, continued): a window drawn in the panel its code fades or hides, and views held inline in their roots.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace UnityEngine
{
    public sealed partial class GameObject
    {
        // A plain [Serializable] class of the program held inline with an object `_root` (a view) holds its other parts in that root,
        // as a layout does (FillLayout), shown and hidden whole (CardDetailBase.DetailPanelInfo: the leader's _nameLabel and _classLabel
        // in _nonFollowerPanel._root, hidden on a follower's detail). In a holder of such views, a widget or button named for a view
        // `_<x>Panel` (`<X>...`) lies in its root (DetailPanelControl.FollowerAtkLabel, FollowerLifeLabel in _followerPanel's,
        // NonFollowerFusionButton in _nonFollowerPanel's), and an object `<Y>Panel` holds the widgets and buttons declared right
        // after it up to one named for a view (EvoPanel: EvoTitleLabel, EvoAtkLabel, EvoLifeLabel, Underline, EvolutionButton,
        // EvolutionComment, FusionButton: hidden with it on a card that is no follower). A holder whose first part is a panel that its
        // code hides by its alpha as it starts (sets it 0 in Awake or Start) draws the parts declared after it in that panel, as its
        // prefab lays the window it fades out (DetailPanelControl.MainPanel: the card panels, the buttons, unseen until a card is shown);
        // there a root (`_<x>Root…`) holds the parts declared after it named `_<x>…` (DetailPanelControl._buffRootWidget: the buff list's
        // panels, scroll view and title, hidden with it on a card with no buff), and a part its code puts under another object to show
        // it stands hidden until then (DetailPanelControl.EvoTargetPanel, shown on the card to evolve).
        static void LayPartsInFadedPanel(Component c, List<GameObject> made)
        {
            var holder = c.m_gameObject.m_transform;
            var fields = SerializedFields(c.GetType());
            Func<object, GameObject> part = v => (v as Component)?.m_gameObject ?? v as GameObject;
            Func<GameObject, bool> loose = g => g != null && g.m_transform.m_parent == holder;
            Func<FieldInfo, bool> widget = f => typeof(global::UIWidget).IsAssignableFrom(f.FieldType) || typeof(global::UIButtonColor).IsAssignableFrom(f.FieldType);
            var inlines = fields.Where(f => f.FieldType.IsClass && f.FieldType.Assembly == c.GetType().Assembly && !typeof(Object).IsAssignableFrom(f.FieldType)
                && f.FieldType.IsDefined(typeof(SerializableAttribute), false) && f.GetValue(c) != null).ToList();
            var views = new List<(string name, GameObject root)>();
            foreach (var f in inlines)
            {
                var inner = SerializedFields(f.FieldType);
                var root = part(inner.FirstOrDefault(g => g.Name == "_root" && g.FieldType == typeof(GameObject))?.GetValue(f.GetValue(c)));
                if (!loose(root)) continue;
                foreach (var p in inner.Select(g => part(g.GetValue(f.GetValue(c)))).Where(p => p != root && loose(p)).ToList()) p.m_transform.SetParent(root.m_transform, false);
                if (f.Name.EndsWith("Panel", StringComparison.Ordinal)) views.Add((f.Name.TrimStart('_').Substring(0, f.Name.TrimStart('_').Length - 5), root));
            }
            Func<FieldInfo, GameObject> viewOf = f => views.Where(v => v.name.Length > 0 && f.Name.Length > v.name.Length && f.Name.StartsWith(v.name, StringComparison.OrdinalIgnoreCase)
                && char.IsUpper(f.Name[v.name.Length])).OrderByDescending(v => v.name.Length).Select(v => v.root).FirstOrDefault();
            for (int a = 0; views.Count > 0 && a < fields.Length; a++)
            {
                if (widget(fields[a]) && viewOf(fields[a]) != null && loose(part(fields[a].GetValue(c)))) part(fields[a].GetValue(c)).m_transform.SetParent(viewOf(fields[a]).m_transform, false);
                if (fields[a].FieldType != typeof(GameObject) || !fields[a].Name.EndsWith("Panel", StringComparison.Ordinal) || !loose(part(fields[a].GetValue(c)))) continue;
                foreach (var f in fields.Skip(a + 1).TakeWhile(f => widget(f) && viewOf(f) == null).Where(f => loose(part(f.GetValue(c)))).ToList())
                    part(f.GetValue(c)).m_transform.SetParent(part(fields[a].GetValue(c)).m_transform, false);
            }
            var panel = made.Count > 0 ? made[0].FindComponent(typeof(global::UIPanel)) as global::UIPanel : null;
            var field = panel == null ? null : fields.FirstOrDefault(f => f.FieldType == typeof(global::UIPanel) && ReferenceEquals(f.GetValue(c), panel));
            if (field == null || !FadedOut(field)) return;
            var later = fields.Skip(Array.IndexOf(fields, field) + 1).ToList();
            foreach (var r in later.Where(f => f.Name.IndexOf("Root", StringComparison.Ordinal) > 1 && loose(part(f.GetValue(c)))).ToList())
            {
                string x = r.Name.Substring(0, r.Name.IndexOf("Root", StringComparison.Ordinal));
                foreach (var f in later.Skip(later.IndexOf(r) + 1).Where(f => f.Name.Length > x.Length && f.Name.StartsWith(x, StringComparison.Ordinal) && char.IsUpper(f.Name[x.Length]) && loose(part(f.GetValue(c)))).ToList())
                    part(f.GetValue(c)).m_transform.SetParent(part(r.GetValue(c)).m_transform, false);
            }
            foreach (var f in later.Where(f => loose(part(f.GetValue(c))) && MovedAway(f))) part(f.GetValue(c)).SetActive(false);
            var parts = later.Select(f => part(f.GetValue(c))).Concat(later.Where(inlines.Contains).SelectMany(f => SerializedFields(f.FieldType).Select(g => part(g.GetValue(f.GetValue(c))))));
            foreach (var p in parts.Where(p => loose(p) && p != panel.m_gameObject).Distinct().ToList()) p.m_transform.SetParent(panel.m_gameObject.m_transform, false);
        }

        // A holder whose first part is an object `_<x>Panel` that a method of its own does nothing but hide (`_xPanel.SetActive(false)`:
        // TwoPickCompetitionLobby.PanelDisabled, which the plain competition's lobby calls) draws the parts declared after it in that
        // panel, as its prefab lays its view out: they hide with it (_selectedFrame, _deckInfoUnitBase, _deckSelectText).
        static void LayPartsInHiddenPanel(Component c, List<GameObject> made)
        {
            var fields = SerializedFields(c.GetType());
            var panel = fields.Length > 1 ? fields[0].GetValue(c) as GameObject : null;
            if (panel == null || !fields[0].Name.EndsWith("Panel", StringComparison.Ordinal) || !made.Contains(panel) || panel.m_transform.m_parent != c.m_gameObject.m_transform || !OnlyHidden(fields[0])) return;
            foreach (var p in fields.Skip(1).Select(f => (f.GetValue(c) as Component)?.m_gameObject ?? f.GetValue(c) as GameObject)
                .Where(g => g != null && g != panel && made.Contains(g) && g.m_transform.m_parent == c.m_gameObject.m_transform).Distinct().ToList()) p.m_transform.SetParent(panel.m_transform, false);
        }

        // A method of the holder's whose whole body hides the part (`_xPanel.SetActive(false)`, then returns).
        static bool OnlyHidden(FieldInfo f)
        {
            if (f.DeclaringType.IsGenericType) return false;
            lock (s_copiedOnly)
                foreach (var (m, il) in CodeOf(f.DeclaringType).Select(kv => (kv.Key, kv.Value.Where(x => x.Op != OpCodes.Nop).ToList())))
                    if (il.Count == 5 && il[0].Op == OpCodes.Ldarg_0 && il[1].Op == OpCodes.Ldfld && il[1].Token == f.MetadataToken && m.Module == f.Module
                        && il[2].Op == OpCodes.Ldc_I4_0 && SetsActive(m, il[3]) && il[4].Op == OpCodes.Ret) return true;
            return false;
        }

        // The holder's code puts the part under another object (`EvoTargetPanel.transform.parent = card.BattleCardView.Transform`).
        static bool MovedAway(FieldInfo f)
        {
            if (f.DeclaringType.IsGenericType) return false;
            lock (s_copiedOnly)
                foreach (var (m, il) in CodeOf(f.DeclaringType))
                    for (int i = 0; i + 3 < il.Count; i++)
                        if (il[i].Op == OpCodes.Ldfld && il[i].Token == f.MetadataToken && m.Module == f.Module && Getter(m, il[i + 1], "get_transform")
                            && Enumerable.Range(i + 3, Math.Min(6, il.Count - i - 3)).Any(k => (il[k].Op == OpCodes.Callvirt || il[k].Op == OpCodes.Call) && Called(m, il[k])?.Name == "set_parent")) return true;
            return false;
        }

        // The holder's code sets the panel's alpha to 0 as it starts (`MainPanel.alpha = 0f` in Awake or Start): at rest it is unseen.
        static bool FadedOut(FieldInfo panel)
        {
            if (panel.DeclaringType.IsGenericType) return false;
            lock (s_copiedOnly)
                foreach (var (m, il) in CodeOf(panel.DeclaringType).Where(kv => kv.Key.Name == "Awake" || kv.Key.Name == "Start"))
                    for (int i = 0; i + 2 < il.Count; i++)
                        if (il[i].Op == OpCodes.Ldfld && il[i].Token == panel.MetadataToken && m.Module == panel.Module && il[i + 1].Op == OpCodes.Ldc_R4 && il[i + 1].Token == 0
                            && (il[i + 2].Op == OpCodes.Callvirt || il[i + 2].Op == OpCodes.Call) && Called(m, il[i + 2]) is MethodInfo s && s.Name == "set_alpha") return true;
            return false;
        }
    }
}
