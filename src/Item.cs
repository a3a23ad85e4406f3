/*
 * Holds one item's state as plain fields behind get/set properties that do no checking, so callers
 * set and read each value directly.
 */
using UnityEngine;

public class Item  {


	public const byte INBED_MAX_NUM = 3;
	
	/// <summary>
	/// Starts at -1 until set; setting it does not change Article, so callers must keep the two in
	/// step.
	/// </summary>
	private int articleId = -1;

	private Article article;
	
	private byte number;
	private bool bound;
	private byte enhanceLevel;
	private long overTime;

	/// <summary>
	/// Starts as an empty array, not null, so Inbeds can be read before it is ever set.
	/// </summary>
	private int[] inbeds = new int[0];
	public Item(){}
	
	public int ArticleId{
		get{return this.articleId;}
		set{this.articleId = value;}
	}
	
	public Article Article{
		get{return this.article;}
		set{this.article = value;}
	}
	
	public byte Number{
		get{return this.number;}
		set{this.number = value;}
	}
	
	public bool Bound{
		get{return this.bound;}
		set{bound = value;}
	}
	
	public byte EnhanceLevel{
		get{return this.enhanceLevel;}
		set{this.enhanceLevel = value;}
	}
	
	public long OverTime{
		get{return this.overTime;}
		set{this.overTime = value;}
	}
	
	
	public int[] Inbeds{
		get{return this.inbeds;}
		set{this.inbeds = value;}
	}
}
