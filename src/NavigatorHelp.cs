/*
 * Tests walkability against the map's polygons and finds routes across its waypoints, and each
 * lookup reads polygon set and signpost set 0 from MapManage. IsVisiable works in coordinates
 * scaled by 100 and reads polygon points as x and z, so callers multiply positions by 100 first,
 * while the point-in-polygon and ray tests use unscaled values. GetNavigatorPoint runs a pruned
 * recursive depth-first search over waypoints and returns world points that end at the target.
 * MyGetNavigatorPoint instead builds a SignPost graph and runs NavigatorAstar.astar. SignPost
 * carries both the coordinates and the A* search state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SignPost
{
    public float x;
    public float y;
    /// <summary>
    /// G is the cost from the start and F adds the remaining estimate; both, with parent and the
    /// two flags, are written by NavigatorAstar.astar.
    /// </summary>
    public float F;
    public float G;
    public bool inOPEN;
    public bool inCLOSE;
    public SignPost parent;
    /// <summary>
    /// Holds separate objects rather than the list's own nodes, as GetSignPost builds them.
    /// </summary>
    public List<SignPost> neighbers = new List<SignPost>();

    public SignPost(float x, float y)
    {
        this.x = x;
        this.y = y;
    }
    /// <summary>
    /// Two nodes are equal when their coordinates match exactly, and search state is ignored.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj.GetType() == typeof(SignPost))
        {
            SignPost sp = (SignPost)obj;
            if (sp.x == this.x && sp.y == this.y)
            {
                return true;
            }
        }
        return false;
    }
}

public class NavigatorHelp
{
    /// <summary>
    /// 判断两点之间是否可通
    /// </summary>
    /// <param name="crtPos"></param>
    /// <param name="nextPos"></param>
    /// <returns></returns>
    // 不包含地图边界 x : [0,w] y[0,h]
    public static bool IsVisiable(Vector2 crtPos, Vector2 nextPos)
    {
        List<MapPolygon> polygonArray = DataEnvironment.m_instance.MapManage.m_allPolgyon[0];
        int length = polygonArray.Count;
        float boundOffset = 5f;
        // 判断和每个多边形每个边是否相交
        for (int i = 0; i < length; i++)
        {
            int len = polygonArray[i].meshPoint.Length;
            for (int j = 0; j < len; j++)
            { 
                // Edges wrap from the last mesh point back to the first.
                int k = j + 1;
                if (k >= len) k = 0;
                // Mesh points are scaled by 100 to match the caller's scaled positions.
                Vector3 p0 = polygonArray[i].meshPoint[j]*100;
                Vector3 p1 = polygonArray[i].meshPoint[k]*100;
                float[] p = Graphics2D.intersectLine(crtPos.x, crtPos.y, nextPos.x, nextPos.y, p0.x, p0.z, p1.x, p1.z, boundOffset);
                if (p != null)
                {
                    // A crossing more than 5 units, by Manhattan distance, from both ends blocks
                    // the line; from (0,0) to (100,0), a crossing at (50,0) is 50 from each end
                    // and returns false.
                    if (Mathf.Abs(crtPos.x - p[0]) + Mathf.Abs(crtPos.y - p[1]) > boundOffset &&
                        Mathf.Abs(nextPos.x - p[0]) + Mathf.Abs(nextPos.y - p[1]) > boundOffset)
                    {
                        return false;
                    }


                    // A crossing within 5 of an end still blocks when Graphics2D.leftRightMeasure
                    // puts nextPos on the positive side of that edge.
                    if (Graphics2D.leftRightMeasure(p0.x, p0.z, p1.x, p1.z, nextPos.x, nextPos.y) > 0)
                    {
                        return false;
                    }
                }
            }
        }
        // No edge blocked the segment, and with no polygons this is reached at once.
        return true;
    }

    /// <summary>
    /// 判断下一点是否在多边形内
    /// </summary>
    /// <param name="nextPos"></param>
    /// <returns></returns>
    [Obsolete("用MyIsPointInPloygon代替")]
    public static bool IsPointInPolygon(Vector2 nextPos)
    {
        List<MapPolygon> polygonArray = DataEnvironment.m_instance.MapManage.m_allPolgyon[0];
        int n = polygonArray.Count;
        for (int i = 0; i < n; i++)
        {
            // Uses mesh x and z unscaled and returns true as soon as any polygon contains the
            // point.
            int meshPointLength = polygonArray[i].meshPoint.Length;
            float[] x = new float[meshPointLength];
            float[] z = new float[meshPointLength];
            for (int j = 0; j < meshPointLength; j++)
            {
                x[j] = polygonArray[i].meshPoint[j].x;
                z[j] = polygonArray[i].meshPoint[j].z;
            }
            // 判断点在多边形内
            if (Graphics2D.isPointInPolygon(x, z, nextPos.x, nextPos.y))
            {
                
                return true;
            }
        }
        return false;
    }

    public static List<Vector3> GetNavigatorPoint(Vector2 crtPos, Vector2 endPos)
    {
        // 使用本地数据
        List<MapSignpost> signpostArray = DataEnvironment.m_instance.MapManage.m_allSignpost[0]; // 找到精挑细选的分支点
        // An empty result comes back both when the target is directly visible and when no route
        // exists.
        List<Vector3> NavigatorArray = new List<Vector3>();  // 寻路路线
        GetNavigatorPoint(signpostArray, NavigatorArray, crtPos, endPos);
        return NavigatorArray;
    }
    // 路点信息缺少起点信息，由目标点和路点连线是否和场景相交来改变
    static List<int> pathIndex = new List<int>();
    /// <summary>
    /// pathIndex is shared static state that is cleared here and then replaced by reference with
    /// the index list of each shorter route Pathfinding completes.
    /// </summary>
    private static void GetNavigatorPoint(List<MapSignpost> signpostList, List<Vector3> navigatorList, Vector2 cPos, Vector2 endPos)
    {
        pathIndex.Clear();
        float minDis = float.MaxValue;
        // 递归算法
        List<int> tempList = new List<int>();
        // minDis starts at float.MaxValue, so the first complete route found is always kept.
        Pathfinding(signpostList, cPos, endPos, tempList, 0, ref minDis);
        // 设置寻路路线
        if (pathIndex.Count == 0)
        {
            return;
        }
        
        for (int i = 0; i < pathIndex.Count; i++)
        {
            // Waypoints go in visit order as world positions, and the target follows at height 1
            // with its y mapped onto z.
            navigatorList.Add(signpostList[pathIndex[i]].worldPos);
        }

        // 连线可能和分支点不相交所以需要补充目标点
        navigatorList.Add(new Vector3(endPos.x, 1, endPos.y));
    }
    // 递归算法寻找最短路径
    private static void Pathfinding(List<MapSignpost> signpostList, Vector2 crtPos, Vector2 endPos, List<int> tempList, float dis, ref float minDis)
    {
        // 判断是否存在direct连线
        if (IsVisiable(crtPos * 100f, endPos * 100f))
        {
            // Route length adds the unscaled Euclidean step to the target, while visibility is
            // tested scaled by 100.
            dis += Vector2.Distance(crtPos, endPos);
            if (minDis > dis)
            {
                // The list is kept by reference; later branches build their own copies, so it is
                // not changed afterwards.
                pathIndex = tempList;
                minDis = dis;
            }
            else 
            {
                // Each recursive call receives a new list, so clearing it discards only this
                // candidate.
                tempList.Clear();
                tempList = null;
            }
            return;
        }
        // 查找下一个分支点路线(产生其他方向的路线)
        for (int i = 0, len = signpostList.Count; i < len; i++)
        {
            // Indices already on this route are skipped, so no route revisits a waypoint.
            if (tempList.Contains(i))
                continue;
            Vector2 v2 = Vec3To2(signpostList[i].worldPos);
            // With a best route of 30, a route at 12 facing a waypoint 20 away reaches 32 and is
            // pruned below.
            float tempDis = dis + Vector2.Distance(crtPos, v2);
            // A candidate already as far as the best route is skipped; later ones may be nearer.
            if (tempDis >= minDis)  // 距离大于最近的距离 跳过(AI寻路效率最关键的地方)
                continue;
            // Here the waypoint is the first argument and crtPos the second, so IsVisiable's side
            // test checks crtPos.
            if (IsVisiable(v2*100f, crtPos*100f))
            {
                // tempList需要是一个值传递
                List<int> list = new List<int>(tempList.Count);
                list.AddRange(tempList);
                list.Add(i);
                Pathfinding(signpostList, v2, endPos, list, tempDis, ref minDis);
            }
        }
    }

    // 将向量压平
    public static Vector2 Vec3To2(Vector3 pos)
    {
        // Keeps x and z, the ground plane, as GetSignPost does.
        return new Vector2(pos.x, pos.z);
    }

  

    // 设置位置到草地
    public static Vector3 Gravity(Vector3 pos)
    {
        // Only y changes, to GameConfig.FLOOR_Y.
        return new Vector3(pos.x, GameConfig.FLOOR_Y, pos.z);
    }


    /// <summary>
    /// 计算射线和多边形最近交点
    /// </summary>
    /// <param name="startPoint"></param>
    /// <param name="endPoint"></param>
    /// <returns></returns>
    public static Vector2 RayPolygonIntersection(Vector2 startPoint, Vector2 endPoint)
    {
        // Works in unscaled units with a tolerance of 1 and uses the polygon's x and z. It returns
        // endPoint when no edge is crossed.
        float boundOffset = 1;
        List<MapPolygon> polygonArray = DataEnvironment.m_instance.MapManage.m_allPolgyon[0];
        // Every crossing is collected first, because edges are visited in polygon order rather
        // than by distance.
        List<Vector2> crossings = new List<Vector2>();
        // 判断和每个多边形每个边是否相交
        for (int i = 0; i < polygonArray.Count; i++)
        {
            int len = polygonArray[i].meshPoint.Length;
            for (int j = 0; j < len; j++)
            {
                Vector2 p0 = Vec3To2(polygonArray[i].meshPoint[j]);
                int k = j == len - 1 ? 0 : j + 1;
                Vector2 p1 = Vec3To2(polygonArray[i].meshPoint[k]);

                // 判断线段是否和多边形边有交点
                float[] p = Graphics2D.intersectLine(startPoint.x, startPoint.y, endPoint.x, endPoint.y, p0.x, p0.y, p1.x, p1.y, boundOffset);
                if (p != null)
                {
                    crossings.Add(new Vector2(p[0], p[1]));
                }
            }
        }

        if (crossings.Count == 0)
        {
            return endPoint;
        }

        // 找到距离起点最近的交点
        float minDis = float.MaxValue;
        int nearest = 0;
        // Euclidean distance from startPoint picks the crossing, and on a tie the earlier one wins
        // because the test is strict.
        for (int i = 0; i < crossings.Count; i++)
        {
            float tempDis = Vector2.Distance(crossings[i], startPoint);
            if (tempDis < minDis)
            {
                minDis = tempDis;
                nearest = i;
            }
        }
        return crossings[nearest];
    }

    public static bool MyIsPointInPloygon(Vector2 nextPos)
    {
        // Tests unscaled x and z outlines with Graphics2D.myIsInRegion and returns true at the
        // first polygon that contains the point.
        List<MapPolygon> polygonArray = DataEnvironment.m_instance.MapManage.m_allPolgyon[0];
        int n = polygonArray.Count;
        for (int i = 0; i < n; i++)
        {
            MapPolygon mp = polygonArray[i];
            int meshPointLength = mp.meshPoint.Length;
            List<Vector2> v2s = new List<Vector2>();
            for (int j = 0; j < meshPointLength; j++)
            {
                Vector3 p = mp.meshPoint[j];
                v2s.Add(new Vector2(p.x, p.z));
            }
            // 判断点在多边形内
            if (Graphics2D.myIsInRegion(nextPos, v2s))
            {
                return true;
            }
        }
        return false;

    }


    // a*寻路
    public static List<Vector2> MyGetNavigatorPoint(Vector2 crtPos, Vector2 endPos)
    {
        float crtx = crtPos.x;
        float crty = crtPos.y;
        float endx = endPos.x;
        float endy = endPos.y;
        List<MapSignpost> list = DataEnvironment.m_instance.MapManage.m_allSignpost[0];
        // 构建路点及其相连路点
        List<SignPost> signPosts = GetSignPost(list);
        // A direct line returns an empty list, the same result as having no route.
        if (IsVisiable(crtPos * 100f, endPos * 100f))
        {
            return new List<Vector2>();
        }
        // 连接点
        List<SignPost> fps = MyFindVisiableSignPosts(crtPos, signPosts);
        // 起点没法和任何路点相连
        if (fps.Count == 0)
        {
            return new List<Vector2>();
        }
        // 连接点
        List<SignPost> tps = MyFindVisiableSignPosts(endPos, signPosts);

        // 目的地没法和任何路点相连,找最近的路点备选目标点
        if (tps.Count == 0)
        {
            SignPost nearest = null;
            // A fallback waypoint must be nearer the target, by Manhattan distance, than the start
            // is; a start at (0,0) and target at (10,0) give 10, and a waypoint at (8,3) scores 5
            // and is taken.
            float minDis = Math.Abs(endx - crtx) + Math.Abs(endy - crty);
            for (int i = 0; i < signPosts.Count; i++)
            {
                SignPost sp = signPosts[i];
                float dis = Math.Abs(endx - sp.x) + Math.Abs(endy - sp.y);
                // 存在更近的目标点
                if (dis < minDis)
                {
                    minDis = dis;
                    nearest = sp;
                }
            }
            // 获得备选点
            if (nearest == null)
            {
                return new List<Vector2>();
            }
            // 设置目标点
            endx = nearest.x;
            // The target moves to that waypoint, so any route ends there instead of at the
            // requested point.
            endy = nearest.y;
            endPos.x = endx;
            endPos.y = endy;

            tps = MyFindVisiableSignPosts(endPos, signPosts);
        }
        // 事实上还是会有个别找不到备选目标点
        if (tps.Count == 0)
        {
            return new List<Vector2>();
        }
        // 清理路点状态
        for (int i = 0; i < signPosts.Count; i++)
        {
            SignPost sp = signPosts[i];
            sp.inCLOSE = false;
            sp.inOPEN = false;
            sp.F = 0;
            sp.G = 0;
            sp.parent = null;
            for (int j = 0; j < sp.neighbers.Count; j++)
            {
                sp.neighbers[j].inCLOSE = false;
                sp.neighbers[j].inOPEN = false;
                sp.neighbers[j].F = 0;
                sp.neighbers[j].G = 0;
                sp.neighbers[j].parent = null;
            }
        }
        // Fresh start and end nodes are passed, so astar's reference check on start matches only
        // this object.
        List<SignPost> path = NavigatorAstar.astar(new SignPost(crtx, crty), new SignPost(endx, endy), fps, tps);

        // A found path holds the waypoints after the start up to and including the goal waypoint;
        // neither the start nor the requested end point is appended.
        if (path == null || path.Count == 0)
        {
            return new List<Vector2>();
        }
        // 路径转换
        List<Vector2> points = new List<Vector2>();
        for (int i = 0; i < path.Count; i++)
        {
            Vector2 v = new Vector2(path[i].x, path[i].y);
            points.Add(v);
        }
        return points;
    }

    /// <summary>
    /// 搜寻某个位置可直达的路点
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="signPosts"></param>
    /// <returns></returns>
    public static List<SignPost> MyFindVisiableSignPosts(Vector2 pos, List<SignPost> signPosts)
    {
        List<SignPost> tps = new List<SignPost>();
        for (int i = 0; i < signPosts.Count; i++)
        {
            Vector2 p = new Vector2(signPosts[i].x, signPosts[i].y);
            // Visibility runs from pos to each waypoint with both scaled by 100, and the order
            // follows the input list.
            if (IsVisiable(pos*100, p*100f))
            {
                tps.Add(signPosts[i]);
            }
        }
        return tps;
    }

    public static List<SignPost> GetSignPost(List<MapSignpost> signpostList)
    {
        List<SignPost> signPosts = new List<SignPost>();
        for (int i = 0; i < signpostList.Count; i++)
        {
            // 起始路点
            SignPost sp0 = new SignPost(signpostList[i].worldPos.x, signpostList[i].worldPos.z);
            for (int j = 0; j < signpostList[i].neighbor.Count; j++) // 邻居路点
            {
                // Each neighbor becomes a new object matched to list nodes only by coordinates,
                // and its own neighbers list starts empty.
                SignPost sp1 = new SignPost(signpostList[i].neighbor[j].x, signpostList[i].neighbor[j].z);
                sp0.neighbers.Add(sp1);
            }
            // The output has one node per signpost in input order, built from worldPos x and z.
            signPosts.Add(sp0);
        }
        return signPosts;
    }
}
