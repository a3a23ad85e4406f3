/*
 * Each frame, once the scale-up tween on the attached FollowTarget has finished, selects living
 * objects of the target camp whose ground position lies inside a circle, a 30-degree sector or a
 * bar, and highlights them. A world-space bounding rectangle on the x/z plane is rebuilt only when
 * the transform has moved, and it rejects far targets before the exact shape test. The new
 * selection is compared with the previous frame's: objects that left lose their red rim light and
 * scale, and new ones gain both. Until SetShape runs, the shape is circle and both ranges are
 * zero.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class EnemyFinder : MonoBehaviour {
	public const int CIRCLESHAPE = 0;
	public const int SECTORSHAPE = 1;
	public const int BARSHAPE = 2;

	private int areaShape;
	private sbyte targetCamp;
	private float castRange;
	private float effectRange;
	/// <summary>
	/// World-space axis-aligned box on the ground plane; its y axis holds world z.
	/// </summary>
	private Rect hurtArea;
	/// <summary>
	/// Local frame set by SetShape: x is distance ahead, y is sideways offset.
	/// </summary>
	private Rect localHurtArea;

	List<LivingObject> targetInSelector = new List<LivingObject>();
	/// <summary>
	/// Previous frame's selection, kept only to diff against targetInSelector.
	/// </summary>
	List<LivingObject> lastInSelector = new List<LivingObject>();
	void Update(){
		// Selection stays frozen until the scale-up tween started by StartFollow completes.
		if (!GetComponent<FollowTarget>().isTweenFinish) {
			return;
		}
		// Cleared outside the hasChanged branch, so the list is rebuilt every frame even when the
		// area is reused.
		targetInSelector.Clear ();
		//Only recalculate every tick when transform change
		if (transform.hasChanged) {
			if (this.areaShape == EnemyFinder.CIRCLESHAPE) {
				// Square of side effectRange centred on the position; at x 10, z 4 with
				// effectRange 6 it spans x 7 to 13 and z 1 to 7.
				this.hurtArea.Set(transform.position.x - effectRange/2.0f, transform.position.z - effectRange/2.0f, effectRange, effectRange);
			} 
			else if (this.areaShape == EnemyFinder.SECTORSHAPE) {
				// The cone's bounding box takes the apex and three points on the axis and at ±30
				// degrees, at effectRange / cos 15° so the chords between them enclose the arc.
				Vector3 forwardReach = new Vector3 (0, 0, effectRange / Mathf.Cos(15f * Mathf.Deg2Rad));
				Vector3 C1 = transform.position + transform.rotation * forwardReach;
				// The ±30 degree turns are about the world y axis, applied after the object's own
				// rotation.
				Vector3 C2 = transform.position + Quaternion.Euler(0, 30, 0) * transform.rotation * forwardReach;
				Vector3 C3 = transform.position + Quaternion.Euler(0, -30, 0) * transform.rotation * forwardReach;
				hurtArea.xMin = Mathf.Min (Mathf.Min (transform.position.x, C1.x), Mathf.Min(C2.x, C3.x));
				hurtArea.xMax =  Mathf.Max (Mathf.Max (transform.position.x, C1.x), Mathf.Max(C2.x, C3.x));
				hurtArea.yMin = Mathf.Min (Mathf.Min(transform.position.z, C1.z), Mathf.Min(C2.z, C3.z));
				hurtArea.yMax = Mathf.Max (Mathf.Max(transform.position.z, C1.z), Mathf.Max(C2.z, C3.z));
			}
			else if (this.areaShape == EnemyFinder.BARSHAPE) {
				Vector3 upperdir = new Vector3 (0, 0, effectRange);
				Vector3 right = new Vector3 (castRange / 2.0f, 0, 0);
				Vector3 C0 = transform.position + transform.rotation * right;
				Vector3 C0_local = transform.position + transform.rotation * right * -1;
				Vector3 C2 = transform.position + transform.rotation * upperdir;
				// C2 minus C0 is effectRange ahead and castRange/2 to the left, so C1 is the
				// far-left corner and C3 the far-right one.
				Vector3 C1 = transform.position + (C2 - C0);
				Vector3 C3 = transform.position + (C2 - C0_local);
				hurtArea.xMin = Mathf.Min (Mathf.Min(C0.x, C0_local.x), Mathf.Min(C3.x, C1.x));
				hurtArea.xMax = Mathf.Max (Mathf.Max(C0.x, C0_local.x), Mathf.Max(C3.x, C1.x));
				hurtArea.yMin = Mathf.Min (Mathf.Min(C0.z, C0_local.z), Mathf.Min(C3.z, C1.z));
				hurtArea.yMax = Mathf.Max (Mathf.Max(C0.z, C0_local.z), Mathf.Max(C3.z, C1.z));
			}
			// Reset so later frames reuse hurtArea until the transform moves again.
			transform.hasChanged = false;
		}

		//获取可能瞄准范围内的目标
		LivingObject[] players = DataEnvironment.m_instance.PlayerManager.GetArray ();
		for (int i = 0; i < players.Length; i++) {
			if (players [i].Dead || players [i].Camp != this.targetCamp) {
				continue;
			}
			if (TargetInMyFireRange(players[i])) {
				targetInSelector.Add(players[i]);
			}
		}
		LivingObject[] monsters = DataEnvironment.m_instance.MonsterManager.GetArray ();
		for (int i = 0; i < monsters.Length; i++) {
			// Unlike players, monsters that are buildings are never selected.
			if (monsters [i].Dead || monsters [i].Camp != this.targetCamp || monsters[i].isBuilding()) {
				continue;
			}
			if (TargetInMyFireRange(monsters[i])) {
                targetInSelector.Add(monsters[i]);
			}
		}

		for (int i = 0; i < lastInSelector.Count; i++) {
			// Dead objects that left the selection keep their current look.
			if(!targetInSelector.Contains(lastInSelector[i]) && !lastInSelector[i].Dead){
				lastInSelector[i].ShowRimLight (GameConfig.USED_COLOR.ENEMY_RED, false);
				lastInSelector[i].transform.localScale = GameConfig.NORMAL_SCALE;
			}
		}
		for (int i = 0; i < targetInSelector.Count; i++) {
			if(!lastInSelector.Contains(targetInSelector[i])){
				// Only newly selected targets are tweened, so one that stays selected is not
				// re-animated every frame.
				targetInSelector[i].transform.DOScale (GameConfig.SELECT_TARGET_SCALE, 0.1f).SetEase (Ease.OutBack);
				targetInSelector[i].ShowRimLight (GameConfig.USED_COLOR.ENEMY_RED, true);
			}
		}
		lastInSelector.Clear ();
		// Copied rather than shared, since targetInSelector is cleared at the start of the next
		// frame.
		lastInSelector.AddRange (targetInSelector);
	}


	private bool TargetInMyFireRange(LivingObject livingObject){
		Vector2 pos_vec2 = new Vector2 (livingObject.transform.position.x, livingObject.transform.position.z);
		//优化：先判断目标是否在大方形内，如果不在大方形内，直接排除；这样可以避免大量的计算
		if (!this.hurtArea.Contains (pos_vec2)) {
			return false;
		}

		if(this.areaShape == EnemyFinder.CIRCLESHAPE){
			// hurtArea.center is the transform position recorded when the box was last rebuilt.
			return Vector2.Distance(this.hurtArea.center, pos_vec2) < castRange / 2.0f;
		}
		else if(this.areaShape == EnemyFinder.SECTORSHAPE){ 
			//判断目标是否在射击范围夹角内		
			float angle = Vector3.Angle(transform.rotation * Vector3.forward, livingObject.transform.position - transform.position);
			return Mathf.Abs(angle) < 30 && Vector3.Distance(livingObject.transform.position, transform.position) < effectRange; 
		}
		else if(this.areaShape == EnemyFinder.BARSHAPE) {
			Vector3 localPos = livingObject.transform.position - transform.position;
			localPos = transform.InverseTransformDirection(localPos);
			// Local z and x become the rect's x and y; with cast 4 and effect 10, a target 5 ahead
			// and 1 to the right maps to (5, 1), inside.
			return this.localHurtArea.Contains(new Vector2(localPos.z, localPos.x));
		}
		return false;
	}

	public void SetShape(int shape, sbyte camp, float cast, float effect){
		areaShape = shape;
        targetCamp = camp;
        castRange = cast;
        effectRange = effect;
		// Spans 0 to effect ahead and -cast/2 to cast/2 sideways.
		localHurtArea = new Rect (0, -cast / 2.0f, effect, cast);
	}

	/// <summary>
	/// Raises the despawned event. 
	/// PoolManager里SpawnPool不销毁，克隆下来的物体在Destroy的时候被调用的PoolManager.CheckForDestructionEvents调用OnDespawned
	/// </summary>
	/// <param name="pool">Pool.</param>
	void OnDespawned(PathologicalGames.SpawnPool pool){
		// Unlike Update, dead objects are also reset here before the list is emptied.
		for(int i = 0; i< lastInSelector.Count; i++){
			lastInSelector[i].ShowRimLight (GameConfig.USED_COLOR.ENEMY_RED, false);
			lastInSelector[i].transform.localScale = GameConfig.NORMAL_SCALE;
		}
		lastInSelector.Clear();
	}
}
