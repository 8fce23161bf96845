// Stand-in for the Unity engine's GameObject (its prefab rule, continued): a component the program adds itself where missing is no part of a prefab, nor one it makes and sets itself.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace UnityEngine
{
    public sealed partial class GameObject
    {
        static readonly Dictionary<Assembly, HashSet<Type>> s_passing = new Dictionary<Assembly, HashSet<Type>>();

        // A kind of the program's own that it adds itself where missing (AddMissingComponent<T>) and only ever gets to test it against
        // null is no part of its prefabs: a blank object carries none (UITweenAlpha: MyPageItem.FadeOutCardPanelAndNonActive adds the
        // fade to a card panel, RestoreCardPanelPosition removes the one it finds).
        static bool Passing(Type t)
        {
            lock (s_copiedOnly)
            {
                if (!s_passing.TryGetValue(t.Assembly, out var passing))
                {
                    var added = new HashSet<Type>();
                    var bare = new HashSet<Type>();
                    foreach (var m in t.Assembly.GetTypes().Where(k => !k.IsGenericTypeDefinition).SelectMany(DeclaredMethods).Distinct())
                    {
                        var il = Instructions(m);
                        for (int i = 0; i < il.Count; i++)
                        {
                            if ((il[i].Op != OpCodes.Call && il[i].Op != OpCodes.Callvirt) || !(Called(m, il[i]) is MethodInfo mi) || !mi.IsGenericMethod || mi.GetGenericArguments().Length != 1) continue;
                            var k = mi.GetGenericArguments()[0];
                            if (mi.Name == "AddMissingComponent") added.Add(k);
                            else if ((mi.Name == "GetComponent" || mi.Name == "GetComponentInChildren") && !NullTested(m, il, i + 1)) bare.Add(k);
                        }
                    }
                    s_passing[t.Assembly] = passing = new HashSet<Type>(added.Where(k => k.Assembly == t.Assembly && !bare.Contains(k)));
                }
                return passing.Contains(t);
            }
        }

        static readonly Dictionary<Module, Dictionary<int, List<MethodBase>>> s_writers = new Dictionary<Module, Dictionary<int, List<MethodBase>>>();

        // A field of a kind of the program's own that the program only ever sets itself (in its holder's code or another's) with what
        // a method of its own made and returned (a copy of a prefab: Instantiate) is no part of the prefab, which leaves it empty until
        // the code sets it (BattleResultUIController._missionDialog: the result's mission list, UIManager.CreateDialogClose's copy of
        // its dialog prefab, made by CreateMissionList or a quest result's CreateQuestList; Update reads its keys once it is set).
        static bool SetWithMade(FieldInfo f)
        {
            if (!OwnPart(f.FieldType) || f.DeclaringType.IsGenericType) return false;
            lock (s_copiedOnly)
            {
                if (!s_writers.TryGetValue(f.Module, out var writers))
                {
                    s_writers[f.Module] = writers = new Dictionary<int, List<MethodBase>>();
                    foreach (var m in f.Module.Assembly.GetTypes().Where(k => !k.IsGenericTypeDefinition && k.Module == f.Module).SelectMany(DeclaredMethods).Distinct())
                        foreach (int token in Instructions(m).Where(x => x.Op == OpCodes.Stfld).Select(x => x.Token).Distinct())
                        {
                            if (!writers.TryGetValue(token, out var list)) writers[token] = list = new List<MethodBase>();
                            list.Add(m);
                        }
                }
                if (!writers.TryGetValue(f.MetadataToken, out var setters)) return false;
                int made = 0;
                foreach (var m in setters)
                {
                    var il = Instructions(m);
                    for (int i = 1; i < il.Count; i++)
                    {
                        if (il[i].Op != OpCodes.Stfld || il[i].Token != f.MetadataToken) continue;
                        int k = i - 1;
                        if (il[k].Op == OpCodes.Ldnull) continue;
                        // A value kept in a local first: what was stored in that local last.
                        int? local = Local(il[k], "ldloc");
                        if (local != null) { do k--; while (k > 0 && Local(il[k], "stloc") != local); k--; }
                        if (k < 0 || (il[k].Op != OpCodes.Call && il[k].Op != OpCodes.Callvirt) || !(Called(m, il[k]) is MethodInfo maker) || maker.IsSpecialName
                            || maker.Module != f.Module || !f.FieldType.IsAssignableFrom(maker.ReturnType)
                            || !Instructions(maker).Any(x => x.Op == OpCodes.Call && Called(maker, x) is MethodInfo c && c.Name == "Instantiate" && c.DeclaringType == typeof(Object))) return false;
                        made++;
                    }
                }
                return made > 0;
            }
        }

        // The local an ldloc or stloc names.
        static int? Local(Instruction ins, string kind)
        {
            string n = ins.Op.Name;
            if (!n.StartsWith(kind, StringComparison.Ordinal)) return null;
            return n.Length == kind.Length + 2 && char.IsDigit(n[kind.Length + 1]) ? n[kind.Length + 1] - '0' : n == kind || n == kind + ".s" ? ins.Token : null;
        }

        // The value just got is tested against null (kept in a local first, a coroutine's field, or at once): `x != null`, `x == null`, `if (x)`.
        static bool NullTested(MethodBase m, List<Instruction> il, int j)
        {
            if (j + 1 < il.Count && il[j].Op.Name.StartsWith("stloc") && il[j + 1].Op.Name.StartsWith("ldloc")) j += 2;
            else if (j + 2 < il.Count && il[j].Op == OpCodes.Stfld && il[j + 1].Op == OpCodes.Ldarg_0 && il[j + 2].Op == OpCodes.Ldfld && il[j + 2].Token == il[j].Token) j += 3;
            if (j < il.Count && il[j].Op == OpCodes.Ldnull) j++;
            return j < il.Count && il[j].Op == OpCodes.Call && Called(m, il[j]) is MethodInfo op && op.DeclaringType == typeof(Object)
                && (op.Name == "op_Equality" || op.Name == "op_Inequality" || op.Name == "op_Implicit");
        }
    }
}
