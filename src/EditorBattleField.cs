/*
 * Scene editor for one battlefield. On start it loads the battlefield's XML file into the
 * inspector fields and spawns its saved born points. After that, each frame it reads keys and
 * mouse clicks to place new born points or build a battle line. A mode field selects what clicks
 * do: F9 enters born-point mode, F10 starts a new line container, and a right click returns to
 * idle. Born points and line markers are parented under the scene objects set in the inspector,
 * and each born point gets a screen label that follows it.
 */
using System;
using UnityEngine;
using System.Linq;
using System.IO;
using System.Xml;
using System.Collections.Generic;

using Vectrosity;

public class EditorBattleField : MonoBehaviour
{
	public string 文件名称;
	public string 战场名称;
	public string 描述;
	public string 地图名称;
	public EditorConfig.EditorBattleFieldType 战场类型;
	public int gameLevel;
	public int amoutMax;
	public int levelMin;
	public int levelMax;
	public string campDescOffense = "red";
	public string campDescDefence = "blue";
	public string rule = string.Empty;
	public int energyDeplete;
	public string reputationOffense = "red";
	public string reputationDefence = "blue";

	public List<Material> editorBattleFieldLineMaterial;
	public GameObject bornPlacePrefab;
	public GameObject battleLineItemPrefab;
	public GameObject lblPrefab;
	public Camera gameCamera;
	public GameObject battleLineParent;
	public GameObject battleLineBornPlaceParent;

	public EditorConfig.EditorBattleFieldOffenseGoalType 红方胜利方式;
	public List<string> 红方目标;
	public List<int> 红方目标的数量;
	public EditorConfig.EditorBattleFieldOffenseGoalType 蓝方胜利方式;
	public List<string> 蓝方目标;
	public List<int> 蓝方目标的数量;

	/// <summary>
	/// -1 is idle, 0 places born points, and 1 adds points to the current battle line; only Update
	/// changes it.
	/// </summary>
	private int drawType = -1;
	/// <summary>
	/// Container for the line being drawn. Mode 1 is entered only through F10, which creates this
	/// container first, so DrawCircle always has a parent.
	/// </summary>
	private GameObject battleLineItem;

	private VectorLine line;

	/// <summary>
	/// Click positions in screen pixels, not world units; they are passed straight to the
	/// VectorLine.
	/// </summary>
	private List<Vector2> linePoints = new List<Vector2>();
	private List<Vector2> tmpLinePoints = new List<Vector2>();

	/// <summary>
	/// Number of clicks taken for the current line; zero marks the next click as the line's first
	/// point.
	/// </summary>
	private int drawIndex;

	private UILabel lblDes;

	void Start ()
	{
		lblDes = GameObject.Find ("Des").GetComponent<UILabel> ();
		lblDes.text = "空闲状态";
		ReadXml ();
	}
	
	void Update()
	{
		if (Input.GetKeyUp (KeyCode.F9))
		{
			lblDes.text = "进入画出生点状态";
			drawType = 0;
		}
		if(Input.GetKeyUp(KeyCode.F10))
		{
			lblDes.text = "进入画兵线状态，该条兵线有0个点";
			drawType = 1;
			// Starting a line clears the points and drops the reference to the previous VectorLine
			// without destroying it, so the earlier line stays on screen.
			linePoints.Clear ();
			line = null;
			drawIndex = 0;
			battleLineItem = GameObject.Instantiate<GameObject>(battleLineItemPrefab);
			battleLineItem.transform.parent = battleLineParent.transform;
		}
		if (Input.GetKeyUp (KeyCode.F11))
		{
			// F11 only changes the status label; nothing in this class writes a file.
			lblDes.text = "保存文件";
		}

			
		switch (drawType) {
		case 0:

			if(Input.GetMouseButtonDown(0))
			{
				// MyDrawLine converts the click to a world position; each left click adds one more
				// born point.
				CreatBornPoint(MyDrawLine.instance.MousePositionToWorld(Input.mousePosition));
			}
			if(Input.GetMouseButtonDown(1))
			{
				lblDes.text = "空闲状态";
				drawType = -1;

			}
			break;
		case 1:
			if(Input.GetMouseButtonDown(0))
			{			
				// The first click of a line uses material 0, and later clicks use material 1.
				if(drawIndex == 0)
				{
					DrawCircle(MyDrawLine.instance.MousePositionToWorld(Input.mousePosition),0);
				}
				else
				{
					DrawCircle (MyDrawLine.instance.MousePositionToWorld (Input.mousePosition),1);
				}

				// The line keeps the raw mouse position, while the marker uses the converted world
				// position.
				linePoints.Add(new Vector2(Input.mousePosition.x,Input.mousePosition.y));
				drawIndex++;
			}


			// A right click only leaves the mode. The points and the last VectorLine are kept, and
			// MyDraw stops rebuilding the line.
			if(Input.GetMouseButtonDown(1))
			{
				lblDes.text = "空闲状态";
				drawType = -1;
			}

			break;
		default:
			break;
		}

		// While a line has two or more points, its VectorLine is rebuilt every frame, replacing the last one.
		MyDraw ();
	}

