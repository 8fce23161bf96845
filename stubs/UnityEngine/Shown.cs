// Stand-in for the Unity engine's GameObject (its prefab rule, continued): parts that a prefab keeps in the object the code shows them with.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace UnityEngine
{
    public sealed partial class GameObject
    {
        // A holder whose first part is a container (`...Container`) holds its later parts in it, but for the parts declared right
        // after it that its code shows or hides as often as the container, the pages shown in its stead (AccountBase.TransferContainer:
        // the account menu's containers, buttons and texts, hidden in the password dialogs; InputContainer, _idPasswordInput,
        // _passwordSetting beside it), and of the parts it holds, a grid the run sharing a first word declared right after it, the last
        // container declared before the grid the parts declared after that run (AccountBase.ButtonGrid: BtnTransferCode, BtnGoogle,
        // BtnFaceBook; OtherContainer, shown in the home's account menu only: ButtonGetCode, CommonLabelTop, CommonLabelBtm);
        // a root `_xRoot` holds the widget `_x` declared right after it (MyPageItemHome._giftNumberRoot: _giftNumber), and the part `_x` declared
        // right before or after it where the code shows or hides the root (AchievementWindowBase._gaugeRoot: _gauge, hidden on a mission's row); an object
        // `_obj_x` holds the texts `_<kind>_x` declared right after it (Profile's MainPage._obj_masterMenuBtn: _label_masterMenuBtn),
        // and a button `_xButton` (`_xBtn`) the label `_xButtonLabel` declared with it (UserListViewPlate._actionButton:
        // _actionButtonLabel, hidden with it on an invited friend's row; a button `_btnX` the label `_btnXLabel` or `_labelX`: MyPageOtherButtons._btnSignInOutLabel,
        // _labelVideoHosting; BeginnerMissionItemPlate._labelFriendAction), as a button carries its label; a button `<x>Button` its widgets `<x>...`
        // declared right after it, and the label the code writes by the state it shows the button by (both below).
        static void LayPartsInShownParts(Component c, List<GameObject> made)
        {
            var holder = c.m_gameObject.m_transform;
            var fields = SerializedFields(c.GetType());
            Func<FieldInfo, GameObject> part = f => (f.GetValue(c) as Component)?.m_gameObject ?? f.GetValue(c) as GameObject;
            Func<FieldInfo, bool> laid = f => part(f) != null && made.Contains(part(f)) && part(f).m_transform.m_parent == holder;
            Func<FieldInfo, bool> widget = f => typeof(global::UIWidget).IsAssignableFrom(f.FieldType);
            if (fields.Length > 0 && fields[0].FieldType == typeof(GameObject) && fields[0].Name.EndsWith("Container", StringComparison.Ordinal) && laid(fields[0]))
            {
                int n = ShownOrHiddenSites(fields[0]), a = 1;
                while (n > 0 && a < fields.Length && ShownOrHiddenSites(fields[a]) == n) a++;
                var later = a > 1 ? fields.Skip(a).Where(laid).ToList() : new List<FieldInfo>();
                foreach (var p in later.Select(part).ToList()) p.m_transform.SetParent(part(fields[0]).m_transform, false);
                int g = later.FindIndex(f => typeof(global::UIGrid).IsAssignableFrom(f.FieldType));
                var last = later.Take(Math.Max(g, 0)).LastOrDefault(f => f.FieldType == typeof(GameObject) && f.Name.EndsWith("Container", StringComparison.Ordinal));
                Func<FieldInfo, string> first = f => System.Text.RegularExpressions.Regex.Match(f.Name.TrimStart('_'), "^[a-z0-9]+|^[A-Z][a-z0-9]*").Value;
                var run = last == null || g + 1 >= later.Count ? new List<FieldInfo>() : later.Skip(g + 1).TakeWhile(f => first(f) == first(later[g + 1])).ToList();
                if (run.Count > 1)
                {
                    foreach (var f in run) part(f).m_transform.SetParent(part(later[g]).m_transform, false);
                    foreach (var f in later.Skip(g + 1 + run.Count)) part(f).m_transform.SetParent(part(last).m_transform, false);
                }
            }
            for (int a = 0; a + 1 < fields.Length; a++)
            {
                if (fields[a].FieldType != typeof(GameObject) || !laid(fields[a])) continue;
                string name = fields[a].Name;
                var run = name.EndsWith("Root", StringComparison.Ordinal) && fields[a + 1].Name == name.Substring(0, name.Length - 4) && widget(fields[a + 1]) ? fields.Skip(a + 1).Take(1)
                    : name.EndsWith("Root", StringComparison.Ordinal) && ShowsOrHides(fields[a]) ? fields.Where((f, i) => (i == a - 1 || i == a + 1) && f.Name == name.Substring(0, name.Length - 4))
                    : name.StartsWith("_obj_", StringComparison.Ordinal) ? fields.Skip(a + 1).TakeWhile(f => widget(f) && f.Name.IndexOf('_', 1) > 1 && f.Name.Substring(f.Name.IndexOf('_', 1)) == name.Substring(4))
                    : Enumerable.Empty<FieldInfo>();
                foreach (var p in run.Where(laid).Select(part).ToList()) p.m_transform.SetParent(part(fields[a]).m_transform, false);
            }
            // An object `X` that the code shows or hides holds the label `_xLabel` made beside it, as the prefab draws the text in the object
            // it shows it with (CardDetailUI.CardNum: _cardNumLabel, hidden for a plate that shows no count; GachaLayoutPurchaseButton._ribbon: _ribbonLabel).
            Func<string, string> lower = n => n.TrimStart('_').Length == 0 ? n : char.ToLowerInvariant(n.TrimStart('_')[0]) + n.TrimStart('_').Substring(1);
            foreach (var o in fields.Where(f => f.FieldType == typeof(GameObject) && part(f) != null && made.Contains(part(f)) && ShowsOrHides(f)))
                foreach (var l in fields.Where(f => f.FieldType == typeof(global::UILabel) && lower(f.Name) == lower(o.Name) + "Label" && part(f) != null && made.Contains(part(f))
                    && part(f).m_transform.m_parent == part(o).m_transform.m_parent).ToList())
                    part(l).m_transform.SetParent(part(o).m_transform, false);
            foreach (var b in fields.Where(f => System.Text.RegularExpressions.Regex.IsMatch(f.Name, "^_*([A-Za-z0-9]\\w*?(Button|Btn)|btn[A-Z]\\w*)$")))
            {
                var label = fields.Where(f => (f.Name == b.Name + "Label" || (b.Name.StartsWith("_btn", StringComparison.Ordinal) && f.Name == "_label" + b.Name.Substring(4))) && widget(f)).Select(part).FirstOrDefault();
                if (label != null && part(b) != null && made.Contains(part(b)) && made.Contains(label) && label.m_transform.m_parent == part(b).m_transform.m_parent)
                    label.m_transform.SetParent(part(b).m_transform, false);
            }
            LayPartsOnButtons(c, fields, f => laid(f) ? part(f) : null);
            // A button `_<x>Button` (x one word) in a run of two buttons or more declared together, a row of choices, carries the
            // widgets declared after the run named `_<x>…`, as the prefab gives each choice its texts: they show only with it
            // (ArenaEntryDialogData._rupyButton: _rupyHaveTitle, …, _rupyButtonUseNum; _crystalButton: _crystal…, shown by the competition's
            // costs, in CompetitionEntryDialog's _entryButtonGrid); not one that shares more first words with another part of the holder, no widget
            // (MyPageItemSoroPlay._questBandLabel: _questBand's).
            Func<int, bool> choice = i => i >= 0 && i < fields.Length && typeof(global::UIButtonColor).IsAssignableFrom(fields[i].FieldType)
                && System.Text.RegularExpressions.Regex.IsMatch(fields[i].Name, "^_?[a-z0-9]+Button$");
            Func<string, string[]> words = n => System.Text.RegularExpressions.Regex.Matches(n.TrimStart('_'), "^[a-z0-9]+|[A-Z][a-z0-9]*").Select(m => m.Value).ToArray();
            Func<FieldInfo, FieldInfo, bool> namedFor = (f, g) => words(f.Name).Zip(words(g.Name)).TakeWhile(p => p.First == p.Second).Count() >= 2;
            for (int a = 0; a < fields.Length; a++)
            {
                if (!choice(a) || !(choice(a - 1) || choice(a + 1)) || part(fields[a]) == null || part(fields[a]).m_transform == holder || !part(fields[a]).m_transform.IsChildOf(holder)) continue;
                int e = a; while (choice(e + 1)) e++;
                string x = fields[a].Name.Substring(0, fields[a].Name.Length - 6);
                foreach (var f in fields.Skip(e + 1).Where(f => typeof(global::UIWidget).IsAssignableFrom(f.FieldType) && f.Name.Length > x.Length
                    && f.Name.StartsWith(x, StringComparison.Ordinal) && char.IsUpper(f.Name[x.Length])
                    && !fields.Any(g => g != fields[a] && !typeof(global::UIWidget).IsAssignableFrom(g.FieldType) && namedFor(f, g))).Where(laid).Select(part).ToList())
                    f.m_transform.SetParent(part(fields[a]).m_transform, false);
            }
            foreach (var f in fields.Where(f => f.FieldType.IsClass && f.FieldType.Assembly == c.GetType().Assembly && !typeof(Object).IsAssignableFrom(f.FieldType)
                && f.FieldType.IsDefined(typeof(SerializableAttribute), false) && f.GetValue(c) != null))
                LayPartsOnButtons(c, SerializedFields(f.FieldType), g => (g.GetValue(f.GetValue(c)) as Component)?.m_gameObject ?? g.GetValue(f.GetValue(c)) as GameObject);
            var texts = fields.Where(f => f.FieldType == typeof(global::UILabel) && laid(f) && ShownOrHiddenSites(f) == 0).Select(f => (f, state: ReadBefore(f, false).Distinct().ToList())).Where(t => t.state.Count == 1).ToList();
            var shownBy = texts.Count == 0 ? null : fields.Where(b => typeof(global::UIButtonColor).IsAssignableFrom(b.FieldType) && laid(b)).Select(b => (b, states: ReadBefore(b, true).ToList())).ToList();
            foreach (var (f, state) in texts)
            {
                var buttons = shownBy.Where(b => b.states.Contains(state[0])).ToList();
                if (buttons.Count == 1) part(f).m_transform.SetParent(part(buttons[0].b).m_transform, false);
            }
        }

        // A label that its holder's code writes (never shows or hides) first right after reading a state of the program's (a property)
        // lies on the one button that the code shows or hides right after reading that state, as the prefab puts a text on the button
        // it tells of (MyPageItemCard._preReleaseTimeLimitLabel, written by Prerelease.Status: _deckPreRotationButton, shown by it).
        static IEnumerable<MethodInfo> ReadBefore(FieldInfo f, bool shown)
        {
            if (f.DeclaringType.IsGenericType) yield break;
            List<KeyValuePair<MethodBase, List<Instruction>>> code;
            lock (s_copiedOnly)
                code = CodeOf(f.DeclaringType);
            foreach (var (m, il) in code)
                for (int i = 1; i < il.Count; i++)
                {
                    if (il[i].Op != OpCodes.Ldfld || il[i].Token != f.MetadataToken || m.Module != f.Module) continue;
                    if (shown && !(i + 3 < il.Count && Getter(m, il[i + 1], "get_gameObject") && il[i + 2].Op.Name.StartsWith("ld") && SetsActive(m, il[i + 3]))) continue;
                    int j = i - 1;
                    while (j > 0 && il[j].Op != OpCodes.Call && il[j].Op != OpCodes.Callvirt) j--;
                    if ((il[j].Op == OpCodes.Call || il[j].Op == OpCodes.Callvirt) && Called(m, il[j]) is MethodInfo g && g.Name.StartsWith("get_", StringComparison.Ordinal) && g.DeclaringType.Assembly == f.Module.Assembly) yield return g;
                    if (!shown) break;
                }
        }

        // A button `<x>Button` carries the widgets and objects declared right after it named `<x>...` (one letter slipped at most
        // past its first three), as a button's prefab carries its label and marks: they show only with it (MyPageItemBattle's
        // _rankMatchLayouts.CrossoverButton: CrossoverLabel, CrossoverRankTexture; _myrotaionFreeMatchButton: _myRotationFreeMatchLabel);
        // not one that the code shows where it hides the button, in its stead (DetailPanelControl.EvolutionButton's EvolutionComment).
        static void LayPartsOnButtons(Component c, FieldInfo[] fields, Func<FieldInfo, GameObject> part)
        {
            var holder = c.m_gameObject.m_transform;
            Func<GameObject, bool> loose = g => g != null && g.m_transform.m_parent == holder;
            for (int a = 0; a < fields.Length; a++)
            {
                string x = fields[a].Name.EndsWith("Button", StringComparison.Ordinal) ? fields[a].Name.Substring(0, fields[a].Name.Length - 6).ToLowerInvariant() : "";
                if (x.TrimStart('_').Length < 4 || !typeof(global::UIButtonColor).IsAssignableFrom(fields[a].FieldType) || !loose(part(fields[a]))) continue;
                foreach (var f in fields.Skip(a + 1).TakeWhile(f => (f.FieldType == typeof(GameObject) || typeof(global::UIWidget).IsAssignableFrom(f.FieldType)) && !f.Name.EndsWith("Root", StringComparison.Ordinal)
                    && Enumerable.Range(x.Length - 1, 3).Any(n => n < f.Name.Length && char.IsUpper(f.Name[n]) && Slipped(x, f.Name.Substring(0, n).ToLowerInvariant())))
                    .Where(f => !InStead(c.GetType(), f, fields[a])).Select(part).Where(loose).ToList())
                    f.m_transform.SetParent(part(fields[a]).m_transform, false);
            }
        }

        // The holder's code shows the part and hides the button in one stretch (no branch between them).
        static bool InStead(Type holder, FieldInfo f, FieldInfo button)
        {
            var code = new List<KeyValuePair<MethodBase, List<Instruction>>>();
            lock (s_copiedOnly)
                foreach (var t in new[] { holder, f.DeclaringType }.Distinct().Where(t => !t.IsGenericType))
                    code.AddRange(CodeOf(t));
            Func<MethodBase, List<Instruction>, int, int> at = (m, il, i) => i + 1 < il.Count && Getter(m, il[i + 1], "get_gameObject") ? i + 2 : i + 1;
            Func<MethodBase, List<Instruction>, FieldInfo, OpCode, IEnumerable<int>> sites = (m, il, g, on) => Enumerable.Range(0, il.Count).Where(i => il[i].Op == OpCodes.Ldfld && il[i].Token == g.MetadataToken
                && m.Module == g.Module && at(m, il, i) + 1 < il.Count && il[at(m, il, i)].Op == on && SetsActive(m, il[at(m, il, i) + 1]));
            return code.Any(kv => sites(kv.Key, kv.Value, f, OpCodes.Ldc_I4_1).Any(i => sites(kv.Key, kv.Value, button, OpCodes.Ldc_I4_0)
                .Any(k => Enumerable.Range(Math.Min(i, k), Math.Abs(i - k)).All(n => kv.Value[n].Op.FlowControl == FlowControl.Next || kv.Value[n].Op.FlowControl == FlowControl.Call))));
        }

        // Alike but for one letter (left out, added or another) past the first three.
        static bool Slipped(string x, string y)
        {
            x = x.TrimStart('_'); y = y.TrimStart('_');
            int i = 0;
            while (i < x.Length && i < y.Length && x[i] == y[i]) i++;
            Func<string, int, string> from = (s, k) => s.Substring(Math.Min(k, s.Length));
            return x == y || (i >= 3 && (from(x, i + 1) == from(y, i + 1) || from(x, i + 1) == from(y, i) || from(x, i) == from(y, i + 1)));
        }

        // The holder's code shows or hides the part by a SetActive, the engine's or a helper of its own (`SetActive(_gaugeRoot, isActive)`).
        static bool ShowsOrHides(FieldInfo f)
        {
            if (f.DeclaringType.IsGenericType) return false;
            lock (s_copiedOnly)
                foreach (var (m, il) in CodeOf(f.DeclaringType).Select(kv => (kv.Key, kv.Value.Where(x => x.Op != OpCodes.Nop).ToList())))
                    for (int i = 0; i + 2 < il.Count; i++)
                    {
                        if (il[i].Op != OpCodes.Ldfld || il[i].Token != f.MetadataToken || m.Module != f.Module) continue;
                        int j = Getter(m, il[i + 1], "get_gameObject") ? i + 2 : i + 1;
                        if (j + 1 < il.Count && il[j].Op.Name.StartsWith("ld", StringComparison.Ordinal) && (il[j + 1].Op == OpCodes.Call || il[j + 1].Op == OpCodes.Callvirt) && Called(m, il[j + 1])?.Name == "SetActive") return true;
                    }
            return false;
        }

        // The places where the holder's code shows or hides the part of a field (`_x.SetActive(true)`, `_x.gameObject.SetActive(false)`).
        static int ShownOrHiddenSites(FieldInfo f)
        {
            if (f.DeclaringType.IsGenericType) return 0;
            int n = 0;
            lock (s_copiedOnly)
            {
                var code = CodeOf(f.DeclaringType);
                foreach (var (m, il) in code)
                    for (int i = 0; i < il.Count; i++)
                    {
                        if (il[i].Op != OpCodes.Ldfld || il[i].Token != f.MetadataToken || m.Module != f.Module) continue;
                        int j = i + 1 < il.Count && Getter(m, il[i + 1], "get_gameObject") ? i + 2 : i + 1;
                        if (j + 1 < il.Count && (il[j].Op == OpCodes.Ldc_I4_0 || il[j].Op == OpCodes.Ldc_I4_1) && SetsActive(m, il[j + 1])) n++;
                    }
            }
            return n;
        }

        // A part of the program's own that shows its own object in a coroutine of its own and hides it (it opens itself once its
        // data has come: MasterMenu.Open, made by Profile's MainPage at its start) is saved hidden in its prefab: its copies stay out of view until it opens.
        // So is one its holder only hands on (each read of it the last argument of a call), that shows its own object anywhere and
        // hides it: the holder never shows it, the one it is handed to opens it (CompetitionEntryDialog._cardDetailDialog, handed to
        // the rewards' RewardBase, whose card opens CardDetailUI.OnPushCardDetailOn).
        static bool OpensItself(Type t, bool anywhere = false)
        {
            if (!OwnPart(t) || t.IsGenericType) return false;
            bool opens = false, closes = false;
            lock (s_copiedOnly)
            {
                var code = CodeOf(t);
                foreach (var (m, il) in code)
                    for (int i = 1; i + 2 < il.Count; i++)
                    {
                        if (!Getter(m, il[i], "get_gameObject") || !SetsActive(m, il[i + 2])) continue;
                        bool self = m.DeclaringType == t ? il[i - 1].Op == OpCodes.Ldarg_0
                            : m.Name == "MoveNext" && il[i - 1].Op == OpCodes.Ldfld && FieldNamed(m, il[i - 1], "<>4__this");
                        if (self && (anywhere || m.DeclaringType != t) && il[i + 1].Op == OpCodes.Ldc_I4_1) opens = true;
                        if (self && il[i + 1].Op == OpCodes.Ldc_I4_0) closes = true;
                    }
            }
            return opens && closes;
        }

        static bool HandedOn(FieldInfo f)
        {
            if (!f.IsPrivate || f.DeclaringType.IsGenericType) return false;
            int handed = 0;
            lock (s_copiedOnly)
            {
                var code = CodeOf(f.DeclaringType);
                foreach (var (m, il) in code)
                    for (int i = 0; i < il.Count; i++)
                    {
                        if ((il[i].Op != OpCodes.Ldfld && il[i].Op != OpCodes.Ldflda) || il[i].Token != f.MetadataToken || m.Module != f.Module) continue;
                        if (il[i].Op == OpCodes.Ldfld && i + 1 < il.Count && (il[i + 1].Op == OpCodes.Call || il[i + 1].Op == OpCodes.Callvirt) && Called(m, il[i + 1]) is MethodInfo mi
                            && mi.GetParameters().Length > 0 && mi.GetParameters().Last().ParameterType.IsAssignableFrom(f.FieldType)) handed++;
                        else return false;
                    }
            }
            return handed > 0;
        }

        static bool SetsActive(MethodBase m, Instruction ins)
        {
            return (ins.Op == OpCodes.Call || ins.Op == OpCodes.Callvirt) && Called(m, ins) is MethodInfo mi && mi.Name == "SetActive" && mi.DeclaringType == typeof(GameObject);
        }

        static bool FieldNamed(MethodBase m, Instruction ins, string name)
        {
            try { return m.Module.ResolveField(ins.Token, m.DeclaringType.IsGenericType ? m.DeclaringType.GetGenericArguments() : null, null).Name == name; }
            catch (Exception) { return false; }
        }
    }
}
