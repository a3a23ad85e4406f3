	/**
	 * 战场面板指针类
	 * */
	public class BattleFieldPointer
	{
		public short HeroId {
			get;
			set;
		}

		public byte HeroLevel {
			get;
			set;
		}

		public byte Camp {
			get;
			set;
		}

		public string PlayerName {
			get;
			set;
		}

		/// <summary>
		/// Kill, death and assist counts are shorts, so each can go no higher than 32767.
		/// </summary>
		public short KillNumber {
			get;
			set;
		}

		public short DeadNumber {
			get;
			set;
		}

		public short AssistNumber {
			get;
			set;
		}

        public int Income
        {
			get;
			set;
		}

        /// <summary>
        /// EquipIcons and EquipProgress are separate arrays, and nothing here makes their lengths
        /// match.
        /// </summary>
        public sbyte[] EquipIcons
        {
            get;
            set;
        }

        public sbyte[] EquipProgress
        {
            get;
            set;
        }
	}