	/// <summary>
	/// Spawns a born point and a label under the status label's parent. UIFollowTarget keeps the
	/// label over the point, and SetUI hands the label over before the point's first Update, which
	/// writes to it.
	/// </summary>
	private GameObject CreatBornPoint(Vector3 pos)
	{
		GameObject bornPlace = (GameObject)Instantiate(bornPlacePrefab,pos,Quaternion.identity);	
		bornPlace.transform.parent = battleLineBornPlaceParent.transform;

		GameObject lbl = GameObject.Instantiate<GameObject> (lblPrefab);
		lbl.transform.parent = lblDes.transform.parent;
		lbl.transform.position = bornPlace.transform.position;
		lbl.GetComponent<UIFollowTarget> ().target = bornPlace.transform;
		lbl.GetComponent<UIFollowTarget> ().uiCamera = UICamera.mainCamera;
		lbl.GetComponent<UIFollowTarget> ().gameCamera = gameCamera;
		bornPlace.GetComponent<EditorBattleFieldBornPlace> ().SetUI (lbl.GetComponent<UILabel> ());

		return bornPlace;
	}

	private void DrawCircle(Vector3 pos,int type)
	{
		var marker = GameObject.CreatePrimitive (PrimitiveType.Cylinder);

		// EditorBattleFieldBattleLine looks up the name battleLineFirst to colour the start of the
		// line by camp.
		if (drawIndex == 0)
		{
			marker.name = "battleLineFirst";
		}
		else
		{
			marker.name = "battleLine";
		}
		marker.transform.parent = battleLineItem.transform;
		// editorBattleFieldLineMaterial needs at least two entries, since type is 0 or 1.
		marker.GetComponent<Renderer> ().material = editorBattleFieldLineMaterial [type];
		marker.GetComponent<CapsuleCollider> ().enabled = false;
		marker.transform.position = pos;
		marker.transform.localScale = Vector3.one * 5;

		// This counts children after the marker is added, so the first click reports one point.
		int index = battleLineItem.transform.childCount;
		lblDes.text = string.Format("进入画兵线状态，该条兵线有{0}个点",index);
	}

	private void MyDraw()
	{
		if (drawType == 1 && linePoints.Count > 1) {
			if (line != null) Destroy (line.vectorObject);
			// The line is red and 3 wide, and its points are the screen-pixel positions in
			// linePoints.
			line = new VectorLine ("Line", linePoints.ToArray(), Color.red, null, 3.0f);
			line.Draw ();
		}
	}

