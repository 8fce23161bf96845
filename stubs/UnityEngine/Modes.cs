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

        // A part that its holder's code null-checks (`_x != null`) and that is named with the words a variant of the holder's object has
        // of its own (`_y`, `_yZ`, see Variant: Z's words in order) is the variant's own, which the other's prefab leaves out: it stands
        // hidden there (LoginBonusUI._special's _backGroundForAllItemGet, the background of all rewards got at once, is _specialAllGet's).
        static bool VariantsOwn(Component c, FieldInfo f)
        {
            Func<string, string[]> words = n => System.Text.RegularExpressions.Regex.Matches(n.TrimStart('_'), "^[a-z0-9]+|[A-Z][a-z0-9]*").Select(m => m.Value.ToLowerInvariant()).ToArray();
            if (!NullChecked(f)) return false;
            for (var up = c.m_gameObject.m_transform.m_parent; up != null; up = up.m_parent)
                foreach (var h in up.gameObject.m_components.Where(o => OwnPart(o.GetType())))
                {
                    var fields = SerializedFields(h.GetType());
                    int i = Array.FindIndex(fields, g => g.Name == c.m_gameObject.name && g.FieldType.IsInstanceOfType(c));
                    if (i < 0 || i + 1 >= fields.Length || !Variant(h, fields[i + 1])) continue;
                    var own = words(fields[i + 1].Name.Substring(fields[i].Name.Length));
                    int k = 0;
                    foreach (var w in words(f.Name)) if (k < own.Length && w == own[k]) k++;
                    return k == own.Length;
                }
            return false;
        }

        // The holder's code compares the field with null (`_x != null`, `_x == null`, or `if (_x)`).
        static bool NullChecked(FieldInfo f)
        {
            if (f.DeclaringType.IsGenericType) return false;
            lock (s_copiedOnly)
            {
                var code = CodeOf(f.DeclaringType);
                return code.Any(kv => Enumerable.Range(0, kv.Value.Count).Any(i => kv.Value[i].Op == OpCodes.Ldfld && kv.Value[i].Token == f.MetadataToken && kv.Key.Module == f.Module
                    && NullTest(kv.Key, kv.Value, i + 1) > 0));
            }
        }

        // Past a field's load at `at`, a test of it against null (`ldnull`, `op_Inequality`/`op_Equality`, or `op_Implicit`): the index after it, else 0.
        static int NullTest(MethodBase m, List<Instruction> il, int at)
        {
            if (at + 1 < il.Count && il[at].Op == OpCodes.Ldnull && Called(m, il[at + 1]) is MethodInfo eq && (eq.Name == "op_Inequality" || eq.Name == "op_Equality")) return at + 2;
            return at < il.Count && Called(m, il[at]) is MethodInfo b && b.Name == "op_Implicit" && b.ReturnType == typeof(bool) ? at + 1 : 0;
        }

        // A part of a holder of parts that another component of the program on the same blank object reads only behind a null check
        // (`if (data._x != null) { ... }`), in a block that also reads a reference of that component's own that none of its classes sets,
        // is one the object's prefab leaves out: it and the holder's parts read in that block stand hidden (ArenaEntryDialogData's
        // _mainText and the ticket block, _ticketHaveTitle, _ticketButton, ..., on the competition's entry dialog, whose
        // CompetitionEntryDialog sets no _mainTextId nor _ticketSpriteName, as the colosseum's and the two-pick's dialogs do).
        static void HideUnsetBlocks(Component c, List<GameObject> made)
        {
            var fields = SerializedFields(c.GetType());
            Func<MethodBase, Instruction, FieldInfo> field = (m, ins) =>
            {
                try { return m.Module.ResolveField(ins.Token, m.DeclaringType.IsGenericType ? m.DeclaringType.GetGenericArguments() : null, null); }
                catch (Exception) { return null; }
            };
            Func<FieldInfo, FieldInfo, bool> same = (a, b) => a != null && b != null && a.Module == b.Module && a.MetadataToken == b.MetadataToken;
            foreach (var r in c.m_gameObject.m_components.Where(o => o != c && !o.m_destroyed && OwnPart(o.GetType())).ToList())
            {
                var kinds = new List<Type>();
                for (var t = r.GetType(); t != null && t.Assembly == r.GetType().Assembly && !t.IsGenericType; t = t.BaseType) kinds.Add(t);
                var code = new List<KeyValuePair<MethodBase, List<Instruction>>>();
                lock (s_copiedOnly)
                    foreach (var t in kinds)
                        code.AddRange(CodeOf(t));
                List<FieldInfo> set = null;
                var serialized = SerializedFields(r.GetType());
                Func<FieldInfo, bool> unset = g => kinds.Contains(g.DeclaringType) && !g.IsStatic && !g.IsPublic && !g.FieldType.IsValueType
                    && !(set = set ?? code.SelectMany(kv => kv.Value.Where(i => i.Op == OpCodes.Stfld).Select(i => field(kv.Key, i))).Where(x => x != null).ToList()).Any(s => same(s, g))
                    && !serialized.Any(s => same(s, g));
                foreach (var (m, il) in code)
                    for (int i = 1; i < il.Count; i++)
                    {
                        if (il[i].Op != OpCodes.Ldfld || il[i - 1].Op != OpCodes.Ldfld || !(field(m, il[i - 1]) is FieldInfo h) || !h.FieldType.IsInstanceOfType(c)) continue;
                        var f = fields.FirstOrDefault(g => g.Module == m.Module && g.MetadataToken == il[i].Token);
                        if (f == null) continue;
                        int j = NullTest(m, il, i + 1);
                        if (j > 0 && Called(m, il[j - 1]).Name == "op_Equality") continue;
                        while (j > 0 && j < il.Count && (il[j].Op.Name.StartsWith("stloc") || il[j].Op.Name.StartsWith("ldloc"))) j++;
                        if (j == 0 || j >= il.Count || (il[j].Op != OpCodes.Brfalse && il[j].Op != OpCodes.Brfalse_S)) continue;
                        var read = il.Skip(j + 1).TakeWhile(x => x.End <= il[j].End + il[j].Token).Where(x => x.Op == OpCodes.Ldfld).Select(x => field(m, x)).Where(g => g != null).ToList();
                        if (!read.Any(unset)) continue;
                        foreach (var g in fields.Where(g => g == f || read.Any(x => same(x, g))))
                        {
                            var p = (g.GetValue(c) as Component)?.m_gameObject ?? g.GetValue(c) as GameObject;
                            if (p != null && made.Contains(p)) p.SetActive(false);
                        }
                    }
            }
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
                var code = CodeOf(root.DeclaringType);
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
