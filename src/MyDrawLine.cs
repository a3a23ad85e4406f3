/*
 * An in-game map editor that draws Vectrosity screen-space outlines over a terrain seen by an
 * orthographic camera, keeps the collision polygons and waypoints as world-space lists, and saves
 * them with NPCs, monsters, transfer points and triggers to an XML file under
 * Resources/Z_temporaryXml named after pingYinName. Update reads the mouse, runs the current mode
 * (0 draws a polygon, 1 drags a selection box), handles the function keys in KeyDrawEvent, then
 * pans and zooms the camera. Outline points are screen coordinates taken from the camera, so once
 * the camera stops moving ReadXml rebuilds every line from the saved file. SaveXml and ReadXml
 * share that path, and the polygon and waypoint lists are rebuilt from it each time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Vectrosity;
using System.Xml;
using System.IO;
using System;
using System.Linq;
using JsonFx.Json;
/// <summary>
/// 在编辑器中画线
/// </summary>
public class MyDrawLine : MonoBehaviour
{

    /// <summary>
    /// Material for hand-drawn polygon outlines, and the material DrawSelectBox restores on
    /// non-auto polygons.
    /// </summary>
    public Material lineMaterial;
    /// <summary>
    /// Shared by waypoints, navigator lines and selection highlighting; deselected waypoints are
    /// also set back to this material.
    /// </summary>
    public Material lineMaterial2;
    public Material lineMaterial3;
    /// <summary>
    /// Every screen/world conversion goes through this camera; the arrow keys move it in x/z and
    /// the scroll wheel changes its orthographicSize.
    /// </summary>
    public Camera crtCamera;

    /// <summary>
    /// Each entry is written by SaveXml as a transferPointObject from its position and localScale,
    /// so the array must be set and hold no empty slots.
    /// </summary>
    public Transform[] transferPointObjects;
    /// <summary>
    /// Click buffer for the polygon being drawn: DrawMesh writes committed clicks and the moving
    /// preview point here, and ResetDraw builds the current line from it, which caps a polygon near
    /// 100 points.
    /// </summary>
    private Vector2[] linePoints = new Vector2[100];

    /// <summary>
    /// Polygon outline in progress; null means DrawMesh or the Line property will start a new one
    /// through ResetDraw.
    /// </summary>
    VectorLine line;
    /// <summary>
    /// Five-point rectangle used for box selection; the code treats points 0 and 2 as opposite
    /// corners.
    /// </summary>
    VectorLine selectBoxLine;

    /// <summary>
    /// Line objects made by ResetDraw and DrowDoor in creation order; DeleteLine removes from the
    /// end, where the in-progress line sits.
    /// </summary>
    List<GameObject> lineList = new List<GameObject>();
    /// <summary>
    /// Lines drawn between mutually visible waypoints by DrawNavigatorLine.
    /// </summary>
    List<GameObject> lineNavigatorObjList = new List<GameObject>();
    List<MapPolygon> polygonList = new List<MapPolygon>();
    List<MapSignpost> signpostList = new List<MapSignpost>();

    /// <summary>
    /// Compared against a squared screen distance, so the default 1 closes a polygon only when the
    /// click lands less than 1 pixel from the first point; 100 would allow 10 pixels.
    /// </summary>
    public float autoDistance = 1f;//自动闭合的长度


    /// <summary>
    /// Refreshed at the start of every Update and read by DrawMesh as the click and preview
    /// position.
    /// </summary>
    Vector3 mousePos;//实际画线坐标
    Vector3 tempMousePos;
    Vector3 originalPos;//画选择框原点
    /// <summary>
    /// Four segment colours for the selection rectangle, filled and applied by CycleColor.
    /// </summary>
    Color[] lineColors;
    /// <summary>
    /// Set when the click buffer is full; ResetDraw clears it.
    /// </summary>
    bool endReached;
    /// <summary>
    /// Count of committed points in the current polygon; the slot at this index holds the preview
    /// point.
    /// </summary>
    int drawIndex;

    /// <summary>
    /// Indices into polygonList; one is added per vertex found inside the box, so a polygon can
    /// appear several times.
    /// </summary>
    List<int> selectedPolygonIndex = new List<int>();
    List<int> selectedSignpostIndex = new List<int>();
    /// <summary>
    /// -1 idle, 0 polygon drawing, 1 box selection, 2 does nothing; changed through ChangeDraw and
    /// by F5.
    /// </summary>
    private int drawType = -1;
    /// <summary>
    /// Object named VectorCam, looked up and destroyed by Update on each frame the camera moves.
    /// </summary>
    private Transform drawCamera;

    private Vector3 crtCamerOriginaPos;
    /// <summary>
    /// True while the camera moved on the previous frame; the first still frame after movement
    /// triggers a rebuild.
    /// </summary>
    private bool isMove;
    /// <summary>
    /// Created on first use as a new empty object rather than found by name; all drawn lines go
    /// under it, and ReadXml destroys its children.
    /// </summary>
    public Transform LineParent
    {
        get
        {
            if (lineParent == null)
            {
                var go = new GameObject();
                go.name = "lienParent";
                lineParent = go.transform;
            }
            return lineParent;
        }
    }
    private Transform lineParent;
    /// <summary>
    /// Reading this while no line exists runs ResetDraw, which also resets drawIndex and adds an
    /// entry to lineList.
    /// </summary>
    public VectorLine Line
    {
        get
        {
            if (line == null)
            {
                ResetDraw();
            }
            return line;
        }
    }
    /// <summary>
    /// The parent properties below use CheckParent, so they reuse a scene object with that name if
    /// one exists and create it otherwise.
    /// </summary>
    public Transform MapParent
    {
        get
        {
            if (mapParent == null)
            {
                mapParent = CheckParent("MapParent");
            }
            return mapParent;
        }
    }
    public Transform WayParent
    {
        get
        {
            if (wayParent == null)
            {
                wayParent = CheckParent("WayParent");
            }
            return wayParent;
        }
    }

    /// <summary>
    /// Its rounded localScale x and z are saved as the map's rows and columns.
    /// </summary>
    [SerializeField]
    private Transform terrain;
    public Transform NpcsParent
    {
        get
        {
            if (npcParent == null)
            {
                this.npcParent = CheckParent("NpcParent");
            }
            return npcParent;
        }
    }

    public Transform MonsterParent
    {
        get
        {
            if (monsterParent == null)
            {
                this.monsterParent = CheckParent("MonsterParent");
            }
            return monsterParent;
        }
    }

    public Transform PlayerParent
    {
        get
        {
            if (playerParent == null)
            {
                this.playerParent = CheckParent("playParent");
            }
            return playerParent;
        }
    }
    private Transform mapParent;
    private Transform wayParent;
    private Transform npcParent;
    private Transform monsterParent;
    private Transform playerParent;
    private Transform colliderParent;
    public Transform ColliderParent
    {
        get
        {
            if (colliderParent == null)
            {
            this.colliderParent = CheckParent("ColliderParent");
            }
            return colliderParent;
        }
    }

    /// <summary>
    /// Saved as the root description; SaveXml refuses to run while it is empty.
    /// </summary>
    public string mapName;//地图副本名字
    /// <summary>
    /// Names the XML file and the root name attribute, and is passed to MapManage.ReadMapXml; must
    /// be non-empty to save.
    /// </summary>
    public string pingYinName;//地图副本拼音名字
    private XmlDocument mappingXmlDoc;
    public static MyDrawLine instance;
   
    public GameObject BlueTowerPrefab;
    public GameObject RedTowerPrefab;
    /// <summary>
    /// Status text shown to the user; Start needs a scene object named Des with a UILabel.
    /// </summary>
    private UILabel lblDes;

    /// <summary>
    /// Order matters: the label is found first because ReadXml at the end can trigger code that
    /// writes to it, and ReadXml runs last so rebuilt lines use the camera's starting view.
    /// </summary>
    void Start()
    {
           lblDes = GameObject.Find("Des").GetComponent <UILabel>();
           lblDes.text = "空闲状态";


        instance = this;
        crtCamerOriginaPos = crtCamera.transform.position;
        lineColors = new Color[4];
        // A Continuous line with five points, so the rectangle's outline closes on itself.
        selectBoxLine = new VectorLine("Selection", new Vector2[5], Color.white, null, 3, LineType.Continuous);
        selectBoxLine.capLength = 1.5f;

        StopCoroutine("CycleColor");
        // A missing terrain is only logged; execution continues.
        if (terrain == null)
        {
            Debug.LogError("缺少一个地面");
        }
        ReadXml();
    }


    void Update()
    {
        // Scene-view reference lines along the axes through the origin, drawn every frame with a
        // very large length.
        Debug.DrawLine(Vector3.zero, Vector3.forward * 1073741824f, Color.red);
        Debug.DrawLine(Vector3.zero, Vector3.right * 1073741824f, Color.red);
        Debug.DrawLine(-Vector3.one, Vector3.left * 1073741824f, Color.blue);
        Debug.DrawLine(-Vector3.one, Vector3.forward * 1073741824f, Color.blue);
        Debug.DrawLine(Vector3.zero, -Vector3.forward * 1073741824f, Color.blue);
        mousePos = Input.mousePosition;
        // Ctrl plus right click removes the last line or polygon and saves at once.
        if (Input.GetMouseButtonDown(1) && Input.GetKey(KeyCode.LeftControl))
        {
            DeleteLine();
            SaveXml();
        }

        switch (drawType)
        {
            case 0:
                DrawMesh();
                break;
            case 1:
                DrawSelectBox();
                break;
            case 2:
                //不做任何操作
                break;
        }
        // Function keys are checked every frame whatever the current mode is.
        KeyDrawEvent();

        float keyH = 0;
        float keyW = 0;
        float keyFar = 0;
        //键盘和鼠标滚轮移动镜头
        keyH = Input.GetAxis("Horizontal");
        keyW = Input.GetAxis("Vertical");
        // Scaled by 30, so a wheel step of 0.1 changes orthographicSize by 3 units.
        keyFar = Input.GetAxis("Mouse ScrollWheel") * 30;

        // With no input, a camera that moved on the previous frame triggers one reload, so
        // screen-space lines are reprojected for the new view; panning for ten frames and
        // releasing causes a single ReadXml.
        if (keyH == 0 && keyW == 0 && keyFar == 0)
        {
            if (isMove)
            {
                isMove = false;
                ReadXml();
                DrawNavigatorLine();
            }
            return;
        }
        isMove = true;
        Vector3 crtpos = crtCamera.transform.position;
        crtpos.x += keyH;
        crtpos.z += keyW;
        crtCamera.transform.position = crtpos;

        // A positive wheel value shrinks the orthographic size and so zooms in.
        crtCamera.orthographicSize -= keyFar;
        // Once destroyed, the cached transform compares equal to null, so the object is searched
        // for again on the next frame it is needed.
        if (drawCamera == null)
        {
            var cam = GameObject.Find("VectorCam");
            if (cam != null)
            {
                drawCamera = cam.transform;
            }
        }
        if (drawCamera == null)
        {
            return;
        }
        Destroy(drawCamera.gameObject);
    }

    /// <summary>
    /// 进入画碰撞区状态
    /// </summary>
    private void DrawMesh()
    {
        //重画
        if (line == null)
        {
            // A null line appears after a polygon is deleted, after F3 or DrowDoor, or on first
            // entry into drawing mode.
            ResetDraw();
            Debug.Log("重新绘制？" + Time.time);
        }

        // Each left click commits the cursor position; once a point exists, a click close enough
        // to the first point closes the polygon instead of adding one.
        if (Input.GetMouseButtonDown(0))  //画 
        {
            if (drawIndex >= 1)
            {
                // Squared pixel distance: first point (100,100) and click (100.5,100.5) give 0.5,
                // below the default 1, so the polygon closes.
                float sq = Vector2.SqrMagnitude((Vector2)mousePos - linePoints[0]);
                //当前点与第一个点在允许范围内即可结束
                if (sq < autoDistance)
                {
                    //完成对所有实际点。
                    linePoints[drawIndex] = linePoints[0];
                    // The slot at drawIndex held the preview point and now holds the first point,
                    // so this draw shows the closed outline.
                    line.Draw();
                    //加入父亲
                    lineList[lineList.Count - 1].transform.parent = MapParent;
                    // Only the distinct clicked vertices are kept, not the closing copy: four
                    // clicks then a closing click give four world points; a vertex over no
                    // collider becomes the world origin.
                    Vector3[] meshPoint = new Vector3[drawIndex];
                    for (int i = 0; i < drawIndex; i++)
                    {
                        meshPoint[i] = MousePositionToWorld(linePoints[i]);
                    }
                    // The name is the time stamp text that ResetDraw gave the line.
                    MapPolygon mapPolygon = new MapPolygon()
                    {
                        name = line.name,
                        meshPoint = meshPoint,
                        lineObj = line.vectorObject
                    };


                    polygonList.Add(mapPolygon);
                    // ResetDraw replaces line, so the finished outline stays under MapParent and
                    // the new empty line is what goes under LineParent below.
                    ResetDraw();
                    SaveXml();
                    line.vectorObject.transform.parent = LineParent;
                    lblDes.text = "当前碰撞区绘制完成，仍然处于绘制碰撞区的状态";
                    return;
                }
            }
            //当前画线点数
            lblDes.text = string.Format("当前碰撞区绘制了{0}个点", drawIndex + 1);
            linePoints[drawIndex++] = mousePos;



            // points2 has the buffer's 100 slots; reaching index 99 steps back to 98 so one slot
            // always remains free for the preview point.
            if (drawIndex == line.points2.Length - 1)  // First, check to see if there was overflow 
            {
                drawIndex--;
                endReached = true;


            }
            // Limits drawing to the committed points plus the preview slot.
            line.maxDrawIndex = drawIndex;   // Tell the next line how many points to draw.
        }

        // This is the preview line, which shows where your next point would be if you clicked.
        linePoints[drawIndex] = mousePos;

        // The preview segment needs at least one committed point; it is redrawn every frame so it
        // follows the cursor.
        if (drawIndex > 0 && line != null)
        {
            line.Draw();
        }
    }

    /// <summary>
    /// Press starts a new box and clears the old selection, drag redraws the rectangle, and release
    /// tests polygon vertices and waypoint positions projected to the screen, stores the hits,
    /// highlights them and starts blinking them.
    /// </summary>
    private void DrawSelectBox()
    {
        if (Input.GetMouseButtonDown(0))
        {
            selectBoxLine.vectorObject.SetActive(true);
            selectBoxLine.SetColor(Color.white);
            originalPos = Input.mousePosition;

            // Stops the blinking from any previous selection before its indices are cleared.
            StopCoroutine("CycleColor");
            selectedPolygonIndex.Clear();
            selectedSignpostIndex.Clear();
            //颜色取消
            for (int j = 0; j < polygonList.Count; j++)
            {
                // Auto polygons get their own material back; the others get lineMaterial.
                if (polygonList[j].isAuto)
                {
                    polygonList[j].lineObj.GetComponent<Renderer>().material = lineMaterial3;
                }
                else
                {
                    polygonList[j].lineObj.GetComponent<Renderer>().material = lineMaterial;
                }
                
            }
            for (int j = 0; j < signpostList.Count; j++)
            {
               
                
                // Assigning the shared material drops the per-renderer copy that CycleColor
                // recoloured.
                signpostList[j].signposObj.GetComponent<Renderer>().material = lineMaterial2;
            }
        }
        if (Input.GetMouseButton(0))
        {
            Vector2 finalPos = Input.mousePosition;
            // original is where the mouse was at when the button was first pressed	

            selectBoxLine.MakeRect(originalPos, finalPos);
            selectBoxLine.Draw();
        }
        if (Input.GetMouseButtonUp(0))
        {
            // The two flags record the drag direction: typex is true when corner 0 is left of
            // corner 2, and typey when corner 0 is above it.
            Vector2[] vers = selectBoxLine.points2;
            bool typex = vers[0].x - vers[2].x < 0;

            bool typey = vers[0].y - vers[2].y > 0;

            //碰撞区
            for (int index = 0; index < polygonList.Count; index++)
            {
                Vector3[] meshPoints = polygonList[index].meshPoint;
                bool correct = false;
                // Every vertex is tested and each one inside adds the polygon's index again, so a
                // polygon with three vertices in the box is listed three times.
                for (int j = 0; j < meshPoints.Length; j++)
                {
                    // The depth component of the screen point is dropped by the Vector2
                    // conversion.
                    Vector2 crtPoint = crtCamera.WorldToScreenPoint(meshPoints[j]);
                    correct = JudgeArea(vers, typex, typey, ref crtPoint);
                    if (correct)
                    {
                        selectedPolygonIndex.Add(index);
                    }
                }
            }

            for (int index = 0; index < signpostList.Count; index++)
            {
                Vector2 crtPoint = crtCamera.WorldToScreenPoint(signpostList[index].worldPos);
                if (JudgeArea(vers, typex, typey, ref crtPoint))
                {
                    selectedSignpostIndex.Add(index);
                }
            }
            for (int i = 0; i < selectedPolygonIndex.Count; i++)
            {
                polygonList[selectedPolygonIndex[i]].lineObj.GetComponent<Renderer>().material = lineMaterial2;
            }
            for (int i = 0; i < selectedSignpostIndex.Count; i++)
            {
                signpostList[selectedSignpostIndex[i]].signposObj.GetComponent<Renderer>().material = lineMaterial2;
            }
            StartCoroutine("CycleColor");
        }
    }
    /// <summary>
    /// Each branch handles one drag direction; together they mean the point lies strictly inside
    /// the box. With corners (10,50) and (60,20), typex and typey are true and (30,30) passes.
    /// Points on an edge, or any point in a zero-width box, are not selected. crtPoint is only
    /// read.
    /// </summary>
    private bool JudgeArea(Vector2[] vers, bool typex, bool typey, ref Vector2 crtPoint)
    {
        bool result = false;
        if (typex && typey &&
            crtPoint.x > vers[0].x && crtPoint.x < vers[2].x &&
            crtPoint.y < vers[0].y && crtPoint.y > vers[2].y
            )
        {
            result = true;
        }
        if (typex && !typey &&
            crtPoint.x > vers[0].x && crtPoint.x < vers[2].x &&
            crtPoint.y > vers[0].y && crtPoint.y < vers[2].y
           )
        {
            result = true;
        }
        if (!typex && typey &&
           crtPoint.x < vers[0].x && crtPoint.x > vers[2].x &&
           crtPoint.y < vers[0].y && crtPoint.y > vers[2].y
          )
        {
            result = true;
        }
        if (!typex && !typey &&
           crtPoint.x < vers[0].x && crtPoint.x > vers[2].x &&
           crtPoint.y > vers[0].y && crtPoint.y < vers[2].y
          )
        {
            result = true;
        }
        return result;
    }

    /// <summary>
    /// (编辑地图时) 用后退删除线条，一次删除完整的多边形
    /// </summary>
    private void DeleteLine()
    {
        // When nothing is mid-drawing (drawIndex 0), both the empty in-progress line and the
        // previous line are destroyed and the last polygon is also removed; mid-drawing, only the
        // unfinished line goes and polygonList is untouched.
        if (lineList.Count > 0)
        {
            int deleteCount = drawIndex == 0 ? 2 : 1;//有当前状态2个 无当前状态1个 
            for (int i = 0; i < deleteCount; i++)
            {

                // Stops early when fewer line objects exist than deleteCount asks for.
                if (i > lineList.Count - 1)
                {
                    break;
                }
                Destroy(lineList[lineList.Count - 1]);
                lineList.RemoveAt(lineList.Count - 1);
            }
            line = null;
            if (deleteCount == 1)
            {
                return;
            }
        }
        // Reached when lineList was empty or two objects were removed; the last polygon's line
        // object is destroyed along with its entry.
        if (polygonList.Count > 0)
        {
            Destroy(polygonList[polygonList.Count - 1].lineObj);
            polygonList.RemoveAt(polygonList.Count - 1);
        }
        line = null;
    }

    /// <summary>
    /// Builds an auto triangle from the three polygon vertices nearest the cursor on screen.
    /// Candidates are stored as "polygon,distance,vertex" text, the three nearest kept, then
    /// reordered by polygon index: nearest p1v4 (5px), p0v2 (8px) and p1v5 (12px) become p0v2,
    /// p1v4, p1v5. Needs at least two polygons, otherwise it throws.
    /// </summary>
    private void DrowDoor()
    {
        if (polygonList.Count < 2)
        {
            throw new UnityException("多边形区域不能小于2个");
        }
        mousePos = Input.mousePosition;
        List<string> distanceList = new List<string>();
        // 遍历多边形点
        for (int i = 0; i < polygonList.Count; i++)
        {
            for (int j = 0; j < polygonList[i].meshPoint.Length; j++)
            {
                Vector3 v3 = mousePos - crtCamera.WorldToScreenPoint(polygonList[i].meshPoint[j]);

                float distance = v3.magnitude;
                // Invariant culture keeps the distance's decimal point a dot, so it cannot add a
                // comma that would break the later Split.
                distanceList.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2}", i, distance, j));
            }
        }

        distanceList = distanceList.OrderBy(x =>
        {
            string value = x.Split(',')[1];
            return float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
        }).Take(3).ToList();//取前面三个值

        distanceList = distanceList.OrderBy(x =>
        {
            string value = x.Split(',')[0];
            return float.Parse(value);
        }).ToList();



        List<Vector2> screenPoints = new List<Vector2>();
        List<Vector3> vers = new List<Vector3>();
        for (int i = 0; i < distanceList.Count; i++)
        {
            int row = int.Parse(distanceList[i].Split(',')[0]);
            int col = int.Parse(distanceList[i].Split(',')[2]);
            screenPoints.Add(crtCamera.WorldToScreenPoint(polygonList[row].meshPoint[col]));
            vers.Add(polygonList[row].meshPoint[col]);
        }

        // Repeating the first screen point closes the outline; meshPoint keeps only the distinct
        // world vertices.
        screenPoints.Add(screenPoints[0]);
        line = new VectorLine("auto", screenPoints.ToArray(), lineMaterial3, 2.5f, LineType.Continuous, Joins.Fill);
        line.Draw();
        var vo = new MapPolygon();
        vo.lineObj = line.vectorObject;
        vo.meshPoint = vers.ToArray();
        vo.isAuto = true;
        polygonList.Add(vo);

        // Tracked in lineList like hand-drawn lines; line is then cleared so the next DrawMesh
        // starts a fresh polygon.
        lineList.Add(vo.lineObj);
        line.vectorObject.transform.parent = LineParent;

        line = null;
    }
    /// <summary>
    /// Key-up handlers: F1 saves, F2 reloads, F3 and F4 toggle drawing and selection mode, F5
    /// places a waypoint, F6 redraws waypoint links, F7 builds an auto triangle, and Space deletes
    /// the selection while in selection mode.
    /// </summary>
    private void KeyDrawEvent()
    {
        if (Input.GetKeyUp(KeyCode.F1))//保存
        {
            lblDes.text = "保存地图信息";
            SaveXml();
            lblDes.text = "空闲状态";
        }
        if (Input.GetKeyUp(KeyCode.F2))//读取
        {
            ReadXml();
        }
        if (Input.GetKeyUp(KeyCode.F3))//切换画线状态
        {
            lblDes.text = "进入画碰撞区状态";
            // Clearing line makes drawing restart with a fresh outline on entry.
            line = null;
            ChangeDraw(0);
        }

        if (Input.GetKeyUp(KeyCode.F4))//切换删除集束状态
        {
            lblDes.text = "进入删除碰撞区的状态";
            ChangeDraw(1);
        }
        if (Input.GetKeyUp(KeyCode.F5))//添加导航路点
        {
            //选择区域先端
            if (selectBoxLine.vectorObject.activeSelf)
            {
                drawType = -1;
                selectBoxLine.vectorObject.SetActive(false);
            }
            
            Ray ray = crtCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // A ray that hits no collider adds no waypoint, but the links are still redrawn and
            // the file saved.
            if (Physics.Raycast(ray, out hit))
            {
                GameObject go = CreateWayPointObject(hit.point);
                MapSignpost msp = new MapSignpost()
                {
                    worldPos = go.transform.position,
                    signposObj = go
                };
                signpostList.Add(msp);
            }
            DrawNavigatorLine();
            SaveXml();
        }
        if (Input.GetKeyUp(KeyCode.F6))
        {
            DrawNavigatorLine();
        }
        if (Input.GetKeyUp(KeyCode.F7))
        {
            DrowDoor();
            SaveXml();
        }
        if (Input.GetKeyUp(KeyCode.Space))  //删除区域内的
        {
            switch (drawType)
            {
                case 1:
                    selectBoxLine.vectorObject.SetActive(false);
                    StopCoroutine("CycleColor");
                    // The box is hidden and blinking stopped before this check, so an empty
                    // selection throws after that cleanup.
                    if ((selectedPolygonIndex.Count < 1) && (selectedSignpostIndex.Count < 1))
                    {
                        throw new UnityException ("未成功框选中对象");
                    }
                    //找碰撞区.删除

                    for (int i = 0; i < selectedPolygonIndex.Count; i++)
                    {
                        // Objects are destroyed and their entries marked null while indices are
                        // still valid; removal happens afterwards so it cannot shift the stored
                        // indices, and duplicate indices just mark the same entry again.
                        int index = selectedPolygonIndex[i];

                        Destroy(polygonList[index].lineObj);
                        polygonList[index].lineObj = null;

                    }
                    //找路点.删除
                    for (int i = 0; i < selectedSignpostIndex.Count; i++)
                    {
                        int index = selectedSignpostIndex[i];
                        Destroy(signpostList[index].signposObj);//删除自身路点物件
                        signpostList[index].signposObj = null;
                    }
                    //删除list,列表存储项删除
                    polygonList = polygonList.Where(x => x.lineObj != null).ToList();
                    // Rebuilding both lists without the marked entries removes every selected item
                    // in one pass.
                    signpostList = signpostList.Where(x => x.signposObj != null).ToList();
                    if (selectedSignpostIndex.Count >= 1)
                    {
                        // Old link lines are destroyed only when waypoints were deleted; a single
                        // remaining waypoint has no pairs, so it is removed too, and two or more
                        // get their links redrawn.
                        for (int i = 0; i < lineNavigatorObjList.Count; i++)
                        {
                            Destroy(lineNavigatorObjList[i]);
                        }
                        if (signpostList.Count == 1)
                        {
                            Destroy(signpostList[0].signposObj);
                            signpostList.Clear ();
                        }
                        if (signpostList.Count > 1)
                        {
                            DrawNavigatorLine();
                        }
                    }
                    selectedPolygonIndex.Clear();
                    selectedSignpostIndex.Clear();
                    // Saving then reading rebuilds every line from the file, so what is shown
                    // matches what was written.
                    SaveXml();
                    ReadXml();
                    lblDes.text = "删除成功，仍然处于删除碰撞的状态";
                    break;
                default:
                    break;

            }


        }
    }

    /// <summary>
    /// 重置画画变量
    /// </summary>
    private void ResetDraw()
    {
        // A new line over the shared click buffer, named with the current time text, which becomes
        // the polygon name; drawIndex returns to 0 and the line is added to lineList.
        var newLine = new VectorLine("Line", linePoints, lineMaterial, 2.5f, LineType.Continuous, Joins.Fill);
        newLine.name = Time.time + string.Empty;
        this.line = newLine;
        endReached = false;
        drawIndex = 0;


        lineList.Add(newLine.vectorObject);
    }

    /// <summary>
    /// 画界面点之间的连线
    /// </summary>
    private void DrawNavigatorLine()
    {
        // The list is cleared without destroying its objects; older link lines stay under
        // LineParent until ReadXml or a deletion destroys them.
        lineNavigatorObjList.Clear();
        if (signpostList.Count < 1)
        {
            return;
        }
        List<Vector2> vec = new List<Vector2>(signpostList.Count);
        for (int index = 0; index < signpostList.Count; index++)
        {
            // Neighbour lists are always recomputed, so any read from the file are replaced.
            signpostList[index].neighbor.Clear();
            vec.Add(crtCamera.WorldToScreenPoint(signpostList[index].worldPos));
        }
        //遍历两两路点连线
        for (int i = 0; i < vec.Count; i++)
        {
            // Each ordered pair is tested, so three waypoints give six tests; i gains j only from
            // the (i, j) test, and a visible pair gets a line drawn from each side.
            for (int j = 0; j < vec.Count; j++)
            {
                if (i == j)
                {
                    continue;
                }
                Vector3[] _meshPoint = new Vector3[] { signpostList[i].worldPos, signpostList[j].worldPos };
                //检查两个路点之间是否可见
                bool visiable = NavigatorHelp.IsVisiable(new Vector2(_meshPoint[0].x, _meshPoint[0].z)*100 , new Vector2(_meshPoint[1].x, _meshPoint[1].z) * 100);
                if (visiable)
                {
                    signpostList[i].neighbor.Add(signpostList[j].worldPos);
                    VectorLine vc = new VectorLine("line", new Vector2[] { vec[i], vec[j] }, lineMaterial2, 2.5f, LineType.Continuous);
                    lineNavigatorObjList.Add(vc.vectorObject);
                    vc.Draw();
                    vc.vectorObject.transform.parent = LineParent;
                }
                }
            }
    }

    /// <summary>
    /// 切换画线
    /// </summary>
    private void ChangeDraw(int type)
    {
        // Choosing the current mode again returns to idle; switching away from drawing with an
        // unfinished polygon throws and leaves the mode unchanged, and leaving selection hides the
        // box.
        if (drawType == type)
        {
            drawType = -1;
        }
        else
        {
            switch (drawType)
            {
                case 0:
                    if (drawIndex > 0)
                    {
                        throw new UnityException("绘制未结束，请右击删除");
                    }
                    break;
                case 1:

                    selectBoxLine.vectorObject.SetActive(false);
                    //取消
                    break;
                default
                : break;
            }
            drawType = type;
        }
    }




    /// <summary>
    /// 获取鼠标所穿的 碰撞点
    /// </summary>
    /// <returns></returns>
    public Vector3 MousePositionToWorld(Vector3 mousePos)
    {
        // Casts from the camera through the screen point; a miss returns Vector3.zero, which
        // cannot be told apart from a real hit at the origin.
        Vector3 point = Vector3.zero;
        Ray ray = crtCamera.ScreenPointToRay(mousePos);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            point = hit.point;
        }
        return point;
    }


    /// <summary>
    /// Started and stopped by name, which StopCoroutine with a string requires. Every 0.1 s it
    /// recolours the box's four segments and switches selected objects between two colours, so they
    /// blink with a 0.2 s period; Renderer.material gives each object its own copy to recolour.
    /// </summary>
    IEnumerator CycleColor()
    {
        bool isOk = true;


        while (true)
        {
            for (int i = 0; i < 4; i++)
            {
                // PingPong of time times 3 gives a 2/3 s cycle with each segment a quarter second
                // apart: at time 0, segment 2 gets PingPong(1.5, 1) = 0.5, halfway from yellow to
                // red.
                lineColors[i] = Color.Lerp(Color.yellow, Color.red, Mathf.PingPong((Time.time + i * 0.25f) * 3, 1));
            }

            isOk = !isOk;
            Color32 col = isOk ? new Color32(0, 149, 255, 255) : new Color32(0, 255, 171, 255);

            for (int i = 0; i < selectedPolygonIndex.Count; i++)
            {
                polygonList[selectedPolygonIndex[i]].lineObj.GetComponent<Renderer>().material.color = col;
            }
            for (int i = 0; i < selectedSignpostIndex.Count; i++)
            {
                signpostList[selectedSignpostIndex[i]].signposObj.GetComponent<Renderer>().material.color = col;
            }

            selectBoxLine.SetColors(lineColors);
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// 创建导航点
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    private GameObject CreateWayPointObject(Vector3 pos)
    {
        // Height is forced to 1 whatever height was hit, so the stored worldPos always has y = 1.
        pos.y = 1;
        GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
        go.name = "waypoint";
        go.transform.parent = WayParent;
        go.GetComponent<Renderer>().material = lineMaterial2;
        // Disabling the collider lets later raycasts pass through waypoints to the ground.
        go.GetComponent<CapsuleCollider>().enabled = false;
        go.transform.position = pos;
        go.transform.localScale = Vector3.one * .2f;
        return go;
    }

    /// <summary>
    /// Drops the file extension, turns backslashes into slashes and loads the result from
    /// Resources, so "Npc\Guard.prefab" loads "Npc/Guard". The copy is placed at (x, 0, y) and
    /// parented by the first entry of m_parentDirecationList; "play" and unknown values stay at the
    /// scene root.
    /// </summary>
    private void CreateMappingObject(MappingObject mo, float x, float y)
    {
        string path = mo.m_relativePath.Substring(0, mo.m_relativePath.LastIndexOf('.'));
        while (path.IndexOf('\\') != -1)
        {
            path = path.Replace('\\', '/');
        }
        GameObject go = (GameObject)Instantiate(Resources.Load(path), new Vector3(x, 0, y), Quaternion.identity);
        go.name = mo.m_name;
        switch (mo.m_parentDirecationList[0].ToLower())
        {
            case "monster":
                go.transform.parent = MonsterParent;
                break;
            case "npc":
                go.transform.parent = NpcsParent;
                break;
            case "play":
                break;
            default:
                break;

        }
        go.transform.localScale = Vector3.one;

    }

    /// <summary>
    /// Reuses a scene object with this name if one exists, otherwise creates an empty one.
    /// </summary>
    private Transform CheckParent(string name)
    {
        var go = GameObject.Find(name);
        if (go == null)
        {
            go = new GameObject();
            go.name = name;
        }
        return go.transform;
    }


    /// <summary>
    /// 把画线信息保存到XML文档里去
    /// </summary>
    [ContextMenu("SaveXml")]
    private void SaveXml()
    {
        // The file name is built before the check; both names must be non-empty or nothing is
        // written.
        string url = Application.dataPath + string.Format("/Resources/Z_temporaryXml/{0}.xml", this.pingYinName);
        if (mapName.Length == 0 || this.pingYinName.Length == 0)
        {
            throw new UnityException("不能保存，缺少地图副本名字");
        }
        // Builds a gamemap root with fixed attributes and empty placeholder sections. Coordinates
        // are world x and z times 100, rounded, with z written as "y": x = 1.234 becomes 123.
        XmlDocument doc = new XmlDocument();
        //声明xml的版本。
        doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", string.Empty));
        //根节点
        XmlElement root = doc.CreateElement("gamemap");
        //根节点的属性 
        root.SetAttribute("name", this.pingYinName);
        root.SetAttribute("ambience", "Wild");
        root.SetAttribute("description", this.mapName);
        root.SetAttribute("allowFight", "true");
        root.SetAttribute("allowPVP", "false");
        // Terrain scale is rounded to whole numbers: 99.6 becomes 100.
        root.SetAttribute("rows", Mathf.RoundToInt(terrain.localScale.x).ToString());
        root.SetAttribute("columns", Mathf.RoundToInt(terrain.localScale.z).ToString());
        var regions = doc.CreateElement("regions");
        regions.InnerText = string.Empty;
        root.AppendChild(regions);
        var ters = doc.CreateElement("terrain");
        ters.InnerText = string.Empty;
        root.AppendChild(ters);
        var doodadBuilding_list = doc.CreateElement("doodadBuilding-list");
        doodadBuilding_list.InnerText = string.Empty;
        root.AppendChild(doodadBuilding_list);
        //polygon
        if (polygonList.Count > 0)
        {
            var plgs = doc.CreateElement("polygon-list");
            root.AppendChild(plgs);

            for (int i = 0; i < polygonList.Count; i++)
            {
                // Polygons with fewer than three vertices are left out of the file.
                if (polygonList[i].meshPoint.Length < 3)
                {
                    continue;
                }
                var plg = doc.CreateElement("polygon");

                plg.SetAttribute("skillPass", "false");
                // Written second after skillPass because ReadXml reads isAuto by position 1;
                // bool.ToString gives True or False, which bool.Parse accepts.
                plg.SetAttribute("isAuto", polygonList[i].isAuto.ToString());
                for (int j = 0; j < polygonList[i].meshPoint.Length; j++)
                {
                    var p = doc.CreateElement("point");
                    var meshPoint = polygonList[i].meshPoint[j];
                    // x must stay the first attribute and y the second, since ReadXml reads them
                    // by index.
                    p.SetAttribute("x", (Mathf.RoundToInt((meshPoint.x * 100))).ToString());
                    p.SetAttribute("y", (Mathf.RoundToInt((meshPoint.z * 100))).ToString());
                    plg.AppendChild(p);
                }
                plgs.AppendChild(plg);
            }
        }

        var door_list = doc.CreateElement("door-list");
        door_list.InnerText = string.Empty;
        root.AppendChild(door_list);

        if (signpostList.Count > 0)
        {
            var navigator = doc.CreateElement("navigator");
            root.AppendChild(navigator);

            for (int i = 0; i < signpostList.Count; i++)
            {
                var sp = doc.CreateElement("signpost");
                navigator.AppendChild(sp);
                // Same x-then-y order as polygon points, read back by index in ReadXml.
                sp.SetAttribute("x", (Mathf.RoundToInt(signpostList[i].worldPos.x * 100)).ToString());
                sp.SetAttribute("y", (Mathf.RoundToInt(signpostList[i].worldPos.z * 100)).ToString());
                for (int j = 0; j < signpostList[i].neighbor.Count; j++)
                {
                    var neighbor = signpostList[i].neighbor[j];
                    var nb = doc.CreateElement("neighbor");
                    nb.SetAttribute("x", (Mathf.RoundToInt(neighbor.x * 100)).ToString());
                    nb.SetAttribute("y", (Mathf.RoundToInt(neighbor.z * 100)).ToString());
                    sp.AppendChild(nb);
                }
            }
        }

        var npcs = doc.CreateElement("npcObject-list");
        root.AppendChild(npcs);
        npcs.InnerText = string.Empty;
        if (NpcsParent.childCount > 0)
        {
            // Every child under the NPC parent must have a ClientNpc component.
            foreach (Transform item in NpcsParent.transform)
            {
                var npc = doc.CreateElement("npcObject");
                var clientNpc = item.GetComponent<ClientNpc>();
                npc.SetAttribute("npc", clientNpc.name);
                npc.SetAttribute("x", (Mathf.RoundToInt(item.position.x * 100)).ToString());
                npc.SetAttribute("y", (Mathf.RoundToInt(item.position.z * 100)).ToString());
                npc.SetAttribute("nickName", clientNpc.nickName);
                npc.SetAttribute("triggerKey", clientNpc.TriggerKey);
                npcs.AppendChild(npc);
            }
        }

        var monsterObject_list = doc.CreateElement("monsterObject-list");
        root.AppendChild(monsterObject_list);
        monsterObject_list.InnerText = string.Empty;
        if (MonsterParent.childCount > 0)
        {
            foreach (Transform item in MonsterParent.transform)
            {
                var monsterObject = doc.CreateElement("monsterObject");
                // Appending a node already in the document moves it rather than copying it, so the
                // list appears once.
                root.AppendChild(monsterObject_list);
                var monster = item.GetComponent<Monster>();
                monsterObject.SetAttribute("monster", monster.key);
                monsterObject.SetAttribute("x", (Mathf.RoundToInt(item.position.x * 100)).ToString());
                monsterObject.SetAttribute("y", (Mathf.RoundToInt(item.position.z * 100)).ToString());
                monsterObject.SetAttribute("nickName", monster.LOLName);
                monsterObject.SetAttribute("triggerKey", monster.TriggerKey);
                monsterObject_list.AppendChild(monsterObject);
            }
        }

        var transferPointObject_list = doc.CreateElement("transferPointObject-list");
        transferPointObject_list.InnerText = string.Empty;
        root.AppendChild(transferPointObject_list);
        for (var i = 0; i < transferPointObjects.Length; i++)
        {
            var pos = transferPointObjects[i].position;
            var scale = transferPointObjects[i].localScale;
            var transferPointObject = doc.CreateElement("transferPointObject");
            // Every transfer point gets the same fixed type, destination and trigger key; only
            // position and size come from the transform.
            transferPointObject.SetAttribute("tfp", "普通传送点");
            transferPointObject.SetAttribute("tftMap", "LuoYang");
            transferPointObject.SetAttribute("tft", "洛阳-西门");
            transferPointObject.SetAttribute("x", (Mathf.RoundToInt(pos.x * 100)).ToString());
            transferPointObject.SetAttribute("y", (Mathf.RoundToInt(pos.z * 100)).ToString());
            // Width and height come from localScale x and z, times 100 like the coordinates.
            transferPointObject.SetAttribute("width", (Mathf.RoundToInt(scale.x * 100)).ToString());
            transferPointObject.SetAttribute("height", (Mathf.RoundToInt(scale.z * 100)).ToString());
            transferPointObject.SetAttribute("triggerKey", "transfer1");
            transferPointObject_list.AppendChild(transferPointObject);
        }

        var triggerObject_list = doc.CreateElement("triggerObject-list");
        root.AppendChild(triggerObject_list);
        if (ColliderParent.childCount > 0)
        {
            // Every child under the collider parent must have a ColliderObject component.
            foreach (Transform item in ColliderParent.transform)
            {
                var triggerObject = doc.CreateElement("triggerObject");
                var cld = item.GetComponent<ColliderObject>();
                triggerObject.SetAttribute("key", cld.Key);
                triggerObject.SetAttribute("id", cld.ID + string.Empty);
                triggerObject_list.AppendChild(triggerObject);
            }
        }

        // The root goes in after the declaration, so ReadXml finds it at ChildNodes[1].
        doc.AppendChild(root);
        // FileMode.Create overwrites an existing file; the folder must already exist. The encoding
        // writes UTF-8 without a byte order mark.
        var writestream = new FileStream(url, FileMode.Create, FileAccess.Write);
        using (var sw = new StreamWriter(writestream, new System.Text.UTF8Encoding (false)))
        {
            doc.Save(sw);
        }
        // The backing fields are safe to read here because NpcsParent and MonsterParent were
        // accessed earlier in this method.
        print(string.Format("{0} 个碰撞区  {1}个路点  {2}个npc {3}个怪物", polygonList.Count, signpostList.Count, npcParent.transform.childCount, monsterParent.transform.childCount));
    }

    #region 从xml反向生成画点数据

    /// <summary>
    /// Loads MapManage's data when both its lists are empty, then returns if the file is absent and
    /// otherwise destroys all current polygon, waypoint and LineParent objects and rebuilds them
    /// from the file, projected through the current camera. NPCs and monsters are created only when
    /// their parents have no children, so reloads after camera moves do not duplicate them.
    /// </summary>
    private void ReadXml()
    {
        if (DataEnvironment.m_instance.MapManage.m_allPolgyon.Count == 0 && DataEnvironment.m_instance.MapManage.m_allSignpost.Count == 0)
        {
            DataEnvironment.m_instance.MapManage.ReadMapXml(pingYinName);
        }
        string path = Application.dataPath + string.Format("/Resources/Z_temporaryXml/{0}.xml", this.pingYinName);
        if (!File.Exists(path))
        {
            return;
        }
        XmlDocument doc = new XmlDocument();
        using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
        {
            doc.Load(fs);
        }
        foreach (MapPolygon item in this.polygonList)
        {
            Destroy(item.lineObj);
        }
        foreach (MapSignpost item in this.signpostList)
        {
            Destroy(item.signposObj);
        }
        if (LineParent.childCount > 0)
        {
            foreach (Transform item in LineParent)
            {

                Destroy(item.gameObject);
            }
        }
        polygonList.Clear();
        signpostList.Clear();
        //多边形重建
        XmlNodeList polygonNode = doc.GetElementsByTagName("polygon");
        for (int i = 0; i < polygonNode.Count; i++)
        {
            MapPolygon mapPolygon = new MapPolygon();
            // Position 1 is isAuto because SaveXml writes skillPass first.
            mapPolygon.isAuto = bool.Parse(polygonNode[i].Attributes[1].Value);
            XmlNodeList polygonPoint = polygonNode[i].ChildNodes;
            mapPolygon.meshPoint = new Vector3[polygonPoint.Count];
            int count = polygonPoint.Count;
            // This local buffer hides the field of the same name; the extra slot holds the closing
            // copy of the first point.
            Vector2[] linePoints = new Vector2[count + 1];
            for (int j = 0; j < count; j++)
            {
                // Dividing by 100 undoes the save scaling: "150" becomes 1.5; height is set to 0.
                Vector3 vec = new Vector3(float.Parse(polygonPoint[j].Attributes[0].Value) / 100, 0, float.Parse(polygonPoint[j].Attributes[1].Value) / 100);
                mapPolygon.meshPoint[j] = vec;
                linePoints[j] = crtCamera.WorldToScreenPoint(vec);// TO  Camera Point
            }
            linePoints[count] = linePoints[0];

            //重新生成画点
            var mater = lineMaterial;
            if (mapPolygon.isAuto)
            {
                mater = lineMaterial3;
            }
            // Reloaded outlines use Weld joins, while freshly drawn ones use Fill.
            VectorLine vline = new VectorLine("Line", linePoints, mater, 2.5f, LineType.Continuous, Joins.Weld);
            vline.Draw();
            mapPolygon.lineObj = vline.vectorObject;
            polygonList.Add(mapPolygon);
            vline.vectorObject.transform.parent = LineParent;
        }
        //路点 重建
        XmlNodeList signposNode = doc.GetElementsByTagName("signpost");
        for (int i = 0; i < signposNode.Count; i++)
        {
            // CreateWayPointObject raises the point to height 1, which then becomes worldPos.
            Vector3 p = new Vector3(float.Parse(signposNode[i].Attributes[0].Value) / 100, 0, float.Parse(signposNode[i].Attributes[1].Value) / 100);
            GameObject so = CreateWayPointObject(p);
            MapSignpost ms = new MapSignpost()
            {
                worldPos = so.transform.position,
                signposObj = so
            };
            XmlNodeList neighborNode = signposNode[i].ChildNodes;
            for (int j = 0; j < neighborNode.Count; j++)
            {
                Vector3 ms_neighbor = new Vector3(float.Parse(neighborNode[j].Attributes[0].Value) / 100, 0, float.Parse(neighborNode[j].Attributes[1].Value) / 100);
                // These file neighbours are replaced when DrawNavigatorLine runs just below.
                ms.neighbor.Add(ms_neighbor);
            }
            signpostList.Add(ms);

        }
        if (signpostList.Count > 0)
        {
            DrawNavigatorLine();
        }
        // Index 0 is the XML declaration and index 1 the gamemap root, so this depends on the
        // layout SaveXml writes.
        XmlNodeList npcListNode = doc.ChildNodes[1].SelectNodes("npcObject-list")[0].ChildNodes;
        bool isEmptynpc = NpcsParent.childCount > 0 ? false : true;
        //regenerNpc
#region _test data
        for (int i = 0; i < npcListNode.Count; i++)
        {

            XmlNode rowNode = npcListNode[i];
            string nickName = rowNode.Attributes["nickName"].Value;
            if (isEmptynpc)
            {

                GameObject npc = MappingManage.CreateGameObject(2, nickName);
                // Height comes from GameConfig.FLOOR_Y rather than the file; the saved "y" is the
                // world z.
                npc.transform.position = new Vector3(float.Parse(rowNode.Attributes["x"].Value) / 100, GameConfig.FLOOR_Y, float.Parse(rowNode.Attributes["y"].Value) / 100);
                // The backing field is set because NpcsParent was read when isEmptynpc was
                // computed.
                npc.transform.parent = npcParent;
            }
        }
        
        
        
#endregion

        
        XmlNodeList monsterListNode = doc.ChildNodes[1].SelectNodes("monsterObject-list")[0].ChildNodes;
        isEmptynpc = MonsterParent.childCount > 0 ? false : true;
        for (int i = 0; i < monsterListNode.Count; i++)
        {

            XmlNode rowNode = monsterListNode[i];
            string nickName = rowNode.Attributes["nickName"].Value;
            if (isEmptynpc)
            {

                GameObject monsterObject = MappingManage.CreateGameObject(1, nickName);//monster
                // A failed creation is skipped here; the NPC loop above does not check its result.
                if (monsterObject != null)
                {
                    Monster monster = monsterObject.GetComponent<Monster>();
                    // The Monster component is switched off before it is placed.
                    monster.enabled = false;
                    // The floor position goes through NavigatorHelp.Gravity before it is assigned.
                    monster.transform.position = NavigatorHelp.Gravity(new Vector3(float.Parse(rowNode.Attributes["x"].Value) / 100, GameConfig.FLOOR_Y, float.Parse(rowNode.Attributes["y"].Value) / 100));
                    monster.transform.parent = MonsterParent;
                }
            }
        }

    }
    #endregion
}
