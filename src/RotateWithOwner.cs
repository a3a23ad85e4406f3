using UnityEngine;

/// <summary>
/// Copies the owner's local rotation each frame; does nothing while Owner is null.
/// </summary>
public class RotateWithOwner : MonoBehaviour {


	public Transform Owner {
		get;
		set;
	}

	
	// Update is called once per frame
	void Update () {
		if (Owner != null) {
			transform.localRotation = Owner.localRotation;
		}
	}
}
