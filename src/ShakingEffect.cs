using UnityEngine;
using DG.Tweening;

public class ShakingEffect : MonoBehaviour {

	private bool control = false;
	//特效的坐标浮动范围
	public Vector2 ShakeRangeX = Vector2.zero;
	public Vector2 ShakeRangeY = Vector2.zero;
	//特效的浮动时间范围
	public Vector2 ShakeTime = Vector2.zero;


	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	//根据配置频率随机浮动特效的坐标
	void Update () {
		// A new random target is picked only after the previous tween completes. Local z is always
		// driven to 0.
		if (!control) {
			float rangeX = Random.Range(ShakeRangeX.x, ShakeRangeX.y);
			float rangeY = Random.Range (ShakeRangeY.x, ShakeRangeY.y);
			float tweenTime = Random.Range (ShakeTime.x, ShakeTime.y);
			
			this.transform.DOLocalMove (new Vector3 (rangeX, rangeY, 0), tweenTime)
					.OnComplete(delegate(){
										control = false;
									})
					.SetId(name);
			control = true;
		}
	}
	//失效时停止浮动动画
	void OnDisable(){
		// Kills this object's tween by its target (not by the name other objects may share) and
		// lets Update start a new one when the object is enabled again.
		DOTween.Kill (transform);
		control = false;
	}
}
