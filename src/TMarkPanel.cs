/*
 * MonoBehaviour whose Start and Update methods have empty bodies.
 */
using UnityEngine;
public class TMarkPanel : MonoBehaviour {
	void Start () {
	
	}
	
	void Update () {
	
	}
}
