// Stand-in for the NGUI plug-in (see README): UIToggledObjects, switching its lists of objects on and off.
using System.Collections.Generic;
using UnityEngine;

public class UIToggledObjects : MonoBehaviour
{
	public List<GameObject> activate = new List<GameObject>();
	public List<GameObject> deactivate = new List<GameObject>();

	public void Toggle()
	{
		foreach (GameObject go in activate) if (go != null) go.SetActive(true);
		foreach (GameObject go in deactivate) if (go != null) go.SetActive(false);
	}
}
