// The player, the example that does Unity's part: the prefabs the scenes point at, built in code
// (no prefab files), and the rule that fills their serialized fields.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

static class Prefabs
{
	/// <summary>The panels under UIRoot, each an inactive child named by its class (TInGamePanel's is "InGamePanel").</summary>
	static readonly string[] s_panels =
	{
		"MainMenu", "StartMenu", "ShopPanel", "TSelectHeroPanel", "TInGamePanel", "KilledPanel", "TGameEndPanel",
		"TPopPanel", "TShowWaitingPanel", "TRegisterPanel", "TLoginPanel", "ReplayPanel", "WaitPanel",
		"PackgeManage", "EquipmentManage", "PersonTaskPanelManager", "ChatUIManage", "SkillPointManager",
		"StatusPanelManager", "TMainPagePanel", "TLogOutPanel", "TMarkPanel", "TTeamSelectPanel",
	};

	/// <summary>GameObject fields the code instantiates (a prefab), besides those named "...prefab...".</summary>
	static readonly string[] s_prefabFields = { "mapTile", "trailer", "heroStage" };

	static readonly Assembly s_game = typeof(GlobalManage).Assembly;

	/// <summary>The classes on the prefab roots: a field of one of them on another prefab stays null (the code wires
	/// it at run time, as LoginScenceInit does GlobalManage.m_uiModule), rather than getting a second copy.</summary>
	static readonly HashSet<Type> s_rootTypes = new HashSet<Type>();

