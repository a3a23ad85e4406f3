/*
 * Holds an NPC's data on its game object and reacts to a click by branching on its task note. Task
 * notes 0 and 1 query the task agent, while notes 2 to 4 reach a switch on Function that sends a
 * click request through the game client for certain codes. NpcManager is a plain list wrapper that
 * collects ClientNpc instances.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ClientNpc : MonoBehaviour
{
    // id
    private int id;
    public int Id { get { return id; } set { id = value; } }

    // 标题
    private String title;
    public String Title { get { return title; } set { title = value; } }

    // 对话内容
    private String dialog;
    public String Dialog { get { return dialog; } set { dialog = value; } }

    // 功能
    private byte function;
    public byte Function { get { return function; } set { function = value; } }

    // 阵营
    private byte camp;
    public byte Camp { get { return camp; } set { camp = value; } }

    // 显示风格
    private byte showStyle;
    public byte ShowStyle { get { return showStyle; } set { showStyle = value; } }

    // 是否显示说话
    private byte wait;
    public byte Wait { get { return wait; } set { wait = value; } }

    private float x;
    public float X { get { return x; } set { x = value; } }

    private float y;
    public float Y { get { return y; } set { y = value; } }


    // 是否隐藏
    private bool hide;
    public bool Hide { get { return hide; } set { hide = value; } }

    // 任务标识
    private int taskNote;
    public int TaskNote { get { return taskNote; } set { taskNote = value; } }

    public string nickName;

    public int photo, level;

    public byte appearance;

    /// <summary>
    /// npc类型标识
    /// 任务寄送npc：task
    /// 商店交易npc：store
    /// 解除魔织npc：stigma
    /// 场景传送npc：transport
    /// 宠物出售npc：np_match
    /// 点金npc：np_discharge
    /// 宠物孵化npc：hatch
    /// 稀有宠物出售npc：np_super_match（寄卖行里的宠物）
    /// 寄卖行：NP_custody
    /// </summary>
    public string type;

    /// <summary>
    /// 打招呼
    /// </summary>
    public string hello;
    /// <summary>
    /// 个性化动作KEY
    /// </summary>
    private string triggerKey;
    public string TriggerKey { get { return triggerKey; } set { triggerKey = value; } }


    /// <summary>
    /// npc对象附加数据
    /// </summary>
    public void Initialize(ClientNpc npc)
    {
        // Copies the listed fields from another instance; Hide, appearance, photo, level, type,
        // hello and TriggerKey keep their own values.
        this.Id = npc.Id;
        this.Title = npc.Title;
        this.Dialog = npc.Dialog;
        this.Function = npc.Function;
        this.Camp = npc.Camp;
        this.ShowStyle = npc.ShowStyle;
        this.Wait = npc.Wait;
        this.X = npc.X;
        this.Y = npc.Y;
        this.TaskNote = npc.taskNote;
        this.nickName = npc.nickName;
    }
    /// <summary>
    /// A click passes this NPC itself to Interact.
    /// </summary>
    void OnClick() { Interact(this); }
    /// <summary>
    /// 交互
    /// 根据npc任务标识启动npc交互
    /// </summary>
    /// <param name="npc"></param>
    public void Interact(ClientNpc npc)
    {
        // 任务
        if (npc.taskNote == 0)
        {
            // For task note 0, this asks for the NPC's task entries on the current map, keyed by
            // nickName, and looks up the first entry whose Status is 1 by its TaskKey.
            List<TaskEntity> listTask = DataEnvironment.m_instance.TaskAgent.GetTaskEnties4NPC(GlobalManage.m_globaManage.m_sceneModule.currentMapName, npc.nickName);
            foreach (TaskEntity task in listTask)
            {
                if (task.Status == 1)
                {
                    Task task2 = DataEnvironment.m_instance.TaskManager.getTask(task.TaskKey);
                    break;
                }
            }        
        }
        else if (npc.taskNote == 1)
        {
            // For task note 1, this fetches the NPC's receivable tasks and stops at the first
            // one-off task.
            List<Task> list = DataEnvironment.m_instance.TaskAgent.GetReveivableTasks4NPC(GlobalManage.m_globaManage.m_sceneModule.currentMapName, npc.nickName);
            foreach (Task task in list)
            {
                if (task.isOnce())
                {
                    break;
                }
            }
        }
        else if (npc.taskNote == 2 || npc.taskNote == 3 || npc.taskNote == 4)
        {
            // Notes 2, 3 and 4 dispatch on Function; any note outside 0 to 4 leaves Interact
            // without effect.
            interactNpcFunc(npc);
        }
    }
    private void interactNpcFunc(ClientNpc npc)
    {
        // Function codes 3, 4, 7, 8, 9, 10 and 13 send a click request carrying the NPC Id, with
        // false as Send's second argument; every other code, listed or default, does nothing.
        switch (npc.Function)
        {
            case 3:
            case 4:
            case 7:
            case 8:
            case 9:
            case 10:
            case 13:
                GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_CLICK_NPC_REQ(npc.Id), false);
                break;

            case 0:
            case 1:
            case 14:
                break;
            case 16:
                break;
            case 5:
                break;
            case 6:
                break;
            case 11:
                break;
            case 12:
                break;
            case 17:
                break;
            default:
                break;
        }
    }
}

public class NpcManager
{
    /// <summary>
    /// This one list backs every method, and duplicates or null entries are accepted without
    /// checks.
    /// </summary>
    private List<ClientNpc> m_npcList = new List<ClientNpc>();

    public void AddNpc(ClientNpc npc)
    {
        m_npcList.Add(npc);
    }

    public void AddRange(ClientNpc[] npcs)
    {
        // List.AddRange throws ArgumentNullException for a null array, while null elements inside
        // the array are stored.
        m_npcList.AddRange(npcs);
    }

    public List<ClientNpc> GetNpcArray()
    {
        // Returns the live list, so changes a caller makes show up in the manager, and Clear
        // empties what the caller holds.
        return m_npcList;
    }

    public void Clear()
    {
        m_npcList.Clear();
    }
}
