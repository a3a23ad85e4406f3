/// <summary>
/// Catalogue entry that ArticleManager builds from the XML asset; Equipment extends it with
/// equip-only fields.
/// </summary>
public class Article
{
	/// <summary>
	/// Values for Material; MATERIAL_JEWEL continues the same numbering.
	/// </summary>
	public const int MATERIAL_FABRIC = 0;//布料
	public const int MATERIAL_METAL = 1; //金属
	public const int MATERIAL_LIQUID = 2;//液态

    public const int MATERIAL_JEWEL = 3;//珠宝

    /// <summary>
    /// Powers of two so they can be combined as bits, but ArticleManager treats only an ArticleType
    /// exactly equal to EQUIPABLE as equipment.
    /// </summary>
    public const byte EQUIPABLE = 1;
    public const byte USABLE = 2;
    public const byte THROWABLE = 4;
    public const byte ENHANCABLE = 8;
    public const byte INBED = 16;


    private int id;
    private byte otype;
    private short icon;
    private byte colorType;
    private string name;
    private string description;
    private byte material;//种类
    private byte articleType;
    private int sellPrice;


    public int Id {
		get {
			return id;
		}
		set {
			this.id = value;
		}
	}

	

    public byte Otype
    {
        get { return otype; }
        set { otype = value; }
    }
    

    public short Icon
    {
        get { return icon; }
        set { icon = value; }
    }
    
    public byte ColorType
    {
        get { return colorType; }
        set { colorType = value; }
    }
    

    public string Name
    {
        get { return name; }
        set { name = value; }
    }
    


    public string Description
    {
        get { return description; }
        set { description = value; }
    }

    public byte Material{
		get {return material;}
		set {material = value;}
	}

    

    public byte ArticleType
    {
        get { return articleType; }
        set { articleType = value; }
    }
    

    public int SellPrice
    {
        get { return sellPrice; }
        set { sellPrice = value; }
    }
    

}
