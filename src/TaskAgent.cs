/*
 * Tracks a player's tasks on the client: the task entities the player holds and the keys of tasks
 * they may accept. NPC queries join these with task configs from DataEnvironment's TaskManager by
 * map and NPC name. They skip keys with no config and entities marked failed. UpdateNPCTaskNote
 * writes a note code to every NPC for the current map. TaskEntity carries one held task's key,
 * goal progress and status.
 */
using System;
using System.Collections.Generic;

public class TaskAgent
{
    /// <summary>
    /// Held tasks. Duplicates are checked by reference, so two entities with the same key can both
    /// be stored.
    /// </summary>
    private List<TaskEntity> taskEntities = new List<TaskEntity>();

    /// <summary>
    /// Keys of tasks the player can accept; AddReceivableTask keeps them unique.
    /// </summary>
    private List<String> receivableTasks = new List<String>();

    public TaskAgent()
    {
    }

    public void AddReceivableTask(String taskKey)
    {
        if (!receivableTasks.Contains(taskKey))
        {
            receivableTasks.Add(taskKey);
        }
    }

    public void RemoveReceivableTask(String taskKey)
    {
        receivableTasks.Remove(taskKey);
    }

    public void ClearReceivableTask()
    {
        receivableTasks.Clear();
    }

    public bool IsReceivableTask(String taskKey)
    {
        return receivableTasks.Contains(taskKey);
    }

    /// <summary>
    /// Returns held tasks handed in at this NPC: both the map and the NPC name must equal the
    /// config's end values exactly.
    /// </summary>
    public List<TaskEntity> GetTaskEnties4NPC(String mapName, String npcName)
    {
        List<TaskEntity> entities = new List<TaskEntity>();
        for (int i = 0; i < taskEntities.Count; i++)
        {
            TaskEntity taskEntity = taskEntities[i];
            if (taskEntity.isTaskFailured())   //如果任务已失败，跳过
            {
                continue;
            }

            Task taskConfig = DataEnvironment.m_instance.TaskManager.getTask(taskEntity.TaskKey);
            if (taskConfig == null)   //玩家一直处在进行中的任务配置被删除
            {
                continue;
            }

            if (mapName.Equals(taskConfig.EndMapName) && npcName.Equals(taskConfig.EndNPC))  //任务提交NPC
            {
                entities.Add(taskEntity);
            }

        }

        return entities;
    }

    /// <summary>
    /// Returns configs, not entities, for receivable tasks whose start map and NPC match.
    /// </summary>
    public List<Task> GetReveivableTasks4NPC(String mapName, String npcName)
    {
        List<Task> tasks = new List<Task>();
        for (int i = 0; i < receivableTasks.Count; i++)
        {
            String taskKey = receivableTasks[i];
            Task taskConfig = DataEnvironment.m_instance.TaskManager.getTask(taskKey);
            if (taskConfig == null)   //玩家一直处在进行中的任务配置被删除
            {
                continue;
            }

            if (mapName.Equals(taskConfig.StartMapName) && npcName.Equals(taskConfig.StartNPC))  //任务可接取NPC
            {
                tasks.Add(taskConfig);
            }

        }

        return tasks;
    }

    public void UpdateNPCTaskNote()
    {
        List<ClientNpc> npcs = DataEnvironment.m_instance.NpcManager.GetNpcArray();

        for (int i = 0; i < npcs.Count; i++)
        {
            ClientNpc npc = npcs[i];
            // Every NPC is scored against the scene module's current map name.
            npc.TaskNote = GetTaskNote4NPC(GlobalManage.m_globaManage.m_sceneModule.currentMapName, npc.nickName);
        }
    }

