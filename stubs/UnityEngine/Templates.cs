// Stand-in for the Unity engine's GameObject (its prefab rule, continued): a template that the program only copies lies out of view in its prefab.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace UnityEngine
{
    public sealed partial class GameObject
    {
        // A template the prefab keeps out of view; its copies come out shown, as it was made.
        internal bool m_template;

        static readonly Dictionary<FieldInfo, bool> s_copiedOnly = new Dictionary<FieldInfo, bool>();
        static readonly Dictionary<Type, List<KeyValuePair<MethodBase, List<Instruction>>>> s_code = new Dictionary<Type, List<KeyValuePair<MethodBase, List<Instruction>>>>();
        static Dictionary<short, OpCode> s_opCodes;
        static readonly Dictionary<Module, Dictionary<int, List<MethodBase>>> s_publicReaders = new Dictionary<Module, Dictionary<int, List<MethodBase>>>();

        // A holder's private field that its code only copies (each read of it an argument of Instantiate or the prefab of NGUI's AddChild, the copy placed by the program,
        // or a test of it against null: RewardBase._rewardItemOriginal, a reward's cell; the field itself never shown: MyPageItemArena._arenaConfigDialog,
        // ChallangeHistroyDialog._twoPickConfigDialog) holds a template
        // that its prefab keeps out of view (inactive, or a prefab asset of its own); so does a public one that the program's code only copies
        // wherever it reads it (ArenaEntryDialogData.BuyDialogObject, copied by ArenaEntryDialogBase for each payment's confirmation).
        static bool CopiedOnly(FieldInfo f)
        {
            if ((!f.IsPrivate && !f.IsPublic) || f.DeclaringType.IsGenericType) return false;
            lock (s_copiedOnly)
            {
                if (s_copiedOnly.TryGetValue(f, out bool known)) return known;
                int copies = 0;
                bool other = false;
                var code = CodeOf(f.DeclaringType);
                if (f.IsPublic) code = PublicReaders(f);
                foreach (var (m, il) in code)
                {
                    for (int i = 0; i < il.Count && !other; i++)
                    {
                        if ((il[i].Op != OpCodes.Ldfld && il[i].Op != OpCodes.Ldflda) || il[i].Token != f.MetadataToken || m.Module != f.Module) continue;
                        if (il[i].Op == OpCodes.Ldfld && NullTest(m, il, i + 1) > 0) continue;
                        int j = i + 1;
                        if (il[i].Op == OpCodes.Ldfld && j < il.Count && Getter(m, il[j], "get_gameObject")) j++;
                        else if (j < il.Count && Getter(m, il[j], "get_transform")) { other = true; break; }
                        if (il[i].Op == OpCodes.Ldfld && j < il.Count && CopiedAsChild(m, il[j])) { copies++; continue; }
                        while (j < il.Count && PlainLoad(m, il[j])) j++;
                        if (il[i].Op == OpCodes.Ldfld && j < il.Count && il[j].Op == OpCodes.Call && Called(m, il[j]) is MethodInfo mi
                            && mi.Name == "Instantiate" && mi.DeclaringType == typeof(Object)) copies++;
                        else other = true;
                    }
                    if (other) break;
                }
                return s_copiedOnly[f] = copies > 0 && !other;
            }
        }

        // The program's methods that read a public field of its own (all its kinds' code looked through once, as Passing does).
        static List<KeyValuePair<MethodBase, List<Instruction>>> PublicReaders(FieldInfo f)
        {
            if (!s_publicReaders.TryGetValue(f.Module, out var readers))
            {
                s_publicReaders[f.Module] = readers = new Dictionary<int, List<MethodBase>>();
                foreach (var m in f.Module.Assembly.GetTypes().Where(k => !k.IsGenericTypeDefinition && k.Module == f.Module).SelectMany(DeclaredMethods).Distinct())
                    foreach (int token in Instructions(m).Where(x => x.Op == OpCodes.Ldfld || x.Op == OpCodes.Ldflda).Select(x => x.Token).Distinct())
                    {
                        if (!readers.TryGetValue(token, out var list)) readers[token] = list = new List<MethodBase>();
                        list.Add(m);
                    }
            }
            return (readers.TryGetValue(f.MetadataToken, out var found) ? found : new List<MethodBase>()).Select(m => new KeyValuePair<MethodBase, List<Instruction>>(m, Instructions(m))).ToList();
        }

        // NGUI's AddChild(parent, prefab) copies its last argument under the parent: the field read right before it is copied
        // (BaseRanking._partsHeader, _partsRankingItem: AddChild(_scrollView.gameObject, _partsRankingItem)).
        static bool CopiedAsChild(MethodBase m, Instruction ins)
        {
            return ins.Op == OpCodes.Call && Called(m, ins) is MethodInfo mi && mi.Name == "AddChild" && mi.DeclaringType == typeof(global::NGUITools)
                && mi.GetParameters().Length == 2 && mi.GetParameters()[1].ParameterType == typeof(GameObject);
        }

        // The template made for such a field stands hidden; Instantiate shows its copies.
        static void HideTemplate(GameObject template)
        {
            template.m_template = true;
            template.SetActive(false);
        }

        // Called by Instantiate: the copy of a template comes out shown, and the templates inside a copied object stay templates in the copy.
        internal static void ShowTemplateCopy(GameObject src, GameObject clone, Dictionary<Object, Object> map)
        {
            foreach (var kv in map)
                if (kv.Key is GameObject g && g != src && g.m_template) ((GameObject)kv.Value).m_template = true;
            if (src.m_template) clone.SetActive(true);
        }

        // A type's own code, read once (its caller holds s_copiedOnly).
        static List<KeyValuePair<MethodBase, List<Instruction>>> CodeOf(Type t)
        {
            if (!s_code.TryGetValue(t, out var code)) s_code[t] = code = DeclaredMethods(t).Select(x => new KeyValuePair<MethodBase, List<Instruction>>(x, Instructions(x))).ToList();
            return code;
        }

        static IEnumerable<MethodBase> DeclaredMethods(Type t)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (var m in t.GetMethods(all)) yield return m;
            foreach (var m in t.GetConstructors(all)) yield return m;
            foreach (var n in t.GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic))
                foreach (var m in DeclaredMethods(n)) yield return m;
        }

        struct Instruction { public OpCode Op; public int Token; public int End; }

        static List<Instruction> Instructions(MethodBase m)
        {
            var list = new List<Instruction>();
            byte[] il;
            try { il = m.GetMethodBody()?.GetILAsByteArray(); } catch (Exception) { il = null; }
            if (il == null) return list;
            if (s_opCodes == null)
                s_opCodes = typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static).Select(x => (OpCode)x.GetValue(null)).ToDictionary(o => o.Value);
            for (int i = 0; i < il.Length; )
            {
                short code = il[i] == 0xFE && i + 1 < il.Length ? (short)(0xFE00 | il[i + 1]) : il[i];
                i += code > 0xFF || code < 0 ? 2 : 1;
                if (!s_opCodes.TryGetValue(code, out var op)) break;
                int token = 0;
                switch (op.OperandType)
                {
                    case OperandType.InlineNone: break;
                    case OperandType.ShortInlineBrTarget: token = (sbyte)il[i]; i += 1; break;
                    case OperandType.ShortInlineI: i += 1; break;
                    case OperandType.ShortInlineVar: token = il[i]; i += 1; break;
                    case OperandType.InlineVar: token = BitConverter.ToUInt16(il, i); i += 2; break;
                    case OperandType.InlineI8: case OperandType.InlineR: i += 8; break;
                    case OperandType.InlineSwitch: i += 4 + 4 * BitConverter.ToInt32(il, i); break;
                    default: token = BitConverter.ToInt32(il, i); i += 4; break;
                }
                list.Add(new Instruction { Op = op, Token = token, End = i });
            }
            return list;
        }

        static MethodBase Called(MethodBase m, Instruction ins)
        {
            try { return m.Module.ResolveMethod(ins.Token, m.DeclaringType.IsGenericType ? m.DeclaringType.GetGenericArguments() : null, m.IsGenericMethod ? m.GetGenericArguments() : null); }
            catch (Exception) { return null; }
        }

        static bool Getter(MethodBase m, Instruction ins, string name)
        {
            return (ins.Op == OpCodes.Call || ins.Op == OpCodes.Callvirt) && Called(m, ins) is MethodInfo mi && mi.Name == name && mi.GetParameters().Length == 0;
        }

        // The loads of Instantiate's other arguments (the parent, a place).
        static bool PlainLoad(MethodBase m, Instruction ins)
        {
            string n = ins.Op.Name;
            return n.StartsWith("ldarg") || n.StartsWith("ldloc") || n.StartsWith("ldc.") || n == "ldnull" || n == "ldfld" || n == "ldsfld"
                || Getter(m, ins, "get_transform") || Getter(m, ins, "get_gameObject");
        }
    }
}
