// Stand-in for the Unity engine's GameObject (its prefab rule, continued): a component the program adds itself where missing is no part of a prefab.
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
