/*
 * Converts between the channel labels shown in the chat UI and the ChatMessage channel bytes. The
 * two static methods are mirror-image switches over the same nine labels, so adding a channel
 * means editing both. Start and Update are empty.
 */
using UnityEngine;

public class ChatUIManage : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Any unmatched name, including null, falls to CHANNEL_GENERAL, so a misspelled label silently
    /// selects channel 0.
    /// </summary>
    public static byte GetChannelID(string ChannelName)
    {
        byte ID = 0;
        switch (ChannelName)
        {
            case "综合":
                ID = ChatMessage.CHANNEL_GENERAL;
                break;
            case "系统":
                ID = ChatMessage.CHANNEL_SYSTEM;
                break;
            case "世界":
                ID = ChatMessage.CHANNEL_WORLD;
                break;
            case "私聊":
                ID = ChatMessage.CHANNEL_PERSONAL;
                break;
            case "队伍":
                ID = ChatMessage.CHANNEL_TEAM;
                break;
            case "附近":
                ID = ChatMessage.CHANNEL_AROUND;
                break;
            case "家族":
                ID = ChatMessage.CHANNEL_GANG;
                break;
            case "阵营":
                ID = ChatMessage.CHANNEL_CAMP;
                break;
            case "公告":
                ID = ChatMessage.CHANNEL_BULLTIN;
                break;
            default:
                ID = ChatMessage.CHANNEL_GENERAL;
                break;
        }
        return ID;
    }

    /// <summary>
    /// Unknown ids return an empty string, so a round trip is not symmetric. For example, id 255
    /// gives "", and "" maps back to CHANNEL_GENERAL rather than 255.
    /// </summary>
    public static string GetChannelName(byte channelID)
    {
        string name = string.Empty;
        switch (channelID)
        {
            case ChatMessage.CHANNEL_GENERAL:
                name = "综合";
                break;
            case ChatMessage.CHANNEL_SYSTEM:
                name = "系统";
                break;
            case ChatMessage.CHANNEL_WORLD:
                name = "世界";
                break;
            case ChatMessage.CHANNEL_PERSONAL:
                name = "私聊";
                break;
            case ChatMessage.CHANNEL_TEAM:
                name = "队伍";
                break;
            case ChatMessage.CHANNEL_AROUND:
                name = "附近";
                break;
            case ChatMessage.CHANNEL_GANG:
                name = "家族";
                break;
            case ChatMessage.CHANNEL_CAMP:
                name = "阵营";
                break;
            case ChatMessage.CHANNEL_BULLTIN:
                name = "公告";
                break;
            default:
                name = string.Empty;
                break;
        }
        return name;
    }
}
