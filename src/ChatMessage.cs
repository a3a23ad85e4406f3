/// <summary>
/// Holds one chat line: channel, text, sender and receiver names and ids, sender career, a long
/// chat time and attached items. chatChannel starts at 255, which is outside the CHANNEL_ values 0
/// to 8, so ChatUIManage.GetChannelName returns an empty string for an unset message. The string
/// fields start empty rather than null. The class does not check ARTICLE_NUM (4) against Items, so
/// any number of items can be attached.
/// </summary>
public class ChatMessage
	{
		public const byte CHANNEL_GENERAL = 0;//综合频道
		public const byte CHANNEL_SYSTEM = 1;//系统频道
		public const byte CHANNEL_WORLD = 2;//世界频道
		public const byte CHANNEL_PERSONAL = 3;//私人频道
		public const byte CHANNEL_TEAM = 4;//队伍频道
		public const byte CHANNEL_AROUND = 5;//附近频道
		public const byte CHANNEL_GANG = 6;//帮派频道
		public const byte CHANNEL_CAMP =  7;//阵营频道
		public const byte CHANNEL_BULLTIN = 8;//公告频道

		public const int ARTICLE_NUM = 4;

		private byte chatChannel = 255;
		private string messageText = string.Empty;
		private string senderName = string.Empty;
		private byte senderCareer;
		private int senderId;
		private string receiverName = string.Empty;
		private int receiverId;
		private long chatTime;
		private Item[] items;

		public byte ChatChannel {
			get {
				return chatChannel;
			}
			set {
				chatChannel = value;
			}
		}
		public string MessageText {
			get {
				return messageText;
			}
			set {
				messageText = value;
			}
		}
		public string SenderName {
			get {
				return senderName;
			}
			set {
				senderName = value;
			}
		}

		public byte SenderCareer {
			get {
				return senderCareer;
			}
			set {
				senderCareer = value;
			}
		}

		public int SenderId {
			get {
				return senderId;
			}
			set {
				senderId = value;
			}
		}

		public string ReceiverName {
			get {
				return receiverName;
			}
			set {
				receiverName = value;
			}
		}

		public int ReceiverId {
			get {
				return receiverId;
			}
			set {
				receiverId = value;
			}
		}

		public long ChatTime {
			get {
				return chatTime;
			}
			set {
				chatTime = value;
			}
		}

		public Item[] Items {
			get {
				return items;
			}
			set {
				items = value;
			}
		}
	}
