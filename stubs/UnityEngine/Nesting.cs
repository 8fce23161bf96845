// Stand-in for the Unity engine's GameObject (its prefab rule, continued): roots and objects that a prefab nests their parts in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed partial class GameObject
    {
        // In a run of roots and the widgets named for them (LayRootParts), a root named for another root of the run (that root's stem,
        // then words of its own) lies in it, a part of that root's whole, shown only with it (MyPageItemBattle._roomCampaignRoot:
        // _roomCampaignTimeRoot, the campaign's end time that the code shows at each update, hidden with the campaign).
        static void LayRootsInRoots(Component c, List<GameObject> made, List<FieldInfo> roots, FieldInfo[] fields, bool[] inRun, Func<FieldInfo, FieldInfo, bool> namedFor)
        {
            for (int i = 0; i < fields.Length; i++)
            {
                if (!inRun[i] || !roots.Contains(fields[i])) continue;
                int a = i, b = i;
                while (a > 0 && inRun[a - 1]) a--;
                while (b < fields.Length - 1 && inRun[b + 1]) b++;
                var run = Enumerable.Range(a, b - a + 1).Select(j => fields[j]).ToList();
                if (run.All(roots.Contains)) continue;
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
    }
}
