/*
 * Tracks the player's current selection, which is either a living object or a ground point, and
 * shows or hides the selection effect to match. Choosing a point discards any object target first.
 * HasTarget counts a target only when its camp differs from the controlled player's camp.
 */
using System;
using UnityEngine;

public class TargetChoose : MonoBehaviour
{
	private LivingObject m_selectTarget;

	private Vector3 m_pos;

	public static TargetChoose m_instance;

	private void Start()
	{
		TargetChoose.m_instance = this;
	}

	public void SetSelectTarget(LivingObject target)
	{
		// The effect is shown again only when the target changes, so selecting the same object
		// twice doesn't repeat it.
		if (this.m_selectTarget == null || !this.m_selectTarget.Equals(target))
		{
			this.m_selectTarget = target;
			DataEnvironment.m_instance.SelectEffectManager.ShowSelectEffect(this.m_selectTarget);
		}
	}

	public void SetTargetPosition(Vector3 pos)
	{
		this.DiscardTarget();
		DataEnvironment.m_instance.SelectEffectManager.HideSelectEffect();
		this.m_pos = pos;
	}

	public Vector3 GetTargetPosition()
	{
		return this.m_pos;
	}

	public bool HasTarget()
	{
		return this.m_selectTarget && !(this.m_selectTarget.Camp == DataEnvironment.m_instance.ControlPlayer.Camp);
	}

	public LivingObject GetSelectTargetLivingObject()
	{
		return this.m_selectTarget;
	}

	public bool IsTarget(LivingObject lv)
	{
		return this.m_selectTarget == lv;
	}

	public void DiscardTarget()
	{
		this.m_selectTarget = null;
		DataEnvironment.m_instance.SelectEffectManager.HideSelectEffect();
	}
}