    /// <summary>
    /// Note code: 0 means a held task can be handed in here; 1 means a new non-repeatable task can
    /// be accepted; 2 means only repeatable tasks can be accepted; 3 means a held task is still in
    /// progress; 4 means nothing. A task ready to hand in returns 0 at once; otherwise any match in
    /// the second loop overwrites 3. For example, one task in progress plus one repeatable offer
    /// gives 2. A non-repeatable offer found in any position gives 1 and ends the search.
    /// </summary>
    private int GetTaskNote4NPC(String mapName, String npcName)
    {
        int taskNote = 4;
        for (int i = 0; i < taskEntities.Count; i++)
        {
            TaskEntity taskEntity = taskEntities[i];
            if (taskEntity.isTaskFailured())
            {
                continue;
            }

            Task taskConfig = DataEnvironment.m_instance.TaskManager.getTask(taskEntity.TaskKey);
            if (taskConfig == null)
            {
                continue;
            }

            if (mapName.Equals(taskConfig.EndMapName) && npcName.Equals(taskConfig.EndNPC))  //任务提交NPC
            {
                if (taskEntity.Status == TaskStatus.DONE)   //可提交
                {
                    return 0;
                }
                else if (taskEntity.Status == TaskStatus.RECEIVED_BUT_UNDONE)  //进行中
                {
                    taskNote = 3;
                }
            }
        }

        for (int i = 0; i < receivableTasks.Count; i++)
        {
            String taskKey = receivableTasks[i];
            Task taskConfig = DataEnvironment.m_instance.TaskManager.getTask(taskKey);
            if (taskConfig == null)
            {
                continue;
            }

            if (mapName.Equals(taskConfig.StartMapName) && npcName.Equals(taskConfig.StartNPC))  //任务可接取NPC
            {
                if (taskConfig.isLoopAcceptable())   //可循环接取
                {
                    taskNote = 2;
                }
                else
                {
                    taskNote = 1;
                    break;  //退出循环，有新任务可以接取
                }
            }
        }

        return taskNote;
    }

    public TaskEntity GetTaskEntity(String taskKey)
    {
        for (int i = 0; i < taskEntities.Count; i++)
        {
            if (taskEntities[i].TaskKey.Equals(taskKey))
            {
                return taskEntities[i];
            }
        }
        return null;
    }

    public void AddTaskEntity(TaskEntity taskEntity)
    {
        // TaskEntity does not override Equals, so this check blocks only the same instance, not
        // the same key.
        if (!taskEntities.Contains(taskEntity))
        {
            taskEntities.Add(taskEntity);
        }


    }

    /// <summary>
    /// Removes only the first entity with this key; the break also stops the loop from walking on
    /// after the list has shifted.
    /// </summary>
    public void RemoveTaskEntity(String taskKey)
    {
        for (int i = 0; i < taskEntities.Count; i++)
        {
            if (taskEntities[i].TaskKey.Equals(taskKey))
            {
                taskEntities.Remove(taskEntities[i]);
                break;
            }
        }
    }

    /// <summary>
    /// Every entity with this key gets the same array instance and the same status.
    /// </summary>
    public void TaskEntityChanged(String taskKey, short[] goalProcessAmount, byte status)
    {
        for (int i = 0; i < taskEntities.Count; i++)
        {
            if (taskEntities[i].TaskKey.Equals(taskKey))
            {
                taskEntities[i].GoalProcessAmount = goalProcessAmount;
                taskEntities[i].Status = status;
            }
        }
    }

    /// <summary>
    /// Returns the live list, so changes made by the caller change this agent's state.
    /// </summary>
    public List<TaskEntity> GetTaskEntityList()
    {

        return taskEntities;
    }

    /// <summary>
    /// This is also the live list, not a copy.
    /// </summary>
    public List<String> GetReceivableTasksList()
    {

        return receivableTasks;
    }






}

/// <summary>
/// Progress of one held task. TaskKey looks up its config in TaskManager, and Status holds a byte
/// that is compared against the TaskStatus constants.
/// </summary>
public class TaskEntity
{
    public TaskEntity()
    {

    }

    public String TaskKey
    {
        get;
        set;
    }

    public short[] GoalProcessAmount
    {
        get;
        set;
    }

    public byte Status
    {
        get;
        set;
    }

    public long AcceptTime
    {
        get;
        set;
    }

    public bool isTaskFailured()
    {
        return Status == TaskStatus.FAILED;
    }
}
/// <summary>
/// Plain data for one task goal: its name, required amount, type byte and a map position.
/// </summary>
[System.Serializable]
public class TaskGoal
{
    public TaskGoal()
    {
    }

    public String GoalName
    {
        get;
        set;
    }

    public short GoalAmount
    {
        get;
        set;
    }

    public byte GoalType
    {
        get;
        set;
    }

    public string MapName
    {
        get;
        set;
    }

    public int X
    {
        get;
        set;
    }

    public int Y
    {
        get;
        set;
    }
}
