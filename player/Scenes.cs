// The player, the example that does Unity's part: the scene builders, one per scene the code loads.
// A builder creates what the scene file would hold; its objects are strict (no placeholders). The
// engine holds back their Awake until the builder returns, so fields set here are there when they wake.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

static class Scenes
{
	/// <summary>The map-editing scene, started with --scene editor.</summary>
	public const string Editor = "editor";

	/// <summary>The map the map-editing scene edits (--map NAME).</summary>
	public static string EditorMap = GameConfig.Scence_CryAbyss;

	public static void Register()
	{
		PlayerHost.RegisterScene(GameConfig.Scence_SplashScence, () => Scene("FirstScenceInit").AddComponent<FirstScenceInit>());
		PlayerHost.RegisterScene(GameConfig.Scence_LoginScence, Login);
		PlayerHost.RegisterScene(GameConfig.Scence_LoadingScence, () => Scene("LoadingScenceInit").AddComponent<LoadingScenceInit>());
		// Every other scene GameConfig names is a battle map.
		foreach (FieldInfo f in typeof(GameConfig).GetFields(BindingFlags.Public | BindingFlags.Static))
		{
			if (!f.IsLiteral || !f.Name.StartsWith("Scence_")) continue;
			string name = (string)f.GetValue(null);
			if (name != GameConfig.Scence_SplashScence && name != GameConfig.Scence_LoginScence && name != GameConfig.Scence_LoadingScence)
				PlayerHost.RegisterScene(name, Map);
		}
		PlayerHost.RegisterScene(Editor, MapEditor);
	}

	static GameObject Scene(string name)
	{
		return new GameObject(name);
	}

	static Material Mat(string name, Color color)
	{
		var m = new Material(Shader.Find("Diffuse"));
		m.name = name;
		m.color = color;
		return m;
	}

	/// <summary>loginScene: LoginScenceInit with its four prefabs.</summary>
	static void Login()
	{
		LoginScenceInit init = Scene("LoginScenceInit").AddComponent<LoginScenceInit>();
		GameObject[] prefabs = Prefabs.Login();
		init.m_GlobalManager = prefabs[0];
		init.m_MainCamerManager = prefabs[1];
		init.m_UIManager = prefabs[2];
		init.m_wechatCallBack = prefabs[3];
	}

	/// <summary>A battle map: the two joysticks, TargetChoose, UITipManager, then GameScenceInit (which starts the battle in its Awake).</summary>
	static void Map()
	{
		EasyJoystick left = Scene("LeftJoystick").AddComponent<EasyJoystick>();
		EasyJoystick right = Scene("RightJoystick").AddComponent<EasyJoystick>();
		Scene("TargetChoose").AddComponent<TargetChoose>();
		Scene("UITipManager").AddComponent<UITipManager>();
		GameScenceInit init = Scene("GameScenceInit").AddComponent<GameScenceInit>();
		init.leftJoyStick = left;
		init.rightJoyStick = right;
	}

	/// <summary>The map-editing scene: the map editor (MyDrawLine) and the battlefield editor (EditorBattleField)
	/// over a ground, with the camera looking down, DataEnvironment, and the NGUI root holding the "Des" label.</summary>
	static void MapEditor()
	{
		GameObject data = Scene("DataEnvironment");
		data.AddComponent<DataEnvironment>();
		data.AddComponent<PathologicalGames.SpawnPool>().poolName = "GameObjectPool";

		GameObject camObj = Scene("Main Camera");
		camObj.tag = "MainCamera";
		Camera cam = camObj.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 20;
		camObj.transform.position = new Vector3(0, 50, 0);
		camObj.transform.rotation = Quaternion.Euler(90, 0, 0);

		GameObject ui = Scene("UIRoot");
		GameObject uiCam = Scene("Camera");
		uiCam.transform.parent = ui.transform;
		uiCam.AddComponent<Camera>().orthographic = true;
		uiCam.AddComponent<UICamera>();
		GameObject des = Scene("Des");
		des.transform.parent = ui.transform;
		des.AddComponent<UILabel>();

		GameObject terrain = Scene("Terrain");
		terrain.AddComponent<BoxCollider>();
		terrain.transform.position = new Vector3(0, -0.5f, 0);
		terrain.transform.localScale = new Vector3(100, 1, 100);

		GameObject go = Scene("MapEditor");
		MyDrawLine draw = go.AddComponent<MyDrawLine>();
		draw.crtCamera = cam;
		// Outlines, waypoints and links (and a selection), auto triangles.
		draw.lineMaterial = Mat("polygon", Color.green);
		draw.lineMaterial2 = Mat("waypoint", Color.yellow);
		draw.lineMaterial3 = Mat("auto", Color.cyan);
		draw.mapName = draw.pingYinName = EditorMap;
		typeof(MyDrawLine).GetField("terrain", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(draw, terrain.transform);
		Prefabs.Fill(go);

		go = Scene("BattleFieldEditor");
		EditorBattleField field = go.AddComponent<EditorBattleField>();
		field.gameCamera = cam;
		field.文件名称 = EditorMap + "BattleField";
		field.地图名称 = EditorMap;
		field.battleLineParent = Scene("BattleLineParent");
		field.battleLineBornPlaceParent = Scene("BornPlaceParent");
		// Material 0 marks a line's first point, 1 the others.
		field.editorBattleFieldLineMaterial = new List<Material> { Mat("lineFirst", Color.yellow), Mat("line", Color.white) };
		// The two prefabs it instantiates carry their markers' component and its materials (by camp: offense, defence, neutral).
		field.bornPlacePrefab = Prefabs.Placeholder(go, "bornPlacePrefab", false);
		field.bornPlacePrefab.AddComponent<EditorBattleFieldBornPlace>().materials = new List<Material> { Mat("blue", Color.blue), Mat("red", Color.red) };
		// The line prefab holds only its component and looks its first point up by name, so it is strict (no point
		// made up): an active object under an inactive holder, so that only its copies run.
		GameObject held = Scene("Prefabs");
		held.SetActive(false);
		field.battleLineItemPrefab = Scene("battleLineItemPrefab");
		field.battleLineItemPrefab.transform.parent = held.transform;
		field.battleLineItemPrefab.AddComponent<EditorBattleFieldBattleLine>().materials =
			new List<Material> { Mat("red", Color.red), Mat("blue", Color.blue), Mat("neutral", Color.gray) };
		Prefabs.Fill(go);
	}
}
