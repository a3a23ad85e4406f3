/*
 * Pairs a buff ID with a long ValidityTime and has no behavior of its own.
 */
using UnityEngine;


	public class BattleFieldBuff
	{
		public int ID {
			get;
			set;
		}
		public long ValidityTime {
			get;
			set;
		}
	}
