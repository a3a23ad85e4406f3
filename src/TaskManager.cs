/*
 * Caches task configs by key for the client. The constructor fills the map from the local task
 * list file and keeps the first entry for any repeated key. getTaskAndLoad answers from the map
 * and sends a TASK_INFO_REQ through the game client: on every call for a known key, and once for a
 * missing key. saveTaskToLocal merges a given task into both the file and the map, and rewrites
 * the file only when the task is new or differs.
 */
using System.Collections.Generic;
using System;

public class TaskManager
{
    private string taskFileName = "Assets" + "/Resources/MappingXmls/task/taskList.txt";
    private Dictionary<string, Task> taskMap = new Dictionary<string, Task>();

    //本次登陆，消息已经发送过去的任务
    private List<string> queryingKeys = new List<string>();

    public TaskManager()
    {

        List<Task> taskList = SerializeTool.Deserialize<Task>(taskFileName);
        if (taskList != null)
        {
            foreach (var item in taskList)
            {
                if (!(taskMap.ContainsKey(item.Key)))
                {
                    taskMap.Add(item.Key, item);
                }
            }
        }
    }

    /// <summary>
    /// Returns null for an unknown key until the task reaches the map. A known key is returned at
    /// once but still sends a request on every call.
    /// </summary>
    public Task getTaskAndLoad(string taskKey)
    {
        Task res = null;
        if (!taskMap.ContainsKey(taskKey))
        {
            // res is always null at this point, so only the querying check decides.
            if (res == null && (!(queryingKeys.Contains(taskKey))))
            {
                queryTaskFromServer(taskKey);
                queryingKeys.Add(taskKey);
            }
        }
        else
        {
            res = taskMap[taskKey];
            checkTaskFromServer(res);
        }
        return res;
    }

