using UnityEngine;

/// <summary>
/// Creates a floating text under UIRoot that follows the given transform.
/// </summary>
public class UIShowTipManager{
	GameObject prefab;
	Transform target;
	HUDText mText;

	public UIShowTipManager(Transform target){
		this.target = target;
		prefab = (GameObject) Resources.Load ("MappingAsset/Prefab/HudText");
		GameObject ui = GameObject.Find ("UIRoot");
		GameObject temp = NGUITools.AddChild (ui, prefab);
		mText = temp.GetComponentInChildren<HUDText> ();
		UIFollowTarget follow = temp.AddComponent<UIFollowTarget>();
		follow.target = target;;
	}

	public void ShowTip(string tip){
		// Each tip shows in red for 2 seconds.
		mText.Add (tip, Color.red, 2.0f);
	}
}
