/*
 * Runs A* over SignPost nodes and keeps the open set in a Heap ordered by this class's Compare on
 * F. The start node expands to the given startSPS list instead of its own neighbers. The search
 * ends when a popped node equals any entry of endSPS by coordinates, and both step costs and the
 * estimate are Manhattan distances. Search state lives on the nodes themselves, so nodes carry
 * values from any earlier run unless they are reset first.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class NavigatorAstar : IComparer
{
    // start为起点，end为终点
    public static List<SignPost> astar(SignPost start, SignPost end, List<SignPost> startSPS, List<SignPost> endSPS)
    {
        Heap OPEN = new Heap(new NavigatorAstar());   //算法所需的堆，保证每次取出的路径长度F最小
        List<SignPost> CLOSE = new List<SignPost>();  //已遍历的路点集合

        OPEN.insert(start);
        start.inOPEN = true;

        while (OPEN.size() > 0)
        {
            SignPost current = (SignPost)OPEN.extract();
            current.inOPEN = false;

            // The matched node becomes end.parent; end itself is never placed in the heap.
            for (int i = 0; i < endSPS.Count; i++)
            {
                if (current.Equals(endSPS[i]))
                {
                    end.parent = current;
                    break;
                }
            }
            if (end.parent != null)   // 找到终点,退出
                break;

            CLOSE.Add(current);
            current.inCLOSE = true;
            // start is matched by reference, so it must be the very object passed in.
            if (current == start)
            {
                for (int i = 0; i < startSPS.Count; i++)
                {
                    startSPS[i].G = current.G + movecost(current, startSPS[i]);  //取g(n)值
                    startSPS[i].F = startSPS[i].G + movecost(startSPS[i], end); //取估价值f(n)
                    startSPS[i].parent = current;
                    OPEN.insert(startSPS[i]);
                    startSPS[i].inOPEN = true;
                }
            }
            else
            {
                for (int i = 0; i < current.neighbers.Count; i++)
                {
                    SignPost neighbor = current.neighbers[i];

                    // neighbor可能是open中行成的不同路径节点，取g(n)最小值
                    if (OPEN.contains(neighbor))
                    {
                        for (int j = 0; j < OPEN.size(); j++)
                        {
                            if (neighbor.Equals(OPEN.getItem(j)))
                            {
                                neighbor.G = ((SignPost)OPEN.getItem(j)).G;
                                neighbor.F = ((SignPost)OPEN.getItem(j)).F;
                                neighbor.parent = ((SignPost)OPEN.getItem(j)).parent;
                                neighbor.inOPEN = ((SignPost)OPEN.getItem(j)).inOPEN;
                                break;
                            }
                        }
                    }

                    float new_g = current.G + movecost(current, neighbor);

                    // A cheaper route pulls the node out of OPEN or CLOSE, so the block below
                    // re-inserts it with the new G and parent.
                    if ((neighbor.inOPEN) && (new_g < neighbor.G))
                    {
                        OPEN.remove(neighbor);
                        neighbor.inOPEN = false;
                    }
                    if ((neighbor.inCLOSE) && (new_g < neighbor.G))
                    {
                        CLOSE.Remove(neighbor);
                        neighbor.inCLOSE = false;
                    }
                    if (!neighbor.inOPEN && !neighbor.inCLOSE)
                    {
                        neighbor.G = new_g;
                        // F is G plus the Manhattan distance to end; for example, G 10 at (3,4)
                        // with end at (0,0) gives F 17.
                        neighbor.F = neighbor.G + movecost(neighbor, end);
                        neighbor.parent = current;
                        OPEN.insert(neighbor);
                        neighbor.inOPEN = true;
                    }

                }
            }
        }

        if (end.parent == null)
        {
            return new List<SignPost>();
        }

        List<SignPost> invertPath = new List<SignPost>();
        // Walks parents back from the matched goal node and stops before start; for start, then A,
        // then B with B in endSPS, this collects B, A.
        for (SignPost p = end.parent; p != start && p != null; p = p.parent)
        {
            invertPath.Add(p);
        }

        List<SignPost> path = new List<SignPost>();
        for (int i = 0; i < invertPath.Count; i++)
        {
            SignPost sp = invertPath[invertPath.Count - 1 - i];
            // Entries are reversed into start-to-goal order as new nodes carrying only
            // coordinates, so the result keeps no links or search state and holds neither start
            // nor end.
            SignPost p = new SignPost(sp.x, sp.y);
            path.Add(p);
        }

        OPEN.clear();
        CLOSE.Clear();

        return path;
    }

    //计算移动代价：g(n)值，两个相邻路点之间的移动距离
    public static float movecost(SignPost p, SignPost q)
    {
        // For example, (0,0) to (3,4) costs 7.
        return Math.Abs(q.y - p.y) + Math.Abs(q.x - p.x);
    }

    //堆排序比较函数: 比较两个元素的值
    public int Compare(object o1, object o2)
    {
        // Same coordinates and F return 0; otherwise the lower F sorts first, and equal F at
        // different coordinates also returns 0. For example, F 5 against F 7 gives -1.
        SignPost n1 = (SignPost)o1;
        SignPost n2 = (SignPost)o2;
        if (n1.x == n2.x && n1.y == n2.y && n1.F == n2.F)
        {
            return 0;
        }
        else if (n1.F < n2.F)
        {
            return -1;
        }
        else if (n1.F > n2.F)
        {
            return 1;
        }
        return 0;
    }
}
