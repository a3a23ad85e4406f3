/*
 * Moves a spawned effect toward a fixed point or a living target, either with a DOTween move when
 * withUpdate is off or each frame through Character_Move while m_isStart and withUpdate are set.
 * Callers set a target or target point and a speed, then call SetStart, which records the starting
 * distance that later steps use. MoveTowardTarget steps toward the target, stops a hurt range
 * short of a living one, shows the target hit effect, and then may bounce to the next living entry
 * in m_targs, fly back to the owner, or close. CloseEffect and HitTargetAndClose end the effect by
 * stopping its particles.
 */
using UnityEngine;
using DG.Tweening;

public class MovingEffectAI : MovingObject
{
	public bool isCircle = false;
	public float circleA = 0.5f;
	public bool toGround = false;
	public bool useParticalSpeed = false;
	public bool endless = false;
	public bool waitForDestroy = false;
	public bool forthAndBack = false;
	public float stayBeforeBak = 0;
	bool arriveThenBack = false;

	public bool withUpdate = true;
	public int OwnerID {
		get;
		set;
	}

	private Transform m_target;
	/// <summary>
	/// Id of the living object when it was targeted; a different Id on the same transform later is
	/// handled like a dead target.
	/// </summary>
	private int m_targetLOBID;
	private LivingObject[] m_targs;
	private int m_targIndex;
	/// <summary>
	/// Remaining hits: each arrival decrements it and a bounce happens only while it stays above
	/// zero, so 2 allows one bounce.
	/// </summary>
	private int m_bounceTime;
	protected float m_targetDis;
	protected float m_moveSpeed = 5f;
	private float m_delta = 0.5f;
	/// <summary>
	/// Subtracted from the distance to a target so the effect stops at the target's edge.
	/// </summary>
	private float m_hurtRange = 0.5f;
	protected bool m_isStart;
	
	private ActiveSkill m_activeSkill;
	
	protected Vector3 m_targetPosition;
	private Vector3 m_targetLastPos;
	private Vector3 srcPos;
	private EffectEntry m_effectEntry;
	// Use this for initialization
	void Start()
	{
		m_effectEntry = EffectManager.m_instance.GetEffectEntryByKey(gameObject.name);
	}

	public void SetHurtRange(float range){
		m_hurtRange = range;
	}

	public void SetTarget(Transform target, int targetIndex = 0){
		m_target = target;
		// Expects the target to carry a LivingObject; its Id is remembered so a reused transform
		// can be told apart.
		m_targetLOBID = target.GetComponent<LivingObject>().Id;
		m_targIndex = targetIndex;
	}

	public void SetTargs(LivingObject[] tars){
		m_targs = tars;
	}

	public void SetBounceTime(int bounce){
		m_bounceTime = bounce;
	}

    public void SetTargetPostion(Vector3 targetPostion)
    {
		m_targetPosition = targetPostion;
		// Flattening comes first, so an endless effect extends along the floor-level direction;
		// endless moves the point 200 units further along the line from the current position, e.g.
		// a point 3 units ahead ends 203 units ahead.
		if (toGround) {
			m_targetPosition = new Vector3 (m_targetPosition.x, GameConfig.FLOOR_Y, m_targetPosition.z);
		}
		if (endless) {
			m_targetPosition += 200 * (Vector3.Normalize(m_targetPosition - transform.position));
		}
	}

	public void SetSpeed(float speed, float degree){
		if (useParticalSpeed) {
			ParticleSystem particle = transform.Find("content").GetComponent<ParticleSystem>();
		} else {
			m_delta = m_moveSpeed * Time.deltaTime;
			InitAlength(speed, degree);
		}
	}