	/// <summary>A prefab: an inactive root, not in any scene until instantiated; the copy wakes up.</summary>
	static GameObject Root(string name, params Type[] components)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		go.IsPrefabPart = true;
		foreach (Type t in components) go.AddComponent(t);
		s_rootTypes.UnionWith(components);
		return go;
	}

	static GameObject Child(GameObject parent, string name, bool active, params Type[] components)
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.IsPrefabPart = parent.IsPrefabPart;
		go.IsPlaceholder = parent.IsPlaceholder;
		go.SetActive(active);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	/// <summary>The four prefabs LoginScenceInit instantiates, their fields filled once all four are built.</summary>
	public static GameObject[] Login()
	{
		GameObject[] all = { Global(), MainCamera(), UIRoot(), Root("WeChatCallBack") };
		foreach (GameObject go in all) Fill(go);
		return all;
	}

	/// <summary>"Global": the persistent game modules. DataEnvironment and the event processor come first,
	/// GlobalManage (which connects in its Awake) last.</summary>
	static GameObject Global()
	{
		GameObject go = Root("Global", typeof(DataEnvironment), typeof(EventProcessor), typeof(SceneModule),
			typeof(LoadManager), typeof(BELRENEX.WeChatPluginScript), typeof(PathologicalGames.SpawnPool), typeof(GlobalManage));
		go.GetComponent<PathologicalGames.SpawnPool>().poolName = "GameObjectPool";
		// DataEnvironment's target rings (SelectEffectManager): index 0 the friend ring, 1 the enemy ring.
		SelectEffectManager select = Placeholder(go, "m_SelectEffect", true).AddComponent<SelectEffectManager>();
		select.GuangHuanEffectList = new List<GameObject> { Placeholder(select.gameObject, "friend", false), Placeholder(select.gameObject, "enemy", false) };
		go.GetComponent<DataEnvironment>().SelectEffectManager = select;
		return go;
	}

	/// <summary>"Main Camera": the orthographic top-down game camera with its followers.</summary>
	static GameObject MainCamera()
	{
		GameObject go = Root("Main Camera", typeof(Camera), typeof(CSmoothFollow), typeof(DiepMapManager), typeof(CameraShake));
		go.tag = "MainCamera";
		Camera cam = go.GetComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 5.4f;
		go.transform.position = new Vector3(0, 0, -10);
		// The map tile DiepMapManager lays out: a sprite of 100 pixels, one unit (the code's own example: "a tile of 100").
		GameObject tile = Placeholder(go, "mapTile", false);
		tile.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
		go.GetComponent<DiepMapManager>().mapTile = tile;
		return go;
	}

	/// <summary>"UIRoot": TUIManage, one inactive child per panel, and the NGUI camera.</summary>
	static GameObject UIRoot()
	{
		GameObject go = Root("UIRoot", typeof(TUIManage));
		Child(go, "Camera", true, typeof(Camera), typeof(UICamera)).GetComponent<Camera>().orthographic = true;
		foreach (string panel in s_panels)
		{
			GameObject p = Child(go, panel == "TInGamePanel" ? "InGamePanel" : panel, false, s_game.GetType(panel));
			if (panel == "TGameEndPanel") p.AddComponent<KevinShow>();
		}
		// The end panel's reward ring (KevinShow): a slice per reward value (the server sends four), and the
		// double button whose name goes with the request.
		KevinShow ring = go.GetComponentInChildren<KevinShow>(true);
		ring.kids = new List<UISprite>();
		for (int i = 0; i < 4; i++) ring.kids.Add(Child(ring.gameObject, "kid" + i, true, typeof(UISprite)).GetComponent<UISprite>());
		Child(ring.gameObject, "double", true);
		// What the in-game panel's prefab fields carry: the read-progress bar, and the HUD prefabs it spawns
		// (a bar of 112 pixels, the code's own example).
		TInGamePanel inGame = go.GetComponentInChildren<TInGamePanel>(true);
		inGame.m_ProcessBar = Placeholder(inGame.gameObject, "m_ProcessBar", true);
		inGame.m_ProcessBar.AddComponent<UIProcessBarManager>();
		inGame.heroHudPrefab = Placeholder(inGame.gameObject, "heroHudPrefab", false);
		inGame.heroHudPrefab.AddComponent<PeopleHudManager>().barLen = 112;
		inGame.monsterHudPrefab = Placeholder(inGame.gameObject, "monsterHudPrefab", false);
		inGame.monsterHudPrefab.AddComponent<PeopleHudManager>().barLen = 112;
		// Its hidden skill-point panel (eight skills, "point" + the count), the hidden evolution panel below the
		// screen with its choices (named by the choice sent, 5 keeps the tank) and the tank faces, one per career.
		Child(inGame.gameObject, "point8", false, typeof(SkillPointManager));
		GameObject upTank = Child(inGame.gameObject, "upTank", false);
		upTank.transform.localPosition = new Vector3(0, -370, 0);
		inGame.UpTank = new List<GameObject> { Child(upTank, "0", true), Child(upTank, "1", true), Child(upTank, "5", true) };
		GameObject faces = Child(inGame.gameObject, "allTankFace", true);
		for (int i = 0; i < 5; i++) Child(faces, i.ToString(), false);
		// The main menu's menu buttons: their sprite names start with the state digit (0 normal, 1 selected).
		Transform mainMenu = go.GetComponentInChildren<MainMenu>(true).transform;
		mainMenu.Find("menuZone/MM/home").gameObject.AddComponent<UISprite>().spriteName = "0home";
		mainMenu.Find("menuZone/store/hero").gameObject.AddComponent<UISprite>().spriteName = "0hero";
		// Its play window's map button, named by the map id the PVP/PVE sign-up sends (1, the server's only map),
		// with the highlight SelectGameMap turns on under imgBG.
		Child(mainMenu.Find("play/maps/1/imgBG").gameObject, "on", false, typeof(UISprite));
		// The shop's boost buttons pass their price label, named by the boost the server sells (0 double EXP,
		// 1 level-15 boost); the charge buttons are named by the top-up item and hold its price in yuan.
		Transform shop = go.GetComponentInChildren<ShopPanel>(true).transform;
		shop.Find("goods/0").gameObject.AddComponent<UILabel>().text = "200";
		shop.Find("goods/1").gameObject.AddComponent<UILabel>().text = "500";
		shop.Find("charge/1").gameObject.AddComponent<PayButton>().CNY = 6;
		shop.Find("charge/2").gameObject.AddComponent<PayButton>().CNY = 30;
		// The hero pick's slot for each camp position the server seats a player at (the player's own is 0).
		TSelectHeroPanel pick = go.GetComponentInChildren<TSelectHeroPanel>(true);
		pick.selectedPrefab = new[] { Placeholder(pick.gameObject, "selected0", false) };
		BagAndEquipment(go);
		// The task panel: its two list buttons, named by the list LoadTaskContent shows (their labels highlight), and the two lists.
		PersonTaskPanelManager tasks = go.GetComponentInChildren<PersonTaskPanelManager>(true);
		tasks.m_btnDescription = new List<UILabel>(Array.ConvertAll(new[] { "contentReceivable", "contentReceived" }, n => Child(tasks.gameObject, n, true, typeof(UILabel)).GetComponent<UILabel>()));
		tasks.m_content = new List<UILabel>(Array.ConvertAll(new[] { "receivable", "received" }, n => Child(tasks.gameObject, n, false, typeof(UILabel)).GetComponent<UILabel>()));
		return go;
	}

	/// <summary>The bag: eight slots named and numbered as PackgeManage.FindPackgeItem ("find items from editor") does,
	/// the use and discard buttons ("menu", which PropsInfoBox.OnClick replays), and the hidden info box: slot 0 of its
	/// arrays the item, slot 1 the comparison box, five property lines each. The equipment panel: its
	/// EquipmentContainer's two grids of four cells, listed and named as EquipmentManage.FindEquipmentItem does.</summary>
	static void BagAndEquipment(GameObject ui)
	{
		PackgeManage bag = ui.GetComponentInChildren<PackgeManage>(true);
		for (int i = 0; i < 8; i++)
		{
			bag.m_pageItemList.Add(Slot(bag.gameObject, "item" + i));
			bag.m_pageItemList[i].m_serialId = i;
		}
		Set(bag, "m_menuBtns", new[] { Child(bag.gameObject, "menuUse", true), Child(bag.gameObject, "menuDiscard", true) });
		GameObject box = Child(bag.gameObject, "m_propsInfoBox", false, typeof(PropsInfoBox));
		GameObject other = Child(box, "m_otherBox", false);
		var sides = new[] { box, other };
		PropsInfoBox info = box.GetComponent<PropsInfoBox>();
		Set(info, "m_otherBox", other);
		Set(info, "m_bgBoxSprites", Array.ConvertAll(sides, b => Child(b, "bg", true, typeof(UISprite)).GetComponent<UISprite>()));
		Set(info, "m_icon", Array.ConvertAll(sides, b => Child(b, "icon", true, typeof(UISprite)).GetComponent<UISprite>()));
		Set(info, "m_describeTxt", Array.ConvertAll(sides, b => Child(b, "describe", true, typeof(UILabel)).GetComponent<UILabel>()));
		Set(info, "artLables", Array.ConvertAll(new[] { 0, 1, 2, 3, 4 }, i => Child(box, "art" + i, true, typeof(UILabel)).GetComponent<UILabel>()));
		Set(info, "artLables2", Array.ConvertAll(new[] { 0, 1, 2, 3, 4 }, i => Child(other, "art" + i, true, typeof(UILabel)).GetComponent<UILabel>()));
		EquipmentManage equipment = ui.GetComponentInChildren<EquipmentManage>(true);
		GameObject container = Child(equipment.gameObject, "EquipmentContainer", true);
		GameObject[] grids = { Child(container, "left", true, typeof(UIGrid)), Child(container, "right", true, typeof(UIGrid)) };
		for (int i = 0; i < 8; i++) equipment.m_equipmentItems.Add(Slot(grids[i / 4], "eitem" + i));
	}

	/// <summary>A bag or equipment cell: background, icon and a count label hidden while the count is 0.</summary>
	static PackgeItem Slot(GameObject parent, string name)
	{
		PackgeItem slot = Child(parent, name, true, typeof(PackgeItem)).GetComponent<PackgeItem>();
		slot.m_backgroundSprite = Child(slot.gameObject, "bg", true, typeof(UISprite)).GetComponent<UISprite>();
		slot.m_foregroundSprite = Child(slot.gameObject, "icon", true, typeof(UISprite)).GetComponent<UISprite>();
		Set(slot, "m_uilabel", Child(slot.gameObject, "num", false, typeof(UILabel)).GetComponent<UILabel>());
		return slot;
	}

	/// <summary>A serialized field as the prefab's inspector sets it.</summary>
	static void Set(Component c, string field, object value)
	{
		c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(c, value);
	}

	/// <summary>
	/// The serialized fields (public or [SerializeField], not hidden) of the game's components left null get:
	/// a field of a game class, the component of exactly that type in the same prefab when there is one;
	/// otherwise a blank placeholder child named after the field, carrying the component (a GameObject field:
	/// the placeholder itself, inactive when it holds a prefab to instantiate). A null list or array of
	/// objects (or numbers, strings, enums) becomes empty, as Unity's serializer leaves it. Value-type and string fields stay as they are.
	/// </summary>
	public static GameObject Fill(GameObject root)
	{
		var work = new List<Component>(root.GetComponentsInChildren<Component>(true));
		for (int i = 0; i < work.Count; i++)
		{
			Component c = work[i];
			if (c == null || c.GetType().Assembly != s_game) continue;
			for (Type t = c.GetType(); t != null && t.Assembly == s_game; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || f.IsInitOnly
						|| f.IsDefined(typeof(NonSerializedAttribute), true) || f.IsDefined(typeof(HideInInspector), true)) continue;
					Type ft = f.FieldType;
					object value = f.GetValue(c);
					if (ft.IsArray && Listed(ft.GetElementType()))
					{
						if (value == null) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					}
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && Listed(ft.GetGenericArguments()[0]))
					{
						if (value == null) f.SetValue(c, Activator.CreateInstance(ft));
					}
					else if (typeof(UnityEngine.Object).IsAssignableFrom(ft) && (UnityEngine.Object)value == null)
					{
						object v = Value(root, c.gameObject, f.Name, ft, work);
						if (v != null) f.SetValue(c, v);
					}
				}
			}
		}
		return root;
	}

	/// <summary>An element type Unity serializes in a list or array: objects, numbers, strings, enums.</summary>
	static bool Listed(Type t)
	{
		return typeof(UnityEngine.Object).IsAssignableFrom(t) || t.IsPrimitive || t.IsEnum || t == typeof(string);
	}

	static object Value(GameObject root, GameObject owner, string field, Type type, List<Component> work)
	{
		if (type == typeof(GameObject))
		{
			bool prefab = field.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 || Array.IndexOf(s_prefabFields, field) >= 0;
			return Placeholder(owner, field, !prefab);
		}
		if (type == typeof(Transform)) return Placeholder(owner, field, true).transform;
		if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
		if (type.Assembly == s_game)
		{
			foreach (Component c in root.GetComponentsInChildren<Component>(true))
				if (c != null && c.GetType() == type) return c;
			if (s_rootTypes.Contains(type)) return null;
		}
		Component added = Placeholder(owner, field, true).AddComponent(type);
		work.Add(added);
		return added;
	}

	/// <summary>A blank placeholder child (inactive when it stands for a prefab to instantiate).</summary>
	public static GameObject Placeholder(GameObject owner, string name, bool active)
	{
		GameObject go = Child(owner, name, active);
		go.IsPlaceholder = true;
		return go;
	}
}
