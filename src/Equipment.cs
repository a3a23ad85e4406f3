	/// <summary>
	/// Extends Article with a drop type, level limit, equipment type, equipment cell and
	/// improvement strategies. LevelLimit defaults to 1, but ArticleManager overwrites it from the
	/// XML. ArticleManager never sets Strategies, which leaves it null for loaded equipment.
	/// </summary>
	public class Equipment : Article
	{

		private byte dropType;

		public byte DropType {
			get {
				return dropType;
			}
			set {
				dropType = value;
			}
		}

		private short levelLimit = 1;

		public short LevelLimit {
			get {
				return levelLimit;
			}
			set {
				levelLimit = value;
			}
		}

		private byte equipmentType;

		public byte EquipmentType {
			get {
				return equipmentType;
			}
			set {
				equipmentType = value;
			}
		}

		private int equipmentCell;

		public int EquipmentCell {
			get {
				return equipmentCell;
			}
			set {
				equipmentCell = value;
			}
		}

		private ImprovementStrategy[] strategies;

		public ImprovementStrategy[] Strategies {
			get {
				return strategies;
			}
			set {
				strategies = value;
			}
		}

	}