	/// <summary>
	/// Distance to a fixed point is measured on x/y, or on x/z when toGround makes y the height;
	/// to a living target on x/z.
	/// </summary>
	public virtual void SetStart ()
	{
		m_isStart = true;
		srcPos = transform.position;
		if (m_target == null) {
			m_targetDis = Vector2.Distance (new Vector2 (transform.position.x, toGround ? transform.position.z : transform.position.y), new Vector2 (m_targetPosition.x, toGround ? m_targetPosition.z : m_targetPosition.y));
		} else {
			// A living target is aimed at its hurt point, which is also saved as the fallback if
			// it dies.
			m_targetPosition = m_targetLastPos = m_target.Find (GameConfig.HurtPoint).position;
			m_targetDis = Vector2.Distance (new Vector2 (transform.position.x, transform.position.z), new Vector2 (m_target.position.x, m_target.position.z));
		}
		// The 0.1 floor keeps the tween duration and the isCircle division away from zero.
		m_targetDis = Mathf.Max (m_targetDis, 0.1f);

		if (!withUpdate && !useParticalSpeed) {
			// Covers the distance at m_moveSpeed, e.g. 10 units at 5 gives 2 seconds, easing in,
			// then closes the effect.
			transform.DOMove (m_targetPosition, m_targetDis / m_moveSpeed, false).SetEase (Ease.InQuad).SetId ("Moveteween").OnComplete (CloseEffect);
		}
	}
	void Update(){
		if(m_isStart && withUpdate){
			Character_Move ();
		}
	}
	void OnDisable(){
		// Disabling during the return trip closes the effect, clearing the return flag and the
		// target.
		if (arriveThenBack) {
			CloseEffect ();
		}
	}
	void MoveTowardTarget ()
	{
		if (m_isStart&& withUpdate) {
			float disToTarget = 0;
			if (m_target != null) {
				LivingObject targetLiving = m_target.GetComponent<LivingObject> ();
				// Follows the live hurt point only while the same living is alive; otherwise it
				// heads to the last known point.
				if (!targetLiving.Dead && targetLiving.Id == m_targetLOBID) {
					m_targetPosition = m_targetLastPos = m_target.Find (GameConfig.HurtPoint).position;
					disToTarget = Vector2.Distance (new Vector2 (transform.position.x, transform.position.z), new Vector2 (m_target.position.x, m_target.position.z)) - m_hurtRange;
				} else {
					m_targetPosition = m_targetLastPos;
					disToTarget = Vector2.Distance (new Vector2 (transform.position.x, transform.position.z), new Vector2 (m_targetPosition.x, m_targetPosition.z)) - m_hurtRange;
				}
			} else {
				disToTarget = Vector2.Distance (new Vector2 (transform.position.x, toGround ? transform.position.z : transform.position.y), new Vector2 (m_targetPosition.x, toGround ? m_targetPosition.z : m_targetPosition.y));
				m_targetPosition = new Vector3(m_targetPosition.x, toGround? GameConfig.FLOOR_Y: m_targetPosition.y, m_targetPosition.z);
			}
			if (isCircle) {
				// Raises the aim point by circleA*d*d/m_targetDis to arc the path, e.g. circleA
				// 0.5, d 4 and m_targetDis 4 add 2.
				m_targetPosition = new Vector3(m_targetPosition.x, m_targetPosition.y + circleA * disToTarget * disToTarget / m_targetDis, m_targetPosition.z);
			}
			if (disToTarget > m_delta) {
				transform.position = Vector3.MoveTowards(transform.position, m_targetPosition, m_moveSpeed * Time.deltaTime);
			} else {
				transform.position = m_targetPosition;
				if (m_target != null && m_effectEntry.targetEffect != -1) {
					ResourceManager.m_instance.ShowHitEffect (m_effectEntry.targetEffect, m_target, m_target.rotation, OwnerID);
				}

				if(m_bounceTime > 0) m_bounceTime--;
				bool bounceTarget = false;
				if(m_targs!=null && m_bounceTime > 0){
					int i=0;
					while(true){
						i++;
						// Walks the list from the next index with wraparound; e.g. index 1 of 3
						// tries 2, then 0, and stops on reaching 1 again.
						int idx = (m_targIndex+i) % m_targs.Length;
						if(idx == m_targIndex) break;
						if(!m_targs[idx].Dead){
							SetTarget(m_targs[idx].transform, idx);
							SetStart();
							bounceTarget = true;
							break;
						}
					}
				}

				// First arrival of a forth-and-back effect pauses, retargets the owner and
				// restarts after stayBeforeBak seconds; the second arrival skips this because
				// arriveThenBack is set.
				if(forthAndBack && !arriveThenBack){
					arriveThenBack = true;
					withUpdate = false;
					SetTarget(DataEnvironment.m_instance.PlayerManager.GetLivingById(OwnerID).transform, 0);
					StartCoroutine(DelayToInvoke.DelayToInvokeDo(()=>{withUpdate = true;SetStart();}, stayBeforeBak));
					return;
				}else if (!bounceTarget) {
					m_isStart = false;
				}

				// A bounce or waitForDestroy keeps the object; otherwise it closes.
				if(!waitForDestroy && !bounceTarget){
					CloseEffect();
				}
			}
		}
	}

	void CloseEffect(){
		arriveThenBack = false;
		if (m_target != null) {
			m_target = null;
		}
		ResourceManager.StopParticle (transform, true, 0.1f);
	}

	public void HitTargetAndClose (int[] closerIDandOwnerID)
	{	
		EffectEntry effectEntry = EffectManager.m_instance.GetEffectEntryByKey (gameObject.name);
		// Array layout: [0] closer hit effect, [1] entry value, [2] owner id; all three must match
		// this effect.
		if (closerIDandOwnerID [2] == OwnerID && closerIDandOwnerID [0] == effectEntry.closerHitEffect && closerIDandOwnerID [1] == effectEntry.value) {
			m_isStart = false;
			CloseSelf ();
			// Stops particles with no delay, unlike the 0.1 second stop in CloseEffect.
			ResourceManager.StopParticle (transform, true, 0);
		}
	}

	public void StopUpdate(){
		m_isStart = false;
	}

	public virtual void CloseSelf(){
		// Kills this object's tweens by their target, so other effects keep flying.
		DG.Tweening.DOTween.Kill(transform);
	}
}
