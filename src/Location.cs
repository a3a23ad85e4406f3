/// <summary>
/// Describes a position on a named map: X and Y coordinates, the map's width and height, and arrays
/// of monster and NPC type ids. The properties are plain get and set with no checks, and they store
/// the arrays by reference.
/// </summary>
public class Location{
    private string mapName;
    private int x;
    private int y;
    private int[] monsterTypes;
    private int[] npcShowTypes;


    public Location(){}

    public short mapWidth { get; set; }

    public short mapHeight { get; set; }

    public string MapName{
        get{return mapName;}
        set{mapName = value;}
    }

    public int X{
        get{return x;}
        set{x = value;}
    }

    public int Y{
        get{return y;}
        set{y = value;}
    }

    public int[] MonsterTypes{
        get{return monsterTypes;}
        set{monsterTypes = value;}
    }

    public int[] NpcShowTypes{
        get{return npcShowTypes;}
        set{npcShowTypes = value;}
    }
}
