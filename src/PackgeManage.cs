/*
 * Manages a page of inventory slots taken from child PackgeItem objects, with m_serialId numbering
 * each slot's position. The code treats filled slots as a run from the front. Adding takes the
 * first empty slot or stacks onto a matching one. Using an item up shifts later items forward, and
 * clearing stops at the first empty slot. A red channel of 255 on a slot's foreground marks the
 * selected slot and 254 marks the others. The use and discard buttons send the selected slot's
 * serial id through the game client.
 */
using UnityEngine;
using System.Collections.Generic;

public class PackgeManage : MonoBehaviour
{
    private DataEnvironment m_env;
    [SerializeField]
    private PropsInfoBox m_propsInfoBox;
    [SerializeField]
    private GameObject[] m_menuBtns;
    private PackgeItem m_selectedItem = null;
    public PackgeItem SelectedItem
    {
        // A null selection falls back to slot 0 when read, so reads yield slot 0 rather than null.
        get
        {
            if (m_selectedItem == null)
            {
                m_selectedItem = m_pageItemList[0];
            }
            return m_selectedItem;
        }
        // Setting null gives slot 0 the selected tint when it holds an item, matching the fallback
        // on the next read.
        set
        {
            if (value == null && m_pageItemList[0].m_id != -1)
            {
                m_pageItemList[0].m_foregroundSprite.color = new Color32(255, 255, 255, 255);
            }
            m_selectedItem = value;
        }
    }
    public List<PackgeItem> m_pageItemList = new List<PackgeItem>();
    public void Start()
    {
        m_env = DataEnvironment.m_instance;
        // Only slots already in m_pageItemList get click handlers, so the list must be filled
        // before Start.
        AddPackgeItemEvent();     
    }
    public void ConsumptionItem(int num)
    {
        // Goes through the setter, so using more than is held clamps to 0. Example: 3 held, 5 used
        // gives 0 and empties the slot.
        SelectedItem.Num = SelectedItem.Num - num;
        if (m_selectedItem.Num == 0)
        {
            // Copies each following slot one place forward from the emptied slot and stops at the
            // first empty slot. Example with five slots A, B, C, -1, -1 and A used up: slots 0 to
            // 2 take B, C and the empty slot 3. Slot 3 is empty, so the loop breaks.
            for (int i = SelectedItem.m_serialId; i < m_pageItemList.Count - 1; i++)
            {
                if (m_pageItemList[i].m_id != -1)
                {
                    m_pageItemList[i].m_id = m_pageItemList[i + 1].m_id;
                    m_pageItemList[i].Num = m_pageItemList[i + 1].Num;
                    m_pageItemList[i].m_foregroundSprite.spriteName = m_pageItemList[i + 1].m_foregroundSprite.spriteName;
                    m_pageItemList[i].m_foregroundSprite.color = new Color32(254, 255, 255, 255);
                    if (i + 1 == m_pageItemList.Count - 1)
                    {
                        m_pageItemList[i + 1].m_id = -1;
                        m_pageItemList[i + 1].Num = 0;
                        m_pageItemList[i + 1].m_foregroundSprite.color = new Color32(254, 255, 255, 255);
                        m_pageItemList[i + 1].m_foregroundSprite.spriteName = "null";
                    }
                }
                else
                {
                    break;
                }

            }
            // The last slot has nothing after it to shift in, so it is emptied here.
            if (m_selectedItem.m_serialId == m_pageItemList.Count - 1)
            {
                m_selectedItem.m_id = -1;
                m_selectedItem.m_foregroundSprite.color = new Color32(254, 255, 255, 255);
                m_selectedItem.m_foregroundSprite.spriteName = "null";
            }
            // The next read of SelectedItem falls back to slot 0.
            SelectedItem = null;
        }     
    }
    /// <summary>
    /// 使用道具
    /// </summary>
    public void UseItem()
    {
        if (SelectedItem != null)
        {
            // Because the getter falls back to slot 0, an unpicked selection sends slot 0's serial
            // id.
            GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_USE_ITEM_REQ(SelectedItem.m_serialId), false);
            m_propsInfoBox.CloseBox();
        }
    }
    /// <summary>
    ///添加道具
    /// </summary>
    public void AddPackgeItem(int id, int num, string spriteName)
    {
        // Scans front to back. A slot already holding the id with a count under 99999 stacks the
        // amount. Otherwise the first empty slot takes the item. A matching slot at 99999 or more
        // is passed over, so the item lands in the next empty slot. A page with neither leaves the
        // add undone.
        for (int i = 0; i < m_pageItemList.Count; i++)
        {
            if (m_pageItemList[i].m_id == -1)
            {
                PackgeItem packageItem = m_pageItemList[i];
                packageItem.m_id = id;
                packageItem.Num += num;
                packageItem.m_foregroundSprite.spriteName = spriteName;
                packageItem.m_foregroundSprite.MakePixelPerfect();
                // Slot 0 receives the selected tint when it takes a new item.
                if (i == 0)
                {
                    packageItem.m_foregroundSprite.color = new Color32(255, 255, 255, 255);
                }
                break;
            }
            else if (m_pageItemList[i].m_id == id && m_pageItemList[i].Num < 99999)
            {
                m_pageItemList[i].Num += num;
                break;
            }

        }
    }
    public void SetPackgeItem(int id, int num, string spriteName)
    {
        // The slot that holds the id, else the first empty one, is set to the count.
        for (int i = 0; i < m_pageItemList.Count; i++)
        {
            PackgeItem packageItem = m_pageItemList[i];
            if (packageItem.m_id != id && packageItem.m_id != -1) continue;
            packageItem.m_id = id;
            // The count replaces the old one rather than adding to it, with no stack limit. A
            // count of 0 or less keeps the id but hides the label.
            packageItem.Num = num;
            packageItem.m_foregroundSprite.spriteName = spriteName;
            packageItem.m_foregroundSprite.MakePixelPerfect();
            break;
        }
    }
    //清理道具
    public void ClearPackge()
    {
        // The selection reset comes first, so slot 0 gets its selected tint while it still holds
        // an item. The loop then empties slots until the first empty one.
        SelectedItem = null;
        for (int i = 0; i < m_pageItemList.Count; i++)
        {
            if (m_pageItemList[i].m_id == -1)
            {
                break;
            }
            else
            {
                m_pageItemList[i].m_id = -1;
                m_pageItemList[i].Num = 0;
                m_pageItemList[i].m_foregroundSprite.spriteName = "null";
            }
        }
    }
    /// <summary>
    ///从编辑器查找所有的item
    /// </summary>
    public void FindPackgeItem()
    {
        if (m_pageItemList.Count > 0)
        {
            m_pageItemList.Clear();
        }
        // Slots follow child hierarchy order, and each gets a serial id and the name "item" plus
        // its index, such as "item2". PropsInfoBox.OnClick matches on that name. At least one
        // child is needed, since slot 0 is selected directly.
        m_pageItemList.AddRange(GetComponentsInChildren<PackgeItem>());
        m_selectedItem = m_pageItemList[0];
        for (int i = 0; i < m_pageItemList.Count; i++)
        {
            m_pageItemList[i].m_serialId = i;
            m_pageItemList[i].gameObject.name = "item" + i;
            m_pageItemList[i].m_foregroundSprite.color = new Color32(254, 255, 255, 255);
        }
        m_selectedItem.m_foregroundSprite.color = new Color32(255, 255, 255, 255);
    }

    void AddPackgeItemEvent()
    {
        int count = m_pageItemList.Count;
        for (int i = 0; i < count; i++)
        {
            // Each click untints the previous selection, then selects and tints the clicked slot.
            // A filled slot shows its info and an empty slot closes the box.
            UIEventListener.Get(m_pageItemList[i].gameObject).onClick = x =>
            {
                if (SelectedItem == null)
                {
                    SelectedItem = m_pageItemList[0];
                }
                SelectedItem.m_foregroundSprite.color = new Color32(254, 255, 255, 255);
                SelectedItem = x.GetComponent<PackgeItem>();
                SelectedItem.m_foregroundSprite.color = new Color32(255, 255, 255, 255);
                if (SelectedItem.m_id != -1)
                {
                    Article pInfo = m_env.ArticleManage.GetItemByArticleId(SelectedItem.m_id);
                    Debug.Log(pInfo.ArticleType + " 道具类型");
                    switch (pInfo.ArticleType)
                    {
                        // Article type 1 uses the two-panel equipment view. Article id 0 is looked
                        // up as the right-hand piece and shown only if it is an Equipment.
                        case 1:
                            Equipment equipment = m_env.ArticleManage.GetItemByArticleId(pInfo.Id) as Equipment;
                            int suitId = 0;
                            Equipment suitEquipment = null;
                            if (suitId != -1)
                            {
                                suitEquipment = m_env.ArticleManage.GetItemByArticleId(suitId) as Equipment;
                            }
                            m_propsInfoBox.ShowEquipment(equipment, suitEquipment);
                            break;
                        default:
                            m_propsInfoBox.ShowBox(pInfo);
                            break;
                    }
                }
                else
                {
                    m_propsInfoBox.CloseBox();
                }

            };
        }
        //使用
        UIEventListener.Get(m_menuBtns[0]).onClick = btn =>
        {
            UseItem();

            // After a use, selection returns to slot 0 when it still holds an item.
            if (m_pageItemList[0].m_id != -1)
            {
                SelectedItem = m_pageItemList[0];
            }
        };
        //丢弃
        UIEventListener.Get(m_menuBtns[1]).onClick = btn =>
        {
            // Uses the same slot 0 fallback as UseItem when nothing was picked.
            GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_DISCARD_ITEM_REQ(SelectedItem.m_serialId), false);
            m_propsInfoBox.CloseBox();
        };
    }
}
