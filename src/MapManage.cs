using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class MapManage
{
    /// <summary>
    /// key 映射的编号
    /// list 级别：关卡
    /// </summary>
    public  Dictionary<int, List<MapPolygon>> m_allPolgyon = new Dictionary<int, List<MapPolygon>>();
    public Dictionary<int, List<MapSignpost>> m_allSignpost = new Dictionary<int, List<MapSignpost>>();

    public MapManage()
    {

    }
    /// <summary>
    /// Replaces all polygons and signposts with those of the named map, stored under key 0.
    /// Camera.main must exist, because every point is projected.
    /// </summary>
    public void ReadMapXml(string mapName)
    {
        m_allPolgyon.Clear();
        m_allSignpost.Clear();

        XmlDocument mapXml = AssetsManage.GetMapXml(mapName);

        XmlNodeList Polgyon = mapXml.GetElementsByTagName("polygon");

        List<MapPolygon> polgyonList = new List<MapPolygon>();
        m_allPolgyon.Add(0, polgyonList);
        for (int i = 0; i < Polgyon.Count; i++)
        {
            MapPolygon polgyon = new MapPolygon();
            // Reads the second attribute by position, not by name, so attribute order in the XML
            // matters.
            polgyon.isAuto = bool.Parse(Polgyon[i].Attributes[1].Value);

            XmlNodeList Points = Polgyon[i].ChildNodes;
            polgyon.meshPoint = new Vector3[Points.Count];
            int meshLen = Points.Count;
            Vector2[] meshPointSceanPoint = new Vector2[meshLen + 1];

            for (int j = 0; j < meshLen; j++)
            {
                // XML coordinates are in hundredths of a world unit on the XZ plane. For example,
                // (250, -400) becomes (2.5, 0, -4).
                Vector3 point = new Vector3((float.Parse(Points[j].Attributes[0].Value)) / 100, 0, (float.Parse(Points[j].Attributes[1].Value)) / 100);
                polgyon.meshPoint[j] = point;

                meshPointSceanPoint[j] = Camera.main.WorldToScreenPoint(point);
            }

            // Closes the ring by repeating the first point, which is why the array has one extra
            // slot. With zero points, index 0 is the extra slot itself, which is still at its
            // default value.
            meshPointSceanPoint[meshLen] = meshPointSceanPoint[0];
            polgyonList.Add(polgyon);
        }

        XmlNodeList signpostList = mapXml.GetElementsByTagName("signpost");
        List<MapSignpost> mapSignpostList = new List<MapSignpost>();
        m_allSignpost.Add(0, mapSignpostList);
        for (int i = 0; i < signpostList.Count; i++)
        {
            // The signpost position comes from its first two attributes, and its child points are
            // its neighbours, all scaled by 1/100 like the polygon points.
            Vector3 worldPos = new Vector3(float.Parse(signpostList[i].Attributes[0].Value) / 100, 0, float.Parse(signpostList[i].Attributes[1].Value) / 100);
            MapSignpost mapSign = new MapSignpost() { worldPos = worldPos };

            XmlNodeList Points = signpostList[i].ChildNodes;
            for (int j = 0; j < Points.Count; j++)
            {
                Vector3 point = new Vector3((float.Parse(Points[j].Attributes[0].Value)) / 100, 0, (float.Parse(Points[j].Attributes[1].Value)) / 100);
                mapSign.neighbor.Add(point);
            }
            mapSignpostList.Add(mapSign);
        }

        XmlNodeList npcNode = mapXml.SelectNodes("npcObject-list");
        for (int i = 0; i < npcNode.Count; i++)
        {
            XmlNode current = npcNode[i];
            string npcName = current.Attributes["npc"].Value;
        }

        XmlNodeList MonsterList = mapXml.SelectNodes("monster_list");
        for (int i = 0; i < MonsterList.Count; i++)
        {
            XmlNode current = MonsterList[i];
            string TargetNpc = current.Attributes["monster"].Value;
        }
    }

}
