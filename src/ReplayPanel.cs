using UnityEngine;
using System.Collections;

public class ReplayPanel : MonoBehaviour {

	public UIButton play;
	public UIButton speed;
	public UIButton cut;
	public UIButton comment;
	public UIButton exit;
	
	/// <summary>
	/// Set in Init; all handlers go through it.
	/// </summary>
	private SceneModule scene;
	private Hashtable content = new Hashtable ();

	// Use this for initialization
	void Start () {
		Init();
	}

	private void Init(){
		scene = GlobalManage.m_globaManage.m_sceneModule;
	}
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// A state of 1 means playing, so the icon then offers pause.
	/// </summary>
	public void PlayOrPause(GameObject icon){
		int state = scene.PlayOrPause();
		icon.GetComponent<UISprite>().spriteName = state == 1 ? "pause" : "play";
	}
	public void SpeedUP(GameObject icon){
		// The speed value is used as the sprite name directly.
		icon.GetComponent<UISprite>().spriteName = scene.SpeedUP().ToString();
	}
	public void Cut(){
		scene.CutCameraTarget();
	}
	public void CommentSwitch(){
		scene.CommentSwitch();
	}
	public void Exit(){
		scene.ExitReplay();
	}
}
