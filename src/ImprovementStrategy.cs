using UnityEngine;

public class ImprovementStrategy   {



    /// <summary>
    /// Display names for stats, shown in Chinese in the game's UI. PropsInfoBox indexes them
    /// by PropertyId, so reordering the names would change which stat each id shows.
    /// </summary>
    public static  readonly  string[] propertyNames =new string[]{"伤害力下限",
								"伤害力上限",
	    						"武力",
	    						"敏捷",
	    						"智力",
	    						"耐力",
	    						"精神",
	    						"护甲",
	    						"法抗",
	    						"精准",
	    						"招架",
	    						"暴击",
	    						"速度",
	    						"生命最大值点数",
	    						"法力最大值点数",
	    						"生命最大值比例",
	    						"法力最大值比例",
	    						"每五秒生命回复",
	    						"每五秒法力回复",
	    						"坚韧",
	    						"必杀",
	    						"破击",
	    						"抵挡"
	    						};

	private byte propertyId;


	/// <summary>
	/// The meaning of each entry is not defined here. EnhanceLevel alongside suggests values may be
	/// per enhancement level.
	/// </summary>
	private short[] values;



	private byte enhanceLevel;
	public ImprovementStrategy(){}



	public byte PropertyId{
		get{ return propertyId;}
		set{this.propertyId = value;}
	}
	
	public short[] Values{
		get{return this.values;}

		set{values = value;}

	}

	public byte EnhanceLevel{
		get{return  this.enhanceLevel;}
		set{this.enhanceLevel = value;}
	}
}
