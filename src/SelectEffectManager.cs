/*
 * Drives two selection rings, entry 0 for friends and entry 1 for enemies, each a SkillEffect that
 * follows its target. ShowSelectEffect hides both, then shows one depending on whether the
 * target's camp differs from the controlled player's.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectEffectManager : MonoBehaviour{

	public List<GameObject> GuangHuanEffectList;

	public void ShowFriendSelectEffect(Transform target){
		GuangHuanEffectList [0].GetComponent<SkillEffect> ().SetTarget (target);
	}

	public void HideSelectEffect(){
		GuangHuanEffectList [0].SetActive (false);
		GuangHuanEffectList [1].SetActive (false);
	}
	
	 public void ShowEnemySelectEffect(Transform target){
		GuangHuanEffectList [1].GetComponent<SkillEffect> ().SetTarget (target);
	}

	public GameObject GetAuraEffectPrefab(string key){
		return null;
	}

	public void ShowSelectEffect(LivingObject target){
		// Acts on the manager held by DataEnvironment, not on this instance directly.
		DataEnvironment.m_instance.SelectEffectManager.HideSelectEffect();
		if(target.Camp != DataEnvironment.m_instance.ControlPlayer.Camp  )
		{
			DataEnvironment.m_instance.SelectEffectManager.ShowEnemySelectEffect(target.transform);
		}
		else 
		{
			DataEnvironment.m_instance.SelectEffectManager.ShowFriendSelectEffect(target.transform);
		}
	}
}
