/*
 * An effect placed in the scene as a LivingObject, carrying a type byte and the ids of its caster
 * and its target.
 */
using System;
using UnityEngine;

	public class EffectSummoned : LivingObject
	{
		private byte type;

        public byte Type {
            get { return type; }
            set { type = value; }
        }
		private int casterId;

        public int CasterId {
            get { return casterId; }
            set { casterId = value; }
        }
		private int targetId;

        public int TargetId {
            get { return targetId; }
            set { targetId = value; }
        }

        /// <summary>
        /// FieldChangeEvent stores this as ObjectType; EntitySummoned returns 2.
        /// </summary>
        public override byte GetClassType()
        {
            return 3;
        }

        /// <summary>
        /// Empty override, so color resets do nothing for effects.
        /// </summary>
        protected override void ResetColor()
        {
        }
    }
