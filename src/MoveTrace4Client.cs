/*
 * Carries one entity's movement record for the client: an entity type and id, start and
 * destination timestamps, a road length and a single Vector2 point. GetPoints and GetEndPoint both
 * return that same point.
 */
using System;
using System.Text;
using UnityEngine;

public class MoveTrace4Client
{
    private  byte type;
    private  short id; // 实体的ID
    private  long startTimestamp;// 开始移动的时间
    private  long destineTimestamp = 0;
    private  short roadLen;
    public  Vector2 points { get; set; }
    public  byte Type
    {
        get { return type; }
        set
        {
            type = value;
        }
    }
    public short Id
    {
        get { return id; }
        set
        {
            id = value;
        }
    }
    public long StartTimestamp
    {
        get
        {
            return startTimestamp;
        }

        set
        {
            startTimestamp = value;
        }
    }
    public long DestineTimestamp
    {
        get { return destineTimestamp; }
        set
        {
            destineTimestamp = value;
        }
    }
    public short RoadLen
    {
        get { return roadLen; }
        set
        {
            roadLen = value;
        }
    }
    public Vector2 GetPoints()
    {
        return points;
    }
    public Vector2 GetEndPoint()
    {
        return points;
    }
    /// <summary>
    /// 客户端接收到数据后用
    /// </summary>
    /// <param name="startTimestamp">为本地时间</param>
    public void SetStartTimestamp(long startTimestamp)
    {
        // Writes the same field as the StartTimestamp setter. Its doc says callers pass local time
        // here, after receiving the data.
        this.startTimestamp = startTimestamp;
    }

    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();
        // Prints type, id, destination time and the point, but leaves out start time and road
        // length.
        builder.Append("type:").Append(type).Append("id: ").Append(id).Append("--desTime: ").Append(destineTimestamp).Append("--").Append("points :");
         
        builder.Append(points);

        return builder.ToString();
    }
    /// <summary>
    /// Copies only points, so the copy's type, id, timestamps and road length are all zero.
    /// </summary>
    public MoveTrace4Client Clone() {
        return new MoveTrace4Client {
          points = points  
        };
    }
}
