	/// <summary>
	/// Describes one hero career for display and sale: names and texts, skill data, base MP values,
	/// skin and upgrade arrays, gold and jade prices, and several flags. The FREE, SALE and COMMING
	/// constants are 0, 1 and 10, so they are not consecutive. Every member is an unchecked
	/// auto-property, so parallel arrays such as skillNames and skillDescs can differ in length.
	/// </summary>
	public class Career
	{

		public const byte FREE = 0;
		public const byte SALE = 1;
		public const byte COMMING = 10;

		public string Name {
			get;
			set;
		}

		public int CommonAttackSkillId {
			get;
			set;
		}

		public string Description {
			get;
			set;
		}

		public SkillInfo[] Skillinfos {
			get;
			set;
		}

		public int[] BaseMps {
			get;
			set;
		}

		public string Key {
			get;
			set;
		}

		public string Title {
			get;
			set;
		}

		public string Position {
			get;
			set;
		}

		public short[] Skin {
			get;
			set;
		}

		public byte[] Upgrade {
			get;
			set;
		}

		public bool IsAvailable {
			get;
			set;
		}

		public short GoldPrice {
			set;
            get;
		}

		public short JadePrice {
            set;
            get;
		}

		public string[] skillNames {
			get;
			set;
		}

		public string[] skillDescs {
			get;
			set;
		}

		public bool IsMeleeHero {
			get;
			set;
		}

		public byte MPColor {
			get;
			set;
		}

		public byte Status {
			get;
			set;
		}

		public sbyte Number {
			get;
			set;
		}
        public byte UpLevel {
            set;
            get;
        }
	}
