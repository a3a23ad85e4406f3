/*
 * Drives a character's Animator and the effects tied to its motions. An attack crossfades the
 * attack state and spawns one projectile effect per shot through the SkillEffectAgent. It also
 * pushes the attacker back, opposite the fire direction. Most state changes go through
 * MyCrossFade, which records the state name in m_currentAnimateName; PlayRunClip, IsSimpleRunning,
 * PlaySkillClip and the shake lookups read it, but PlayEmpty and PlayDance bypass it. Awake must
 * run before any clip method, since it caches the Animator.
 */
using System;
using UnityEngine;

public class CharacterAnimation : MonoBehaviour
{
	public const int EFFECT_TYPE_MOTIONGFX = 0;
	public const int EFFECT_TYPE_HITEFFECT = 1;

	Animator m_Animator;
	/// <summary>
	/// Name of the last state started through MyCrossFade or the IsDead branch, used to skip
	/// restarting the run state and to build shake lookup keys.
	/// </summary>
	string m_currentAnimateName = string.Empty;
	int attackIndex = 1;
	public bool hasRunEffect = false;
	public Transform runEffectHook;

	static readonly char[] pathSeparator = new char[] { '$' };
	/// <summary>
	/// Child paths from the last PlayOrStopAnimationEffect call; reset to null after a pass whose
	/// last child ends up inactive.
	/// </summary>
	string[] effectPaths;

    // Use this for initialization
    void Awake () 
	{
		m_Animator = GetComponent<Animator>();
	}

	public void PlayAnimationAndEffect(LineEffectSkill activeSkill, Vector3 firePos, short direction, string attackMotion) 
	{
		PlayAttackClip(attackMotion);
		PlayEffect (activeSkill, firePos, null, direction);
		PlaySound (activeSkill.Id);

		LivingObject attacker = GetComponent<LivingObject>();
		// A nonzero shootForce pushes the attacker opposite the fire direction: direction 90
		// becomes 270 degrees, giving (0, -1) times shootForce / 100, so shootForce 300 adds
		// velocity (0, -3).
		if (activeSkill.shootForce != 0) 
		{
			float angle = Mathf.Deg2Rad * (direction + 180); 
			attacker.AddVelocity(new Vector2( Mathf.Cos (angle), Mathf.Sin (angle)) * activeSkill.shootForce / 100f, false);
		}
	}

	void OnDestroy ()
	{
		StopAllCoroutines ();
	}

	public void RunEffect ()
	{
		runEffectHook.gameObject.SetActive (true);
	}

	public void AnimationGroundEfx (string key)
	{
		// Spawns the named effect at the current position with no rotation, passing 0 where
		// PlayDeadClip passes the owner's Id.
		ResourceManager.m_instance.InitEffectObj (key, transform.position, Quaternion.identity, 0);
	}

	public void PlayOrStopAnimationEffect(string effectPathString)
	{
		if (effectPathString == null)
		{
			return;
		}

		effectPaths = effectPathString.Split (pathSeparator);
		if (effectPaths == null || effectPaths.Length == 0)
		{
			return;
		}

		PlayMultiEffectWithAnim ();
	}

	void PlayMultiEffectWithAnim()
	{
		bool isActive = false;
		for (int i = 0; i < effectPaths.Length; i++) 
		{
			Transform attackEffect = transform.Find (effectPaths [i]);
			// Each listed child flips its active state, and isActive ends holding only the last
			// child's new state. Example: "A$B" with both hidden activates both and keeps
			// effectPaths. Every path must name an existing child, since the Find result is used
			// directly.
			isActive = !attackEffect.gameObject.activeInHierarchy;
			attackEffect.gameObject.SetActive (isActive);
		}

		if (!isActive)
		{
			effectPaths = null;
		}
	}

	//角色死亡获取复活
	public void SetDead(bool value, bool aroundChangeDead)
	{
		// True plays the death clip; false returns the character to idle.
		if (value)
		{
			PlayDeadClip(aroundChangeDead);
		}
		else
		{
			PlayIdleClip();
		}
	}