	private void ReadXml()
	{
		// The file is named by 文件名称 and lives under the project's Resources/Z_temporaryXml folder.
		string path = Application.dataPath + string.Format("/Resources/Z_temporaryXml/{0}.xml",文件名称);
		// A missing file leaves the inspector values unchanged and spawns no born points.
		if (!File.Exists (path))
		{
			return;
		}

		XmlDocument doc = new XmlDocument();
		// A null resolver stops loading from fetching external DTDs or entities.
		doc.XmlResolver = null;
		using (FileStream fs = new FileStream(path,FileMode.Open,FileAccess.Read))
		{
			doc.Load(fs);
		}
		XmlNodeList list;

		// Every attribute read below must exist, because a missing one makes the indexer return
		// null and .Value throw. If there are several battlefield elements, the last one wins.
		list = doc.GetElementsByTagName ("battlefield");
		for (int i = 0; i < list.Count; i++) 
		{
			战场名称 = list [i].Attributes ["name"].Value;
			描述 = list[i].Attributes["desc"].Value;
			地图名称 = list[i].Attributes["map"].Value;
			战场类型 = (EditorConfig.EditorBattleFieldType)Enum.Parse(typeof(EditorConfig.EditorBattleFieldType),list[i].Attributes["type"].Value,true);
			gameLevel = int.Parse(list[i].Attributes["gameLevel"].Value);
			amoutMax = int.Parse (list [i].Attributes ["amountMax"].Value);
			levelMin = int.Parse (list [i].Attributes ["levelMin"].Value);
			levelMax = int.Parse (list [i].Attributes ["levelMax"].Value);
			campDescOffense = list [i].Attributes ["campDescOffense"].Value;
			campDescDefence = list [i].Attributes ["campDescDefence"].Value;
			rule = list [i].Attributes ["rule"].Value;
			energyDeplete = int.Parse (list [i].Attributes ["energyDeplete"].Value);
			reputationOffense = list [i].Attributes ["reputationOffense"].Value;
			reputationDefence = list [i].Attributes ["reputationDefence"].Value;
		}

		list = doc.GetElementsByTagName ("offenseGoal");
		// The goal type is overwritten for each element, so the last one wins. Target names and
		// amounts are appended in parallel, so index i of one matches index i of the other. The
		// lists are not cleared first.
		for (int i = 0,count = list.Count; i < count; i++) 
		{
			红方胜利方式 = (EditorConfig.EditorBattleFieldOffenseGoalType)Enum.Parse(typeof(EditorConfig.EditorBattleFieldOffenseGoalType),list[i].Attributes["type"].Value,true);
			红方目标.Add (list [i].Attributes ["target"].Value);
			红方目标的数量.Add (int.Parse (list [i].Attributes ["amount"].Value));
		}
		list = doc.GetElementsByTagName ("defenceGoal");
		for (int i = 0,count = list.Count; i < count; i++) 
		{
			// Defence goals are parsed with the same offense goal enum.
			蓝方胜利方式 = (EditorConfig.EditorBattleFieldOffenseGoalType)Enum.Parse(typeof(EditorConfig.EditorBattleFieldOffenseGoalType),list[i].Attributes["type"].Value,true);
			蓝方目标.Add (list [i].Attributes ["target"].Value);
			蓝方目标的数量.Add (int.Parse (list [i].Attributes ["amount"].Value));
		}

		// Takes the first playerBornPoint element anywhere in the document. Each of its children
		// must carry a camp and a coordinate in the form x,y.
		var node = doc.SelectSingleNode ("//playerBornPoint");
		if (node != null) 
		{
			var nodeList = node.ChildNodes;
			for (int i = 0,count = nodeList.Count; i < count; i++) 
			{
				string camp = nodeList [i].Attributes ["camp"].Value;
				string coordinate = nodeList [i].Attributes ["coordinate"].Value;

				float x = float.Parse (coordinate.Split (',').ToList () [0]);
				float y = float.Parse (coordinate.Split (',').ToList () [1]);

				// For example, coordinate 1250,-300 becomes x 12.5 and y -3, and y is placed on
				// the world Z axis at floor height.
				x /= 100;
				y /= 100;

				GameObject bornPlace = CreatBornPoint (new Vector3 (x, GameConfig.FLOOR_Y, y));
				// The camp name is parsed ignoring case; an unknown name throws.
				bornPlace.GetComponent<EditorBattleFieldBornPlace> ().SetCamp (camp);
			}
		}
	}
}
