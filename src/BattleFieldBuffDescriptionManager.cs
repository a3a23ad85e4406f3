/*
 * Keeps buff descriptions keyed by id. Setting an id that already exists replaces its description,
 * and a lookup for an unknown id returns null instead of throwing.
 */
using System.Collections.Generic;

	public class BattleFieldBuffDescriptionManager
	{
		private Dictionary<int,BattleFieldBuffDescription> descriptions = new Dictionary<int,BattleFieldBuffDescription> ();

		public bool IsContain(int id){
			return descriptions.ContainsKey (id);
		}
	
		public BattleFieldBuffDescription GetBattleFieldBuffDescription(int id){
			if (IsContain (id)) {
				return descriptions [id];
			}
			return null;
		}

		public void SetBattleFieldBuffDescription(int id,BattleFieldBuffDescription description){
			descriptions [id] = description;
		}
	}