    public void checkTaskFromServer(Task task)
    {
        GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_TASK_INFO_REQ(task.Key, 0), false);
    }

    public void queryTaskFromServer(string taskKey)
    {
        GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_TASK_INFO_REQ(taskKey, 0), false);
    }

    /// <summary>
    /// Reads the file again on each call and matches on Name, not Key. Returns null when the file
    /// yields no list or nothing matches.
    /// </summary>
    public Task loadTaskFromLocal(string taskKey)
    {
        List<Task> taskList = SerializeTool.Deserialize<Task>(taskFileName);
        if (taskList == null)
        {
            return null;
        }
        foreach (var task in taskList)
        {
            if (task.Name.Equals(taskKey))
            {
                return task;
            }
        }

        return null;
    }

    public void removeTaskFromLocal(string taskKey)
    {
    }

    /// <summary>
    /// Reads the file fresh, then merges by Key. For example, a file holding tasks A and B with an
    /// incoming changed B ends as A and the new B, in both the file and the map. An incoming C is
    /// appended and the whole list is rewritten.
    /// </summary>
    public void saveTaskToLocal(Task task)
    {
        List<Task> taskList = SerializeTool.Deserialize<Task>(taskFileName);
        if (taskList == null)
        {
            taskList = new List<Task>();
        }
        if (!taskList.Exists(t => t.Key == task.Key))
        {
            // addTask does not overwrite a map entry, so a key already in the map keeps its old
            // object there even though the file gets the new one.
            addTask(task);
            taskList.Add(task);
            FileTool.WriteFile(taskFileName, SerializeTool.Serialize<Task>(taskList));
        }
        else
        {
            for (int i = 0; i < taskList.Count; i++)
            {
                Task oldtask = taskList[i];
                if (task.Key == oldtask.Key)
                {
                    // A changed task replaces both the file entry and the map entry; an identical
                    // task causes no write.
                    if (Compare(task, oldtask) != 0)
                    {
                        taskList[i] = task;
                        taskMap[task.Key] = task;
                        FileTool.WriteFile(taskFileName, SerializeTool.Serialize<Task>(taskList));
                    }
                    break;
                }


            }
        }
    }

    public void addTask(Task task)
    {
        if (!taskMap.ContainsKey(task.Key))
        {
            taskMap.Add(task.Key, task);
        }
    }

    public void checkAndGetTaskRewardArticleDetails(Task task)
    {
        int[] articleIds = task.RewardArticleIds;
        foreach (int articleId in articleIds)
        {
        }
        articleIds = task.CareerRewordArticleIds;
        foreach (int articleId in articleIds)
        {
        }
    }

    /// <summary>
    /// Unlike getTaskAndLoad, an unknown key just returns null and sends no request.
    /// </summary>
    public Task getTask(string taskKey)
    {
        if (taskMap.ContainsKey(taskKey))
        {
            return taskMap[taskKey];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Returns the live dictionary, not a copy.
    /// </summary>
    public Dictionary<string, Task> PrintInfo()
    {
        return taskMap;
    }

    /// <summary>
    /// An equality check, not an ordering: it returns 0 only when every listed field matches and
    /// each reward array has the same length and elements in order, otherwise -1. A field not
    /// listed here does not count as a change, so saveTaskToLocal would skip the write.
    /// </summary>
    private int Compare(System.Object x, object y)
    {
        Task task1 = (Task)x;
        Task task2 = (Task)y;
        if (task1.Key != task2.Key) return -1;
        if (task1.Name != task2.Name) return -1;
        if (task1.TaskSortName != task2.TaskSortName) return -1;
        if (task1.TaskType != task2.TaskType) return -1;
        if (task1.TaskLevel != task2.TaskLevel) return -1;
        if (task1.MinPlayerLevel != task2.MinPlayerLevel) return -1;
        if (task1.StartNPC != task2.StartNPC) return -1;
        if (task1.DisplayMapName != task2.DisplayMapName) return -1;
        if (task1.StartMapName != task2.StartMapName) return -1;
        if (task1.StartNpcX != task2.StartNpcX) return -1;
        if (task1.StartNpcY != task2.StartNpcY) return -1;
        if (task1.EndNPC != task2.EndNPC) return -1;
        if (task1.EndMapName != task2.EndMapName) return -1;
        if (task1.EndNpcX != task2.EndNpcX) return -1;
        if (task1.EndNpcY != task2.EndNpcY) return -1;
        if (task1.TaskDescription != task2.TaskDescription) return -1;
        if (task1.TaskAcceptDescription != task2.TaskAcceptDescription) return -1;
        if (task1.TaskNotFinishDescription != task2.TaskNotFinishDescription) return -1;
        if (task1.TaskFinishDescription != task2.TaskFinishDescription) return -1;
        if (task1.RewardMoneyType != task2.RewardMoneyType) return -1;
        if (task1.RewardMoney != task2.RewardMoney) return -1;
        if (task1.RewardExp != task2.RewardExp) return -1;
        if (task1.RewardArticleIds.Length != task2.RewardArticleIds.Length) return -1;
        for (int i = 0; i < task1.RewardArticleIds.Length; i++)
        {
            if (task1.RewardArticleIds[i] != task2.RewardArticleIds[i]) return -1;
        }
        if (task1.RewardArticleCounts.Length != task2.RewardArticleCounts.Length) return -1;
        for (int i = 0; i < task1.RewardArticleCounts.Length; i++)
        {
            if (task1.RewardArticleCounts[i] != task2.RewardArticleCounts[i]) return -1;
        }
        if (task1.CareerRewordArticleIds.Length != task2.CareerRewordArticleIds.Length) return -1;
        for (int i = 0; i < task1.CareerRewordArticleIds.Length; i++)
        {
            if (task1.CareerRewordArticleIds[i] != task2.CareerRewordArticleIds[i]) return -1;
        }
        if (task1.OverTime != task2.OverTime) return -1;
        if (task1.CrcNumber != task2.CrcNumber) return -1;
        return 0;
    }



}
