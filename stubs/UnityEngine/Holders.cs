// Stand-in for the Unity engine's GameObject (its prefab rule, continued): parts that lie in the root, menu or card panel the code shows them with.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace UnityEngine
{
    public sealed partial class GameObject
    {
        // A root `_<x>Root<Y>` holds the parts declared after it named Y and one word of its own, and the objects of such a plain
        // [Serializable] class held inline (MyPageItemBattle._formatSelectRootRankMatch: _rankMatchGrid, _rankMatchLayouts' format
        // and reward buttons); a menu's root (`_<x>...MenuRoot`) holds the parts declared right after it, arrays' places or named `_<x>...`,
        // up to a prefab (MyPageItemCard._deckEditMenuRoot: _deckEditMenuTypeRoots, _deckUnlimitedButtons, _deckRotationButtons, ...);
        // a button `_<x>Button` declared after the holder's part of the program's own `_<x>...Panel` (or the panel `_<x>` itself), or before it
        // in a run of buttons declared right before such panels, lies in it, the panel the prefab draws the button on (MyPageItemShop._cardButton in
        // _cardPackCardPanel; MyPageItemArena's _challengeCardPanelButton in _challengeCardPanel, hidden with it when the arena page opens on the
        // competition's panel alone; MyPageItemBattle's _freeMatchButton and _rankMatchButton, declared right before their panels; MyPageItemSoroPlay's
        // _storyButton, _practiceButton, _questButton, the quest card's, hidden with it while no quest is open), as do the
        // widgets named for the button of the panel `_<x>Panel` itself (`_<x>Button<Y>`: MyPageItemArena._conventionCardButtonTitle and
        // _conventionCardButtonSubTitle in _conventionCardPanel) and the parts declared right after the panel and named with its first word
        // (its badge: MyPageItemShop._supplyAppealItem in _supplyCardPanel; MyPageItemSoroPlay._questCardPanel's _questExtraIcon, _questBand,
        // _questEndTimeRoot); a menu's root among those (`_<x>...MenuRoot`, `_<x>...SelectRoot`), the menu the card opens, lies beside the
        // panel and holds the parts of the run declared after it (MyPageItemSoroPlay._practiceTypeSelectRoot after _practiceCardPanel:
        // _practiceBattleButton, _practiceBattlePazzle, _practiceTypePuzzleLabel); each shown only with what holds it.
        static void LayPartsInHolders(Component c, List<GameObject> made)
        {
            var holder = c.m_gameObject.m_transform;
            var fields = SerializedFields(c.GetType());
            Func<object, GameObject> part = v => (v as Component)?.m_gameObject ?? v as GameObject;
            Func<GameObject, bool> loose = g => g != null && g.m_transform.m_parent == holder;
            Func<FieldInfo, bool> laid = f => loose(part(f.GetValue(c))) && made.Contains(part(f.GetValue(c)));
            Func<string, string[]> words = n => System.Text.RegularExpressions.Regex.Matches(n.TrimStart('_'), "^[a-z0-9]+|[A-Z][a-z0-9]*").Select(m => m.Value).ToArray();
            var moves = new List<(GameObject, GameObject)>();
            for (int a = 0; a < fields.Length; a++)
            {
                if (fields[a].FieldType != typeof(GameObject) || !laid(fields[a])) continue;
                var root = part(fields[a].GetValue(c));
                var w = words(fields[a].Name);
                int r = Array.IndexOf(w, "Root");
                if (r > 0 && r < w.Length - 1)
                    foreach (var f in fields.Skip(a + 1).Where(f => words(f.Name).Length == w.Length - r && words(f.Name).Take(w.Length - r - 1).SequenceEqual(w.Skip(r + 1), StringComparer.OrdinalIgnoreCase)))
                    {
                        var v = f.GetValue(c);
                        var inline = v != null && f.FieldType.IsClass && f.FieldType.Assembly == c.GetType().Assembly && !typeof(Object).IsAssignableFrom(f.FieldType) && f.FieldType.IsDefined(typeof(SerializableAttribute), false)
                            ? SerializedFields(f.FieldType).Select(g => part(g.GetValue(v))).Where(loose) : Enumerable.Empty<GameObject>();
                        moves.AddRange(inline.Concat(laid(f) ? new[] { part(v) } : new GameObject[0]).Select(p => (p, root)));
                    }
                if (fields[a].Name.EndsWith("MenuRoot", StringComparison.Ordinal))
                    foreach (var f in fields.Skip(a + 1).TakeWhile(f => f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) < 0 && (f.FieldType.IsArray || words(f.Name)[0] == w[0])))
                        moves.AddRange((f.GetValue(c) as Array ?? (laid(f) ? new[] { f.GetValue(c) } : new object[0])).Cast<object>().Select(part).Where(loose).Select(p => (p, root)));
            }
            foreach (var b in fields.Where(f => typeof(global::UIButtonColor).IsAssignableFrom(f.FieldType) && f.Name.EndsWith("Button", StringComparison.Ordinal) && laid(f)))
            {
                string x = b.Name.Substring(0, b.Name.Length - 6);
                int at = Array.IndexOf(fields, b);
                Func<FieldInfo, bool> buttonOrPanel = f => typeof(global::UIButtonColor).IsAssignableFrom(f.FieldType) || (OwnPart(f.FieldType) && f.Name.EndsWith("Panel", StringComparison.Ordinal));
                var panels = fields.Where((f, i) => (i < at || fields.Skip(at).SkipWhile(g => typeof(global::UIButtonColor).IsAssignableFrom(g.FieldType)).Take(1).All(buttonOrPanel)) && OwnPart(f.FieldType) && f.Name.EndsWith("Panel", StringComparison.Ordinal)
                    && f.Name.StartsWith(x, StringComparison.Ordinal) && (f.Name == x || char.IsUpper(f.Name[x.Length])) && laid(f)).ToList();
                if (x.TrimStart('_').Length > 0 && panels.Count == 1) moves.Add((part(b.GetValue(c)), part(panels[0].GetValue(c))));
            }
            // ... as do the widgets named for the panel's own button, and the parts declared right after the panel named with its first word,
            // those after a menu's root among them in that root.
            foreach (var w in fields.Where(f => !f.Name.EndsWith("Button", StringComparison.Ordinal) && laid(f)))
            {
                int k = w.Name.IndexOf("Button", 1, StringComparison.Ordinal);
                var panel = k < 0 || k + 6 >= w.Name.Length || !char.IsUpper(w.Name[k + 6]) ? null : fields.FirstOrDefault(f => f.Name == w.Name.Substring(0, k) + "Panel" && OwnPart(f.FieldType) && laid(f));
                if (panel != null) moves.Add((part(w.GetValue(c)), part(panel.GetValue(c))));
            }
            // ... as does a widget named with one word before its kind (`_<x>Icon`) declared after the one such panel named with that word,
            // the card the prefab draws it on (MyPageItemBattle._rankIcon, the player's rank, in _rankMatchCardPanel).
            foreach (var w in fields.Where(f => typeof(global::UIWidget).IsAssignableFrom(f.FieldType) && words(f.Name).Length == 2 && laid(f)))
            {
                var named = fields.Take(Array.IndexOf(fields, w)).Where(f => OwnPart(f.FieldType) && f.Name.EndsWith("Panel", StringComparison.Ordinal) && words(f.Name)[0] == words(w.Name)[0] && laid(f)).ToList();
                if (named.Count == 1 && fields.Count(f => OwnPart(f.FieldType) && f.Name.EndsWith("Panel", StringComparison.Ordinal) && words(f.Name)[0] == words(w.Name)[0]) == 1)
                    moves.Add((part(w.GetValue(c)), part(named[0].GetValue(c))));
            }
            for (int a = 0; a < fields.Length; a++)
            {
                if (!OwnPart(fields[a].FieldType) || !fields[a].Name.EndsWith("Panel", StringComparison.Ordinal) || !laid(fields[a])) continue;
                var holds = part(fields[a].GetValue(c));
                foreach (var f in fields.Skip(a + 1).TakeWhile(f => part(f.GetValue(c)) != null && !f.Name.EndsWith("Panel", StringComparison.Ordinal)
                    && f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) < 0 && words(f.Name)[0] == words(fields[a].Name)[0]))
                {
                    bool menu = f.FieldType == typeof(GameObject) && (f.Name.EndsWith("MenuRoot", StringComparison.Ordinal) || f.Name.EndsWith("SelectRoot", StringComparison.Ordinal));
                    if (laid(f) && menu) holds = part(f.GetValue(c));
                    else if (laid(f)) moves.Add((part(f.GetValue(c)), holds));
                }
            }
            // A grid `_<x>...Grid` declared right after two buttons or more named `_<x>...Button` lays them, the row of choices it repositions
            // as the code shows some of them (CompetitionEntryDialog._entryButtonGrid: _entryRupyButton, _entryCrystalButton, shown by the costs).
            for (int a = 0; a < fields.Length; a++)
            {
                if (!typeof(global::UIGrid).IsAssignableFrom(fields[a].FieldType) || !laid(fields[a])) continue;
                var run = fields.Take(a).Reverse().TakeWhile(f => typeof(global::UIButtonColor).IsAssignableFrom(f.FieldType) && f.Name.EndsWith("Button", StringComparison.Ordinal) && words(f.Name)[0] == words(fields[a].Name)[0]).Reverse().ToList();
                if (run.Count >= 2 && run.All(laid)) moves.AddRange(run.Select(f => (part(f.GetValue(c)), part(fields[a].GetValue(c)))));
            }
            foreach (var (p, root) in moves) p.m_transform.SetParent(root.m_transform, false);
        }

        // An object named as a group of parts (`_<x>Objects`, `_<x>Parts`) that its holder's code shows or hides holds the holder's
        // parts named `_<x>…` that the code never shows or hides, laid loose beside it, as its prefab groups them: they show only with it
        // (CompetitionLobby._loseObjects: _loseOrbgrid, the loss orbs, hidden before a free trial's permanent entry; its
        // _permanentEntryParts: _permanentEntryDetailTextLabel, shown while the permanent entry is offered).
        static void LayPartsInGroups(Component c, List<GameObject> made)
        {
            var fields = SerializedFields(c.GetType());
            Func<FieldInfo, GameObject> part = f => (f.GetValue(c) as Component)?.m_gameObject ?? f.GetValue(c) as GameObject;
            Func<FieldInfo, bool> laid = f => part(f) != null && made.Contains(part(f)) && part(f).m_transform.m_parent == c.m_gameObject.m_transform;
            foreach (var g in fields.Where(f => f.FieldType == typeof(GameObject) && laid(f)))
            {
                string x = g.Name.EndsWith("Objects", StringComparison.Ordinal) ? g.Name.Substring(0, g.Name.Length - 7) : g.Name.EndsWith("Parts", StringComparison.Ordinal) ? g.Name.Substring(0, g.Name.Length - 5) : null;
                if (x == null || x.TrimStart('_').Length == 0 || SetActiveSites(g) == 0) continue;
                foreach (var f in fields.Where(f => f != g && f.Name.Length > x.Length && f.Name.StartsWith(x, StringComparison.Ordinal) && char.IsUpper(f.Name[x.Length]) && laid(f) && SetActiveSites(f) == 0).ToList())
                    part(f).m_transform.SetParent(part(g).m_transform, false);
            }
            // A pool of buttons (`_<x>ButtonPool`) that its holder's code hides holds the buttons and objects declared after it that no method
            // using the pool adds to a list (those it lays in its grid or shows), as its prefab keeps the buttons left unused there
            // (MyPageOtherButtons._buttonPool: _achievementIcon, _btnAchievement, _btnAccountConnect, _btnVideoHosting, _btnSignInOut, _smallResourceButton).
            foreach (var pool in fields.Where(f => f.FieldType == typeof(GameObject) && f.Name.EndsWith("ButtonPool", StringComparison.OrdinalIgnoreCase) && laid(f) && ShownOrHiddenSites(f) > 0))
                foreach (var f in fields.Skip(Array.IndexOf(fields, pool) + 1).Where(f => (f.FieldType == typeof(GameObject) || typeof(global::UIButtonColor).IsAssignableFrom(f.FieldType)) && laid(f) && !Listed(f, pool)).ToList())
                    part(f).m_transform.SetParent(part(pool).m_transform, false);
        }

        // A method that uses the pool adds the part to a list (`buttons.Add(_btnSetting)`, `_enableOtherButtons.Add(_btnProfile)`).
        static bool Listed(FieldInfo f, FieldInfo pool)
        {
            lock (s_copiedOnly)
                return CodeOf(f.DeclaringType).Select(kv => (m: kv.Key, il: kv.Value.Where(x => x.Op != OpCodes.Nop).ToList())).Any(k => k.il.Any(i => i.Op == OpCodes.Ldfld && i.Token == pool.MetadataToken)
                    && Enumerable.Range(0, k.il.Count - 1).Any(i => k.il[i].Op == OpCodes.Ldfld && k.il[i].Token == f.MetadataToken && k.m.Module == f.Module && Called(k.m, k.il[i + 1])?.Name == "Add"));
        }

        // A holder that keeps its own object shown as it hides one of its object roots (`gameObject.SetActive(true)` right before
        // `_xRoot.SetActive(false)`: MyPageItemHome.Hide, which keeps the tab's Update running) shows its content by that root alone:
        // the parts it declares, laid loose, lie in it, as its prefab groups them (MyPageItemHome._contentsRoot: the gift, mission, guild and battle
        // pass buttons, hidden as home is left); so does a holder whose own Hide does nothing but hide such a root (MyPageHomeStatic._contentsRoot:
        // the card ring's cards, camera, small card detail and turning, hidden as home is left). A part that runs on its own (a behaviour with its
        // own Update) stays beside the root, shown, and the parts it declares lie in the root instead: MyPageHomeStatic._centerCardMove, the ring,
        // loads its cards again while another tab shows (GachaUI, CardAllListUI ask it) as MyPageMenu waits on it.
        static void LayPartsInContentRoot(Component c, List<GameObject> made)
        {
            var holder = c.m_gameObject.m_transform;
            FieldInfo root = null;
            lock (s_copiedOnly)
                foreach (var (m, il) in CodeOf(c.GetType()).Select(kv => (kv.Key, kv.Value.Where(x => x.Op != OpCodes.Nop).ToList())))
                {
                    for (int i = 1; i + 6 < il.Count && root == null; i++)
                        if (Getter(m, il[i], "get_gameObject") && il[i - 1].Op == OpCodes.Ldarg_0 && il[i + 1].Op == OpCodes.Ldc_I4_1 && SetsActive(m, il[i + 2])
                            && il[i + 3].Op == OpCodes.Ldarg_0 && il[i + 4].Op == OpCodes.Ldfld && il[i + 5].Op == OpCodes.Ldc_I4_0 && SetsActive(m, il[i + 6]))
                            root = SerializedFields(c.GetType()).FirstOrDefault(f => f.MetadataToken == il[i + 4].Token && f.Module == m.Module && f.FieldType == typeof(GameObject) && f.Name.EndsWith("Root", StringComparison.Ordinal));
                    if (root == null && m.Name == "Hide" && il.Count == 5 && il[0].Op == OpCodes.Ldarg_0 && il[1].Op == OpCodes.Ldfld && il[2].Op == OpCodes.Ldc_I4_0 && SetsActive(m, il[3]))
                        root = SerializedFields(c.GetType()).FirstOrDefault(f => f.MetadataToken == il[1].Token && f.Module == m.Module && f.FieldType == typeof(GameObject) && f.Name.EndsWith("Root", StringComparison.Ordinal));
                }
            var content = root?.GetValue(c) as GameObject;
            if (content == null || !made.Contains(content) || content.m_transform.m_parent != holder) return;
            Func<object, GameObject> part = v => (v as Component)?.m_gameObject ?? v as GameObject;
            Func<object, bool> runs = v => v is MonoBehaviour b && OwnPart(b.GetType()) && b.GetType().GetMethod("Update", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
            foreach (var p in SerializedFields(c.GetType()).Where(f => f.DeclaringType == root.DeclaringType).Select(f => f.GetValue(c))
                .Where(v => part(v) != null && part(v) != content && made.Contains(part(v)) && part(v).m_transform.m_parent == holder)
                .SelectMany(v => runs(v) ? SerializedFields(v.GetType()).Select(f => part(f.GetValue(v))).Where(g => g != null && g.m_transform.m_parent == part(v).m_transform) : new[] { part(v) }).ToList())
                p.m_transform.SetParent(content.m_transform, false);
        }
    
        // A panel object `_<x>Panel` that its holder's code hides and shows again only where it is hidden (`if (!_x.activeSelf) _x.SetActive(true)`:
        // GachaUI.CreateCardPackTop, which lays the pack list out again after an opening) holds the parts the code uses in that method, in the
        // holder's methods it calls or hands on, and in those that call it (the format buttons' handlers), as its prefab draws the list in it: they
        // hide with it while a pack opens (GachaUI._cardPackTopPanel: _skipToggleBtn, _drumrollManager, _rotationBtn, _unlimitedBtn, _packAreaLayout).
        static void LayPartsInRemadePanel(Component c, List<GameObject> made)
        {
            var fields = SerializedFields(c.GetType());
            Func<FieldInfo, GameObject> part = f => (f.GetValue(c) as Component)?.m_gameObject ?? f.GetValue(c) as GameObject;
            Func<FieldInfo, bool> laid = f => part(f) != null && made.Contains(part(f)) && part(f).m_transform.m_parent == c.m_gameObject.m_transform;
            lock (s_copiedOnly)
            {
                var code = CodeOf(c.GetType()).Select(kv => (m: kv.Key, il: kv.Value.Where(x => x.Op != OpCodes.Nop).ToList())).ToList();
                Func<MethodBase, Instruction, MethodBase> own = (m, i) => (i.Op == OpCodes.Call || i.Op == OpCodes.Callvirt || i.Op == OpCodes.Ldftn) && Called(m, i) is MethodBase t && code.Any(k => k.m == t) ? t : null;
                foreach (var panel in fields.Where(f => f.FieldType == typeof(GameObject) && f.Name.EndsWith("Panel", StringComparison.Ordinal) && laid(f) && ShownOrHiddenSites(f) > 0))
                {
                    Func<List<Instruction>, MethodBase, bool> loads = (il, m) => m.Module == panel.Module && il.Any(i => i.Op == OpCodes.Ldfld && i.Token == panel.MetadataToken);
                    var shows = code.Where(k => loads(k.il, k.m) && Enumerable.Range(0, k.il.Count - 1).Any(i => k.il[i].Op == OpCodes.Ldfld && k.il[i].Token == panel.MetadataToken && Getter(k.m, k.il[i + 1], "get_activeSelf"))).Select(k => k.m).ToList();
                    if (shows.Count != 1) continue;
                    var reached = code.Where(k => k.il.Any(i => own(k.m, i) == shows[0])).Select(k => k.m).Append(shows[0]).ToList();
                    for (int n = 0; n < reached.Count; n++)
                        reached.AddRange(code.First(k => k.m == reached[n]).il.Select(i => own(reached[n], i)).Where(t => t != null && !reached.Contains(t)).Distinct());
                    var used = reached.SelectMany(m => code.First(k => k.m == m).il.Where(i => i.Op == OpCodes.Ldfld && m.Module == panel.Module).Select(i => i.Token)).ToList();
                    foreach (var f in fields.Where(f => f != panel && used.Contains(f.MetadataToken) && laid(f)).ToList())
                        part(f).m_transform.SetParent(part(panel).m_transform, false);
                }
            }
        }

        // A root object that its holder's code hands to another of the program's parts which takes it in (the next call after reading it
        // makes its own object the parent of its first argument, `obj.transform.parent = transform`: DialogBase.SetObj) is the content the
        // holder's prefab draws there: the holder's parts laid loose beside it lie in it, and it draws in a panel of its own, as a dialog's
        // content does (DeckIntroduction._dialogAttachRoot: the tabs, class texts and deck list shown in the dialog; CreateSelectSeriesIdDialog
        // stacks the period picker over its panel).
        static void LayPartsInHandedRoot(Component c, List<GameObject> made)
        {
            var fields = SerializedFields(c.GetType());
            Func<FieldInfo, GameObject> part = f => (f.GetValue(c) as Component)?.m_gameObject ?? f.GetValue(c) as GameObject;
            Func<FieldInfo, bool> laid = f => part(f) != null && made.Contains(part(f)) && part(f).m_transform.m_parent == c.m_gameObject.m_transform;
            Func<MethodBase, List<Instruction>, int, bool> takes = (m, il, k) => il[k].Op == OpCodes.Ldarg_1 && Getter(m, il[k + 1], "get_transform") && il[k + 2].Op == OpCodes.Ldarg_0
                && Getter(m, il[k + 3], "get_transform") && Called(m, il[k + 4])?.Name == "set_parent";
            Func<MethodBase, bool> takesIn = m => m != null && !m.IsStatic && m.DeclaringType != c.GetType() && OwnPart(m.DeclaringType) && m.GetParameters().FirstOrDefault()?.ParameterType == typeof(GameObject)
                && Instructions(m).Where(i => i.Op != OpCodes.Nop).ToList() is var il && Enumerable.Range(0, Math.Max(il.Count - 4, 0)).Any(k => takes(m, il, k));
            foreach (var root in fields.Where(f => f.FieldType == typeof(GameObject) && laid(f)))
            {
                bool handed;
                lock (s_copiedOnly)
                    handed = CodeOf(c.GetType()).Any(kv => Enumerable.Range(0, kv.Value.Count).Any(i => kv.Value[i].Op == OpCodes.Ldfld && kv.Value[i].Token == root.MetadataToken && kv.Key.Module == root.Module
                        && kv.Value.Skip(i + 1).FirstOrDefault(x => x.Op == OpCodes.Call || x.Op == OpCodes.Callvirt) is Instruction n && takesIn(Called(kv.Key, n))));
                if (!handed) continue;
                foreach (var f in fields.Where(f => f != root && laid(f)).ToList()) part(f).m_transform.SetParent(part(root).m_transform, false);
                if (part(root).FindComponent(typeof(global::UIPanel)) == null) part(root).AddComponent(typeof(global::UIPanel));
            }
        }

        // A seat whose flag `_isX` stays false (its prefab not named for X: the own seat, `_playerDisplayPrefab`) has none of the parts
        // named for X (RoomPlayerDisplayBase._enemyKickButton) nor of those its code may show only inside an `if (_isX)` (`_friendMark`,
        // `_sameGuildIcon`, `_friendAddButton`, `_inviteGuildAndFriendButton`): they lie on the other seat's prefab alone, the field left empty.
        static bool OtherSeatsPart(Component c, FieldInfo f)
        {
            foreach (var flag in SerializedFields(c.GetType()).Where(g => g.FieldType == typeof(bool) && g.Name.StartsWith("_is", StringComparison.Ordinal) && g.Name.Length > 3 && !(bool)g.GetValue(c)))
            {
                string x = "_" + char.ToLowerInvariant(flag.Name[3]) + flag.Name.Substring(4);
                if (f.Name.Length > x.Length && f.Name.StartsWith(x, StringComparison.Ordinal) && char.IsUpper(f.Name[x.Length])) return true;
                int shown = 0, outside = 0;
                lock (s_copiedOnly)
                    foreach (var (m, il) in CodeOf(f.DeclaringType))
                    {
                        // The blocks under the flag: its load, kept in a local or not, then a branch past the block when it is false.
                        var blocks = Enumerable.Range(0, il.Count).Where(i => il[i].Op == OpCodes.Ldfld && il[i].Token == flag.MetadataToken && m.Module == flag.Module)
                            .Select(i => { int j = i + 1; while (j < il.Count && (il[j].Op.Name.StartsWith("stloc") || il[j].Op.Name.StartsWith("ldloc"))) j++; return j; })
                            .Where(j => j < il.Count && (il[j].Op == OpCodes.Brfalse || il[j].Op == OpCodes.Brfalse_S)).Select(j => (from: il[j].End, to: il[j].End + il[j].Token)).ToList();
                        for (int i = 0; i < il.Count; i++)
                        {
                            if (il[i].Op != OpCodes.Ldfld || il[i].Token != f.MetadataToken || m.Module != f.Module) continue;
                            int j = i + 1 < il.Count && Getter(m, il[i + 1], "get_gameObject") ? i + 2 : i + 1;
                            // The value's code up to the SetActive it feeds (a store, a pop or another call of no value ends it).
                            int k = j;
                            while (k < il.Count && k < j + 12 && !SetsActive(m, il[k]) && !il[k].Op.Name.StartsWith("st") && il[k].Op != OpCodes.Pop
                                && !(il[k].Op.FlowControl == FlowControl.Call && (Called(m, il[k]) as MethodInfo)?.ReturnType == typeof(void))) k++;
                            if (k >= il.Count || !SetsActive(m, il[k]) || (k == j + 1 && il[j].Op == OpCodes.Ldc_I4_0)) continue;
                            shown++;
                            if (!blocks.Any(b => il[i].End > b.from && il[i].End <= b.to)) outside++;
                        }
                    }
                if (shown > 0 && outside == 0) return true;
            }
            return false;
        }

        // A seat's buttons named for inviting (`_friendInviteButton`, `_inviteTextCopyButton`, `_inviteTwitterButton`) that its code shows
        // nowhere it takes the seat (a method calling the one that shows `_activeRoot`, or one such a method calls: SetPlayerData shows
        // _inviteGuildAndFriendButton to the seated player, SetInviteDisplay the _friendInviteCancelButton of a pending invitation) lie in
        // `_emptyRoot`, as its prefab offers them on an empty seat alone.
        static void LayInvitesInEmptySeat(Component c, List<GameObject> made)
        {
            var fields = SerializedFields(c.GetType());
            Func<FieldInfo, GameObject> part = f => (f.GetValue(c) as Component)?.m_gameObject ?? f.GetValue(c) as GameObject;
            var active = fields.First(f => f.Name == "_activeRoot");
            var empty = part(fields.First(f => f.Name == "_emptyRoot"));
            // A method shows the part where it feeds SetActive a value other than false (its code up to the call; a store, a pop or another call of no value ends it).
            Func<MethodBase, List<Instruction>, FieldInfo, bool> shows = (m, il, f) => Enumerable.Range(0, il.Count).Any(i => il[i].Op == OpCodes.Ldfld && il[i].Token == f.MetadataToken && m.Module == f.Module
                && (i + 1 < il.Count && Getter(m, il[i + 1], "get_gameObject") ? i + 2 : i + 1) is int j && il.Skip(j).Take(12).TakeWhile(x => SetsActive(m, x) || !(x.Op.Name.StartsWith("st") || x.Op == OpCodes.Pop
                    || (x.Op.FlowControl == FlowControl.Call && (Called(m, x) as MethodInfo)?.ReturnType == typeof(void)))).ToList() is var v
                && v.FindIndex(x => SetsActive(m, x)) is int k && k > 0 && !(k == 1 && v[0].Op == OpCodes.Ldc_I4_0));
            Func<MethodBase, Instruction, MethodBase, bool> calls = (m, i, to) => i.Op.FlowControl == FlowControl.Call && Called(m, i) is MethodBase x && x.MetadataToken == to.MetadataToken && x.Module == to.Module;
            lock (s_copiedOnly)
            {
                var code = CodeOf(active.DeclaringType);
                var switches = code.Where(kv => shows(kv.Key, kv.Value, active)).Select(kv => kv.Key).ToList();
                var taking = code.Where(kv => kv.Value.Any(i => switches.Any(to => calls(kv.Key, i, to)))).Select(kv => kv.Key).ToList();
                for (int n = 0; n < taking.Count; n++)
                    taking.AddRange(code.Where(kv => !taking.Contains(kv.Key) && code.First(t => t.Key == taking[n]).Value.Any(i => calls(taking[n], i, kv.Key))).Select(kv => kv.Key).ToList());
                foreach (var f in fields.Where(f => typeof(global::UIButtonColor).IsAssignableFrom(f.FieldType) && f.Name.EndsWith("Button", StringComparison.Ordinal)
                    && System.Text.RegularExpressions.Regex.IsMatch(f.Name, "^_invite[A-Z]|[a-z]Invite[A-Z]") && part(f) != null && made.Contains(part(f)) && part(f).m_transform.m_parent == c.m_gameObject.m_transform).ToList())
                    if (!code.Any(kv => taking.Contains(kv.Key) && shows(kv.Key, kv.Value, f))) part(f).m_transform.SetParent(empty.m_transform, false);
            }
        }
    }
}
