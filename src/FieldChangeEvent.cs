/*
 * Describes a change to one field of a game object. The object is identified by its class type and
 * id, and the field by its id. The new value arrives as raw bytes with a type tag. GetObjectValue
 * decodes ValueData according to ValueType, stores the result in Value and returns it, so
 * ValueData and ValueType must be set first. BinaryReader reads little-endian and
 * NetworkToHostOrder swaps the bytes on little-endian hosts, so multi-byte numbers are decoded as
 * big-endian.
 */
using System;
using System.IO;
using System.Net;
using System.Collections.Generic;
using UnityEngine;

public class FieldChangeEvent
{
    /// <summary>
    /// Type tags for ValueType; GetObjectValue switches on these values.
    /// </summary>
    public const Byte BYTE = 0;
    public const Byte SHORT = 1;
    public const Byte INT = 2;
    public const Byte LONG = 3;
    public const Byte CHAR = 4;
    public const Byte STRING = 5;
    public const Byte BOOL = 6;
    public const Byte BYTEARRAY = 7;
    public const Byte INTARRAY = 8;
    public const Byte BOOLARRAY = 9;
    public const Byte SHORTARRAY = 10;

    protected byte objectType;
    protected int objectId;
    protected byte fieldId;
    protected object value;
    protected byte valueType;
    protected byte[] valueData;

    public FieldChangeEvent()
    {

    }

    public FieldChangeEvent(LivingObject living, byte fieldId, UnityEngine.Object value)
    {
        // ObjectType comes from the living object's GetClassType, for example 2 for
        // EntitySummoned.
        this.objectType = living.GetClassType();
        this.objectId = living.Id;
        this.fieldId = fieldId;
        this.value = value;
    }

    public Byte ObjectType
    {
        get { return objectType; }
        set { objectType = value; }
    }

    public int ObjectId
    {
        get { return objectId; }
        set { objectId = value; }
    }

    public Byte FieldId
    {
        get { return fieldId; }
        set { fieldId = value; }
    }

    public object Value
    {
        get { return value; }
        set { this.value = value; }
    }

    public Byte ValueType
    {
        get { return valueType; }
        set { valueType = value; }
    }

    public Byte[] ValueData
    {
        get { return valueData; }
        set { valueData = value; }
    }
    public object GetObjectValue() 
    {
        int length = 0;

        // A null ValueData makes the MemoryStream constructor throw before any decoding.
        using (MemoryStream ms = new MemoryStream(ValueData))
        {
            using (BinaryReader br = new BinaryReader(ms))
            {
                //先分析数据类型
                switch (ValueType)
                {
                    case INTARRAY:
                        // The element count is the byte count divided by four, so 10 bytes give 2
                        // ints and the last 2 bytes are ignored.
                        length = ValueData.Length / 4;
                        List<Int32> intList = new List<Int32>();
                        for (int i = 0; i < length; i++)
                        {
                            // Bytes 00 00 01 02 decode to 258.
                            Int32 value = IPAddress.NetworkToHostOrder(br.ReadInt32());
                            intList.Add(value);
                        }

                        // Value holds a List<Int32>, so callers must cast to that exact list type.
                        Value = intList;

                        break;
                    case SHORTARRAY:
                        length = valueData.Length / 2;
                        List<Int16> shortList = new List<Int16>();
                        for (int i = 0; i < length; i++)
                        {
                            Int16 value = IPAddress.NetworkToHostOrder(br.ReadInt16());
                            shortList.Add(value);
                        }
                        Value = shortList;
                        break;
                    case BYTE:
                        // Read as signed, so byte 0xFF gives -1.
                        Value = br.ReadSByte();
                        break;
                    case SHORT:
                        Value = IPAddress.NetworkToHostOrder(br.ReadInt16());
                        break;
                    case INT:
                        Value = IPAddress.NetworkToHostOrder(br.ReadInt32());
                        break;
                    case LONG:
                        Value = IPAddress.NetworkToHostOrder(br.ReadInt64());
                        break;
                    case CHAR:
                        Debug.LogError("读取方法没测试过");
                        Value = br.ReadChar();
                        break;
                    case STRING:
                        Value = GameMessageFactory.ReadUTF8String(br);
                        break;
                    case BOOL:
                        // ReadBoolean treats any nonzero byte as true.
                        Value = br.ReadBoolean();
                        break;
                    case BYTEARRAY:
                        length = ValueData.Length;
                        List<sbyte> byteList = new List<sbyte>();
                        for (int i = 0; i < length; i++)
                        {
                            sbyte value = br.ReadSByte();
                            byteList.Add(value);
                        }

                        Value = byteList;

                        break;
                    default:
                        // An unknown type only logs, and the method then returns whatever Value
                        // already held.
                        Debug.LogError("当前这个类型为？ "+valueType);
                        break;
                }
            }
        }

        return Value;
    }
}
