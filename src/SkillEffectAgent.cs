/*
 * Spawns skill visuals: ShowEffect picks an effect key prefix and spawn point from the skill type,
 * appends the effect type number found by GetSkillEffectType, may swap it for the entry's
 * secondary effect, then creates a delayed ground effect for vertical skills or a moving bullet
 * for line skills. Line bullets are kept one per bullet id under the shared bullet parent, and
 * each is driven by a MovingEffectAI. GetAttackPoint and GetHurtPoint resolve named child points,
 * falling back to the given transform.
 */
using UnityEngine;

public class SkillEffectAgent : MonoBehaviour
{


	public void ShowEffect (int ownerID, Vector3 srcPos, Vector3 tarPos, ActiveSkill activeSkill, Transform target, bool onSecAttack, int index, short bulletId, byte level, float bulletSpeed)
	{
		string key = string.Empty;
		Vector3 position = Vector3.zero;
		// Tracking and line effects start at the source, vertical ones at the target.
		switch (activeSkill.ActiveSkillType) {
		case ActiveSkill.SKILL_TRAKC:
		case ActiveSkill.SKILL_LINE:
			key = GameConfig.EFFECT_MOVINGEFFECTSUMMONED;
			position = srcPos;
			break;
		case ActiveSkill.SKILL_VERTICAL:
			key = GameConfig.EFFECT_VERTICALEFFEACTSUMMONED;
			position = tarPos;
			break;
		default:
			key = string.Empty;
			break;
		}

		
		int skillEffectType = GetSkillEffectType (activeSkill, index);
		// -1 means the skill has no effect to show, so nothing is spawned.
		if (skillEffectType == -1) {
			return;
		}
		
		
		// The key is the prefix followed by the type number, e.g. type 3 appends 3.
		string currentKey = key + skillEffectType;
		// 技能修业的攻击特效
		if (onSecAttack && activeSkill.MotionStyle == -1) {
			EffectEntry tEffectEntry = EffectManager.m_instance.GetEffectEntryByKey (currentKey);
			if (tEffectEntry.secEffect == -1) {
				return;
			} else {
				currentKey = key + tEffectEntry.secEffect;
			}
		}
		key = currentKey;
		
		GameObject effectObj = EffectManager.m_instance.GetEffectByKey (key);
		// No effect object for the key means there is nothing to spawn.
		if (effectObj == null) {
			return;
		}
		// 根据技能类型动态加载不同的特效
		switch (activeSkill.ActiveSkillType) {

		// Vertical skills show their ground effect at the target position.
		case ActiveSkill.SKILL_VERTICAL:
			Add_VerticalEffect (ownerID, key, activeSkill, position, Quaternion.identity, true);
			break;
			
			//直线运动的话，子弹速度需要特别处理
		case ActiveSkill.SKILL_LINE:			
			Add_LineEffect_RightNow (ownerID, key, (LineEffectSkill)activeSkill, srcPos, tarPos, bulletId, index, level, bulletSpeed);
			break;

		// Types other than vertical and line, tracking included, create nothing in this method.
		default:
			key = string.Empty;
			break;
		}		
	}


	public void Add_VerticalEffect (int ownerID, string key, ActiveSkill activeSkill, Vector3 position, Quaternion rotate, bool delayShow = false)
	{
		// delayShow waits the skill's MotionPrepareTime, or 0 for a null skill, before spawning.
		float delayTime = delayShow ? GetSkillDelayTime(activeSkill) : 0;



			// The spawn runs as a coroutine on this component, so it is lost if this object is
			// deactivated before the delay ends; the effect sits at floor height under the
			// position's x and z.
			StartCoroutine (DelayToInvoke.DelayToInvokeDo (
					() => {ResourceManager.m_instance.InitEffectObj (key, new Vector3 (position.x, GameConfig.FLOOR_Y, position.z), rotate, ownerID);},
					delayTime
			))
				;
	
	
	}

