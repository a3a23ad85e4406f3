	/// <summary>
	/// Plain record of a name with a byte sortID and a short sortK.
	/// </summary>
	public class DiepPointer
	{
		public string name {
			get;
			set;
		}

		public byte sortID {
			get;
			set;
		}

		public short sortK {
			get;
			set;
		}
	}
