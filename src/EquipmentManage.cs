/*
 * Builds a display-only copy of the player model under this panel, gathers the panel's equipment
 * slot items and records which article sits in each slot. FindEquipmentItem must run before
 * SetEquipmentItemIcon, because cell indices refer to positions in the list it fills. The model is
 * created lazily on first read of PlayerModel, so replace may trigger that creation.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipmentManage : MonoBehaviour
{
	private PlayerRole m_playerModel;
	/// <summary>
	/// Offset scaled from a 1280x800 layout. At 1920x1200 it is (-300, -465, -314). It is computed
	/// once, in Awake, as Unity lets no constructor or field initializer read the screen size.
	/// </summary>
	private Vector3 playerPosition;

	void Awake()
	{
		playerPosition = new Vector3(-200 * (Screen.width * 1f / 1280f), -310 * (Screen.height * 1f / 800f), -314);
	}

    /// <summary>
    /// Cell index to article id; GetEquipmentHash reports -1 for any cell never stored.
    /// </summary>
    private Dictionary<int, int> m_equipmentHash = new Dictionary<int, int>();
    public List<PackgeItem> m_equipmentItems = new List<PackgeItem>();

    public PlayerRole PlayerModel
    {
        get
        {
            if (m_playerModel == null)
            {
                // Creates the model once, disables its PlayerRole script, parents it to this panel
                // at the screen-scaled offset and scales it by 200.
                m_playerModel = MappingManage.CreateGameObject(
                    0,
                    DataEnvironment.m_instance.ControlPlayer.MyCareer + string.Empty).GetComponent<PlayerRole>();
                m_playerModel.enabled = false;
                m_playerModel.transform.parent = transform;
                m_playerModel.transform.localPosition = playerPosition;
                m_playerModel.transform.localScale = Vector3.one * 200;
                m_playerModel.gameObject.AddComponent<ObservePlayRole>();
            }
            // Rotation is reset on every read, so any turning of the model is undone the next time
            // PlayerModel is fetched.
            m_playerModel.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
            return m_playerModel;
        }
        set { m_playerModel = value; }
    }

    public void FindEquipmentItem()
    {
        m_equipmentItems.Clear();
        UIGrid[] grids = transform.Find("EquipmentContainer").GetComponentsInChildren<UIGrid>();
        int count = 0;
        for (int i = 0; i < grids.Length; i++)
        {
            PackgeItem[] items = grids[i].GetComponentsInChildren<PackgeItem>();
            // The numbering runs on across grids: two grids of four items give eitem0 to eitem7.
            for (int j = 0; j < items.Length; j++) items[j].name = "eitem" + count++;
            m_equipmentItems.AddRange(items);
        }
    }
	//设置装备item背景框的图标
	public void SetEquipmentItemIcon(int cellindex,string iconId,int articleId){
		UISprite sprite = m_equipmentItems[cellindex].m_foregroundSprite;
		sprite.spriteName = iconId;
		sprite.MakePixelPerfect();
        // Cell 7 gets its icon but no stored id, so GetEquipmentHash(7) returns -1 unless an id
        // was stored for it elsewhere.
        if (cellindex == 7) return;
        if (!m_equipmentHash.ContainsKey(cellindex))
        {
            m_equipmentHash.Add(cellindex, articleId);
        }
        else
        {
            m_equipmentHash[cellindex] = articleId;
        }
    }
    
	public int GetEquipmentHash(int cellindex)
    {
        if (m_equipmentHash.ContainsKey(cellindex)) return m_equipmentHash[cellindex];
        return -1;
    }
    
	public void replace(int[] avatarclothes){
		//检查节点是否处于激活状态
		if(gameObject.transform.gameObject.activeSelf){
			//目前只控制衣服和裤子的替换，则只循环0-1次
			for (int i = 0; i < 2; i++)
			{
				// Reads only the first two entries, so avatarclothes needs at least two elements.
				PlayerModel.m_replaceEquipments[i].Replace(avatarclothes[i]);
			}		
		}
	}
}