	/// <summary>
	/// Buildings never play idle. For a player the state name is prefixed with the tank face key,
	/// for example key "3" gives "3Idle".
	/// </summary>
	public void PlayIdleClip ()
	{
		LivingObject living = GetComponent<LivingObject>();
		if (living.isBuilding ()) {
			return;
		}

		if (living.GetClassType () == LivingObject.PLAYER)
		{
			MyCrossFade (((PlayerRole)living).tankFace.Key + "Idle");
		}
		else
		{
			MyCrossFade ("Idle");
		}
	}

	public void MyCrossFade(string next)
	{
		// Crossfades on layer 0 over a normalized duration of 0.05, starting at normalized time 0,
		// then records the name.
		m_Animator.CrossFade(next, 0.05f, 0, 0);
		m_currentAnimateName = next;
	}

	public void PlayEmpty()
	{
		m_Animator.Play("startstate");
	}

	public void PlayRunClip()
	{
		LivingObject living = GetComponent<LivingObject>();
		// Mathf.Abs maps negative indexes onto positive ones, so RunMotionIndex -2 and 2 both give
		// "2Run". The check keeps repeated calls from restarting the state.
		string runClip = Mathf.Abs(living.RunMotionIndex) + "Run";
		if (m_currentAnimateName != runClip)
		{
			MyCrossFade(runClip);
		}
	}

	public void PlayAttackClip(string attackMotion)
	{
		MyCrossFade(attackMotion);
	}

	public bool IsSimpleRunning()
	{
		return m_currentAnimateName == "0Run";
	}

	public void PlayDeadClip(bool aroundChangeDead = false)
	{
		LivingObject living = GetComponent<LivingObject>();
		// Only buildings of Category 0 skip the death clip; other building categories still play
		// it.
		if (living.isBuilding () && living.Category == 0) {
			return;
		}
		try
		{
			// aroundChangeDead jumps straight to "IsDead" without a crossfade and returns before
			// the shake lookup, so no death effect spawns.
			if (aroundChangeDead)
			{
				m_Animator.Play("IsDead");
				m_currentAnimateName = "IsDead";
				return;
			}
			MyCrossFade ("Dead");
			if (living.GetClassType () == LivingObject.PLAYER)
			{ 
				// The key is the career followed by "Dead", because the crossfade above just set
				// the current name. A matching entry with a non-empty Effect spawns at the
				// character's pose, tagged with its Id.
				ShakeInfo info = DataEnvironment.m_instance.CameraShakeManager.GetShakeInfo (((PlayerRole)living).MyCareer + m_currentAnimateName);
				if (info != null && !string.IsNullOrEmpty(info.Effect))
				{
					ResourceManager.m_instance.InitEffectObj(info.Effect, transform.position, transform.rotation, living.Id);
				}
			}
		}
		catch (Exception)
		{
			// The failure is appended to GameConfig.GameConfigTmp and logged, then rethrown
			// unchanged.
			GameConfig.GameConfigTmp += "fix controller error_Dead";
			Debug.Log("fix controller error_Dead");

			throw;
		}
	}

	public void PlayDance()
	{
		try
		{
			m_Animator.Play("Show");
		}
		catch (Exception)
		{
			GameConfig.GameConfigTmp += "fix controller error_Dead";
			Debug.Log("fix controller error_Dead");

			throw;
		}
	}

    public void PlaySkillClip(int id)
	{
		// Buildings, and characters whose last state is "SecRun", ignore skill clips.
		if (GetComponent<LivingObject>().isBuilding () || m_currentAnimateName == "SecRun") {
			return;
		}

		// An Animator with no layers first reloads its controller from Resources under
		// MappingAsset/Animator, using the current controller's name.
		if (m_Animator.layerCount == 0)
		{
			GameConfig.GameConfigTmp += "fix controller error_Skill";
			Debug.Log ("fix controller error");
			string controllerName = m_Animator.runtimeAnimatorController.name;
			m_Animator.runtimeAnimatorController = (RuntimeAnimatorController)Resources.Load("MappingAsset/Animator/" + controllerName);
		}

		try
		{
			// Id 3 gives state "Skill3".
			MyCrossFade(string.Format("Skill{0}", id));
		}
		catch (Exception)
		{
			GameConfig.GameConfigTmp += "fix controller error_Dead";
			Debug.Log("fix controller error_Dead");

			throw;
		}
	}

