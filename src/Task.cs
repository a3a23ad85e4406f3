/*
 * A serializable task definition that groups basic info, start and end NPC placement, description
 * texts, rewards and goals into plain properties. The only logic is two checks on TaskType that
 * classify the task as once-only or re-acceptable; type 0 or 4 counts as once-only, 1 to 3 as
 * re-acceptable, and any other type satisfies neither check. PersonTaskPanelManager shows the Name
 * of tasks looked up by key.
 */
using System;


[System.Serializable]
public class Task
{
    //基本信息区域
    public Task()
    {

    }
    #region 属性
    //Task key
    public String Key
    {
        get;set;
    }
    //名称
    public String Name
    {
        get;set;
    }
    //任务链名称
    public string TaskSortName
    {
      get;set;
    }
    //任务类型
    public byte TaskType
    {
        get;set;
    }
    //等级
    public int TaskLevel
    {
        get;set;
    }
    //最低等级
    public int MinPlayerLevel
    {
        get;set;
    }
    //开始任务的NPC
    public string StartNPC
    {
        get;set;
    }
    //开始任务地图的中文名称
    public string DisplayMapName
    {
        get;set;
    }
    //开始任务的地图
    public string StartMapName
    {
        get;set;
    }
    //开始任务NPC所在位置
    public int StartNpcX { get; set; }
    public int StartNpcY { get; set; }
    //结束任务的NPC
    public string EndNPC
    {
        get;set;
    }
    //结束任务NPC所在地图
    public string EndMapName
    {
        get;set;
    }
    //结束任务NPC所在位置
    public int EndNpcX { get; set;  }
    public int EndNpcY { get; set;  }
    #endregion

    //描述信息区域
    #region 属性
    //任务描述
    public string TaskDescription
    {
        get;set;
    }
    //接任务描述
    public string TaskAcceptDescription
    {
        get;set;
    }
    //未完成任务描述
    public string TaskNotFinishDescription
    {
        get;set;
    }
    //完成任务描述
    public string TaskFinishDescription
    {
        get;set;
    }
    #endregion

    //任务奖励区域
    #region  属性
    //任务奖励货币类型
    public byte RewardMoneyType
    {
        get;set;
    }
    //任务奖励货币数量
    public int RewardMoney
    {
        get;set;
    }
    //任务奖励经验
    public int RewardExp
    {
        get;set;
    }
    //任务奖励道具ids
    public int[] RewardArticleIds
    {
        get;set;
    }
    //任务奖励道具数量
    public byte[] RewardArticleCounts
    {
        get;set;
    }
    //任务奖励道具职业相关ids
    public int[] CareerRewordArticleIds
    {
        get;set;
    }
    #endregion
    public long OverTime
    {
        get;set;
    }
    public long CrcNumber
    {
        get;set;
    }
    #region 属性
    //任务目标
    public TaskGoal[] Goals
    {
        get;set;
    }
    #endregion

    #region 方法
    /// <summary>
    /// True only for task types 0 and 4.
    /// </summary>
    public Boolean isOnce()
    {
        return TaskType == 0 || TaskType== 4;
    }

    /// <summary>
    /// True only for task types 1, 2 and 3; no type passes both this and isOnce.
    /// </summary>
    public Boolean isLoopAcceptable()
    {
        return TaskType == 2 || TaskType == 1 || TaskType== 3;
    }
    #endregion
}
