/*
 * Spins the object by rotate degrees per second around its local axes while Run is true; setting
 * Run false resets its local rotation to zero.
 */
using UnityEngine;

public class RotateInLifeTime : MonoBehaviour {
	public Vector3 rotate = Vector3.zero;
	private bool run = true;
	public bool Run{
		set{ 
			this.run = value;
			if(!run){
				transform.localEulerAngles = Vector3.zero;
			}
		}
		get{ return run; }
	}

	void Update () {
		if(Run){
			transform.Rotate(rotate*Time.deltaTime, Space.Self);
		}
	}
}
