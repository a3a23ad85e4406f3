/*
 * Display data for one buff: a name, a description, a byte icon ID and a beneficial flag.
 */
using UnityEngine;

	public class BattleFieldBuffDescription
	{
		public string Name {
			get;
			set;
		}

		public string Description {
			get;
			set;
		}

		public byte IconID {
			get;
			set;
		}
		public bool Beneficial {
			get;
			set;
		}//Beneficial 是否是有益的
	}
