/*
 * Converts between game messages and the byte frames exchanged with the server, using only static
 * members. Incoming bytes go through ParsingByte, which splits a receive buffer into packets,
 * reverses each packet's XOR with Magic and fills Message objects whose m_buffer holds only the
 * body; HandleMessage then routes each one by its type code to a NetworkHandle method. Each
 * Construct_ method builds an outgoing Message whose m_buffer is a whole frame: a 4-byte length, a
 * 4-byte type and a 4-byte sequence number, big-endian, followed by the body, with strings written
 * by ConvertUTFByte. Request sequence numbers are drawn from the shared counter s_sequnceNum. The
 * remaining members keep per-type tallies and render them, and networkInfoLines, as text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Net.Sockets;
using System.IO;
using System.Text;
using System.Net;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

/// <summary>
/// Every member is static, so callers never create an instance, and s_sequnceNum and the statistics
/// collections are shared by every caller.
/// </summary>
public class GameMessageFactory {

    /// <summary>
    /// Returned by ParsingByte instead of a leftover count when a decoded length is below 12 or
    /// larger than the whole receive buffer. Because it is negative, it cannot be mistaken for a
    /// byte count.
    /// </summary>
    public const int MESSAGE_LENGTH_OVERFLOW = -10;
    /// <summary>
    /// Equals what ParsingByte returns when the bytes it was given formed only complete packets, so
    /// nothing is carried over to the front of the buffer.
    /// </summary>
    public const int SOCKET_RECEIVE_PERFECT = 0;                        //网络粘包处理
    /// <summary>
    /// Next sequence number for outgoing requests. Each request constructor post-increments it, so
    /// the first request gets 0, the next 1, and so on. Reply builders such as
    /// Construct_TIME_SYNC_RES take a sequence number as a parameter and leave this counter alone.
    /// </summary>
    public static int s_sequnceNum = 0;

    /// <summary>
    /// Width of the big-endian length field. In an incoming packet it follows the one-byte XOR key;
    /// in an outgoing frame it comes first. The value it holds counts these 4 bytes plus the type,
    /// the sequence number and the body, but not the key byte.
    /// </summary>
    private static readonly int NUM_BYTES_OF_MESSAGE_LEN = 4;  //描述包长的字号长数（）
    /// <summary>
    /// Per-type totals kept by AddMessageCount and printed by GetPrintMessageCounts. The keys are
    /// whatever strings the caller passes.
    /// </summary>
    public static Dictionary<string, int> messageCounts = new Dictionary<string, int>();
    /// <summary>
    /// Per-type counts and lists of timestamps, kept by AddMessageTime and printed by
    /// GetPrintMessageTimes.
    /// </summary>
    public static Dictionary<string, NetWorkInfo> messageTimes = new Dictionary<string, NetWorkInfo>();
    /// <summary>
    /// Lines printed as they are, one per CRLF-ended line, by GetPrintNetworkInfoLines.
    /// </summary>
    public static List<string> networkInfoLines = new List<string>();

    /**
    * 根据协议头，解析收到的协议，将其分发到NetworkHandle中处理
    */
    public static void HandleMessage(Message[] msgAry, NetworkHandle handle)
    {
        // Messages are handled in array order, one at a time. An empty array does nothing.
        foreach (Message msg in msgAry)
        {

            // Runs for every message before the switch, including types that have no case below.
            // Because the removal happens before the handler is called, it has already been done
            // if the handler later throws.
            GlobalManage.m_globaManage.GameClient.RemoveWaitWindowList(msg.m_seqNum);


            // m_type is an int, so a code with the top bit set, such as 0x80000023, is negative
            // after ParsingByte; casting to uint lets it match the hex case labels. In the request
            // and reply pairs in this file, the reply type is the request type with the top bit
            // added: Construct_CLIENT_LOGIN_REQ sends 0xFF002, and 0x800FF002 goes to
            // DoHandle_CLIENT_LOGIN_RES.
            switch ((uint)msg.m_type)
            {
                case 0x80000023:
                    handle.DoHandle_ENTER_GAME_RES(msg);
                    break;

                case 0x20:
                    handle.DoHandle_AROUND_CHANGE_REQ(msg);
                    break;
                case 0x28:
                    handle.DoHandle_AROUND_FIELD_CHANGE_REQ(msg);
                    break;
                case 0x41:
                    handle.DoHandle_ACTIVE_SKILL_DATA_REQ(msg);
                    break;
                case 0x43:
                    handle.DoHandle_TARGET_SKILL_BROADCAST_REQ(msg);
                    break;

                case 0x47:
                    handle.DoHandle_GROUND_SKILL_BROADCAST_REQ(msg);
                    break;
                case 0x48:
                    handle.DoHandle_TARGET_EFFECT_BROADCAST_REQ(msg);
                    break;
                case 0x45:
                    handle.DoHandle_SELF_SKILL_BROADCAST_REQ(msg);
                    break;//（自身技能进入CD）
                case 0x49:
                    handle.DoHandle_GROUND_EFFECT_BROADCAST_REQ(msg);
                    break;
                case 0x4B:
                    handle.DoHandle_MULTI_GROUND_EFFECT_BROADCAST_REQ(msg);
                    break;
                case 0x50:
                    handle.DoHandle_ADD_BUFF_REQ(msg);
                    break;
                case 0x51:
                    handle.DoHandle_REMOVE_BUFF_REQ(msg);
                    break;
                case 0x4A:
                    handle.DoHandle_REMOVE_COOLDOWN_REQ(msg);
                    break;
                case 0x80000060:
                    handle.DoHandle_QUERY_EQUIPMENT_TABLE_RES(msg);
                    break;
                case 0x61:
                    handle.DoHandle_EQUIPMENT_TABLE_NOTIFY_REQ(msg);
                    break;
                case 0xF01:
                    handle.DoHandle_MESSAGE_PUSH_REQ(msg);
                    break;
                case 0xC1:
                    handle.DoHandle_SET_POSITION_REQ(msg);
                    break;
                case 0xC2:
                    handle.DoHandle_NEXT_LOCATION_REQ(msg);
                    break;
                case 0xC4:
                    handle.DoHandle_REPLAY_LOCATION_REQ(msg);
                    break;
                case 0x1F04:
                    handle.DoHandle_CONFIRM_WINDOW_REQ(msg);
                    break;
                case 0x29:
                    handle.DoHandle_MOVETRACE_NOTIFY_REQ(msg);
                    break;

                case 0x8000AA00:
                    handle.DoHandle_QUERY_TOPOLOGICALDIAGRAM_RES(msg);
                    break;
                // 0x21 is also the type that Construct_SELF_CHANGE_REQ sends, so this code is used
                // in both directions.
                case 0x21:
                    handle.DoHandle_SELF_CHANGE_REQ(msg);
                    break;
                case 0x26:
                    handle.DoHandle_FLOAT_NUMBER_NOTIFY_REQ(msg);
                    break;
                case 0x800FF001:
                    handle.DoHandle_CLIENT_REGISTER_RES(msg);
                    break;
                case 0x800FF002:
                    handle.DoHandle_CLIENT_LOGIN_RES(msg);
                    break;
                case 0x800FF00D:
                    handle.DoHandle_SERVER_LIST_RES(msg);
                    break;
                case 0xFF00A:
                    handle.DoHandle_CLIENT_NOTICE_RES(msg);//公告
                    break;
                case 0x8000F004://快速登陆
                    handle.DoHandle_USER_LOGIN_RES(msg);
                    break;
                case 0x8000F012://免费金币
                    handle.DoHandle_FREE_COIN_RES(msg);
                    break;
                case 0x800FF00E:
                    handle.DoHandle_BOOST_RES(msg);
                    break;
                case 0x80000011:
                    handle.DoHandle_GET_PLAYERS_RES(msg);
                    break;
                case 0x80000012:
                    handle.DoHandle_SELECT_PLAYER_RES(msg);
                    break;
                case 0x80000014:
                    handle.DoHandle_CAREER_SKILL_RES(msg);
                    break;
                case 0x80000009:
                    handle.DoHandle_OFF_LINE_RES(msg);
                    break;

                case 0x34:
                    handle.DoHandle_KNAPSACK_CELL_NOTIFY_REQ(msg);
                    break;
                case 0x80000030:
                    handle.DoHandle_QUERY_ARTICLE_RES(msg);
                    break;
                case 0x80000032:
                    handle.DoHandle_QUERY_USEABLEITEM_RES(msg);
                    break;
                case 0x80000033:
                    handle.DoHandle_QUERY_KNAPSACK_RES(msg);
                    break;
                case 0x80008000:
                    handle.DoHandle_GET_ACCEPTABLE_TASK_RES(msg);
                    break;
                case 0x8001:
                    handle.DoHandle_ADD_ACCEPTABLE_TASK_REQ(msg);
                    break;
                case 0x8002:
                    handle.DoHandle_REMOVE_ACCEPTABLE_TASK_REQ(msg);
                    break;
                case 0x80008003:
                    handle.DoHandle_TASK_INFO_RES(msg);
                    break;
                case 0x8005:
                    handle.DoHandle_TASK_ENTITY_NOTIFY_REQ(msg);
                    break;
                case 0x8006:
                    handle.DoHandle_ADD_TASK_ENTITY_REQ(msg);
                    break;

                case 0x8007:
                    handle.DoHandle_REMOVE_TASK_ENTITY_REQ(msg);
                    break;

                case 0x80008008:
                    handle.DoHandle_QUERY_TASK_PAK_RES(msg);
                    break;

                case 0x8009:
                    handle.DoHandle_ACHIEVE_TASK_ENTITY_REQ(msg);
                    break;
                case 0x8000FF05:
                    handle.DoHandle_QUERY_RANDNAME_RES(msg);
                    break;
                case 0x4000://进入战场
                    handle.DoHandle_BATTLE_FIELD_OPEN_REQ(msg);
                    break;
                case 0x80005006://查询战场列表
                    handle.DoHandle_QUERY_BATTLEFIELDS_RES(msg);
                    break;

                case 0x80005008://报名
                    handle.DoHandle_BATTLEFIELD_APPLY_RES(msg);
                    break;

                case 0x05://系统提示
                    handle.DoHandle_SYSTEM_VIN_REQ(msg);
                    break;

                case 0x07:
                    handle.DoHandle_SYSTEM_ALERT_REQ(msg);
                    break;

                case 0x80000040:
                    handle.DoHandle_QUERY_ACTIVE_SKILL_RES(msg);
                    break;

                // Construct_TIME_SYNC_RES builds its reply under type 0x80000000, which is this
                // code with the top bit set.
                case 0x00:
                    handle.DoHandle_TIME_SYNC_REQ(msg);
                    break;
                case 0x01:
                    // The only type handled inside this class rather than by NetworkHandle; the
                    // time values are written straight into TimeHelp.
                    DoHandle_TIME_SETTING_REQ(msg, handle);
                    break;
                case 0x80000031:
                    handle.DoHandle_QUERY_EQUIPMENT_RES(msg);
                    break;
                case 0x81000001:
                    handle.DoHandle_MAIN_PAGE_RES(msg);
                    break;
                case 0x01000002:
                    handle.DoHandle_START_CHOOSE_HERO_REQ(msg);
                    break;//（所有玩家已进入选人界面）

                case 0x01000003:
                    handle.DoHandle_TEAM_HERO_OCQUPY_UPDATE_REQ(msg);
                    break;//（所有玩家已进入选人界面）

                case 0x01000008:
                    handle.DoHandle_EVERYONE_READY_TO_GO_REQ(msg);
                    break;//（先显示主界面,等加载界面时会用到）
                case 0x15:
                    handle.DoHandle_SET_SKILL_LEVELS_REQ(msg);
                    break;//（升级主动技能）
                case 0x16:
                    handle.DoHandle_LEVEL_UP_REQ(msg);
                    break;//（升级）
                case 0x8000000A:
                    handle.DoHandle_QUICK_START_RES(msg);
                    break;
                case 0x80000003:
                    handle.DoHandle_OPERATION_FAIL_RES(msg);//双方匹配队伍互动失败
                    break;
                case 0x1F0A:
                    handle.DoHandle_READ_STH_START_REQ(msg);//开始读条
                    break;
                case 0x1F0B:
                    handle.DoHandle_READ_STH_STOP_REQ(msg);//结束读条
                    break;

                case 0x5009:
                    handle.DoHandle_BATTLE_FIELD_CLOSE_REQ(msg);//战场关闭
                    break;
                case 0x8100000A:
                    handle.DoHandle_EQUIPMENT_ENVOLVE_RES(msg);//装备升级
                    break;
                case 0x8100000B:
                    handle.DoHandle_QUERY_ALL_EQUIPMENT_RES(msg);//查询所有装备
                    break;
                case 0x8000500A:
                    handle.DoHandle_BATTLEFIELD_CANCEL_RES(msg);//取消报名
                    break;
                case 0x8000500B:
                    handle.DoHandle_BATTLEFIELD_DOUBLE_REWARD_RES(msg);//翻倍奖励
                    break;
                case 0x8100000C:
                    handle.DoHandle_LOAD_PROGRESS_RES(msg);//进度
                    break;
                case 0x0100000D:
                    handle.DoHandle_KILL_NOTE_REQ(msg);//击杀播报
                    break;
                case 0x8000EA03:
                    handle.DoHandle_BUY_GOODS_RES(msg);//商店购买物品返回
                    break;
                case 0x800FFFA0:
                    handle.DoHandle_SORT_BOARD_RES(msg);//战场排行榜
                    break;
                case 0x8000F00A:
                    handle.DoHandle_THIRD_PAY_RES(msg);//第三方支付
                    break;
               default:
                    // Unknown codes are logged as lowercase hex without a 0x prefix and otherwise
                    // dropped. A negative m_type prints as its two's-complement bits, so
                    // 0x80000099 would log as "80000099".
                    GameConfig.Log("不存在的协议类型:  " + msg.m_type.ToString("x"));
                    break;
            }
        }
    }

    /* 
     * 解析字节流
     */
    public static int ParsingByte(byte[] buffer, List<Message> messageList, int infoLength)
    {
        // The reader starts at index 0 of buffer, and offset is advanced next to every read so
        // that it follows the reader's position.
        MemoryStream stream = new MemoryStream(buffer);
        BinaryReader br = new BinaryReader(stream);
        int offset = 0;

        // A packet takes more than 5 bytes: the 1-byte XOR key and the 4 length bytes come first,
        // and the length check below requires at least 8 more. When 5 or fewer bytes remain, the
        // loop ends and those bytes are handled after it.
        while (infoLength - offset > 5)
        {
            try
            {

                Message message = new Message();
                //混淆字节对接
                byte magicNum = br.ReadByte();
                // Accounts for the key byte that was just read.
                offset++;
                //读取数据包长度
                byte[] lenBuf = br.ReadBytes(NUM_BYTES_OF_MESSAGE_LEN);
                offset += NUM_BYTES_OF_MESSAGE_LEN;

                // Decodes only lenBuf, because ReadBytes returned a new array. The bytes in buffer
                // stay exactly as they were received, which matters when an unfinished packet is
                // moved to the front and decoded again on a later call.
                Magic(magicNum, lenBuf, 0, NUM_BYTES_OF_MESSAGE_LEN);
                // Example: decoded length bytes 00 00 00 14 give messageLen 20, which is a packet
                // taking 21 bytes in buffer once the key byte is counted.
                int messageLen = (int)ByteArrayToNumber(lenBuf, 0, NUM_BYTES_OF_MESSAGE_LEN);
                // A length under 12 cannot hold the length, type and sequence number read out
                // below, and a length over buffer.Length could never fit in this buffer. Either
                // way the method stops with MESSAGE_LENGTH_OVERFLOW; messages already added to
                // messageList stay there.
                if (messageLen > buffer.Length || messageLen < NUM_BYTES_OF_MESSAGE_LEN + 8)
                {
                    br.Close();
                    stream.Dispose();
                    return MESSAGE_LENGTH_OVERFLOW;
                }
                // Bytes of this packet still unread: type, sequence number and body.
                int length = messageLen - NUM_BYTES_OF_MESSAGE_LEN;
                if (length > (infoLength - offset))   //数据包没有读取完//把部分数据拷贝到接收缓冲区的开始位置，处理粘包拆包
                {
                    // Moves this packet, starting at its key byte (offset - 5), and everything
                    // after it to the front of buffer. Example: infoLength 30, the first packet
                    // used 21 bytes, and the second packet's header takes offset to 26 and gives
                    // messageLen 16. Its length of 12 is more than the 4 bytes left, so bytes 21
                    // to 29 move to 0 to 8 and 9 is returned; the first packet is already in
                    // messageList.
                    Array.Copy(buffer, offset - 5, buffer, 0, infoLength - offset + 5);
                    return infoLength - offset + 5;
                }
                //解码
                byte[] instructionBuffer = new byte[messageLen];
                // instructionBuffer holds the packet without its key byte: the decoded length at 0
                // to 3, then the still-encoded type, sequence number and body from index 4 onward.
                Array.Copy(lenBuf, 0, instructionBuffer, 0, NUM_BYTES_OF_MESSAGE_LEN);

                // Reads the rest of the packet directly after the header. The check above has
                // shown that this many bytes lie before infoLength.
                ReadFully(br, instructionBuffer, NUM_BYTES_OF_MESSAGE_LEN, length);

                offset += length;

                // Decodes from index 4 only. The length bytes were decoded already, and XORing
                // them a second time would restore their encoded values.
                Magic(magicNum, instructionBuffer, NUM_BYTES_OF_MESSAGE_LEN, length);

                // The type and sequence number are big-endian 4-byte fields at indexes 4 and 8.
                // The int casts keep all 32 bits, so a type such as 0x80000023 becomes negative,
                // which HandleMessage undoes with its uint cast.
                message.m_type = (int)ByteArrayToNumber(instructionBuffer, NUM_BYTES_OF_MESSAGE_LEN, 4);
                message.m_seqNum = (int)ByteArrayToNumber(instructionBuffer, NUM_BYTES_OF_MESSAGE_LEN + 4, 4);
                // The body starts at index 12, after 4 bytes of length, 4 of type and 4 of
                // sequence number. For messageLen 20 the body is 8 bytes; for the minimum of 12 it
                // is empty.
                byte[] messageBuffer = new byte[instructionBuffer.Length - 12];
                Array.Copy(instructionBuffer, 12, messageBuffer, 0, messageBuffer.Length);
                message.m_buffer = messageBuffer;
                messageList.Add(message);
            }
            catch
            {
                // Any exception while reading or decoding ends the loop. Packets already added
                // stay in messageList, and the count of bytes past offset is still returned below.
                br.Close();
                stream.Dispose();
                break;
            }
        }
        br.Close();
        stream.Dispose();
        // 把剩余的字节拷贝到缓冲区的开始位置，以待下次读取
        if (infoLength - offset <= 5)
        {
            // Moves the 0 to 5 leftover bytes to the start of buffer, so the buffer begins with
            // the unfinished header. Example: with 3 bytes past offset, they are copied to indexes
            // 0 to 2 and 3 is returned.
            Array.Copy(buffer, offset, buffer, 0, infoLength - offset);
        }
        // Number of bytes not turned into messages. After a normal pass these are the bytes just
        // moved to the front, and 0 means every byte formed a complete packet.
        return infoLength - offset;
    }

    public static void ReadFully(BinaryReader br, byte[] data, int offset, int length)
    {
        // Reads up to length bytes into data starting at offset, with one BinaryReader.Read call.
        br.Read(data, offset, length);
    }

    /**
        *  把固定长度的字节流转成一个整数
        *  @param byte[] bytes required  字节流
        *  @param int offset required
        *  @lenth 长度
        *  @return long
        */
    public static long ByteArrayToNumber(byte[] bytes, int offset, int numOfBytes)
    {
        // Builds a big-endian value in which the first byte is the most significant. Example:
        // bytes 00 00 01 2C with numOfBytes 4 give 0x01 shifted left by 8, which is 256, plus
        // 0x2C, which is 44, for 300. Up to 8 bytes fit in the long; ParsingByte casts its 4-byte
        // results to int.
        long num = 0;
        for (int count = 0; count < numOfBytes; count++)
            num |= ((long)(bytes[offset + count] & 0xff)) << (8 * (numOfBytes - 1 - count));
        return num;
    }

    /**
     * 将整数相应的基本数据字节数存入byte[], 注意： 大端模式(网络)： 左边是高字节 
     * @param n int required 数据
     * @param numOfBytes required 基本数据字节数
     * @return byte[] 
     */
    public static byte[] NumberToByteArray(int n, int numOfBytes)
    {
        // Inverse of ByteArrayToNumber: index 0 gets the highest of the requested bytes. With
        // numOfBytes 4 and n 28 the result is 00 00 00 1C. With numOfBytes 2 only the low 16 bits
        // survive, so 70000 (0x11170) becomes 11 70, which reads back as 4464.
        byte[] tmp = new byte[numOfBytes];
        for (int count = 0; count < numOfBytes; count++)
            tmp[count] = (byte)((n >> (8 * (numOfBytes - 1 - count))) & 0xff);
        return tmp;
    }

    /*
     * 将字符串转成带长度前缀的byte[]
     */
    private static byte[] ConvertUTFByte(String content)
    {
        List<byte> buffer = new List<byte>();//实例化一个可变数组
        // Encoding.GetBytes throws ArgumentNullException for a null string. Construct_ methods
        // with a try block catch it; the others pass it on to their caller.
        buffer.AddRange(UTF8Encoding.UTF8.GetBytes(content));
        // The prefix counts UTF-8 bytes, not characters. "abc" becomes 00 03 61 62 63, while 你
        // alone becomes 00 03 followed by its three bytes. The prefix is two bytes, so a string
        // longer than 65535 bytes gets only the low 16 bits of its count. ReadUTF8String reads the
        // same format back.
        buffer.InsertRange(0, NumberToByteArray(buffer.Count, 2));//前置必须2字节的长度
        return buffer.ToArray();
    }

    /**
     *  混淆解密 incomingMessage.length为4的倍数
     */
    public static void Magic(byte magicNum, byte[] data, int offset, int length)
    {
        // XOR with the same byte reverses itself, so one call encodes and a second call decodes.
        // Data is changed in place over indexes offset to offset + length - 1. Example: key 0x5A
        // turns 0x14 into 0x4E, and applying it again gives 0x14.
        length += offset;
        for (int i = offset; i < length; i++)
        {
            data[i] = (byte)(data[i] ^ magicNum);
        }
    }

    /**
     * 读取ReadUTF8Sting，因为.NET的BinaryReader里没有这种编码方式的数据，所以要重新读取
     */
    public static string ReadUTF8String(BinaryReader br)
    {
        //先读取2字节的长度
        return UTF8Encoding.UTF8.GetString(br.ReadBytes(IPAddress.NetworkToHostOrder(br.ReadInt16())));
    }


    #region 构造请求


    /// <summary>
    /// Frame: a zero placeholder, type 0xFF002 and the sequence number, then version, userName and
    /// userPwd as length-prefixed UTF-8, a 4-byte channelId and one gameid byte. Example: version
    /// "1", userName "ab" and userPwd "cd" give 12 + 3 + 4 + 4 + 4 + 1 = 28 bytes, so the first
    /// four bytes become 00 00 00 1C. Any exception is swallowed, and the Message is returned
    /// without m_buffer or m_type set by this method.
    /// </summary>
    public static Message Construct_CLIENT_LOGIN_REQ(String version, String userName, String userPwd, int channelId, byte gameid)
    {
        Message message = new Message();

        try
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            // The frame length is unknown until the body has been written, so four zero bytes hold
            // its place and are overwritten at the end.
            bw.Write(IPAddress.HostToNetworkOrder(0));
            // BinaryWriter always writes little-endian. On a little-endian host,
            // HostToNetworkOrder first swaps the bytes, so the result on the wire is big-endian.
            bw.Write(IPAddress.HostToNetworkOrder(0xFF002));
            // Post-increment: this message keeps the counter's old value, and the counter moves on
            // to the next number.
            message.m_seqNum = s_sequnceNum++;
            bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
            bw.Write(ConvertUTFByte(version));
            bw.Write(ConvertUTFByte(userName));
            bw.Write(ConvertUTFByte(userPwd));
            bw.Write(IPAddress.HostToNetworkOrder(channelId));
            bw.Write(gameid);
            // ToArray is taken only after the last write, so the copy holds the complete frame.
            byte[] buffer = ms.ToArray();
            bw.Close();
            ms.Dispose();

            // Overwrites the placeholder with the total frame length, header included. A frame
            // with no body gets 00 00 00 0C.
            Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

            // Messages from ParsingByte hold only the body in m_buffer. Here m_buffer is the whole
            // outgoing frame, including its length, type and sequence header.
            message.m_buffer = buffer;
            message.m_type = 0xFF002;
        }
        catch (System.Exception)
        {
        }
        return message;
    }
    #region 免费金币消息
    /// <summary>
    /// 13-byte frame: the 12-byte header plus one signed freeCoinType byte. The reply code
    /// 0x8000F012 is routed to DoHandle_FREE_COIN_RES.
    /// </summary>
    public static Message Construct_FREE_COIN_REQ(sbyte freeCoinType)
    {
        Message message = new Message();
        try
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write(IPAddress.HostToNetworkOrder(0));
            bw.Write(IPAddress.HostToNetworkOrder(0xF012));
            message.m_seqNum = s_sequnceNum++;
            bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));

            bw.Write(freeCoinType);
            byte[] buffer = ms.ToArray();
            bw.Close();
            ms.Dispose();

            Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

            message.m_buffer = buffer;
            message.m_type = 0xF012;
        }
        catch (System.Exception)
        {
        }
        return message;
    }
    #endregion
    /// <summary>
    /// Header plus boostName as a length-prefixed string; for example, "x" gives 12 + 2 + 1 = 15
    /// bytes. The reply 0x800FF00E goes to DoHandle_BOOST_RES.
    /// </summary>
    public static Message Construct_CLIENT_BUY_BOOST_REQ(String boostName)
    {
        Message message = new Message();
        try
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write(IPAddress.HostToNetworkOrder(0));
            bw.Write(IPAddress.HostToNetworkOrder(0xFF00E));
            message.m_seqNum = s_sequnceNum++;
            bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
            bw.Write(ConvertUTFByte(boostName));
            byte[] buffer = ms.ToArray();
            bw.Close();
            ms.Dispose();

            Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

            message.m_buffer = buffer;
            message.m_type = 0xFF00E;
        }
        catch (System.Exception)
        {
        }
        return message;
    }
    /// <summary>
    /// 玩家退出游戏上报日志
    /// </summary>
    public static Message Construct_OFF_LINE_REQ(short gameMode, short mapID)
    {
        // The exit is recorded with MyAnalystics before any bytes are built, so it is tracked even
        // if building the frame throws. This method has no try block, so such an exception reaches
        // the caller.
        MyAnalystics.TrackUserOperation(MyAnalystics.op_ExitGame, null);
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x09));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                // gameMode and mapID use the short overload, so each takes 2 big-endian bytes and
                // the frame is 16 bytes. Type 0x09 has its reply code 0x80000009 handled by
                // DoHandle_OFF_LINE_RES.
                bw.Write(IPAddress.HostToNetworkOrder(gameMode));
                bw.Write(IPAddress.HostToNetworkOrder(mapID));
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x09;
            }
        }
        return message;
    }


    /// <summary>
    /// Same layout as the login frame, but with type 0xFF001 and one more length-prefixed string,
    /// the device identifier, between channelId and gameid. For the login example values plus a
    /// 40-byte identifier, the frame grows from 28 to 70 bytes. The reply 0x800FF001 goes to
    /// DoHandle_CLIENT_REGISTER_RES.
    /// </summary>
    public static Message Construct_CLIENT_REGISTER_REQ(String version, String userName, String userPwd, int channelId, byte gameid)
    {
        Message message = new Message();

        try
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write(IPAddress.HostToNetworkOrder(0));
            bw.Write(IPAddress.HostToNetworkOrder(0xFF001));
            message.m_seqNum = s_sequnceNum++;
            bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
            bw.Write(ConvertUTFByte(version));
            bw.Write(ConvertUTFByte(userName));
            bw.Write(ConvertUTFByte(userPwd));
            bw.Write(IPAddress.HostToNetworkOrder(channelId));
            // Unity's SystemInfo.deviceUniqueIdentifier goes exactly here. Moving it after gameid
            // would shift the final byte the receiver expects.
            bw.Write(ConvertUTFByte(SystemInfo.deviceUniqueIdentifier));
            bw.Write(gameid);

            byte[] buffer = ms.ToArray();
            bw.Close();
            ms.Dispose();

            Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);
            message.m_buffer = buffer;
            message.m_type = 0xFF001;
        }
        catch (System.Exception)
        {

        }

        return message;
    }

    //请求该游戏渠道的公告
    public static Message Construct_CLIENT_NOTICE_REQ(String version, int channelId, String mobileType)
    {
        // Body: version as a prefixed string, a 4-byte channelId, then mobileType as a prefixed
        // string, under type 0xFF009.
        Message message = new Message();
        try
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write(IPAddress.HostToNetworkOrder(0));
            bw.Write(IPAddress.HostToNetworkOrder(0xFF009));
            message.m_seqNum = s_sequnceNum++;
            bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
            bw.Write(ConvertUTFByte(version));
            bw.Write(IPAddress.HostToNetworkOrder(channelId));
            bw.Write(ConvertUTFByte(mobileType));
            byte[] buffer = ms.ToArray();
            bw.Close();
            ms.Dispose();

            Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);
            message.m_buffer = buffer;
            message.m_type = 0xFF009;
        }
        catch (System.Exception)
        {

        }

        return message;
    }

    /// <summary>
    /// Reply to a server time-sync message. seqNum is the caller's value, and s_sequnceNum is not
    /// advanced. Two 8-byte big-endian times follow the header, so the frame is always 12 + 8 + 8 =
    /// 28 bytes.
    /// </summary>
    public static Message Construct_TIME_SYNC_RES(int seqNum, long clientTime, long serverTime)
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                // 0x80000000 is beyond int range and cannot go through HostToNetworkOrder(int).
                // BitConverter gives its bytes in host order, 00 00 00 80 on a little-endian host,
                // and Reverse turns them into 80 00 00 00 for the wire.
                byte[] typeBytes = BitConverter.GetBytes(0x80000000u);
                bw.Write(typeBytes.Reverse().ToArray());
                bw.Write(IPAddress.HostToNetworkOrder(seqNum));
                bw.Write(IPAddress.HostToNetworkOrder(clientTime));
                bw.Write(IPAddress.HostToNetworkOrder(serverTime));
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                // ToInt32 on the bytes before reversal reads the same bit pattern back as an int,
                // int.MinValue, so m_type agrees with the type written into the header.
                message.m_type = BitConverter.ToInt32(typeBytes, 0);
            }
        }
        return message;
    }

    /// <summary>
    /// Reads the body of message 0x01 as two big-endian 8-byte values, a time and a delay, and
    /// stores their sum as the server's current time. Example: time 1000 and delay 40 set
    /// s_networdDelay to 40 and s_serverCurrentTime to 1040. ParsingByte has already removed the
    /// 12-byte header. A body shorter than 16 bytes makes ReadInt64 throw EndOfStreamException.
    /// </summary>
    public static void DoHandle_TIME_SETTING_REQ(Message msg, NetworkHandle handle)
    {
        using (MemoryStream ms = new MemoryStream(msg.m_buffer))
        {
            using (BinaryReader br = new BinaryReader(ms))
            {
                long time = IPAddress.NetworkToHostOrder(br.ReadInt64());
                TimeHelp.s_networdDelay = IPAddress.NetworkToHostOrder(br.ReadInt64());
                TimeHelp.s_serverCurrentTime = time + TimeHelp.s_networdDelay;
            }
        }
    }

    /// <summary>
    /// Body: a 4-byte gameId, then inviteCode as a prefixed string, under type 0xFF00D. The reply
    /// 0x800FF00D goes to DoHandle_SERVER_LIST_RES. Exceptions are logged with Debug.Log, and the
    /// Message is returned as far as it was filled in.
    /// </summary>
    public static Message Construct_SERVER_LIST_INVITE_REQ(int gameId, string inviteCode)
    {
        Message message = new Message();
        try
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    bw.Write(IPAddress.HostToNetworkOrder(0));
                    bw.Write(IPAddress.HostToNetworkOrder(0xFF00D));
                    message.m_seqNum = s_sequnceNum++;
                    bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                    bw.Write(IPAddress.HostToNetworkOrder(gameId));
                    bw.Write(ConvertUTFByte(inviteCode));
                    byte[] buffer = ms.ToArray();

                    Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                    message.m_buffer = buffer;
                    message.m_type = 0xFF00D;
                }
            }
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex.Message);
        }

        return message;
    }

    /// <summary>
    /// 客户端重新连接游戏
    /// </summary>
    /// <param name="playerID">角色id</param>
    /// <returns></returns>
    public static Message Construct_PLAYER_RECONNECT_REQ(int playerID)
    {
        // 16-byte frame: the header plus a 4-byte playerID, under type 0xF003. Failures are logged
        // and the partly filled Message is returned.
        Message message = new Message();
        try
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    bw.Write(IPAddress.HostToNetworkOrder(0));
                    bw.Write(IPAddress.HostToNetworkOrder(0xF003));
                    message.m_seqNum = s_sequnceNum++;
                    bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                    bw.Write(IPAddress.HostToNetworkOrder(playerID));
                    byte[] buffer = ms.ToArray();

                    Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                    message.m_buffer = buffer;
                    message.m_type = 0xF003;
                }
            }
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex.Message);
        }

        return message;
    }

    /// <summary>
    /// Four length-prefixed strings in the order username, passwd, mobileType, osArch, under type
    /// 0xF004. The reply 0x8000F004 goes to DoHandle_USER_LOGIN_RES.
    /// </summary>
    public static Message Construct_USER_LOGIN_REQ(string username, string passwd, string mobileType, string osArch)
    {
        Message message = new Message();
        try
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    bw.Write(IPAddress.HostToNetworkOrder(0));
                    bw.Write(IPAddress.HostToNetworkOrder(0xF004));
                    message.m_seqNum = s_sequnceNum++;
                    bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                    bw.Write(ConvertUTFByte(username));
                    bw.Write(ConvertUTFByte(passwd));
                    bw.Write(ConvertUTFByte(mobileType));
                    bw.Write(ConvertUTFByte(osArch));
                    byte[] buffer = ms.ToArray();

                    Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                    message.m_buffer = buffer;
                    message.m_type = 0xF004;
                }
            }
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex.Message);
        }

        return message;
    }

    /// <summary>
    /// Header-only 12-byte frame whose length field is 00 00 00 0C. The reply 0x80000011 goes to
    /// DoHandle_GET_PLAYERS_RES. Exceptions are dropped without logging.
    /// </summary>
    public static Message Construct_GET_PLAYERS_REQ()
    {
        Message message = new Message();
        try
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    bw.Write(IPAddress.HostToNetworkOrder(0));
                    bw.Write(IPAddress.HostToNetworkOrder(0x11));
                    message.m_seqNum = s_sequnceNum++;
                    bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                    byte[] buffer = ms.ToArray();

                    Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                    message.m_buffer = buffer;
                    message.m_type = 0x11;
                }
            }
        }
        catch
        {
        }

        return message;
    }

    /// <summary>
    /// Three prefixed strings (name, version, clientInfo), then superType as one byte, which
    /// BinaryWriter writes as 1 for true and 0 for false.
    /// </summary>
    public static Message Construct_CREATE_PLAYER_REQ(string name, string version, string clientInfo, bool superType)
    {
        Message message = new Message();
        try
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    bw.Write(IPAddress.HostToNetworkOrder(0));
                    bw.Write(IPAddress.HostToNetworkOrder(0x10));
                    message.m_seqNum = s_sequnceNum++;
                    bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                    bw.Write(ConvertUTFByte(name));
                    bw.Write(ConvertUTFByte(version));
                    bw.Write(ConvertUTFByte(clientInfo));

                    bw.Write(superType);
                    byte[] buffer = ms.ToArray();

                    Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                    message.m_buffer = buffer;
                    message.m_type = 0x10;
                }
            }
        }
        catch
        {
        }

        return message;
    }

    /// <summary>
    /// Same three prefixed strings as player creation, without the flag byte, under type 0x12. The
    /// reply 0x80000012 goes to DoHandle_SELECT_PLAYER_RES.
    /// </summary>
    public static Message Construct_SELECT_PLAYER_REQ(string name, string version, string clientInfo)
    {
        Message message = new Message();
        try
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    bw.Write(IPAddress.HostToNetworkOrder(0));
                    bw.Write(IPAddress.HostToNetworkOrder(0x12));
                    message.m_seqNum = s_sequnceNum++;
                    bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                    bw.Write(ConvertUTFByte(name));
                    bw.Write(ConvertUTFByte(version));
                    bw.Write(ConvertUTFByte(clientInfo));
                    byte[] buffer = ms.ToArray();

                    Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                    message.m_buffer = buffer;
                    message.m_type = 0x12;
                }
            }
        }
        catch
        {
        }

        return message;
    }

    /// <summary>
    /// Acknowledgement that reuses the caller's seqNum and leaves s_sequnceNum unchanged. The frame
    /// is a header with no body, 12 bytes.
    /// </summary>
    public static Message Construct_OFFLINE_MESSAGE_PUSH_RES(int seqNum)
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                // The type bytes are reversed in the same way as in Construct_TIME_SYNC_RES,
                // because 0x80000F03 is also beyond int range.
                bw.Write((BitConverter.GetBytes(0x80000F03u)).Reverse().ToArray());
                message.m_seqNum = seqNum;
                bw.Write(IPAddress.HostToNetworkOrder(seqNum));
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x11C1;
            }
        }
        return message;
    }

    /// <summary>
    /// Three single bytes follow the header (teamMode, dealMode and the refusePKmode flag as 0 or
    /// 1), giving a 15-byte frame under 0xFF00.
    /// </summary>
    public static Message Construct_SYSTEM_SETTING_REQ(byte teamMode, byte dealMode, bool refusePKmode)
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0xFF00));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));

                bw.Write(teamMode);
                bw.Write(dealMode);
                bw.Write(refusePKmode);
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0xFF00;
            }
        }
        return message;
    }

    /// <summary>
    /// Two single bytes, showMode and chatMode, give a 14-byte frame under 0xFF01.
    /// </summary>
    public static Message Construct_SYSTEM_FLOW_REQ(byte showMode, byte chatMode)
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0xFF01));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                bw.Write(showMode);
                bw.Write(chatMode);
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0xFF01;
            }
        }
        return message;
    }

    /// <summary>
    /// Header-only 12-byte frame under type 0xF05.
    /// </summary>
    public static Message Construct_ENTER_WORLD_REQ()
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0xF05));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0xF05;
            }
        }
        return message;
    }

    /// <summary>
    /// Header-only 12-byte frame under type 0x23. Its reply, 0x80000023, is the first case in
    /// HandleMessage and goes to DoHandle_ENTER_GAME_RES.
    /// </summary>
    public static Message Construct_ENTER_GAME_REQ()
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x23));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x23;
            }
        }
        return message;
    }

    /// <summary>
    /// 14-byte frame: the header plus direction as a 2-byte big-endian short. Exceptions are
    /// dropped without logging.
    /// </summary>
    public static Message Construct_MOVETRACE_REQ(short direction)
    {
        Message message = new Message();
        try
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    bw.Write(IPAddress.HostToNetworkOrder(0));
                    bw.Write(IPAddress.HostToNetworkOrder(0x22));
                    message.m_seqNum = s_sequnceNum++;
                    bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                    bw.Write(IPAddress.HostToNetworkOrder(direction));
                    byte[] buffer = ms.ToArray();

                    Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                    message.m_buffer = buffer;
                    message.m_type = 0x22;
                }
            }
        }
        catch
        {
        }

        return message;
    }
    /// <summary>
    /// 13-byte frame: the header plus the career byte. The reply 0x8000FF05 goes to
    /// DoHandle_QUERY_RANDNAME_RES.
    /// </summary>
    public static Message Construct_QUERY_RANDNAME_REQ(byte career)
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0xFF05));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                bw.Write(career);
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0xFF05;
            }
        }
        return message;
    }

    /// <summary>
    /// Header-only frame under 0x5006. The reply 0x80005006 goes to
    /// DoHandle_QUERY_BATTLEFIELDS_RES.
    /// </summary>
    public static Message Construct_QUERY_BATTLEFIELDS_REQ()
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x5006));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x5006;
            }
        }
        return message;
    }

    /// <summary>
    /// careerType is sent as a full 4-byte int, making a 16-byte frame. The reply 0x80000014 goes
    /// to DoHandle_CAREER_SKILL_RES.
    /// </summary>
    public static Message Construct_CAREER_SKILL_REQ(int careerType)
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x14));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                bw.Write(IPAddress.HostToNetworkOrder(careerType));
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x14;
            }
        }
        return message;
    }

    /// <summary>
    /// Header-only frame under 0xAA00. The reply 0x8000AA00 goes to
    /// DoHandle_QUERY_TOPOLOGICALDIAGRAM_RES.
    /// </summary>
    public static Message Construct_QUERY_TOPOLOGICALDIAGRAM_REQ()
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0xAA00));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0xAA00;
            }
        }
        return message;
    }


    /// <summary>
    /// knapsackType and the sort flag take one byte each, making 14 bytes. The reply 0x80000033
    /// goes to DoHandle_QUERY_KNAPSACK_RES.
    /// </summary>
    public static Message Construct_QUERY_KNAPSACK_REQ(byte knapsackType, bool sort)
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x33));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                bw.Write(knapsackType);
                bw.Write(sort);
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x33;
            }
        }
        return message;
    }

    /// <summary>
    /// 16-byte frame carrying cellIndex as a 4-byte big-endian int under type 0x37.
    /// </summary>
    public static Message Construct_USE_ITEM_REQ(int cellIndex)
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x37));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                bw.Write(IPAddress.HostToNetworkOrder(cellIndex));
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x37;
            }
        }
        return message;
    }

    /// <summary>
    /// The body is 9 bytes in this order: GCD (1), targetType (1), targetId (4), skillIndex (1,
    /// signed) and skillId (2), for a 21-byte frame. Single-byte fields need no byte-order
    /// conversion; only targetId and skillId are swapped.
    /// </summary>
    public static Message Construct_TARGET_SKILL_REQ(byte GCD, byte targetType, int targetId, sbyte skillIndex, short skillId)
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {

                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x42));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                bw.Write(GCD);
                bw.Write(targetType);
                bw.Write(IPAddress.HostToNetworkOrder(targetId));
                bw.Write(skillIndex);
                bw.Write(IPAddress.HostToNetworkOrder(skillId));
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x42;
            }
        }
        return message;
    }

    /// <summary>
    /// targetX, targetY and direction are 2-byte shorts, followed by skillIndex (1 byte) and
    /// skillId (2 bytes). That is 9 body bytes and a 21-byte frame under 0x46.
    /// </summary>
    public static Message Construct_GROUND_SKILL_REQ(short targetX, short targetY, short direction, byte skillIndex, short skillId)
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x46));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                bw.Write(IPAddress.HostToNetworkOrder(targetX));
                bw.Write(IPAddress.HostToNetworkOrder(targetY));
                bw.Write(IPAddress.HostToNetworkOrder(direction));
                bw.Write(skillIndex);
                bw.Write(IPAddress.HostToNetworkOrder(skillId));
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x46;
            }
        }
        return message;
    }

    /// <summary>
    /// 16-byte frame carrying playerId. The reply 0x80000060 goes to
    /// DoHandle_QUERY_EQUIPMENT_TABLE_RES.
    /// </summary>
    public static Message Construct_QUERY_EQUIPMENT_TABLE_REQ(int playerId)
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x60));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                bw.Write(IPAddress.HostToNetworkOrder(playerId));
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x60;
            }
        }
        return message;
    }

    /// <summary>
    /// Two 4-byte ints, equipmentTableCell first and cellIndex second, make a 20-byte frame.
    /// Swapping the two writes would change their meaning on the wire.
    /// </summary>
    public static Message Construct_UPLOAD_EQUIPMENT_REQ(int equipmentTableCell, int cellIndex)
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x62));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                bw.Write(IPAddress.HostToNetworkOrder(equipmentTableCell));
                bw.Write(IPAddress.HostToNetworkOrder(cellIndex));
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x62;
            }
        }
        return message;
    }

    /// <summary>
    /// playerId as a 4-byte int, then playerName as a prefixed string, under 0xEC06. A three-byte
    /// name gives 12 + 4 + 2 + 3 = 21 bytes.
    /// </summary>
    public static Message Construct_SOCIAL_MAKE_FRIEND_REQ(int playerId, string playerName)
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0xEC06));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                bw.Write(IPAddress.HostToNetworkOrder(playerId));
                bw.Write(ConvertUTFByte(playerName));
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0xEC06;
            }
        }
        return message;
    }

    /// <summary>
    /// 16-byte frame carrying transportId under type 0xC3.
    /// </summary>
    public static Message Construct_TOUCH_TRANSPORT_REQ(int transportId)
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0xC3));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                bw.Write(IPAddress.HostToNetworkOrder(transportId));
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0xC3;
            }
        }
        return message;
    }

    /// <summary>
    /// Header-only 12-byte frame under 0x1E06.
    /// </summary>
    public static Message Construct_TEAM_QUERY_REQ()
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x1E06));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x1E06;
            }
        }
        return message;
    }

    /// <summary>
    /// Body: the channel, the receiver id, the text as a prefixed string, a 4-byte item count, then
    /// each item's fields followed by its inbed list.
    /// </summary>
    public static Message Construct_MESSAGE_SEND_REQ(ChatMessage chatMessage, Item[] items)
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0xF00));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));

                // ChatChannel goes through whichever BinaryWriter.Write overload matches its type,
                // with no byte-order conversion.
                bw.Write(chatMessage.ChatChannel);
                bw.Write(IPAddress.HostToNetworkOrder(chatMessage.ReceiverId));
                bw.Write(ConvertUTFByte(chatMessage.MessageText));
                // The item count is a 4-byte big-endian int. An empty array writes 0 and no item
                // data, while a null array throws here, and this method has no try block.
                bw.Write(IPAddress.HostToNetworkOrder(items.Length));
                for (int i = 0; i < items.Length; i++)
                {
                    // NetworkToHostOrder performs the same byte swap as HostToNetworkOrder, so
                    // ArticleId also goes out big-endian.
                    bw.Write(IPAddress.NetworkToHostOrder(items[i].ArticleId));
                    // Number, Bound and EnhanceLevel are written without conversion, so any of
                    // them wider than one byte is little-endian on the wire.
                    bw.Write(items[i].Number);
                    bw.Write(items[i].Bound);
                    bw.Write(items[i].EnhanceLevel);
                    bw.Write(IPAddress.HostToNetworkOrder(items[i].OverTime));
                    // Each item's inbed count comes before its inbeds, and each inbed is a 4-byte
                    // big-endian int, so an item with two inbeds adds 4 + 8 bytes after its other
                    // fields.
                    bw.Write(IPAddress.HostToNetworkOrder(items[i].Inbeds.Length));

                    int[] inbeds = items[i].Inbeds;
                    for (int j = 0; j < inbeds.Length; j++)
                    {
                        bw.Write(IPAddress.HostToNetworkOrder(inbeds[j]));
                    }
                }
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0xF00;
            }
        }
        return message;
    }

    /// <summary>
    /// Header-only 12-byte frame under 0x24.
    /// </summary>
    public static Message Construct_STOP_MOVETRACE_REQ()
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x24));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x24;
            }
        }
        return message;
    }

    /// <summary>
    /// 16-byte frame carrying articleId. The reply 0x80000030 goes to DoHandle_QUERY_ARTICLE_RES.
    /// </summary>
    public static Message Construct_QUERY_ARTICLE_REQ(int articleId)
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x30));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                bw.Write(IPAddress.HostToNetworkOrder(articleId));
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x30;
            }
        }
        return message;
    }


    /// <summary>
    /// Header-only frame under 0x40. The reply 0x80000040 goes to DoHandle_QUERY_ACTIVE_SKILL_RES.
    /// </summary>
    public static Message Construct_QUERY_ACTIVE_SKILL_REQ()
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x40));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x40;
            }
        }
        return message;
    }

    public static Message Construct_SELF_CHANGE_REQ(FieldChangeEvent[] changeEvents)
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x21));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                // Events are written back to back with no event count and no per-event value
                // count; only the total length in the header bounds the list. An empty array gives
                // a 12-byte frame.
                for (int i = 0; i < changeEvents.Length; i++)
                {
                    bw.Write(IPAddress.HostToNetworkOrder((short)changeEvents[i].FieldId));
                    bw.Write(IPAddress.HostToNetworkOrder((short)changeEvents[i].ValueType));
                    for (int k = 0; k < changeEvents[i].ValueData.Length; k++)
                    {
                        // Each value is cast to short, so only the low 16 bits are sent. For
                        // example, 70000 goes out as 4464, and FieldId and ValueType are cut the
                        // same way.
                        bw.Write(IPAddress.HostToNetworkOrder((short)changeEvents[i].ValueData[k]));
                    }
                }
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x21;
            }
        }
        return message;
    }

    /// <summary>
    /// 16-byte frame carrying cellIndex under type 0x36, the same shape as the use-item frame under
    /// a different code.
    /// </summary>
    public static Message Construct_DISCARD_ITEM_REQ(int cellIndex)
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x36));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                bw.Write(IPAddress.HostToNetworkOrder(cellIndex));
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x36;
            }
        }
        return message;
    }

    /// <summary>
    /// Header-only frame under 0x8000. The reply 0x80008000 goes to
    /// DoHandle_GET_ACCEPTABLE_TASK_RES.
    /// </summary>
    public static Message Construct_GET_ACCEPTABLE_TASK_REQ()
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x8000));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x8000;
            }
        }
        return message;
    }

    /// <summary>
    /// taskKey as a prefixed string, then crcNumber as an 8-byte big-endian long, which is 0 when
    /// the caller leaves it out. The reply 0x80008003 goes to DoHandle_TASK_INFO_RES.
    /// </summary>
    public static Message Construct_TASK_INFO_REQ(string taskKey, long crcNumber = 0)
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x8003));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                bw.Write(ConvertUTFByte(taskKey));
                bw.Write(IPAddress.HostToNetworkOrder(crcNumber));
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x8003;
            }
        }
        return message;
    }

    /// <summary>
    /// One operatorType byte, then taskKey as a prefixed string, under 0x8004. A key of 5 bytes
    /// gives 12 + 1 + 2 + 5 = 20 bytes.
    /// </summary>
    public static Message Construct_TASK_OPERATOR_REQ(byte operatorType, string taskKey)
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x8004));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                bw.Write(operatorType);
                bw.Write(ConvertUTFByte(taskKey));
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x8004;
            }
        }
        return message;
    }

    /// <summary>
    /// Header-only frame under 0x8008. The reply 0x80008008 goes to DoHandle_QUERY_TASK_PAK_RES.
    /// </summary>
    public static Message Construct_QUERY_TASK_PAK_REQ()
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x8008));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x8008;
            }
        }
        return message;
    }

    /// <summary>
    /// 16-byte frame carrying npcId under 0x1F02.
    /// </summary>
    public static Message Construct_CLICK_NPC_REQ(int npcId)
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x1F02));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                bw.Write(IPAddress.HostToNetworkOrder(npcId));
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x1F02;
            }
        }
        return message;
    }

    /// <summary>
    /// 16-byte frame carrying id under 0x01000000.
    /// </summary>
    public static Message Construct_TRIGGER_ACTIVE_NOTIFY_REQ(int id)
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x01000000));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                bw.Write(IPAddress.HostToNetworkOrder(id));
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x01000000;
            }
        }
        return message;
    }

    /// <summary>
    /// 报名
    /// </summary>
    /// <param name="gameMode">4表示5V5个人，5表示5V5组队，8表示2V2</param>
    /// <param name="mapID">地图编号</param>
    /// <param name="teamCodes"></param>
    /// <returns></returns>
    public static Message Construct_BATTLEFIELD_APPLY_REQ(short gameMode, short mapID, string teamCodes)
    {
        // gameMode and mapID as 2-byte shorts, then teamCodes as a prefixed string, so an empty
        // code list still adds its two prefix bytes, making 18 bytes. The reply 0x80005008 goes to
        // DoHandle_BATTLEFIELD_APPLY_RES.
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x5008));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                bw.Write(IPAddress.HostToNetworkOrder(gameMode));
                bw.Write(IPAddress.HostToNetworkOrder(mapID));
                bw.Write(ConvertUTFByte(teamCodes));
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x5008;
            }
        }
        return message;
    }

    /// <summary>
    /// 退出战场（退出匹配）
    /// </summary>
    /// <returns></returns>
    public static Message Construct_BATTLEFIELD_CANCEL_REQ()
    {
        // Header-only frame under 0x500A. The reply 0x8000500A goes to
        // DoHandle_BATTLEFIELD_CANCEL_RES.
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x500A));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x500A;
            }
        }
        return message;
    }




    /// <summary>
    /// 原地复活
    /// </summary>
    /// <returns></returns>
    public static Message Construct_REVIVE_REQ()
    {
        // Header-only 12-byte frame under 0x5005.
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x5005));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x5005;
            }
        }
        return message;
    }


    /// <summary>
    /// 发送翻倍结算标示字符串到服务端
    /// </summary>
    /// <param name="order"></param>
    /// <returns></returns>
    public static Message Construct_BATTLEFIELD_REWARD_DOUBLE_REQ(string order)
    {
        // order is sent as a prefixed string under 0x500B. The reply 0x8000500B goes to
        // DoHandle_BATTLEFIELD_DOUBLE_REWARD_RES.
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x500B));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                bw.Write(ConvertUTFByte(order));

                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x500B;
            }
        }
        return message;
    }


    /// <summary>
    /// 客户端封包编号：m_type        
    ///客户端向服务端发“获取主页信息”请求，数据包格式        
    ///类型定义  :    请求 = 0x0100 0001        
    ///                  返回 = 0x8100 0001
    /// </summary>
    /// <returns></returns>
    public static Message Construct_MAIN_PAGE_REQ()
    {
        // Header-only frame under 0x01000001. Adding the top bit gives 0x81000001, which
        // HandleMessage routes to DoHandle_MAIN_PAGE_RES.
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x01000001));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x01000001;
            }
        }
        return message;
    }

    /// <summary>
    /// heroID is a 2-byte short, addBot is 1 byte (0 or 1) and summonSkillID is a signed byte,
    /// making a 16-byte frame under 0x01000004.
    /// </summary>
    public static Message Construct_SELECT_HERO_REQ(short heroID, bool addBot, sbyte summonSkillID)
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x01000004));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                bw.Write(IPAddress.HostToNetworkOrder(heroID));
                bw.Write(addBot);
                bw.Write(summonSkillID);
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x01000004;
            }
        }
        return message;
    }

    /// <summary>
    /// 13-byte frame: the header plus runePageID, under 0x01000005.
    /// </summary>
    public static Message Construct_SELECT_RUNE_PAGE_REQ(byte runePageID)
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x01000005));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                bw.Write(runePageID);
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x01000005;
            }
        }
        return message;
    }

    /// <summary>
    /// 13-byte frame: the header plus talentPageID, under 0x01000006.
    /// </summary>
    public static Message Construct_SELECT_TALENT_REQ(byte talentPageID)
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x01000006));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                bw.Write(talentPageID);
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x01000006;
            }
        }
        return message;
    }

    /// <summary>
    /// 13-byte frame: the header plus skinID, under 0x01000007.
    /// </summary>
    public static Message Construct_SELECT_SKIN_REQ(byte skinID)
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x01000007));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                bw.Write(skinID);
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x01000007;
            }
        }
        return message;
    }

    /// <summary>
    /// One byte of unallocated points, a 4-byte level count, then one byte per level. Three levels
    /// give 12 + 1 + 4 + 3 = 20 bytes. A null skillLevels throws, since this method has no try
    /// block.
    /// </summary>
    public static Message Construct_SET_SKILL_LEVELS_REQ(byte unallocatedSkillPoint, byte[] skillLevels)
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x15));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                bw.Write(unallocatedSkillPoint);
                bw.Write(IPAddress.HostToNetworkOrder(skillLevels.Length));
                for (int i = 0; i < skillLevels.Length; i++)
                {
                    bw.Write(skillLevels[i]);
                }
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x15;
            }
        }
        return message;
    }

    /// <summary>
    /// Body: two fixed prefixed strings, nationCode as a 2-byte short, then nickName and userName
    /// as prefixed strings, under type 0x0A.
    /// </summary>
    public static Message Construct_TEST(short nationCode, string nickName, string userName = "")
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x0A));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                bw.Write(ConvertUTFByte("tester01"));
                bw.Write(ConvertUTFByte("tester01"));
                bw.Write(IPAddress.HostToNetworkOrder(nationCode));
                bw.Write(ConvertUTFByte(nickName));
                bw.Write(ConvertUTFByte(userName));

                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x0A;
            }
        }
        return message;
    }
    /// <summary>
    /// The body writes exchangeRateId first and channelid second, the reverse of the parameter
    /// list. The reply 0x8000F00A goes to DoHandle_THIRD_PAY_RES.
    /// </summary>
    public static Message Construct_CLIENT_QUERY_THIRD_PAY_REQ(int channelid,int exchangeRateId)
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0xF00A));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));

                bw.Write(IPAddress.HostToNetworkOrder(exchangeRateId));
                bw.Write(IPAddress.HostToNetworkOrder(channelid));
                
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0xF00A;
            }
        }
        return message;
    }

    /// <summary>
    /// 请求购买礼包（金币），（直购用ios或android的sdk，与服务器无关）
    /// 发送：shopId（礼包ID）、shopIndex（礼包项ID）、CoinType（货币类型，1为金币，2 为点券）
    /// 返回：玩家各类货币Num（数量）
    /// </summary>
    /// <param name="shopId"></param>
    /// <param name="shopIndex"></param>
    /// <param name="coinType"></param>
    /// <returns></returns>
    public static Message Construct_BUY_GOODS_REQ(int shopId,int shopIndex, byte coinType)
    {
        // shopId and shopIndex as 4-byte ints plus one coinType byte, making a 21-byte frame. The
        // reply 0x8000EA03 goes to DoHandle_BUY_GOODS_RES.
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0xEA03));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                bw.Write(IPAddress.HostToNetworkOrder(shopId));
                bw.Write(IPAddress.HostToNetworkOrder(shopIndex));
                bw.Write(coinType);
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0xEA03;
            }
        }
        return message;
    }

    /// <summary>
    /// One progress byte gives a 13-byte frame. Its code with the top bit added, 0x8100000C, is
    /// handled by DoHandle_LOAD_PROGRESS_RES.
    /// </summary>
    public static Message Construct_LOAD_PROGRESS_REQ(byte progress)
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x0100000C));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                bw.Write(progress);
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x0100000C;
            }
        }
        return message;
    }

    /// <summary>
    /// 如果技能需要由服务器端控制，则可以通过该包,
    /// 来实现某些技能的发动，如荧惑守心，需要瞬时封闭一段时间空间。
    /// </summary>
    /// <param name="skillIndex"></param>
    /// <param name="skillId"></param>
    /// <returns></returns>
    public static Message Construct_SELF_SKILL_REQ(byte skillIndex, short skillId)
    {
        // skillIndex (1 byte) and skillId (2 bytes) give a 15-byte frame under 0x44.
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x44));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                bw.Write(skillIndex);
                bw.Write(IPAddress.HostToNetworkOrder(skillId));
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x44;
            }
        }
        return message;
    }

    /// <summary>
    /// 装备升级,通过指定装备包裹的栏位来升级
    /// </summary>
    /// <param name="cellId"></param>
    /// <returns></returns>
    public static Message Construct_EQUIPMENT_ENVOLVE_REQ(byte cellId)
    {
        // One cellId byte gives a 13-byte frame. The reply 0x8100000A goes to
        // DoHandle_EQUIPMENT_ENVOLVE_RES.
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x0100000A));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                bw.Write(cellId);
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x0100000A;
            }
        }
        return message;
    }

    /// <summary>
    /// 请求所有装备信息
    /// </summary>
    /// <returns></returns>
    public static Message Construct_QUERY_ALL_EQUIPMENT_REQ()
    {
        // Header-only frame under 0x0100000B. The reply 0x8100000B goes to
        // DoHandle_QUERY_ALL_EQUIPMENT_RES.
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x0100000B));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x0100000B;
            }
        }
        return message;
    }

    /// <summary>
    /// 14-byte frame carrying direction as a 2-byte short under 0x27.
    /// </summary>
    public static Message Construct_DIRECTION_REQ(short direction)
    {
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x27));
                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));
                bw.Write(IPAddress.HostToNetworkOrder(direction));
                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x27;
            }
        }
        return message;
    }


    /// <summary>
    /// 请求传送
    /// </summary>
    /// <returns></returns>
    public static Message Construct_TP_REQ()
    {
        // Header-only 12-byte frame under 0x01000009.
        Message message = new Message();
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(IPAddress.HostToNetworkOrder(0));
                bw.Write(IPAddress.HostToNetworkOrder(0x01000009));

                message.m_seqNum = s_sequnceNum++;
                bw.Write(IPAddress.HostToNetworkOrder(message.m_seqNum));

                byte[] buffer = ms.ToArray();

                Array.Copy(NumberToByteArray(buffer.Length, 4), 0, buffer, 0, 4);

                message.m_buffer = buffer;
                message.m_type = 0x01000009;

            }
        }
        return message;
    }
    #endregion

    #region 网络统计信息
    //统计各协议产生次数
    static void AddMessageCount(string msgType)
    {
        // The first call for a key stores 1, and later calls add 1. Three calls with the same key
        // leave 3.
        if (messageCounts.ContainsKey(msgType))
        {
            messageCounts[msgType]++;

        }
        else
        {
            messageCounts.Add(msgType, 1);
        }
    }
    //统计各协议产生次数,产生时间
    static void AddMessageTime(string msgType)
    {
        // Each call adds 1 to the entry's count and appends the current TimeHelp.GetSystemTime()
        // value to its time list.
        if (messageTimes.ContainsKey(msgType))
        {
            messageTimes[msgType].count += 1;

            messageTimes[msgType].time.Add(TimeHelp.GetSystemTime());

        }
        else
        {
            // A new key first gets a fresh NetWorkInfo, then goes through the same increment and
            // append as an existing key.
            messageTimes.Add(msgType, new NetWorkInfo());
            messageTimes[msgType].count += 1;

            messageTimes[msgType].time.Add(TimeHelp.GetSystemTime());
        }
    }


    public static string GetPrintMessageCounts()
    {
        // One line per key in the form "MsgType:<key>,MsgNum:<count>" ending with CRLF. Lines
        // follow the dictionary's enumeration order, with no sorting. An empty dictionary gives an
        // empty string.
        StringBuilder str = new StringBuilder();
        foreach (var entry in messageCounts)
        {
            str.Append("MsgType:" + entry.Key +
                ",MsgNum:" + entry.Value);
            str.Append("\r\n");
        }
        return str.ToString();
    }

    public static string GetPrintMessageTimes()
    {
        // Each line lists the key and count, then every recorded time, each followed by a comma.
        // Two times t1 and t2 under key k give "MsgType:k,MsgNum:2,t1,t2," followed by CRLF.
        StringBuilder str = new StringBuilder();
        foreach (var entry in messageTimes)
        {
            str.Append("MsgType:" + entry.Key +
                ",MsgNum:" + entry.Value.count + ",");
            foreach (var time in entry.Value.time)
            {
                str.Append(time.ToString() + ",");
            }

            str.Append("\r\n");
        }
        return str.ToString();
    }


    public static string GetPrintNetworkInfoLines()
    {
        // Joins the lines in list order, each ending with CRLF, so an empty list gives an empty
        // string.
        StringBuilder str = new StringBuilder();
        foreach (var line in networkInfoLines)
        {
            str.Append(line);

            str.Append("\r\n");
        }
        return str.ToString();
    }

    #endregion



}
