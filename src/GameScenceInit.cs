/*
 * Sets up the battle scene. In Awake it publishes itself as the static instance, hands its two
 * joysticks to the shared DataEnvironment, starts the battle game through the scene module and
 * hides the loading UI. It also has a helper that projects a screen point onto physics geometry,
 * and one that draws the first map polygon set as red debug lines.
 */
using UnityEngine;
using System.Collections.Generic;


public class GameScenceInit : MonoBehaviour
{
    public EasyJoystick leftJoyStick;
    public EasyJoystick rightJoyStick;
    public static GameScenceInit s_Instance = null;
    // Use this for initialization
    void Awake()
    {
        s_Instance = this;

        // PlayControl subscribes and unsubscribes its handlers through these DataEnvironment
        // fields, not through this component.
        DataEnvironment.m_instance.MoveJoyStick = leftJoyStick;
        DataEnvironment.m_instance.DirectJoyStick = rightJoyStick;

        GlobalManage.m_globaManage.m_sceneModule.InitBattleGame();
        LoadManager.m_instance.HideLoadingUI();
    }

    // Update is called once per frame
    void Update()
    {
    }

    Vector3 GetWorldPosition(Vector2 pos)
    {
        Ray myRay = Camera.main.ScreenPointToRay(pos);
        RaycastHit myHit;
        if (Physics.Raycast(myRay, out myHit))
        {
            return myHit.point;
        }
        // When the ray hits nothing the result is the origin, which looks the same as a real hit
        // at (0,0,0).
        return Vector3.zero;
    }
    void showMapInfo()
    {
        List<MapPolygon> polygons = DataEnvironment.m_instance.MapManage.m_allPolgyon[0];
        foreach (MapPolygon polygon in polygons)
        {
            Vector3[] points = polygon.meshPoint;
            if (points.Length > 1)
            {
                for(int i=0; i<points.Length-1; i++)
                {
                    Debug.DrawLine(points[i] + new Vector3(0, GameConfig.FLOOR_Y, 0), points[i + 1] + new Vector3(0, GameConfig.FLOOR_Y, 0),Color.red);
                }
                // Closes each outline by joining the last point back to the first; every line is
                // raised to FLOOR_Y.
                Debug.DrawLine(points[points.Length-1] + new Vector3(0, GameConfig.FLOOR_Y, 0), points[0] + new Vector3(0, GameConfig.FLOOR_Y, 0), Color.red);
            }
        }
    }
}
