// Stand-in for the Unity engine's GameObject (its prefab rule, continued): the parts a prefab keeps out of sight until the code shows them, and the parts two of its components share.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace UnityEngine
{
    public sealed partial class GameObject
    {
        // A part of the program's own kind declared right after another of that kind and named as it with words of its own (`_x`,
        // `_xY`) is its variant, which the prefab keeps hidden until the code shows it in the other's place (LoginBonusUI._specialAllGet,
        // shown instead of _special for a bonus that gives all its rewards at once).
        static bool Variant(Component c, FieldInfo f)
        {
            var fields = SerializedFields(c.GetType());
            int i = Array.IndexOf(fields, f);
            if (i < 1 || !OwnPart(f.FieldType)) return false;
            var g = fields[i - 1];
            return g.DeclaringType == f.DeclaringType && g.FieldType == f.FieldType && f.Name.Length > g.Name.Length
                && f.Name.StartsWith(g.Name, StringComparison.Ordinal) && char.IsUpper(f.Name[g.Name.Length]);
        }

        // A part of an outside kind (`_x`, two words or more) that another component of the program on the same blank object holds
        // under the field named with words of its own before it (`_<y>X`) is that part, as the prefab wires both components to one
        // (CompetitionEntryDialog's _entryRupyButton and _entryCrystalButton, shown by the costs, are ArenaEntryDialogData's _rupyButton
        // and _crystalButton, which ArenaEntryDialogBase wires to the entry).
        static Component SharedPart(Component c, FieldInfo f)
        {
            string s = f.Name.TrimStart('_');
            if (!c.m_gameObject.m_blank || OwnPart(f.FieldType) || s.Length == 0) return null;
            string tail = char.ToUpperInvariant(s[0]) + s.Substring(1);
            if (tail.Count(char.IsUpper) < 2) return null;
            return c.m_gameObject.m_components.Where(o => o != c && !o.m_destroyed && OwnPart(o.GetType()))
                .SelectMany(o => SerializedFields(o.GetType()).Where(g => g.FieldType == f.FieldType && g.Name.Length > tail.Length + 1
                    && g.Name.EndsWith(tail, StringComparison.Ordinal)).Select(g => g.GetValue(o) as Component))
                .FirstOrDefault(x => x != null);
        }

        // Parts drawn only with the panel or shown only with the root that holds them (below).
        static void LayModeParts(Component c, List<GameObject> made)
        {
            var holder = c.m_gameObject.m_transform;
            var fields = SerializedFields(c.GetType());
            Func<FieldInfo, GameObject> part = f => (f.GetValue(c) as Component)?.m_gameObject ?? f.GetValue(c) as GameObject;
            Func<string, string[]> words = n => System.Text.RegularExpressions.Regex.Matches(n.TrimStart('_'), "^[a-z0-9]+|[A-Z][a-z0-9]*").Select(m => m.Value).ToArray();
            Func<FieldInfo, bool> laid = f => part(f) != null && made.Contains(part(f)) && part(f).m_transform.m_parent == holder;
            for (int a = 0; a < fields.Length; a++)
            {
                if (!laid(fields[a])) continue;
                var w = words(fields[a].Name);
                int r = w.Length - 1;
                if (r < 3) continue;
                var x = w.Take(r - 1).ToArray();
                var run = new List<GameObject>();
                // A panel `_<x><Y>Panel` (x two words or more) declared right before a run of two parts or more named `_<x>` and a word
                // other than Y draws them, as its prefab holds them (BossRushLobby._secretBossAppearPanel, at alpha 0 until a secret boss
                // appears: _secretBossBlackOut, _secretBossAnyTouchButton, its effect roots, tweens and texture).
                if (w[r] == "Panel" && fields[a].FieldType == typeof(global::UIPanel))
                    run = fields.Skip(a + 1).TakeWhile(f => words(f.Name).Length > x.Length && words(f.Name).Take(x.Length).SequenceEqual(x) && words(f.Name)[x.Length] != w[r - 1])
                        .Where(laid).Select(part).ToList();
                // A root `_<x><Y>Root` (x two words or more) that the holder's code shows right after hiding two parts or more named `_<x>…`
                // (case aside) holds those parts and the others of that name beside it, as its prefab gathers a mode's parts in the root
                // shown for the mode (QuestSpecialBattleResult._bossRushCardRoot, hidden at Init and shown on a boss rush's result only:
                // _bossrushFinishTitle, _bossRushBG, _bossRushCardGrid, _bossRushTouchCollider, the _bossRushClear… labels).
                else if (w[r] == "Root" && fields[a].FieldType == typeof(GameObject))
                {
                    string stem = "_" + string.Concat(x);
                    var named = fields.Where(f => f != fields[a] && f.Name.Length > stem.Length && f.Name.StartsWith(stem, StringComparison.OrdinalIgnoreCase) && char.IsUpper(f.Name[stem.Length])).ToList();
                    if (ShownAfterHiding(fields[a], named)) run = named.Where(laid).Select(part).ToList();
                }
                if (run.Count >= 2) foreach (var p in run) p.m_transform.SetParent(part(fields[a]).m_transform, false);
            }
        }

        // In one method of the root's holder the code hides two of the parts or more (SetActive(false) on each, or on its gameObject) and then shows the root.
        static bool ShownAfterHiding(FieldInfo root, List<FieldInfo> parts)
        {
            if (root.DeclaringType.IsGenericType || parts.Count < 2) return false;
            lock (s_copiedOnly)
            {
                if (!s_code.TryGetValue(root.DeclaringType, out var code))
                    s_code[root.DeclaringType] = code = DeclaredMethods(root.DeclaringType).Select(x => new KeyValuePair<MethodBase, List<Instruction>>(x, Instructions(x))).ToList();
                foreach (var (m, il) in code)
                {
                    var hidden = new HashSet<FieldInfo>();
                    for (int i = 0; i + 2 < il.Count; i++)
                    {
                        if (il[i].Op != OpCodes.Ldfld || m.Module != root.Module) continue;
                        int j = i + 1;
                        if (Getter(m, il[j], "get_gameObject")) j++;
                        if (j + 1 >= il.Count || (il[j].Op != OpCodes.Ldc_I4_0 && il[j].Op != OpCodes.Ldc_I4_1) || il[j + 1].Op != OpCodes.Callvirt
                            || !(Called(m, il[j + 1]) is MethodInfo set && set.Name == "SetActive" && set.DeclaringType == typeof(GameObject))) continue;
                        var one = parts.FirstOrDefault(p => p.MetadataToken == il[i].Token && p.Module == m.Module);
                        if (il[j].Op == OpCodes.Ldc_I4_0 && one != null) hidden.Add(one);
                        if (il[j].Op == OpCodes.Ldc_I4_1 && il[i].Token == root.MetadataToken && hidden.Count >= 2) return true;
                    }
                }
            }
            return false;
        }
    }
}
