/*
 * Creates one floating-text HUD per instance from a Resources prefab under the UIRoot object, set
 * to follow the given target; ShowTip adds red text with a 2.0 duration.
 */
using UnityEngine;

public class UIShowTipManager{
	GameObject prefab;
	Transform target;
	HUDText mText;

	public UIShowTipManager(Transform target){
		this.target = target;
		prefab = (GameObject) Resources.Load ("MappingAsset/Prefab/HudText");
		GameObject ui = GameObject.Find ("UIRoot");
		GameObject hud = NGUITools.AddChild (ui, prefab);
		mText = hud.GetComponentInChildren<HUDText> ();
		UIFollowTarget follow = hud.AddComponent<UIFollowTarget>();
		follow.target = target;
	}

	public void ShowTip(string tip){
		mText.Add (tip, Color.red, 2.0f);
	}
}
