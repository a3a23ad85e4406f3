/*
 * A summoned LivingObject that records its owner id, a throw time, a type, a master type, and
 * mirror ids with matching x and y arrays.
 */
using System;
using UnityEngine;


public class EntitySummoned : LivingObject
{
    private byte type;

    public int OwnerId	//	召唤物的主人
	{ get; set; }

	public int ThrowTime 
	{ get; set; }

	public byte Type {
        get { return type; }
        set { type = value; }
    }


    public int[] mirrorsID
    { get; set; }

    public short[] mirrorsX
    { get; set; }

    public short[] mirrorsY
    { get; set; }

    public byte MasterType
    { get; set; }
       

    public EntitySummoned()
    {

	}

    /// <summary>
    /// FieldChangeEvent copies this value into ObjectType; EffectSummoned returns 3.
    /// </summary>
    public override byte GetClassType()
    {
        return 2;
    }

    protected override void ResetColor()
    {
    }
}