   	void PlaySound(int skillId)
	{
    }

	float GetVolume(Vector3 pos)
	{
		Vector3 mainCameraPos = Camera.main.transform.position;
		// Flattening to the camera's height measures horizontal distance only. Under 10 units
		// gives 1, 10 to 15 gives 0.7, 15 to 20 gives 0.4, and beyond that 0. Example: 12 units
		// gives 0.7.
		pos = new Vector3 (pos.x, mainCameraPos.y, pos.z);
		float dis = Vector3.Distance(pos, mainCameraPos);
		if (dis < 10)
			return 1f;
		else if (dis >= 10 && dis < 15)
			return 0.7f;
		else if (dis >= 15 && dis < 20)
			return 0.4f;

		return 0;
	}

	void PlayEffect(LineEffectSkill activeSkill, Vector3 firePos, Transform target, short direction)
	{
		LivingObject livingObj = GetComponent<LivingObject>();
		Vector3 realBulletDirPos = firePos;
		float angle = Mathf.Deg2Rad * direction; 
		// Base aim point 20 units along the direction angle in the XY plane. Each of
		// activeSkill.Number shots rotates it about Z by Angle[i], so Angle needs at least Number
		// entries. Example: direction 0 with Angle[i] 90 aims at firePos + (0, 20, 0).
		Vector3 bulletDirPos = firePos + new Vector3( Mathf.Cos (angle), Mathf.Sin (angle), 0) * 20;

		for (int i = 0; i < activeSkill.Number; i ++ ) 
		{
			Transform attackPoint = DataEnvironment.m_instance.SkillEffectAgent.GetAttackPoint(transform, i);
			realBulletDirPos = firePos + Quaternion.Euler(0, 0f, activeSkill.Angle [i]) * (bulletDirPos - firePos);
			// Both the start and the aim point are shifted by attack point i's offset from this
			// transform.
			Vector3 bulletOffset = attackPoint.position - transform.position;
			DataEnvironment.m_instance.SkillEffectAgent.ShowEffect(livingObj.Id, firePos + bulletOffset, realBulletDirPos + bulletOffset, activeSkill, 
				target, livingObj.IsSecond_Attack_Motion, i, livingObj.GetInGameBulletId(),livingObj.Level, livingObj.BulletSpeed);
		}
	}

	string GetMotionGFXandHitEffect_Key(ActiveSkill activeSkill, int effectType = EFFECT_TYPE_MOTIONGFX)
	{
		LivingObject livingObj = GetComponent<LivingObject>();
		string result = null;
		// For players, the shake entry for career plus current state supplies Effect or hitEffect
		// when it is non-empty. Otherwise the key falls back to "MOTIONGFX" plus MotionGFX. Any
		// effectType other than 0 falls back to "TARGETEFFECTSUMMONED" plus HitEffect.
		if (livingObj.GetClassType () == LivingObject.PLAYER)
		{
			ShakeInfo info = DataEnvironment.m_instance.CameraShakeManager.GetShakeInfo (((PlayerRole)livingObj).MyCareer + m_currentAnimateName);
			if (info != null) 
			{
				if (effectType == EFFECT_TYPE_MOTIONGFX && !string.IsNullOrEmpty (info.Effect)) {
					result = info.Effect;
				} else if (effectType == EFFECT_TYPE_HITEFFECT && !string.IsNullOrEmpty (info.hitEffect)) {
					result = info.hitEffect;
				}
			}
		}
		if (result != null) {
			return result;
		}
		return effectType == EFFECT_TYPE_MOTIONGFX ? "MOTIONGFX" + activeSkill.MotionGFX : "TARGETEFFECTSUMMONED" + activeSkill.HitEffect;
	}

	public void PlayTransform(string clipName)
	{
		MyCrossFade(clipName);
	}
}
