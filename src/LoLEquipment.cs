/*
 * Holds one equipment item's data: icon id, prices, the ids of items it can be combined into, and
 * parallel arrays of property ids and values. Init copies the name, parent count and both
 * descriptions from the entry DataEnvironment returns for the same icon. The static propertyName
 * table gives display labels for property id bytes. IsParentFull compares the progress count
 * against the parent count.
 */
using UnityEngine;
using System.Collections.Generic;
public class LoLEquipment
{
	/// <summary>
	/// Filled once by the static constructor; Add throws on a repeated key, so each id may appear
	/// only once there.
	/// </summary>
	public static Dictionary<byte,string> propertyName;
	public byte m_icon{get;set;}// 图标id
	public short m_sellPrice{get;set;}// 卖出价格
	public byte[] m_nextEquipments{get;set;}// 可以下一步合成的装备列表
	public byte m_parentNum{get;set;}
	public float m_progress{get;set;}
	public byte m_nextProgress{get;set;}
	public byte[] m_properties{get;set;}
	public short[] m_values{get;set;}
	
	public string m_name{get;set;}// 装备名称
    public short m_price{get;set;}// 装备价格
    public short m_composePrice{get;set;}// 装备升级价格
    
    public sbyte m_tempFoodInTable{get;set;}
    public string m_disc{get;set;}// 装备描述
    public string m_buffDisc{get;set;}
    
    
	public override string ToString ()
	{
		string text = "Icon:"+m_icon+",SellPrice:"+m_sellPrice;
		text+=",NextEquip:";
		// m_nextEquipments must not be null; each id is followed by a comma, so ids {4,9} give
		// "NextEquip:4,9,foodInTable: ".
		for(int index = 0; index<m_nextEquipments.Length; index++)
		{
			text += m_nextEquipments[index]+",";
		}
		text += "foodInTable: "+m_tempFoodInTable;
		return text;
	}
	
	public void  Init ()
	{
		// Icon 0 skips the lookup and leaves name and descriptions unchanged; only these four
		// fields are copied, and prices and properties keep their own values.
		if(m_icon!=0){
			LoLEquipment equipment = DataEnvironment.m_instance.GetEquipmentByIcon(m_icon);
			m_name = equipment.m_name;
			m_parentNum = equipment.m_parentNum;
			m_disc = equipment.m_disc;
			m_buffDisc = equipment.m_buffDisc;
		}
		
	}
	public bool  IsParentFull ()
	{
		// Exact equality only: with m_parentNum 2, it is true at progress 2 and false at 1 or 3.
		return m_nextProgress == m_parentNum;
	}
	static LoLEquipment ()
	{
		propertyName = new Dictionary<byte, string>();
		propertyName.Add(3,"生命");
		propertyName.Add(108,"回血");
		propertyName.Add(6,"攻击");
		propertyName.Add(107,"吸血");
		propertyName.Add(110,"攻速");
		propertyName.Add(111,"暴击");
		propertyName.Add(15,"移速");
		propertyName.Add(19,"法力");
		propertyName.Add(112,"回蓝");
		propertyName.Add(22,"法强");
		propertyName.Add(115,"冷却");
		propertyName.Add(28,"物抗");
		propertyName.Add(31,"法抗");
		propertyName.Add(109,"穿甲");
		propertyName.Add(102,"疾步");
		propertyName.Add(113,"法穿");
		propertyName.Add(33,"工资");
		propertyName.Add(104,"灵体");
	}
}
