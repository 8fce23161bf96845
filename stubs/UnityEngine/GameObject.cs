// Stand-in for the Unity engine's GameObject: components, activation, tags, layers, Find and SendMessage; fills a new component's empty serialized fields as a prefab would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed partial class GameObject : Object
    {
        internal static readonly List<GameObject> s_all = new List<GameObject>();
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_hierActive = true;
        internal bool m_dontDestroyOnLoad;
        internal bool m_isAsset;
        // A copy of a blank prefab placeholder: it answers for the content the real prefab had (a child asked for by name, a component asked for).
        internal bool m_blank;
        // A blank template that this copy hides when the program shows it (NGUITools.AddChild: one copied into a scroll view).
        internal GameObject m_hidesTemplate;
        internal Scene m_scene;
        string m_tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            m_scene = SceneManager.GetActiveScene();
            s_all.Add(this);
            if (components != null) foreach (var t in components) AddComponent(t);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        public string tag { get { return m_tag; } set { m_tag = value; } }
        public bool isStatic { get; set; }
        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy { get { return !m_destroyed && m_hierActive; } }
        public bool CompareTag(string tag) { return m_tag == tag; }

        public void SetActive(bool value)
        {
            if (value && m_hidesTemplate != null) { m_hidesTemplate.SetActive(false); m_hidesTemplate = null; }
            if (m_activeSelf == value) return;
            m_activeSelf = value;
            RefreshHierarchyActive(this);
        }

        [ThreadStatic] internal static int s_suspendActivation;
        internal static void RefreshHierarchyActive(GameObject root)
        {
            if (s_suspendActivation > 0) return;
            var p = root.m_transform.m_parent;
            bool parentActive = p == null ? !root.m_isAsset : p.gameObject.m_hierActive;
            root.Propagate(parentActive);
        }

        void Propagate(bool parentActive)
        {
            if (m_destroyed) return;
            bool now = parentActive && m_activeSelf;
            bool was = m_hierActive;
            m_hierActive = now;
            if (was != now || now)
            {
                foreach (var c in m_components.ToArray())
                    if (c is MonoBehaviour mb) { if (was != now || !mb.m_awoken) mb.RefreshState(); }
                    else if (was != now && c is Behaviour b) b.OnActiveChanged();
            }
            if (was != now || now)
                foreach (var ch in m_transform.m_children.ToArray()) ch.gameObject.Propagate(now);
        }

        // ---- components ----
        [ThreadStatic] static int s_fillDepth;
        // The object whose prefab is being filled (the one first given a component, or a prefab asset).
        [ThreadStatic] static GameObject s_fillRoot;
        const int MaxFillDepth = 6;
        internal const int BlankArrayLength = 6;
        // The places of a blank placeholder's widget holder array (the colosseum's battle orbs read seven).
        internal const int BlankHolderLength = 7;

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            return AddComponentInternal(componentType, true);
        }

        internal Component AddComponentInternal(Type componentType, bool fillFields)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract || componentType.IsInterface)
            {
                Debug.LogError("AddComponent asking for invalid type " + componentType);
                return null;
            }
            if (componentType == typeof(Transform)) return m_transform;
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType.IsInstanceOfType(m_transform)) return m_transform;
                var nt = (Transform)Activator.CreateInstance(componentType, true);
                nt.m_gameObject = this;
                m_transform.MoveInto(nt);
                m_components[0] = nt;
                m_transform = nt;
                return nt;
            }
            if (componentType.GetCustomAttributes(typeof(DisallowMultipleComponent), true).Length > 0)
            {
                var existing = FindComponent(componentType);
                if (existing != null) return null;
            }
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (rt != null && !rt.IsAbstract && FindComponent(rt) == null) AddComponentInternal(rt, fillFields);
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.m_gameObject = this;
            m_components.Add(c);
            c.OnAdded();
            // Registered before the parts its fields are given, so it starts before them, as a prefab's component before those under it.
            if (c is MonoBehaviour added) PlayerLoopRunner.Register(added);
            if (fillFields && s_fillDepth < MaxFillDepth)
            {
                var root = s_fillRoot;
                if (s_fillDepth == 0 || m_isAsset) s_fillRoot = this;
                s_fillDepth++;
                try { FillSerializedFields(c); FillSerializedArrays(c); WireHandlerButtons(c); } finally { s_fillDepth--; s_fillRoot = root; }
            }
            else if (fillFields) c.m_fillCut = true;
            if (c is MonoBehaviour mb && m_hierActive) mb.RefreshState();
            return c;
        }

        static readonly Dictionary<Type, FieldInfo[]> s_serializedFields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> s_cloneFields = new Dictionary<Type, FieldInfo[]>();
        // Serialized fields: public or [SerializeField]. For cloning, stand-ins of outside code (this assembly) copy every field, as their state is serialized in the engine.
        internal static FieldInfo[] SerializedFields(Type t, bool forClone = false)
        {
            var cache = forClone ? s_cloneFields : s_serializedFields;
            lock (cache)
            {
                if (cache.TryGetValue(t, out var fs)) return fs;
                var list = new List<FieldInfo>();
                for (var k = t; k != null && k != typeof(MonoBehaviour) && k != typeof(Behaviour) && k != typeof(Component) && k != typeof(Object) && k != typeof(object); k = k.BaseType)
                    foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (forClone && k.Assembly == typeof(Object).Assembly) { list.Add(f); continue; }
                        if (f.IsInitOnly || f.IsNotSerialized) continue;
                        if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) list.Add(f);
                    }
                fs = list.ToArray();
                cache[t] = fs;
                return fs;
            }
        }

        // The prefab rule: empty serialized fields of a component or GameObject type get a child named after the field.
        static void FillSerializedFields(Component c)
        {
            var made = new List<GameObject>();
            // A view (a program component holding parts only, no code) lays the parts declared after its base object (a field named
            // ...BaseObject or ...BaseObj) under that base, as its prefab groups them: TwoPickClassSelectView's class info and decide
            // button are shown with ChoiceBaseObject once a class is picked.
            var host = c.m_gameObject.m_transform;
            bool view = c.m_gameObject.m_blank && OwnPart(c.GetType())
                && c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Length == 0;
            // A holder of two roots shown as opposites (_emptyRoot, _activeRoot: a seat empty or taken) lays the widgets declared
            // right after its active root (RoomPlayerDisplayBase: the seat's name, marks and pictures) under that root, as its prefab shows them only with it.
            bool seat = c.m_gameObject.m_blank && SerializedFields(c.GetType()).Count(f => f.FieldType == typeof(GameObject) && (f.Name == "_emptyRoot" || f.Name == "_activeRoot")) == 2;
            bool inActive = false;
            // A holder of two menus shown one at a time (two ...MenuRoot objects: BattleMenuMgr's default and quest menus; or two choices,
            // ...SelectRoot: the arena page's convention-or-gathering and make-or-join choices) lays the objects and outside widgets
            // declared after each root under it, up to another root, a part of the program's own or a prefab, as its prefab groups them;
            // a root declared right after a menu's parts is the next menu (the arena page's _gatheringRunnninRoot/_moveGatheringPageButton).
            Func<FieldInfo, string, bool> rootOf = (f, kind) => f.FieldType == typeof(GameObject) && f.Name.EndsWith(kind + "Root", StringComparison.Ordinal);
            Func<FieldInfo, bool> menuRoot = f => new[] { "Menu", "Select" }.Any(k => rootOf(f, k) && SerializedFields(c.GetType()).Count(g => rootOf(g, k)) == 2);
            bool menus = c.m_gameObject.m_blank, inMenu = false;
            // Roots (_xRoot) no other rule lays, for LayRootParts.
            var roots = new List<FieldInfo>();
            foreach (var f in SerializedFields(c.GetType()))
            {
                var ft = f.FieldType;
                // A field hidden from the inspector is not set in the prefab, an array no more than another (BaseRanking._items): the code sets it.
                if (f.IsDefined(typeof(HideInInspector), false)) continue;
                // Nor is one the code only sets itself with a part it made (Passing.cs: BattleResultUIController._missionDialog).
                if (SetWithMade(f)) continue;
                // Serialized arrays and lists are never null, as the engine's serializer makes them: they stay empty, but on a blank
                // placeholder a program's holder of widgets (objects, labels, sprites...) holds a few (a child each, as many places as
                // its callers read: up to 7, the colosseum's battle orbs).
                // A list the code starts empty (_treasureBox = new List<GameObject>()) is the prefab's all the same.
                if ((ft.IsArray || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))) && (f.GetValue(c) == null || (!ft.IsArray && c.m_gameObject.m_blank && ((IList)f.GetValue(c)).Count == 0)))
                {
                    var et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
                    int n = c.m_gameObject.m_blank && c.GetType().Assembly != typeof(Object).Assembly && (et == typeof(GameObject)
                        || (typeof(Component).IsAssignableFrom(et) && !et.IsAbstract && et.Assembly == typeof(Object).Assembly) || WidgetHolder(et) || LayoutKind(et)) ? BlankHolderLength : 0;
                    // A keypad's array of input buttons (m_InputBtns) holds the ten digit keys, each named by its digit.
                    bool keys = n > 0 && typeof(Component).IsAssignableFrom(et) && f.Name.EndsWith("InputBtns", StringComparison.OrdinalIgnoreCase);
                    if (keys) n = 10;
                    // Places the object already holds (children named after the field: PPList0, PPList1, ... laid out by the scene) are the list's.
                    Func<int, GameObject> held = i => c.m_gameObject.m_transform.m_children.Select(t => t.gameObject).FirstOrDefault(g => g.name == f.Name + i);
                    while (held(n) != null) n++;
                    var list = (IList)(ft.IsArray ? Array.CreateInstance(et, n) : Activator.CreateInstance(ft));
                    for (int i = 0; i < n; i++)
                    {
                        if (LayoutKind(et)) { var layout = FillLayout(c.m_gameObject, et, f.Name + i, i + 1); if (ft.IsArray) list[i] = layout; else list.Add(layout); continue; }
                        var was = held(i); var item = was ?? new GameObject(keys ? i.ToString() : f.Name + i) { m_blank = true };
                        if (item.m_transform.m_parent == null) item.m_transform.SetParent(host, false);
                        object v = et == typeof(GameObject) ? item : item.FindComponent(et) ?? item.AddComponentInternal(et, true);
                        // A view's places for holders of widgets stand hidden, as its prefab holds them: the code driving the view shows
                        // those it uses (TwoPickClassSelectView.ClassObjs: InitClassObjects shows the offered classes only).
                        if (view && WidgetHolder(et) && was == null) item.SetActive(false);
                        if (ft.IsArray) list[i] = v; else list.Add(v);
                    }
                    f.SetValue(c, list);
                    continue;
                }
                // A plain [Serializable] class of the program that the holder makes (AreaSelectUI._BG) is serialized inline: its fields are filled on the holder.
                if (ft.IsClass && ft.Assembly != typeof(Object).Assembly && !typeof(Object).IsAssignableFrom(ft) && ft.IsDefined(typeof(SerializableAttribute), false) && f.GetValue(c) != null)
                { FillInline(c.m_gameObject, f.GetValue(c)); continue; }
                // A prefab's flag `_isX` is set where the prefab is named for X (`_enemyDisplayPrefab`: RoomPlayerDisplayBase._isEnemy).
                if (ft == typeof(bool) && c.m_gameObject.m_blank && f.Name.StartsWith("_is", StringComparison.Ordinal) && f.Name.Length > 3
                    && c.m_gameObject.name.IndexOf(f.Name.Substring(3), StringComparison.OrdinalIgnoreCase) >= 0) { f.SetValue(c, true); continue; }
                bool isGo = ft == typeof(GameObject);
                // An abstract field holds the kind named for it, or else the program's part of its kind a parent carries, as the prefab points it at its holder (RoomTwoPickDeckSelect._roomUIClass: the room's RoomTwoPickMultiDeckUI).
                if (!isGo && ft.IsAbstract && typeof(Component).IsAssignableFrom(ft)) ft = NamedKind(ft, f.Name) ?? (OwnPart(ft) ? c.m_gameObject.m_transform.m_parent?.gameObject.GetComponentInParent(ft, true)?.GetType() : null);
                if (!isGo && (ft == null || !typeof(Component).IsAssignableFrom(ft) || ft.IsAbstract)) continue;
                if (inActive && (isGo || !typeof(global::UIWidget).IsAssignableFrom(ft))) { inActive = false; host = c.m_gameObject.m_transform; }
                bool nextMenu = inMenu && rootOf(f, "");
                if (inMenu && (rootOf(f, "") || OwnPart(ft) || f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0)) { inMenu = false; host = c.m_gameObject.m_transform; }
                if (!ReferenceEquals(f.GetValue(c), null)) continue;
                if (seat && OtherSeatsPart(c, f)) continue;
                // A prefab's reference to a component of its own (not the engine's, nor its own kind of an outside widget) that its object (another
                // part of it: GatheringFriendInviteListPlate._friendListPlate, its row's UserListViewPlate) or a parent object carries points at it.
                var up = !isGo && OwnPart(ft) ? c.m_gameObject.m_components.FirstOrDefault(x => x != c && !x.m_destroyed && ft.IsInstanceOfType(x)) : null;
                if (up == null && !isGo && OwnPart(ft) && c.m_gameObject.m_transform.m_parent != null)
                    up = c.m_gameObject.m_transform.m_parent.gameObject.GetComponentInParent(ft, true);
                // ... and one that the prefab already carries elsewhere (not made for a field of this same holder) is that one; a holder of widgets (NguiObjs) is each field's own,
                // as is a part another holder off this one's line keeps under a field of the same name (the chat's text and stamp panels each their _uiOpenCloseAnimation).
                // A list's wrap content is the one its prefab carries (the list's scroll bar sizer, WrapContentsScrollBarSize.wrapContent).
                if (up == null && !isGo && (OwnPart(ft) || ft == typeof(global::UIWrapContent)) && !WidgetHolder(ft) && s_fillRoot != null)
                    up = s_fillRoot.SelfAndDescendants(true).Where(g => !made.Contains(g) && !(g.name == f.Name && g.m_transform.m_parent != null && !c.m_gameObject.m_transform.IsChildOf(g.m_transform.m_parent)))
                        .Select(g => g.FindComponent(ft)).FirstOrDefault(x => x != null && x != c);
                // ... but one that a holder of this one's own keeps under a field of the same name is that one, widgets' holder or not
                // (GatheringChat's _sendRoomMatchUI and _autoJoinRoomMatchUI are its _chatSettings' ones).
                if (up == null && !isGo && OwnPart(ft))
                    up = c.m_gameObject.SelfAndDescendants(true).Where(g => g.name == f.Name && !made.Contains(g) && g.m_transform.m_parent?.m_parent == c.m_gameObject.m_transform)
                        .Select(g => g.FindComponent(ft)).FirstOrDefault(x => x != null);
                if (up == null && !isGo) up = SharedPart(c, f);
                if (up != null) { f.SetValue(c, up); continue; }
                // The holder's own component _x beside its object field _xRoot, not yet set, lies on the object of that name beside the holder, or in
                // a root beside it (CompetitionCardPanel._competitionEntry: MyPageItemArena's _competitionRoot/_competitionEntryRoot), and _xRoot is the object carrying it,
                // awake as the prefab's part woke with the holder's prefab, though hidden since.
                var rootField = !isGo && OwnPart(ft) ? SerializedFields(c.GetType()).FirstOrDefault(g => g.Name == f.Name + "Root" && g.FieldType == typeof(GameObject) && g.GetValue(c) == null) : null;
                var beside = rootField == null ? null : c.m_gameObject.m_transform.m_parent?.m_children.SelectMany(t => t.name.EndsWith("Root", StringComparison.Ordinal) ? t.m_children.Prepend(t) : new[] { t }).Select(t => t.gameObject).FirstOrDefault(g => g.name == rootField.Name && g.m_blank);
                if (beside != null)
                {
                    var part = beside.FindComponent(ft) ?? beside.AddComponentInternal(ft, true);
                    if (part is MonoBehaviour mb && !mb.m_awoken) { mb.m_awoken = true; mb.CallMessage("Awake"); }
                    f.SetValue(c, part); rootField.SetValue(c, beside); continue;
                }
                // A prefab root's object field named as its UI root (`_<the prefab name's last word>UIRoot`: DeckSelectUIDialogTitle._titleUIRoot) is that root.
                if (isGo && c.m_gameObject.m_blank && c.m_gameObject.m_transform.m_parent == null && UIRootName(c.m_gameObject.name) == f.Name) { f.SetValue(c, c.m_gameObject); continue; }
                // A dialog's content (_dialogX) made by the program's component X (_dialogNotificationMenu: NotificationMenu) is that component's prefab.
                var content = isGo && f.Name.StartsWith("_dialog", StringComparison.Ordinal) ? DialogContentKind(c.GetType(), f.Name) : null;
                // A field named as a prefab, or an object named as a dialog or a dialog's content, holds a prefab asset: not live, cloned by Instantiate.
                bool isPrefab = f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 || (isGo && f.Name.EndsWith("Dialog", StringComparison.OrdinalIgnoreCase)) || content != null;
                var child = isPrefab ? CreateAsset(f.Name) : new GameObject(f.Name);
                if (!isPrefab) child.m_transform.SetParent(host, false);
                // A screen that starts itself (a UIBase with its own onFirstStart) held inside another screen is kept hidden in the holder's
                // prefab until the holder shows it (Competition2Pick._lobby, its CompetitionLobby shown once the drafts are done).
                if (!isPrefab && !isGo && StartsItself(ft) && StartsItself(c.GetType())) child.SetActive(false);
                // A template that the holder's code only copies lies out of view (Templates.cs: MyPageItemArena._arenaConfigDialog).
                if (!isPrefab && c.m_gameObject.m_blank && CopiedOnly(f)) HideTemplate(child);
                // A part that opens itself, which its holder only hands on, stands hidden until it opens (Shown.cs: CompetitionEntryDialog._cardDetailDialog).
                if (!isPrefab && !isGo && c.m_gameObject.m_blank && HandedOn(f) && OpensItself(ft, true)) child.SetActive(false);
                if (!isPrefab && c.m_gameObject.m_blank && (Variant(c, f) || VariantsOwn(c, f))) child.SetActive(false);
                // A page indicator's first dot (m_IndicatorBase), which the program clones beside itself, sits in a grid of its own under the holder.
                if (!isPrefab && f.Name.EndsWith("IndicatorBase", StringComparison.OrdinalIgnoreCase))
                { var grid = new GameObject(f.Name.TrimStart('_') + "Grid") { m_blank = true }; grid.m_transform.SetParent(host, false); child.m_transform.SetParent(grid.m_transform, false); }
                // A plain object (or its transform) a prefab points at (a part to clone, a root) answers for what it carried.
                child.m_blank = isPrefab || isGo || ft == typeof(Transform) || c.m_gameObject.m_blank;
                made.Add(child);
                if (isGo) f.SetValue(c, child);
                else { var added = child.AddComponentInternal(ft, true); f.SetValue(c, added); added?.OnFilled(c, f.Name); }
                if (content != null) child.AddComponentInternal(content, true);
                if (isPrefab && !isGo && OpensItself(ft)) child.SetActive(false);
                var laid = host;
                if (isGo && view && !isPrefab && (f.Name.EndsWith("BaseObject", StringComparison.Ordinal) || f.Name.EndsWith("BaseObj", StringComparison.Ordinal))) host = child.m_transform;
                if (isGo && seat && f.Name == "_activeRoot") { host = child.m_transform; inActive = true; }
                // A screen whose first part is a panel lays the parts after it in that panel, as its prefab lays the screen out
                // (TwoPickUI.MatchingPanel: the battle button shows with the matching, once the deck is drafted), as does a holder
                // whose first part is its layout's root (GachaLayoutPurchaseButton._layoutRoot: the layout shown or hidden whole).
                if (made.Count == 1 && c.m_gameObject.m_blank && (isGo ? f.Name == "_layoutRoot" : ft == typeof(global::UIPanel) && IsScreen(c.GetType()))) host = child.m_transform;
                if (menus && (menuRoot(f) || nextMenu)) { host = child.m_transform; inMenu = true; }
                if (isGo && !isPrefab && c.m_gameObject.m_blank && host == laid && f.Name.Length > 5 && f.Name.EndsWith("Root", StringComparison.Ordinal)) roots.Add(f);
                if (s_prefabOnlyParts.TryGetValue(c.GetType().Name + "." + f.Name, out var baseKind))
                    foreach (var k in SubKinds(c.GetType().Assembly.GetType(baseKind)))
                    {
                        var part = new GameObject(k.Name) { m_blank = true };
                        part.m_transform.SetParent(child.m_transform, false);
                        part.AddComponentInternal(k, true);
                    }
            }
            if (c.m_gameObject.m_blank) LayRootParts(c, made, roots);
            if (seat) LayInvitesInEmptySeat(c, made);
            if (c.m_gameObject.m_blank) LayScrollParts(c, made);
            if (c.m_gameObject.m_blank) { LayPartsInAlikeViews(c, made); LayPartsInAlikeObjects(c, made); }
            if (c.m_gameObject.m_blank) LayPagesInRoots(c, made);
            if (c.m_gameObject.m_blank) LayPartsAfterRoots(c, made);
            if (c.m_gameObject.m_blank) { LayPartsForRoots(c, made); LayToggledPopups(c, made); }
            if (c.m_gameObject.m_blank) LayPartsInShownParts(c, made);
            if (c.m_gameObject.m_blank) LayStateTexts(c, made);
            if (c.m_gameObject.m_blank) LayPartsInHolders(c, made);
            if (c.m_gameObject.m_blank) LayPartsInGroups(c, made);
            if (c.m_gameObject.m_blank) LayModeParts(c, made);
            if (c.m_gameObject.m_blank) { LayPartsInContentRoot(c, made); LayPartsInRemadePanel(c, made); LayPartsInHandedRoot(c, made); }
            if (c.m_gameObject.m_blank) HideUnsetBlocks(c, made);
            if (c.m_gameObject.m_blank) LayPartsInFadedPanel(c, made);
            if (c.m_gameObject.m_blank) LayPartsInHiddenPanel(c, made);
                        if (c.m_gameObject.m_blank) LayPartsInSectionPanels(c, made);
            if (c.m_gameObject.m_blank) LaySectionTitles(c, made);
        }

        // Roots declared with the widgets and buttons named for them group them as their prefab does, which shows them only with
        // their root: in a run of the holder's fields made of roots (_xRoot, no other rule laying it) and widgets, each widget named
        // for a root of the run, wherever in the run declared, lies in that root (the longest named). Named for a root: by its stem,
        // one letter slipped at most in its last word but the first (RoomInviteFriend._grayEnemyRoot: _grayEnemyNameLabel; RoomRuleSelectDialog's
        // _baseRuleRoot: _baseRuluChangeButton, _baseRuluLabel; its _twoPickRoot: _twoPickRuleChangeButton declared before it and
        // _twoPickLabel after _normalRuleRoot's _normalRuleLabel), or by a value of the holder's enum named for it
        // (GatheringTournament._doubleRoot, DoubleTab: _winnersButton, _losersButton).
        static void LayRootParts(Component c, List<GameObject> made, List<FieldInfo> roots)
        {
            var fields = SerializedFields(c.GetType());
            if (roots.Count == 0) { LayPartsBeforeRoots(c, made, roots, fields); return; }
            var enums = c.GetType().GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic).Where(e => e.IsEnum).ToArray();
            Func<FieldInfo, FieldInfo, bool> namedFor = (f, r) =>
            {
                string stem = r.Name.Substring(0, r.Name.Length - 4), name = f.Name;
                if (enums.Where(e => e.Name.StartsWith(stem.TrimStart('_'), StringComparison.OrdinalIgnoreCase)).SelectMany(Enum.GetNames).Any(v => name.StartsWith("_" + v, StringComparison.OrdinalIgnoreCase))) return true;
                if (name.Length <= stem.Length || !char.IsUpper(name[stem.Length])) return false;
                int lastWord = stem.Length - 1; while (lastWord > 0 && !char.IsUpper(stem[lastWord])) lastWord--;
                if (lastWord == 0) lastWord = stem.Length - 1;
                return string.CompareOrdinal(name, 0, stem, 0, lastWord + 1) == 0 && Enumerable.Range(lastWord + 1, stem.Length - lastWord - 1).Count(i => name[i] != stem[i]) <= 1;
            };
            bool[] inRun = fields.Select(f => roots.Contains(f) || typeof(global::UIWidget).IsAssignableFrom(f.FieldType) || typeof(global::UIButtonColor).IsAssignableFrom(f.FieldType)).ToArray();
            Func<int, FieldInfo> rootOf = i =>
            {
                int a = i, b = i;
                while (a > 0 && inRun[a - 1]) a--;
                while (b < fields.Length - 1 && inRun[b + 1]) b++;
                return Enumerable.Range(a, b - a + 1).Select(j => fields[j]).Where(r => roots.Contains(r) && namedFor(fields[i], r)).OrderByDescending(r => r.Name.Length).FirstOrDefault();
            };
            // A widget named for no root of its run breaks the run.
            for (bool cut = true; cut; )
            {
                cut = false;
                for (int i = 0; i < fields.Length; i++)
                    if (inRun[i] && !roots.Contains(fields[i]) && rootOf(i) == null) { inRun[i] = false; cut = true; }
            }
            for (int i = 0; i < fields.Length; i++)
            {
                if (!inRun[i] || roots.Contains(fields[i])) continue;
                var part = fields[i].GetValue(c) as Component;
                var root = rootOf(i).GetValue(c) as GameObject;
                if (part != null && root != null && made.Contains(part.m_gameObject) && part.m_gameObject.m_transform.m_parent == root.m_transform.m_parent)
                    part.m_gameObject.m_transform.SetParent(root.m_transform, false);
            }
            LayRootsInRoots(c, made, roots, fields, inRun, namedFor);
            LayPartsBeforeRoots(c, made, roots, fields);
        }

        // Roots declared right after the widgets, buttons and objects they hold (a run sharing the roots' first word, left beside
        // them by the rule above) hold them as their prefab does, shown only with them: each lies in the root it is named for by the
        // root's words but the last, then a word of its own before its kind (two roots or more, the longest named: MyPageItemBattle._roomCreateTypeRoot:
        // _roomCreateNormalBattleButton, _roomCreate2PickBattleButton, _roomCreateNormalLabel; its _roomActionRoot: _roomCreateButton,
        // _roomJoinButton, _roomWatchButton, _roomWatchLabel, _roomInviteIconOnJoinButton); a base of parts of one kind (`_xKindBase`) holds
        // those of its kind (MyPageItemArena._conventionButtonBase: _conventionRoomJoinButton, _conventionRoomCreateButton, _conventionDeckViewButton).
        static void LayPartsBeforeRoots(Component c, List<GameObject> made, List<FieldInfo> roots, FieldInfo[] fields)
        {
            var holder = c.m_gameObject.m_transform;
            Func<FieldInfo, GameObject> part = f => (f.GetValue(c) as Component)?.m_gameObject ?? f.GetValue(c) as GameObject;
            Func<FieldInfo, bool> isRoot = f => f.FieldType == typeof(GameObject) && (roots.Contains(f) || (f.Name.Length > 5 && f.Name.EndsWith("Base", StringComparison.Ordinal)))
                && part(f) != null && made.Contains(part(f)) && part(f).m_transform.m_parent == holder;
            Func<FieldInfo, string> prefix = r => { string stem = r.Name.Substring(0, r.Name.Length - 4); int w = stem.Length - 1; while (w > 0 && !char.IsUpper(stem[w])) w--; return stem.Substring(0, w); };
            Func<string, string> firstWord = n => { int w = 1; while (w < n.Length && !char.IsUpper(n[w])) w++; return n.Substring(0, w); };
            for (int a = 0; a < fields.Length; a++)
            {
                if (!isRoot(fields[a]) || (a > 0 && isRoot(fields[a - 1]) && firstWord(fields[a - 1].Name) == firstWord(fields[a].Name))) continue;
                string word = firstWord(fields[a].Name);
                var block = fields.Skip(a).TakeWhile(f => isRoot(f) && firstWord(f.Name) == word && prefix(f).Length >= word.Length).ToList();
                var laid = new List<(GameObject, GameObject)>();
                for (int i = a - 1; i >= 0 && !isRoot(fields[i]) && firstWord(fields[i].Name) == word
                    && (fields[i].FieldType == typeof(GameObject) || typeof(global::UIWidget).IsAssignableFrom(fields[i].FieldType) || typeof(global::UIButtonColor).IsAssignableFrom(fields[i].FieldType)); i--)
                {
                    var p = part(fields[i]);
                    if (p == null || !made.Contains(p) || p.m_transform.m_parent != holder) continue;
                    string name = fields[i].Name;
                    // (Two roots or more; a base holds the parts of its kind: _<x>ButtonBase the _<x>...Buttons.)
                    var root = block.Where(r => name.StartsWith(prefix(r), StringComparison.Ordinal) && name.Length > prefix(r).Length
                            && !char.IsLower(name[prefix(r).Length]) && name.Substring(prefix(r).Length).Count(char.IsUpper) >= 2
                            && (r.Name.EndsWith("Base", StringComparison.Ordinal) ? name.EndsWith(r.Name.Substring(prefix(r).Length, r.Name.Length - prefix(r).Length - 4), StringComparison.Ordinal) : block.Count >= 2))
                        .OrderByDescending(r => prefix(r).Length).FirstOrDefault();
                    if (root != null) laid.Add((p, part(root)));
                }
                // (A run of two parts or more.)
                if (laid.Count >= 2) foreach (var (p, root) in laid) p.m_transform.SetParent(root.m_transform, false);
            }
            // A menu's root (_<x>...MenuRoot) declared right before a run of two parts or more whose names carry its own words (those
            // between its first and Menu) holds them, shown only with the menu (MyPageItemBattle._roomInviteMenuRoot: _roomIdInputButtonInInvite, _roomInviteReceiveButton).
            Func<string, string[]> words = n => System.Text.RegularExpressions.Regex.Matches(n.TrimStart('_'), "^[a-z0-9]+|[A-Z][a-z0-9]*").Select(m => m.Value).ToArray();
            for (int a = 0; a < fields.Length; a++)
            {
                if (!isRoot(fields[a]) || !fields[a].Name.EndsWith("MenuRoot", StringComparison.Ordinal)) continue;
                var own = words(fields[a].Name).Skip(1).SkipLast(2).ToArray();
                var run = fields.Skip(a + 1).TakeWhile(f => own.Length > 0 && !f.Name.EndsWith("Root", StringComparison.Ordinal) && own.All(w => words(f.Name).Contains(w, StringComparer.OrdinalIgnoreCase))
                        && (f.FieldType == typeof(GameObject) || typeof(global::UIWidget).IsAssignableFrom(f.FieldType) || typeof(global::UIButtonColor).IsAssignableFrom(f.FieldType)))
                    .Select(part).Where(p => p != null && made.Contains(p) && p.m_transform.m_parent == holder).ToList();
                if (run.Count >= 2) foreach (var p in run) p.m_transform.SetParent(part(fields[a]).m_transform, false);
            }
            LayPartsInShownRoots(c, made, fields);
        }

        #region Roots shown with their parts
        // A root named with words of its own after Root (`_<x>Root<Y>`) declared right before a run of two parts or more whose
        // names carry Y's words holds them (MyPageItemBattle._formatSelectRootFreeMatch: _rotationButtonFreeMatch, _unlimitedButtonFreeMatchLabel);
        // a menu's root (`_<x>...MenuRoot`) declared after the button that opens it (`_<x>Button`, the last before it named for its
        // first word) holds the buttons, widgets and buttons' badges declared between them, roots aside (MyPageItemShop._supplyMenuRoot after
        // _supplyButton: _buyCardSleeveButton, _sleeveAppealItem, _buyLeaderSkinButton, _skinAppealItem, _buyItemButton; its _cardPackMenuRoot after _cardButton and
        // _cardMenuRoot: _buyCardPackButton, _buyDeckButton, _exchangeSpotCardButton); each shown only with its root.
        static void LayPartsInShownRoots(Component c, List<GameObject> made, FieldInfo[] fields)
        {
            var holder = c.m_gameObject.m_transform;
            Func<FieldInfo, GameObject> part = f => (f.GetValue(c) as Component)?.m_gameObject ?? f.GetValue(c) as GameObject;
            Func<string, string[]> words = n => System.Text.RegularExpressions.Regex.Matches(n.TrimStart('_'), "^[a-z0-9]+|[A-Z][a-z0-9]*").Select(m => m.Value).ToArray();
            Func<FieldInfo, bool> laid = f => part(f) != null && made.Contains(part(f)) && part(f).m_transform.m_parent == holder;
            Func<FieldInfo, bool> widget = f => f.FieldType == typeof(GameObject) || typeof(global::UIWidget).IsAssignableFrom(f.FieldType) || typeof(global::UIButtonColor).IsAssignableFrom(f.FieldType);
            Func<FieldInfo, bool> isRoot = f => words(f.Name).Contains("Root");
            // (A badge: a part of the program's own, no dialog, declared right after the button it marks: MyPageItemShop._sleeveAppealItem.)
            Func<FieldInfo, bool> badge = f => { int i = Array.IndexOf(fields, f); return i > 0 && OwnPart(f.FieldType) && typeof(global::UIButtonColor).IsAssignableFrom(fields[i - 1].FieldType)
                && f.Name.IndexOf("Dialog", StringComparison.Ordinal) < 0 && f.FieldType.Name.IndexOf("Dialog", StringComparison.Ordinal) < 0; };
            for (int a = 0; a < fields.Length; a++)
            {
                if (fields[a].FieldType != typeof(GameObject) || !laid(fields[a])) continue;
                var w = words(fields[a].Name);
                int r = Array.IndexOf(w, "Root");
                var run = new List<GameObject>();
                if (r > 0 && r < w.Length - 1)
                    run = fields.Skip(a + 1).TakeWhile(f => !isRoot(f) && widget(f) && w.Skip(r + 1).All(x => words(f.Name).Contains(x))).Where(laid).Select(part).ToList();
                else if (r == w.Length - 1 && r >= 2 && w[r - 1] == "Menu")
                {
                    int o = Array.FindLastIndex(fields, a, f => f.Name == "_" + w[0] + "Button" && typeof(global::UIButtonColor).IsAssignableFrom(f.FieldType));
                    if (o >= 0) run = fields.Skip(o + 1).Take(a - o - 1).Where(f => !isRoot(f) && (widget(f) || badge(f)) && laid(f)).Select(part).ToList();
                }
                if (run.Count >= 2) foreach (var p in run) p.m_transform.SetParent(part(fields[a]).m_transform, false);
            }
        }
        #endregion

        // A blank holder's scroll view (its UIScrollView field) takes the drags of its collider (an object field named after it with
        // Collider: MyPageCharaMenu's scrollColliderObj), which carries NGUI's UIDragScrollView for it, and holds its wrap content; with a centerer (UICenterOnChild),
        // the view holds the centerer and the base of the items centred (an object field ...Base right after the widget it holds copies
        // of: texBase after originalTex), as NGUI's centerer finds its view in its parents and the items move with the view.
        // A holder of a wrap content with no UIScrollView field has its view on its object field named as a scroll view (RoomInviteDialog.ScrollViewObject).
        static void LayScrollParts(Component c, List<GameObject> made)
        {
            var fields = SerializedFields(c.GetType());
            var viewField = fields.FirstOrDefault(f => f.FieldType == typeof(global::UIScrollView)) ?? fields.FirstOrDefault(f => f.FieldType == typeof(GameObject)
                && f.Name.IndexOf("ScrollView", StringComparison.OrdinalIgnoreCase) >= 0 && fields.Any(g => g.FieldType == typeof(global::UIWrapContent)));
            var view = viewField?.GetValue(c) as global::UIScrollView ?? (viewField?.GetValue(c) as GameObject)?.GetComponent<global::UIScrollView>();
            if (view == null || !made.Contains(view.m_gameObject)) return;
            var collider = fields.FirstOrDefault(f => f.FieldType == typeof(GameObject) && f.Name.StartsWith(viewField.Name + "Collider", StringComparison.Ordinal))?.GetValue(c) as GameObject;
            if (collider != null && made.Contains(collider)) ((global::UIDragScrollView)collider.AddComponentInternal(typeof(global::UIDragScrollView), true)).scrollView = view;
            // Its wrap content (a UIWrapContent field) lies in the view, as NGUI's wrap content finds its view in its parents, and
            // beside it the parts that size the content after it (a part whose field holds that wrap content: the list's scroll bar sizer).
            var wrap = fields.Select(f => f.GetValue(c) as global::UIWrapContent).FirstOrDefault(x => x != null && made.Contains(x.m_gameObject));
            if (wrap != null) foreach (var part in fields.Select(f => f.GetValue(c) as Component).Where(x => x != null && made.Contains(x.m_gameObject)))
                if (part == wrap || SerializedFields(part.GetType()).Any(f => f.GetValue(part) == wrap)) part.m_gameObject.m_transform.SetParent(view.m_gameObject.m_transform, false);
            var centerer = fields.Where(f => f.FieldType == typeof(global::UICenterOnChild)).Select(f => f.GetValue(c) as global::UICenterOnChild).FirstOrDefault(x => x != null && made.Contains(x.m_gameObject));
            var items = fields.Where((f, i) => i > 0 && f.FieldType == typeof(GameObject) && f.Name.EndsWith("Base", StringComparison.Ordinal) && typeof(global::UIWidget).IsAssignableFrom(fields[i - 1].FieldType))
                .Select(f => f.GetValue(c) as GameObject).FirstOrDefault(g => g != null && made.Contains(g));
            if (centerer == null || items == null) return;
            items.m_transform.SetParent(view.m_gameObject.m_transform, false);
            centerer.m_gameObject.m_transform.SetParent(view.m_gameObject.m_transform, false);
        }

        static bool IsScreen(Type t)
        {
            for (var b = t; b != null; b = b.BaseType) if (b.Name == "UIBase") return true;
            return false;
        }

        static bool StartsItself(Type t)
        {
            for (var b = t; b != null; b = b.BaseType)
                if (b.Name == "UIBase") return t.GetMethod("onFirstStart", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.DeclaringType != b;
            return false;
        }

        static string UIRootName(string prefab)
        {
            var words = System.Text.RegularExpressions.Regex.Matches(prefab.Replace("(Clone)", ""), "[A-Z][a-z0-9]+");
            return words.Count == 0 ? null : "_" + words[words.Count - 1].Value.ToLowerInvariant() + "UIRoot";
        }

        static void FillInline(GameObject host, object o)
        {
            foreach (var f in SerializedFields(o.GetType()))
            {
                var ft = f.FieldType;
                if (ft.IsArray && f.GetValue(o) == null) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
                if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && f.GetValue(o) == null) f.SetValue(o, Activator.CreateInstance(ft));
                bool isGo = ft == typeof(GameObject);
                if ((!isGo && (!typeof(Component).IsAssignableFrom(ft) || ft.IsAbstract)) || !ReferenceEquals(f.GetValue(o), null)) continue;
                var child = new GameObject(f.Name) { m_blank = isGo || host.m_blank };
                child.m_transform.SetParent(host.m_transform, false);
                f.SetValue(o, isGo ? child : child.AddComponentInternal(ft, true));
            }
        }

        // The program's component whose name a dialog content field's name ends with (the longest such).
        static Type DialogContentKind(Type holder, string field)
        {
            return holder.Assembly.GetTypes().Where(t => !t.IsAbstract && OwnPart(t) && field.EndsWith(t.Name, StringComparison.OrdinalIgnoreCase)).OrderByDescending(t => t.Name.Length).FirstOrDefault();
        }

        // A program's handler that only a prefab's button calls (public XButtonClicked() or OnBtnX(), no field's button calling it): a blank placeholder carries the button, XButton or BtnX, wired to it.
        static void WireHandlerButtons(Component c)
        {
            if (!c.m_gameObject.m_blank || !OwnPart(c.GetType())) return;
            foreach (var m in c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                bool clicked = m.Name.EndsWith("ButtonClicked", StringComparison.Ordinal), onBtn = m.Name.StartsWith("OnBtn", StringComparison.Ordinal) && m.Name.Length > 5;
                if (m.GetParameters().Length != 0 || m.ReturnType != typeof(void) || !(clicked || onBtn) || m.DeclaringType.Assembly == typeof(Object).Assembly) continue;
                string name = clicked ? m.Name.Substring(0, m.Name.Length - "Clicked".Length) : m.Name.Substring(2);
                if (c.m_gameObject.m_transform.m_children.Any(t => t.gameObject.name == name)) continue;
                if (onBtn && c.m_gameObject.SelfAndDescendants(true).SelectMany(g => g.GetComponents<global::UIButton>()).Any(b0 => b0.onClick.Any(d => d.target == c && d.methodName == m.Name))) continue;
                // ... on the holder's object or button _xButton where it has one, x the handler's name after OnBtn or its last words (OnBtnRating: _ratingButton, OnBtnPushDestruct: _destructButton).
                var tails = System.Text.RegularExpressions.Regex.Matches(m.Name.Substring(5), "[A-Z][a-z0-9]*").Select(w => m.Name.Substring(5 + w.Index));
                var held = onBtn ? tails.Select(t => SerializedFields(c.GetType()).FirstOrDefault(f => (f.FieldType == typeof(GameObject) || f.FieldType == typeof(global::UIButton)) && string.Equals(f.Name, "_" + t + "Button", StringComparison.OrdinalIgnoreCase))).FirstOrDefault(f => f != null)?.GetValue(c) : null;
                var button = held is global::UIButton hb ? hb.gameObject : held as GameObject;
                // ... one no field holds lies in the holder's pool of buttons where it has one (Holders.cs: MyPageOtherButtons' BtnShutdown).
                var pool = SerializedFields(c.GetType()).FirstOrDefault(f => f.FieldType == typeof(GameObject) && f.Name.EndsWith("ButtonPool", StringComparison.OrdinalIgnoreCase))?.GetValue(c) as GameObject;
                if (button == null) { button = new GameObject(name) { m_blank = true }; button.m_transform.SetParent((pool ?? c.m_gameObject).m_transform, false); }
                var b = held as global::UIButton ?? (global::UIButton)button.AddComponentInternal(typeof(global::UIButton), true);
                b.onClick.Add(new global::EventDelegate((MonoBehaviour)c, m.Name));
            }
        }

        // A plain [Serializable] class of the program that holds an array of widgets: a layout, one a count of places (IDInput.LayoutSet).
        static bool LayoutKind(Type t)
        {
            return t.IsClass && !t.IsAbstract && t.Assembly != typeof(Object).Assembly && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
                && t.GetConstructor(Type.EmptyTypes) != null && SerializedFields(t).Any(f => f.FieldType.IsArray && (f.FieldType.GetElementType() == typeof(GameObject)
                    || (typeof(Component).IsAssignableFrom(f.FieldType.GetElementType()) && f.FieldType.GetElementType().Assembly == typeof(Object).Assembly)));
        }

        // The layout for a count: its objects are children of a place named after the array, its widget arrays hold that many, under its own object (_root).
        static object FillLayout(GameObject host, Type t, string name, int count)
        {
            var o = Activator.CreateInstance(t);
            var place = new GameObject(name) { m_blank = true };
            place.m_transform.SetParent(host.m_transform, false);
            var fields = SerializedFields(t);
            var root = place;
            foreach (var f in fields.Where(f => f.FieldType == typeof(GameObject)))
            {
                var g = new GameObject(f.Name) { m_blank = true };
                g.m_transform.SetParent(place.m_transform, false);
                f.SetValue(o, g);
                if (root == place) root = g;
            }
            foreach (var f in fields.Where(f => f.FieldType.IsArray))
            {
                var et = f.FieldType.GetElementType();
                bool widget = et == typeof(GameObject) || (typeof(Component).IsAssignableFrom(et) && !et.IsAbstract && et.Assembly == typeof(Object).Assembly);
                var arr = Array.CreateInstance(et, widget ? count : 0);
                for (int i = 0; i < arr.Length; i++)
                {
                    var g = new GameObject(f.Name + i) { m_blank = true };
                    g.m_transform.SetParent(root.m_transform, false);
                    arr.SetValue(et == typeof(GameObject) ? g : g.AddComponentInternal(et, true), i);
                }
                f.SetValue(o, arr);
            }
            return o;
        }

        // Parts that only the prefab places, named by no field or lookup: the arena page's challenge menu holds its mode buttons (each kind of MyPageTransitionButton).
        // A chat log plate holds a content part for each kind of message (ChatLogPlate finds them among its children).
        static readonly Dictionary<string, string> s_prefabOnlyParts = new Dictionary<string, string> { { "MyPageItemArena._challengeMenuRoot", "Wizard.MyPageTransitionButton" },
            { "GuildChatSettings._prefabChatLogPlate", "Wizard.ChatLogContentBase" }, { "GatheringChatSettings._prefabChatLogPlate", "Wizard.ChatLogContentBase" } };

        // A program's holder of widgets (NguiObjs): its serialized fields are all widgets, objects or lists of them.
        static bool WidgetHolder(Type t)
        {
            return OwnPart(t) && !t.IsAbstract && SerializedFields(t).All(f => (f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.IsGenericType ? f.FieldType.GetGenericArguments()[0] : f.FieldType).Assembly == typeof(Object).Assembly);
        }

        static bool OwnPart(Type t)
        {
            var b = t; while (b != null && b.Assembly != typeof(Object).Assembly) b = b.BaseType;
            return t.Assembly != typeof(Object).Assembly && b == typeof(MonoBehaviour);
        }

        // An abstract field holds the one kind whose name begins with the field's first word (_nullStagingPrefab: NullBackgroundStaging).
        internal static Type NamedKind(Type ft, string field)
        {
            var word = field.TrimStart('_').Split(new[] { '_' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault() ?? "";
            int i = 1; while (i < word.Length && !char.IsUpper(word[i])) i++;
            word = word.Substring(0, i);
            if (word.Length < 2) return null;
            var kinds = ft.Assembly.GetTypes().Where(t => !t.IsAbstract && ft.IsAssignableFrom(t) && t.Name.StartsWith(word, StringComparison.OrdinalIgnoreCase)).ToArray();
            return kinds.Length == 1 ? kinds[0] : null;
        }

        // Serialized arrays and lists: a fixed-size array the code sets up (new UIGrid[2]) gets its empty places filled as the prefab filled them, a child each.
        static void FillSerializedArrays(Component c)
        {
            foreach (var f in SerializedFields(c.GetType()))
            {
                // The engine never leaves a serialized array or list null: it is at least empty.
                if (f.FieldType.IsArray && f.FieldType.GetArrayRank() == 1 && f.GetValue(c) == null) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) && f.GetValue(c) == null) f.SetValue(c, Activator.CreateInstance(f.FieldType));
                var et = f.FieldType.IsArray ? f.FieldType.GetElementType() : null;
                // An empty array of the program's own parts lists those of its kind that the holder keeps in its fields, in their declared
                // order, as its prefab lists them (MyPageItemBattle._cardPanelList: free, rank, room match, CARD_INDEX 0, 1, 2); they rest
                // inactive until the code shows those it lists (the arena's colosseum panel outside its period).
                if (et != null && c.m_gameObject.m_blank && OwnPart(et) && !WidgetHolder(et) && f.GetValue(c) is Array { Length: 0 })
                {
                    var parts = SerializedFields(c.GetType()).Where(p => et.IsAssignableFrom(p.FieldType)).Select(p => p.GetValue(c) as Component).Where(p => p != null).ToArray();
                    // A holder keeping none in its fields lists those the buttons lying in it carry (its menus' buttons lie in their roots): each
                    // button is a card panel, drawn in a panel of its own that the panels' animation fades (MyPageItemCard: _deckButton, _cardListButton).
                    if (parts.Length == 0)
                    {
                        parts = SerializedFields(c.GetType()).Select(p => p.GetValue(c) as global::UIButton).Where(b => b != null && b.m_gameObject.m_transform.m_parent == c.m_gameObject.m_transform)
                            .Select(b => b.m_gameObject.GetComponent(et)).Where(p => p != null).ToArray();
                        foreach (var part in parts) part.m_gameObject.AddComponent(typeof(global::UIPanel));
                    }
                    var listed = Array.CreateInstance(et, parts.Length);
                    for (int i = 0; i < parts.Length; i++) { listed.SetValue(parts[i], i); parts[i].gameObject.SetActive(false); }
                    f.SetValue(c, listed);
                }
                if (et == null || et.IsAbstract || (et != typeof(GameObject) && !typeof(Component).IsAssignableFrom(et)) || !(f.GetValue(c) is Array arr)) continue;
                for (int i = 0; i < arr.Length; i++)
                {
                    if (!ReferenceEquals(arr.GetValue(i), null)) continue;
                    var item = new GameObject(f.Name + i);
                    item.m_transform.SetParent(c.m_gameObject.m_transform, false);
                    item.m_blank = c.m_gameObject.m_blank;
                    arr.SetValue(et == typeof(GameObject) ? item : item.AddComponentInternal(et, true), i);
                    // A blank holder's array of grids is its pages, the one in view at the holder's centre (DeckSelectUI._deckTableGrids,
                    // the code moving each to VIEW_PAGE_POSITION, zero): each lays its cells six a line about its origin, the page across the screen.
                    if (item.m_blank && arr.GetValue(i) is global::UIGrid page) { page.maxPerLine = BlankArrayLength; page.pivot = global::UIWidget.Pivot.Center; }
                }
            }
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            return BlankAnswer(type);
        }
        internal Component BlankAnswer(Type type)
        {
            // A blank prefab asset (loaded, not live) carries the outside library's component it was saved with (an atlas prefab its
            // UIAtlas); the program's own parts are made on its live copies.
            if (!m_blank || (m_isAsset && type.Assembly != typeof(Object).Assembly) || m_destroyed || !typeof(Component).IsAssignableFrom(type)) return null;
            if (type.Assembly != typeof(Object).Assembly && Passing(type)) return null;
            // An object made for a button (its first part a UIButton) holds no panel of its own, as a button's prefab draws in the panel above
            // it: asked for one it answers none (UITweenAlpha fades its object's panel where it has one, else its widget: `_roomCreateButton`
            // fades its sprite, which MyPageItemBattle sets back). One made for the program's own part may be a panel (a `MyPageCardPanel`).
            if (type == typeof(global::UIPanel) && m_components.Count > 1 && m_components[1] is global::UIButtonColor) return null;
            if (type.IsAbstract) type = NamedKind(type, name) ?? type;
            // Asked for a kind that has subkinds, the placeholder answers with the one its name ends with ("_pagePrefabHome" -> ...Home).
            string tail = name.Replace("(Clone)", "");
            int p = tail.LastIndexOf("prefab", StringComparison.OrdinalIgnoreCase);
            if (p >= 0) tail = tail.Substring(p + 6);
            tail = tail.Trim('_', ' ');
            var kind = tail.Length == 0 || type.Assembly == typeof(Object).Assembly ? null
                : SubKinds(type).Where(t => t.Name.EndsWith(tail, StringComparison.OrdinalIgnoreCase)).OrderBy(t => t.Name.Length).FirstOrDefault();
            // ... else the kind that the part before "prefab" names, itself or its nearest base ("_roomSingleDeckPrefab": RoomSingleDeckUIBase's RoomBo1UI).
            string head = p > 0 ? name.Replace("(Clone)", "").Substring(0, p).Trim('_', ' ') : "";
            if (kind == null && head.Length > 0 && type.Assembly != typeof(Object).Assembly)
                kind = SubKinds(type).Select(t => (t, d: NameDistance(t, type, head))).Where(x => x.d >= 0).OrderBy(x => x.d).Select(x => x.t).FirstOrDefault();
            if (kind == null && type.IsAbstract) return null;
            return AddComponent(kind ?? type);
        }
        static int NameDistance(Type t, Type top, string head)
        {
            int d = 0;
            for (var k = t; k != null && k != top; k = k.BaseType, d++) if (k.Name.StartsWith(head, StringComparison.OrdinalIgnoreCase)) return d;
            return -1;
        }
        static readonly Dictionary<Type, Type[]> s_subKinds = new Dictionary<Type, Type[]>();
        static Type[] SubKinds(Type type)
        {
            lock (s_subKinds)
            {
                if (!s_subKinds.TryGetValue(type, out var ks))
                    s_subKinds[type] = ks = type.Assembly.GetTypes().Where(t => t != type && type.IsAssignableFrom(t) && !t.IsAbstract).ToArray();
                return ks;
            }
        }
        Component FindComponent(Type type)
        {
            foreach (var c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { return m_components.Where(c => !c.m_destroyed && c is T).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return m_components.Where(c => !c.m_destroyed && type.IsInstanceOfType(c)).ToArray(); }

        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (m_destroyed || (!includeInactive && !activeInHierarchy)) yield break;
            yield return this;
            foreach (var ch in m_transform.m_children.ToArray())
                foreach (var g in ch.gameObject.SelfAndDescendants(includeInactive)) yield return g;
        }
        internal IEnumerable<GameObject> SelfAndAncestors()
        {
            for (var t = m_transform; t != null; t = t.m_parent) yield return t.gameObject;
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (var g in SelfAndDescendants(includeInactive)) { var c = g.FindComponent(type); if (c != null) return c; }
            // A hidden blank object asked again answers the part it gave before, as a prefab's button carries one label
            // (CompetitionEntry's hidden ButtonResume and ButtonEntry, asked on each visit).
            return (m_blank ? FindComponent(type) : null) ?? BlankAnswer(type);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var found = SelfAndDescendants(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();
            if (found.Length == 0 && type == typeof(BoxCollider) && m_blank && !m_isAsset && !m_destroyed) found = BlankButtonColliders(includeInactive);
            return found.Length > 0 || !m_blank || m_isAsset || m_destroyed || type != typeof(MeshFilter) || SelfAndDescendants(true).Any(g => g.FindComponent(type) != null) ? found : BlankModelLevels();
        }
        // A blank model copy asked for its meshes answers its two levels of detail, the detailed one first and the low one, each a child
        // with its mesh and renderer (the card models' layout: CardDetailUI and the battle card views set a mesh on each), the renderer
        // with the card mesh's three material slots (frame, art, class icon).
        Component[] BlankModelLevels()
        {
            return new[] { "LOD0", "LOD1" }.Select(n =>
            {
                var level = new GameObject(n) { m_blank = true };
                level.m_transform.SetParent(m_transform, false);
                level.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material((Shader)null), new Material((Shader)null), new Material((Shader)null) };
                return (Component)level.AddComponent<MeshFilter>();
            }).ToArray();
        }

        public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }
        public T GetComponentInParent<T>(bool includeInactive) { return (T)(object)GetComponentInParent(typeof(T), includeInactive); }
        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            foreach (var g in SelfAndAncestors()) { if (!includeInactive && !g.activeInHierarchy) continue; var c = g.FindComponent(type); if (c != null) return c; }
            return null;
        }
        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
        public T[] GetComponentsInParent<T>(bool includeInactive) { return SelfAndAncestors().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray(); }

        // ---- messages ----
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!SendToComponents(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        internal bool SendToComponents(string methodName, object value)
        {
            bool any = false;
            foreach (var c in m_components.ToArray())
            {
                if (c.m_destroyed || !(c is MonoBehaviour)) continue;
                var m = PlayerLoopRunner.FindMethod(c.GetType(), methodName, value);
                if (m == null) continue;
                any = true;
                var ps = m.GetParameters();
                PlayerLoopRunner.SafeInvoke(c, m, ps.Length == 0 ? null : new[] { value });
            }
            return any;
        }

        // ---- find ----
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains("/"))
            {
                var path = name.TrimStart('/');
                int i = path.IndexOf('/');
                string first = i < 0 ? path : path.Substring(0, i);
                foreach (var g in s_all.ToArray())
                {
                    if (g.m_destroyed || !g.activeInHierarchy || g.m_transform.m_parent != null || g.name != first) continue;
                    if (i < 0) return g;
                    var t = g.m_transform.Find(path.Substring(i + 1), false);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                if (!name.StartsWith("/"))
                    foreach (var g in s_all.ToArray())
                    {
                        if (g.m_destroyed || !g.activeInHierarchy) continue;
                        var t = g.m_transform.Find(path, false);
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            return s_all.ToArray().FirstOrDefault(g => !g.m_destroyed && g.activeInHierarchy && g.name == name);
        }

        // A prefab asset: kept out of the scene (not found, not updated); Instantiate makes live copies.
        internal static GameObject CreateAsset(string name)
        {
            var go = new GameObject(name);
            s_all.Remove(go);
            go.m_hierActive = false;
            go.m_isAsset = true;
            return go;
        }

        // ---- destroy ----
        internal override void DestroyNow()
        {
            if (m_destroyed) return;
            var all = SelfAndDescendants(true).ToList();
            foreach (var g in all)
                foreach (var c in g.m_components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_enabledState) { mb.m_enabledState = false; mb.CallMessage("OnDisable"); }
            foreach (var g in all)
                foreach (var c in g.m_components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_awoken && !mb.m_destroyed) mb.CallMessage("OnDestroy");
            foreach (var g in all)
            {
                foreach (var c in g.m_components) c.MarkDestroyed();
                g.m_destroyed = true;
                s_all.Remove(g);
            }
            if (m_transform.m_parent != null) m_transform.m_parent.m_children.Remove(m_transform);
        }

        // ---- instantiate ----
        internal static GameObject CloneHierarchy(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name);
            go.m_activeSelf = src.m_activeSelf;
            go.m_hierActive = false;
            go.layer = src.layer; go.m_tag = src.m_tag; go.isStatic = src.isStatic; go.m_blank = src.m_blank;
            map[src] = go;
            if (src.m_transform.GetType() != typeof(Transform)) go.AddComponentInternal(src.m_transform.GetType(), false);
            go.m_transform.CopyLocalFrom(src.m_transform);
            map[src.m_transform] = go.m_transform;
            foreach (var c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_gameObject = go;
                go.m_components.Add(nc);
                map[c] = nc;
            }
            foreach (var ch in src.m_transform.m_children.ToArray())
            {
                var cc = CloneHierarchy(ch.gameObject, map);
                cc.m_transform.m_parent = go.m_transform;
                go.m_transform.m_children.Add(cc.m_transform);
            }
            return go;
        }

        internal static void CopyClonedFields(Dictionary<Object, Object> map)
        {
            foreach (var kv in map.ToArray())
            {
                if (!(kv.Key is Component sc) || sc is Transform) continue;
                var nc = (Component)kv.Value;
                foreach (var f in SerializedFields(sc.GetType(), true)) f.SetValue(nc, CopyValue(f.GetValue(sc), map));
                if (sc is Behaviour sb) ((Behaviour)nc).m_enabled = sb.m_enabled;
            }
            // A part the fill depth left empty is made in the copy, a prefab of its own.
            foreach (var kv in map.ToArray())
            {
                if (!(kv.Key is Component sc) || sc is Transform || !sc.m_fillCut) continue;
                var nc = (Component)kv.Value;
                var root = s_fillRoot;
                s_fillRoot = nc.m_gameObject;
                s_fillDepth++;
                try { FillSerializedFields(nc); FillSerializedArrays(nc); } finally { s_fillDepth--; s_fillRoot = root; }
            }
        }

        internal static void FinishClone(GameObject root, Dictionary<Object, Object> map)
        {
            foreach (var kv in map)
            {
                if (kv.Value is Component nc && !(nc is Transform)) nc.OnAdded();
                if (kv.Value is MonoBehaviour mb) PlayerLoopRunner.Register(mb);
            }
            RefreshHierarchyActive(root);
        }

        #region Views scrolled across by their bar
        // A holder's scroll view that its code moves by the view's horizontal scroll bar alone (it reads _view.horizontalScrollBar, never
        // its verticalScrollBar: WorldPanelView.FocusOn) is scrolled across, as its prefab's view is laid (UIScrollView.OnFilled); one
        // whose vertical bar alone it reads (ReplayDialog's list) is scrolled down (false); neither or both: null.
        internal static bool? ScrolledAcross(FieldInfo view)
        {
            if (view.DeclaringType.IsGenericType) return null;
            bool across = false, down = false;
            lock (s_copiedOnly)
            {
                var code = CodeOf(view.DeclaringType);
                foreach (var (m, il) in code)
                    for (int i = 0; i + 1 < il.Count; i++)
                    {
                        if (il[i].Op != System.Reflection.Emit.OpCodes.Ldfld || il[i].Token != view.MetadataToken || m.Module != view.Module || il[i + 1].Op != System.Reflection.Emit.OpCodes.Ldfld) continue;
                        FieldInfo bar;
                        try { bar = m.Module.ResolveField(il[i + 1].Token); } catch (Exception) { continue; }
                        if (bar.DeclaringType != typeof(global::UIScrollView)) continue;
                        if (bar.Name == "verticalScrollBar") down = true;
                        if (bar.Name == "horizontalScrollBar") across = true;
                    }
            }
            return across == down ? null : across;
        }
        #endregion

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            // A serialized delegate (NGUI's EventDelegate) keeps its target and method by name: the copy's calls the copy's own component.
            if (v is EventDelegate ed && ed.target != null && map.TryGetValue(ed.target, out var mt)) return new EventDelegate((MonoBehaviour)mt, ed.methodName);
            if (v is Array a && !a.GetType().GetElementType().IsPrimitive)
            {
                var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (v is Array pa) return pa.Clone();
            var t = v.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(CopyValue(e, map));
                return nl;
            }
            return v;
        }
    }
}
