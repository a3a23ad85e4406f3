/*
 * Fills a two-tab task panel from the task data held in DataEnvironment. Index 0 of m_content
 * lists receivable tasks and index 1 lists tasks in progress. LoadTaskContent shows one label,
 * hides the other, rebuilds its text from a header plus task names looked up through
 * TaskManager.getTask, and marks the matching m_btnDescription entry red while the others turn
 * black.
 */
using UnityEngine;
using System.Collections.Generic;

public class PersonTaskPanelManager : MonoBehaviour
{
    //all components
    public List<UILabel> m_btnDescription;
    public List<UILabel> m_content;
    void Start()
    {
    }

#pragma warning disable 0414
    static Dictionary<string, int> ll;
#pragma warning restore 0414
    void Update()
    {
    }
    /// <summary>
    /// Only "contentReceivable" and "contentReceived" are handled; any other name leaves both
    /// labels and the button colours unchanged.
    /// </summary>
    public void LoadTaskContent(string name)
    {
        switch (name)
        {
            case "contentReceivable":
                {
                    m_content[0].gameObject.SetActive(true);
                    m_content[1].gameObject.SetActive(false);
                    m_content[0].text = "可接任务:\r\n";
                    if (DataEnvironment.m_instance.TaskAgent.GetReceivableTasksList().Count > 0)
                    {
                        // Each receivable key is resolved to its task name and appended directly
                        // after the header, with no separator between names.
                        foreach (var key in DataEnvironment.m_instance.TaskAgent.GetReceivableTasksList())
                        {
                            m_content[0].text += DataEnvironment.m_instance.TaskManager.getTask(key).Name;
                        }
                    }
                    else
                    {
                        m_content[0].text += "无";
                    }
                    // Button index 0 is assumed to be the receivable tab, so m_btnDescription must
                    // be ordered to match m_content.
                    SetColor(0);
                }
                break; 
            case "contentReceived":
                {
                    SetColor(1);
                    m_content[1].text = "进行中:\r\n";
                    m_content[0].gameObject.SetActive(false);
                    m_content[1].gameObject.SetActive(true);
                    // An empty entity list writes the placeholder text after the header instead of
                    // any names.
                    if (DataEnvironment.m_instance.TaskAgent.GetTaskEntityList().Count > 0)
                    {
                        foreach (var taskEntity in DataEnvironment.m_instance.TaskAgent.GetTaskEntityList())
                        {
                            // Only entities in progress (status 0) are listed, so a non-empty list of
                            // other statuses leaves just the header.
                            if (taskEntity.Status == 0)
                                m_content[1].text += DataEnvironment.m_instance.TaskManager.getTask(taskEntity.TaskKey).Name;
                        }
                    }
                    else
                    {
                        m_content[1].text += "无";
                    }
                }
                break;

        }
    }


    /// <summary>
    /// Colours by list position: the entry at index turns red and every other entry turns black. An
    /// index outside the list turns every entry black.
    /// </summary>
    private void SetColor(int index)
    {
        for (int i = 0; i < m_btnDescription.Count; i++)
        {
            if (i == index)
            {
                m_btnDescription[i].color = Color.red;
            }
            else
            {
                m_btnDescription[i].color = Color.black;
            }
        }
    }
}
