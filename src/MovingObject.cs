/*
 * Moves an object in 2D by adding acceleration a into velocity v on each Character_Move call,
 * damping v by the friction factor and then translating the transform. SetAccelerator, InitAlength
 * and StopAt derive a or v from a target so that the damped motion arrives there. ClearMove and
 * AddVelocity reset or override that state, and subclasses drive the motion by calling
 * Character_Move.
 */
using UnityEngine;

public abstract class MovingObject : MonoBehaviour
{

    // 位置
    private float x;
    private float y;

    // 速度
    private Vector2 v = Vector2.zero;
    private Vector2 a = Vector2.zero;
    private float alenth = 0;

    // 系数
    private static float friction = 0.9f;
    /// <summary>
    /// 1000 / 40 is integer division, so this is friction to the 25th power, about 0.072.
    /// </summary>
    private static float fpowerFPS = Mathf.Pow(friction, 1000 / 40);
    private static float lnfPowerFPS = Mathf.Log(fpowerFPS);

    private void ApplyFriction()
    {
        v *= friction;
    }

    // 玩家移动函数，所有继承自该类的实例化对象都可调用
    protected void Character_Move()
    {
        v += a * Time.deltaTime;
      
        // Components smaller than 0.01 snap to zero, so the damping ends the motion instead of
        // shrinking it forever.
        v.x = Mathf.Abs(v.x) < 0.01 ? 0 : v.x;
        v.y = Mathf.Abs(v.y) < 0.01 ? 0 : v.y;
        // Damping is applied once per call and is not scaled by deltaTime.
        ApplyFriction();
        transform.Translate(v.x * Time.deltaTime, v.y * Time.deltaTime, 0);
    }

    // 清除加速度避免，方向改变在添加加速度
    public void ClearMove()
    {
        a = v = Vector2.zero;
        alenth = 0;
    }

    // 设置瞬时加速度
   public void SetAccelerator(Vector2 target, float moveTime)
    { 
        // n and SUM form the geometric series 1 + 0.9 + ... + 0.9^(n-1); for moveTime 0.2, n = 5
        // and SUM = (1 - 0.59049) / 0.1 = 4.0951.
        int n = (int)(moveTime * 1000 / 40);
        float SUM = (1-Mathf.Pow(friction, n)) / (1 - friction);
        Vector2 L = target - new Vector2(transform.position.x, transform.position.y);

        a = (L*1000/40-friction*friction*v*SUM)*(1-friction) / (friction*moveTime - friction*friction*friction*SUM/(1000/40));
        if (float.IsNaN(a.x))
        {
            Debug.Log("error");
        }
    }

    // 终点位置
    public void StopAt(long stoptime,short currentX,short currentY)
    {
        a = Vector2.zero;
        if (stoptime > TimeHelp.s_serverCurrentTime)
        {
            stoptime -= TimeHelp.s_serverCurrentTime;
            // For a stop 400 ahead of server time, n = 10 and SUM = 0.9 * (1 - 0.349) / 25 / 0.1 ≈
            // 0.234, so v becomes the remaining distance divided by 0.234.
            float n = stoptime / 1000f*25f;
            float SUM = friction * (1 - Mathf.Pow(friction, n))/25f/ (1 - friction);
            // currentX and currentY are divided by 100 to give world coordinates, in both
            // branches.
            v = (new Vector2(currentX, currentY) / 100 - new Vector2(transform.position.x, transform.position.y)) / SUM;
        }
        else 
        {
            v = Vector2.zero;
            transform.position = new Vector2(currentX, currentY) / 100;
        }
    }

    public void AddVelocity(Vector2 vout,bool clearPath=true)
    {
        v += vout;
        if (clearPath) a = Vector2.zero;
    }
    // 判断a方向是否为0 
    public bool isAZero()
    { 
        return a == Vector2.zero;
    }

    public void SetVelocity(Vector2 ve)
    {
        v = ve;
    }

    public Vector2 GetVelocity()
    {
        return v;
    }

    public float X { get { return x; } set { x = value; } }    
    public float Y { get { return y; } set { y = value; } }

    public void InitAlength(float v,float degree)
    {
        // The parameter v hides the velocity field; alenth = v * 0.1 * 25 / 0.9, so v = 9 gives
        // 25.
        alenth = (v) * (1-friction) * 1000f /40f/friction;
        float rad = Mathf.Deg2Rad * degree;
        a = new Vector2(Mathf.Cos(rad), Mathf.Sin(rad)) * alenth;
    }
}
