/*
 * Loads the walkable polygons and the signposts of one map from its XML into two dictionaries, all
 * under key 0. ReadMapXml clears both dictionaries first, so each call replaces the previous map's
 * data. Coordinates are read by attribute position and divided by 100, so x 250 and z 400 become
 * (2.5, 0, 4).
 */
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
    public void ReadMapXml(string mapName)
    {
        m_allPolgyon.Clear();
        m_allSignpost.Clear();

        XmlDocument mapXml = AssetsManage.GetMapXml(mapName);

        XmlNodeList polygonNodes = mapXml.GetElementsByTagName("polygon");

        List<MapPolygon> polygonList = new List<MapPolygon>();
        m_allPolgyon.Add(0, polygonList);
        for (int i = 0; i < polygonNodes.Count; i++)
        {
            MapPolygon polygon = new MapPolygon();
            // Attributes are read by position: a polygon's second attribute is its auto flag, and
            // each point's first two attributes are x and z.
            polygon.isAuto = bool.Parse(polygonNodes[i].Attributes[1].Value);

            XmlNodeList pointNodes = polygonNodes[i].ChildNodes;
            polygon.meshPoint = new Vector3[pointNodes.Count];
            int meshLen = pointNodes.Count;
            Vector2[] screenPoints = new Vector2[meshLen + 1];

            for (int j = 0; j < meshLen; j++)
            {
                Vector3 point = new Vector3((float.Parse(pointNodes[j].Attributes[0].Value)) / 100, 0, (float.Parse(pointNodes[j].Attributes[1].Value)) / 100);
                polygon.meshPoint[j] = point;

                // Camera.main must exist whenever a map is read, since each point is projected
                // through it.
                screenPoints[j] = Camera.main.WorldToScreenPoint(point);
            }

            screenPoints[meshLen] = screenPoints[0];
            polygonList.Add(polygon);
        }

        XmlNodeList signpostList = mapXml.GetElementsByTagName("signpost");
        List<MapSignpost> mapSignpostList = new List<MapSignpost>();
        m_allSignpost.Add(0, mapSignpostList);
        for (int i = 0; i < signpostList.Count; i++)
        {
            // A signpost's first two attributes give its own position, and its child nodes are
            // neighbour points, added in file order.
            Vector3 worldPos = new Vector3(float.Parse(signpostList[i].Attributes[0].Value) / 100, 0, float.Parse(signpostList[i].Attributes[1].Value) / 100);
            MapSignpost mapSign = new MapSignpost() { worldPos = worldPos };

            XmlNodeList pointNodes = signpostList[i].ChildNodes;
            for (int j = 0; j < pointNodes.Count; j++)
            {
                Vector3 point = new Vector3((float.Parse(pointNodes[j].Attributes[0].Value)) / 100, 0, (float.Parse(pointNodes[j].Attributes[1].Value)) / 100);
                mapSign.neighbor.Add(point);
            }
            mapSignpostList.Add(mapSign);
        }

        XmlNodeList npcNodes = mapXml.SelectNodes("npcObject-list");
        for (int i = 0; i < npcNodes.Count; i++)
        {
            XmlNode current = npcNodes[i];
            string npcName = current.Attributes["npc"].Value;
        }

        XmlNodeList monsterNodes = mapXml.SelectNodes("monster_list");
        for (int i = 0; i < monsterNodes.Count; i++)
        {
            XmlNode current = monsterNodes[i];
            string monsterName = current.Attributes["monster"].Value;
        }
    }

}
