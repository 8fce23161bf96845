// Stand-in for the Unity engine's GameObject (its prefab rule, continued): roots and objects that a prefab nests their parts in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace UnityEngine
{
    public sealed partial class GameObject
    {
        // In a run of roots and the widgets named for them (LayRootParts), a root named for another root of the run (that root's stem,
        // then words of its own) lies in it, a part of that root's whole, shown only with it (MyPageItemBattle._roomCampaignRoot:
        // _roomCampaignTimeRoot, the campaign's end time that the code shows at each update, hidden with the campaign); in a run of roots alone,
        // one declared right after the root it is named for, both shown or hidden by the holder's code (MyPageItemArena._colosseumRoot:
        // _colosseumEntryRoot, _competitionRoot: _competitionEntryRoot, the entry that the code shows as the root slides in).
        static void LayRootsInRoots(Component c, List<GameObject> made, List<FieldInfo> roots, FieldInfo[] fields, bool[] inRun, Func<FieldInfo, FieldInfo, bool> namedFor)
        {
            for (int i = 0; i < fields.Length; i++)
            {
                if (!inRun[i] || !roots.Contains(fields[i])) continue;
                int a = i, b = i;
                while (a > 0 && inRun[a - 1]) a--;
                while (b < fields.Length - 1 && inRun[b + 1]) b++;
                var run = Enumerable.Range(a, b - a + 1).Select(j => fields[j]).ToList();
                if (run.All(roots.Contains) && !(i > 0 && namedFor(fields[i], fields[i - 1]) && ShownOrHiddenSites(fields[i]) > 0 && ShownOrHiddenSites(fields[i - 1]) > 0)) continue;
                var whole = run.Where(r => r != fields[i] && roots.Contains(r) && namedFor(fields[i], r)).OrderByDescending(r => r.Name.Length).FirstOrDefault()?.GetValue(c) as GameObject;
                var inner = fields[i].GetValue(c) as GameObject;
                if (whole != null && inner != null && made.Contains(inner) && inner.m_transform.m_parent == whole.m_transform.m_parent)
                    inner.m_transform.SetParent(whole.m_transform, false);
            }
        }

        // A root `_<x><Y>Root` (x two words or more) declared right before a run of two parts or more named `_<x>` and a word other
        // than Y holds them, shown only with it (RoomBase._firstTurnSelectRoot: _firstTurnChangeButton, _firstTurnChangeButtonBG,
        // _firstTurnLabel, shown where the room lets the first turn be chosen); an object `_<x>Obj` (or `_<x>Object`) holds the texts
        // `_<x>...` declared right after it (ShopPanelAppealItem._timeLimitObj: _timeLimitLabel; WorldPanel._ribbonObject: _ribbonLabel).
        static void LayPartsAfterRoots(Component c, List<GameObject> made)
        {
            var holder = c.m_gameObject.m_transform;
            var fields = SerializedFields(c.GetType());
            Func<FieldInfo, GameObject> part = f => (f.GetValue(c) as Component)?.m_gameObject ?? f.GetValue(c) as GameObject;
            Func<string, string[]> words = n => System.Text.RegularExpressions.Regex.Matches(n.TrimStart('_'), "^[a-z0-9]+|[A-Z][a-z0-9]*").Select(m => m.Value).ToArray();
            Func<FieldInfo, bool> laid = f => part(f) != null && made.Contains(part(f)) && part(f).m_transform.m_parent == holder;
            Func<FieldInfo, bool> widget = f => f.FieldType == typeof(GameObject) || typeof(global::UIWidget).IsAssignableFrom(f.FieldType) || typeof(global::UIButtonColor).IsAssignableFrom(f.FieldType);
            for (int a = 0; a < fields.Length; a++)
            {
                if (fields[a].FieldType != typeof(GameObject) || !laid(fields[a])) continue;
                var w = words(fields[a].Name);
                int r = w.Length - 1;
                var run = new List<GameObject>();
                if (w[r] == "Root" && r >= 3 && w[r - 1] != "Menu")
                {
                    var x = w.Take(r - 1).ToArray();
                    run = fields.Skip(a + 1).TakeWhile(f => !words(f.Name).Contains("Root") && widget(f) && words(f.Name).Length > x.Length
                        && words(f.Name).Take(x.Length).SequenceEqual(x) && words(f.Name)[x.Length] != w[r - 1]).Where(laid).Select(part).ToList();
                    if (run.Count < 2) continue;
                }
                else if (fields[a].Name.EndsWith("Obj", StringComparison.Ordinal) || fields[a].Name.EndsWith("Object", StringComparison.Ordinal))
                {
                    string stem = fields[a].Name.Substring(0, fields[a].Name.Length - (fields[a].Name.EndsWith("Obj", StringComparison.Ordinal) ? 3 : 6));
                    if (stem.TrimStart('_').Length == 0) continue;
                    run = fields.Skip(a + 1).TakeWhile(f => typeof(global::UIWidget).IsAssignableFrom(f.FieldType) && f.Name.Length > stem.Length
                        && f.Name.StartsWith(stem, StringComparison.Ordinal) && char.IsUpper(f.Name[stem.Length])).Where(laid).Select(part).ToList();
                }
                foreach (var p in run) p.m_transform.SetParent(part(fields[a]).m_transform, false);
            }
        }

        // A part named for a root after `For` (`_<x>For<Y>`) lies in the holder's root `_<y>Root`, shown only with it, as a prefab keeps
        // what serves one case in that case's root (OptionSettingWindow._buttonSoundVisualForBattleScene, _buttonBattleForBattleScene:
        // the battle's tabs, in _battleSceneRoot, which the window shows in a battle only); the part `_x` whose cases' copies
        // (`_xFor<Y>`) lie so lies in the one root of their set that no part is named for, the other cases' (_buttonSoundVisual,
        // _buttonBattle, _buttonOther: in _normalSceneRoot, shown outside a battle and a room).
        static void LayPartsForRoots(Component c, List<GameObject> made)
        {
            var fields = SerializedFields(c.GetType());
            Func<FieldInfo, GameObject> part = f => (f.GetValue(c) as Component)?.m_gameObject ?? f.GetValue(c) as GameObject;
            var named = new HashSet<string>();
            var cased = new HashSet<string>();
            string kind = null;
            foreach (var f in fields)
            {
                int at = f.Name.LastIndexOf("For", StringComparison.Ordinal);
                if (at <= 1 || at + 3 >= f.Name.Length || !char.IsUpper(f.Name[at + 3]) || part(f) == null || !made.Contains(part(f))) continue;
                string rootName = "_" + char.ToLowerInvariant(f.Name[at + 3]) + f.Name.Substring(at + 4) + "Root";
                var root = fields.FirstOrDefault(g => g.Name == rootName && g.FieldType == typeof(GameObject))?.GetValue(c) as GameObject;
                if (root == null || !made.Contains(root) || part(f).m_transform.m_parent != root.m_transform.m_parent) continue;
                part(f).m_transform.SetParent(root.m_transform, false);
                named.Add(rootName); cased.Add(f.Name.Substring(0, at));
                kind = f.Name.Substring(f.Name.Length - Enumerable.Range(1, f.Name.Length - at - 3).First(n => char.IsUpper(f.Name[f.Name.Length - n]))) + "Root";
            }
            var others = fields.Where(g => kind != null && g.FieldType == typeof(GameObject) && g.Name.EndsWith(kind, StringComparison.Ordinal) && !named.Contains(g.Name)).ToList();
            if (others.Count != 1 || !(others[0].GetValue(c) is GameObject rest) || !made.Contains(rest)) return;
            foreach (var f in fields.Where(g => cased.Contains(g.Name) && part(g) != null && made.Contains(part(g)) && part(g).m_transform.m_parent == rest.m_transform.m_parent))
                part(f).m_transform.SetParent(rest.m_transform, false);
        }

        // Scroll views named alike but for their first words (`<x><Y>ScrollView`, two or more, Y a word or more) each hold the parts
        // named `<x>...`, as a prefab gives each kind of content its own view, shown one at a time (CardDetailUI's UnitCardTextScrollView:
        // UnitCardStatusObj, UnitCardSkill, UnitCardAtkRight, hidden with it on a spell's detail, whose SpellCardTextScrollView holds SpellCardSkill).
        static void LayPartsInAlikeViews(Component c, List<GameObject> made)
        {
            var holder = c.m_gameObject.m_transform;
            var fields = SerializedFields(c.GetType());
            Func<string, string[]> words = n => System.Text.RegularExpressions.Regex.Matches(n.TrimStart('_'), "^[a-z0-9]+|[A-Z][a-z0-9]*").Select(m => m.Value).ToArray();
            var views = fields.Where(f => f.FieldType == typeof(global::UIScrollView) && f.GetValue(c) is global::UIScrollView v && made.Contains(v.m_gameObject)).ToList();
            if (views.Count < 2) return;
            int y = 0;
            while (views.All(f => words(f.Name).Length > y + 1 && words(f.Name).Reverse().ElementAt(y) == words(views[0].Name).Reverse().ElementAt(y))) y++;
            if (y < 3) return;
            Func<FieldInfo, GameObject> part = f => (f.GetValue(c) as Component)?.m_gameObject ?? f.GetValue(c) as GameObject;
            foreach (var v in views)
            {
                var x = words(v.Name).SkipLast(y).ToArray();
                foreach (var f in fields.Where(f => !views.Contains(f) && (f.FieldType == typeof(GameObject) || typeof(global::UIWidget).IsAssignableFrom(f.FieldType) || typeof(global::UIButtonColor).IsAssignableFrom(f.FieldType))
                    && words(f.Name).Length > x.Length && words(f.Name).Take(x.Length).SequenceEqual(x)))
                {
                    var p = part(f);
                    if (p != null && made.Contains(p) && p.m_transform.m_parent == holder) p.m_transform.SetParent(((global::UIScrollView)v.GetValue(c)).m_gameObject.m_transform, false);
                }
            }
            // ... as do the parts the code uses only where it uses that view's parts and no other view's (FollowerCardAbilityTexActive: _normalTitleLavel).
            LayPartsUsedWith(c, made, views, holder);
        }

        // Objects named alike but for one word before `Obj` (`<x><Y>Obj`, x two words or more, two or more side by side) share the
        // parts beside them named `<x>...`: each holds those named `<x><Y>...`, the one that no part is named for the others, as a
        // prefab gives each page of a view its own object, shown one at a time; each also holds the parts beside them that the code
        // uses only where it uses its parts and no other's (CardDetailUI.UnitCardIntroductionObj: UnitCardIntroduction, the flavour
        // text; UnitCardStatusObj: UnitCardSkill, UnitCardAtkRight, ..., _normalTitleLavel, hidden while the flavour text shows).
        static void LayPartsInAlikeObjects(Component c, List<GameObject> made)
        {
            var fields = SerializedFields(c.GetType());
            Func<string, string[]> words = n => System.Text.RegularExpressions.Regex.Matches(n.TrimStart('_'), "^[a-z0-9]+|[A-Z][a-z0-9]*").Select(m => m.Value).ToArray();
            Func<FieldInfo, GameObject> part = f => (f.GetValue(c) as Component)?.m_gameObject ?? f.GetValue(c) as GameObject;
            foreach (var set in fields.Where(f => f.FieldType == typeof(GameObject) && words(f.Name).Length >= 4 && words(f.Name).Last() == "Obj" && part(f) != null && made.Contains(part(f)))
                .GroupBy(f => (string.Join(" ", words(f.Name).SkipLast(2)), part(f).m_transform.m_parent)).Where(g => g.Count() >= 2).ToList())
            {
                var objs = set.ToList();
                var x = set.Key.Item1.Split(' ');
                Func<FieldInfo, FieldInfo> namedFor = f => objs.FirstOrDefault(o => words(f.Name).Length > x.Length && words(f.Name)[x.Length] == words(o.Name)[x.Length]);
                var beside = fields.Where(f => !objs.Contains(f) && part(f) != null && made.Contains(part(f)) && part(f).m_transform.m_parent == set.Key.Item2
                    && words(f.Name).Length > x.Length && words(f.Name).Take(x.Length).SequenceEqual(x)).ToList();
                var rest = objs.Where(o => !beside.Any(f => namedFor(f) == o)).ToList();
                if (rest.Count != 1 || rest.Count == objs.Count) continue;
                foreach (var f in beside) part(f).m_transform.SetParent(part(namedFor(f) ?? rest[0]).m_transform, false);
                LayPartsUsedWith(c, made, objs, set.Key.Item2);
            }
        }

        // The parts lying in `from` that the code uses only where it uses one holder's parts (those its object holds) and no other holder's lie in that holder.
        static void LayPartsUsedWith(Component c, List<GameObject> made, List<FieldInfo> holders, Transform from)
        {
            var fields = SerializedFields(c.GetType());
            Func<FieldInfo, GameObject> part = f => (f.GetValue(c) as Component)?.m_gameObject ?? f.GetValue(c) as GameObject;
            Func<FieldInfo, FieldInfo> holderOf = f => holders.FirstOrDefault(v => part(f) != null && part(f).m_transform.IsChildOf(part(v).m_transform));
            var code = new List<KeyValuePair<MethodBase, List<Instruction>>>();
            lock (s_copiedOnly)
                foreach (var t in fields.Select(f => f.DeclaringType).Append(c.GetType()).Distinct())
                    code.AddRange(CodeOf(t));
            var uses = code.Select(m => fields.Where(f => m.Value.Any(i => (i.Op == OpCodes.Ldfld || i.Op == OpCodes.Ldflda) && i.Token == f.MetadataToken && m.Key.Module == f.Module)).ToList()).ToList();
            foreach (var f in fields.Where(f => part(f) != null && made.Contains(part(f)) && part(f).m_transform.m_parent == from && !holders.Contains(f)))
            {
                var seen = uses.Where(u => u.Contains(f)).Select(u => u.Select(holderOf).Where(v => v != null).Distinct().ToList()).ToList();
                if (seen.Count > 0 && seen.All(s => s.Count == 1 && s[0] == seen[0][0]))
                    part(f).m_transform.SetParent(part(seen[0][0]).m_transform, false);
            }
        }
    }
}
