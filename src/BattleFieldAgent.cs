using UnityEngine;

/// <summary>
/// Component whose Start and Update are empty, so it adds no per-frame work.
/// </summary>
public class BattleFieldAgent : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
