/*
 * Places this ring 0.03 above a target, sizes it from the target's hurt range, activates it and
 * follows the target each frame while active.
 */
using UnityEngine;

public class SkillEffect : MonoBehaviour {

    private Transform target;
    // Use this for initialization
    void Start()
    {
		
    }

    // Update is called once per frame
    void Update()
    {
        
		if(gameObject.activeSelf && target != null)
		transform.position = target.position + new Vector3(0,0.03f,0);
    }

	public void SetTarget(Transform target){
		LivingObject targetLiving = target.GetComponent<LivingObject> ();
		float range = 1;
		if(targetLiving != null){
			range = targetLiving.HurtRange;
		}
		// E.g. HurtRange 1.2 gives scale 1.7; without a LivingObject the scale is 1.5.
		range += 0.5f;
		transform.localScale = new Vector3 (range, range, range);
        this.target = target;
		transform.position = target.position + new Vector3(0,0.03f,0);
		gameObject.SetActive (true);
	}
}
