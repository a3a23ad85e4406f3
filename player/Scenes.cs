// The player, the example that does Unity's part: the scene builders, one per scene the code loads.
// A builder creates what the scene file would hold; its objects are strict (no placeholders).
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

	/// <summary>A scene object, created inactive so its fields can be set before it wakes (SetActive(true)).</summary>
	static GameObject Scene(string name, bool active = true)
	{
		var go = new GameObject(name);
		go.SetActive(active);
		return go;
	}

	/// <summary>loginScene: LoginScenceInit with its four prefabs.</summary>
	static void Login()
	{
		GameObject go = Scene("LoginScenceInit", false);
		LoginScenceInit init = go.AddComponent<LoginScenceInit>();
		init.m_GlobalManager = Prefabs.Global();
		init.m_MainCamerManager = Prefabs.MainCamera();
		init.m_UIManager = Prefabs.UIRoot();
		init.m_wechatCallBack = Prefabs.WeChatCallBack();
		go.SetActive(true);
	}

	/// <summary>A battle map: the two joysticks, TargetChoose, UITipManager, then GameScenceInit (which starts the battle in its Awake).</summary>
	static void Map()
	{
		EasyJoystick left = Scene("LeftJoystick").AddComponent<EasyJoystick>();
		EasyJoystick right = Scene("RightJoystick").AddComponent<EasyJoystick>();
		Scene("TargetChoose").AddComponent<TargetChoose>();
		Scene("UITipManager").AddComponent<UITipManager>();
		GameObject go = Scene("GameScenceInit", false);
		GameScenceInit init = go.AddComponent<GameScenceInit>();
		init.leftJoyStick = left;
		init.rightJoyStick = right;
		go.SetActive(true);
	}

	/// <summary>The map-editing scene: the map editor (MyDrawLine) and the battlefield editor (EditorBattleField)
	/// over a ground, with the camera looking down, DataEnvironment, and the NGUI root holding the "Des" label.</summary>
	static void MapEditor()
	{
		GameObject data = Scene("DataEnvironment", false);
		data.AddComponent<DataEnvironment>();
		data.AddComponent<PathologicalGames.SpawnPool>().poolName = "GameObjectPool";
		data.SetActive(true);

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

		GameObject go = Scene("MapEditor", false);
		MyDrawLine draw = go.AddComponent<MyDrawLine>();
		draw.crtCamera = cam;
		draw.mapName = draw.pingYinName = EditorMap;
		typeof(MyDrawLine).GetField("terrain", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(draw, terrain.transform);
		Prefabs.Fill(go).SetActive(true);

		go = Scene("BattleFieldEditor", false);
		EditorBattleField field = go.AddComponent<EditorBattleField>();
		field.gameCamera = cam;
		field.文件名称 = EditorMap + "BattleField";
		field.地图名称 = EditorMap;
		field.battleLineParent = Scene("BattleLineParent");
		field.battleLineBornPlaceParent = Scene("BornPlaceParent");
		// Material 0 marks a line's first point, 1 the others.
		field.editorBattleFieldLineMaterial = new List<Material> { new Material(Shader.Find("Diffuse")), new Material(Shader.Find("Diffuse")) };
		Prefabs.Fill(go).SetActive(true);
	}
}