	/// <summary>
	/// 创建直线新特效，如果ownerid的子弹已经存在，那么销毁之前的特效
	/// </summary>
	/// <param name="ownerid"></param>
	/// <param name="key"></param>
	/// <param name="activeSkill"></param>
	/// <param name="srcPosition"></param>
	/// <param name="tarPosition"></param>
	/// <param name="bullid"></param>
	/// <param name="index"></param>
	/// <param name="level"></param>
	/// <param name="bulletSpeed"></param>
	private void Add_LineEffect_RightNow (int ownerid, string key, LineEffectSkill activeSkill, Vector3 srcPosition, Vector3 tarPosition, short bullid, int index, byte level, float bulletSpeed)
	{
		string bulletName = bullid.ToString ();
		Transform bulletParent = DataEnvironment.m_instance.BulletParent.transform;
		//销毁子弹
		if (bulletParent.Find (bulletName)) {
			ResourceManager.StopParticle (bulletParent.Find (bulletName), true, 0.1f);
		}
		
		Transform line_childTrans = ResourceManager.m_instance.InitEffectObj (key, srcPosition, Quaternion.identity, ownerid);
		line_childTrans.name = bulletName;
		line_childTrans.parent = bulletParent;
		line_childTrans.GetComponent<SpriteRenderer> ().color = Color.white;
		// Scale combines the skill's per-index bullet scale with a factor derived from the level.
		line_childTrans.localScale = Vector3.one * activeSkill.bulletScale [index] * PlayerRole.GetLevelScale (1, 1.5f, level);
		MovingEffectAI ai = line_childTrans.GetComponent<MovingEffectAI> ();
		if (ai == null) {
			ai = line_childTrans.gameObject.AddComponent<MovingEffectAI> ();
		}
		ai.ClearMove ();
		
		// srcDegree is the angle of the source-to-target direction; SetSpeed takes it in degrees
		// while the velocity below uses radians.
		float srcDegree = PlayControl.GetAngleFromVector2 (tarPosition - srcPosition);
		
		float degree = Mathf.Deg2Rad * srcDegree;
		// E.g. bulletSpeed 5 with fireSpeed 150 gives a velocity of 7.5 along the direction.
		if (activeSkill.fireSpeed [index] > 0) {
			ai.SetVelocity (new Vector2 (Mathf.Cos (degree), Mathf.Sin (degree)) * bulletSpeed * activeSkill.fireSpeed [index] / 100f);
		}
		ai.SetSpeed (bulletSpeed, srcDegree);
		// Must precede SetStart, which measures its starting distance to this point.
		ai.SetTargetPostion (tarPosition);
		ai.SetStart ();
		ai.OwnerID = ownerid;
	}


	private int GetSkillEffectType (ActiveSkill activeSkill, int index)
	{
		VerticalEffectSkill verticalSkill = null;
		TrackEffectSkill trackSkill = null;
		LineEffectSkill lineSkill = null;
		ChangePositionSkill cpSkill = null;
		RangeSkill rangeSkill = null;
		SelfSkill selfSkill = null;
		// Reloads the full record by id, as the passed skill may only be the base type;
		// change-position and range skills are fetched but never yield an effect here.
		switch (activeSkill.ActiveSkillType) {
		case ActiveSkill.SKILL_VERTICAL:
			verticalSkill = DataEnvironment.m_instance.ActiveSkillManager.GetVerticalEffectSkill (activeSkill.Id);
			break;
		case ActiveSkill.SKILL_TRAKC:
			trackSkill = DataEnvironment.m_instance.ActiveSkillManager.GetTrackEffectSkill (activeSkill.Id);
			break;
		case ActiveSkill.SKILL_LINE:
			lineSkill = DataEnvironment.m_instance.ActiveSkillManager.GetLineEffectSkill (activeSkill.Id);
			break;
		case GameConfig.ChangePositionSkill:
			cpSkill = DataEnvironment.m_instance.ActiveSkillManager.GetChangePositionSkill (activeSkill.Id);
			break;
		case GameConfig.RangeSkill:
			rangeSkill = DataEnvironment.m_instance.ActiveSkillManager.GetRangeSkill (activeSkill.Id);
			break;
		case GameConfig.SelfSkill:
			selfSkill = DataEnvironment.m_instance.ActiveSkillManager.GetSelfSkill (activeSkill.Id);
			break;
		}

		// At most one record is loaded, so only that branch answers; tracking and line skills
		// index EffectType, so index must be within that array.
		if (verticalSkill != null) {
			return verticalSkill.EffectType;
		} else if (trackSkill != null) {
			return trackSkill.EffectType [index];
		} else if (lineSkill != null) {
			return lineSkill.EffectType [index];
		} else if(selfSkill!=null && selfSkill.EffectType!=-1) {
			return selfSkill.EffectType;
		}

		return -1;
	}


	/// <summary>
	/// 获取人物特效攻击点的transform对应的特效的坐标
	/// </summary>
	/// <param name="livingTrans"></param>
	/// <param name="index"></param>
	/// <returns></returns>
	public Transform GetAttackPoint (Transform livingTrans, int index)
	{
		Transform weapon = null;
		// E.g. index 2 looks for the weapon child named AttackPoint plus 2 under the tank face
		// key; the transform needs a PlayerRole, and a missing child falls back to the transform
		// itself.
		weapon = livingTrans.FindChild (string.Format (livingTrans.GetComponent<PlayerRole> ().tankFace.Key + "/weapon/{0}{1}", GameConfig.AttackPoint, index));
		if (weapon == null) {
			return livingTrans;
		}
		return weapon;
	}
	
	/// <summary>
	/// 获取人物特效受击点的transform对应的特效的坐标,如果不存在就返回玩家整体
	/// </summary>
	/// <param name="srcTransform"></param>
	/// <returns></returns>
	public Transform GetHurtPoint (Transform srcTransform)
	{
		Transform hurtpos = null;
		hurtpos = srcTransform.FindChild (GameConfig.HurtPoint);
		if (hurtpos == null) {
			return srcTransform;
		}
		return hurtpos;
	}

	public float GetSkillDelayTime(ActiveSkill activeSkill){
		if (activeSkill == null) {
			return 0;
		}
		return activeSkill.MotionPrepareTime;
	}
}
