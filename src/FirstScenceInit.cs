/*
 * Waits until the end of the first frame after Awake, then loads the login scene asynchronously by
 * its configured name.
 */
using UnityEngine;
using System.Collections;

public class FirstScenceInit : MonoBehaviour
{

	// Use this for initialization
	void Awake()
	{
		this.StartCoroutine(this.loadScene());
	}

	IEnumerator loadScene()
	{
		yield return new WaitForEndOfFrame();

		yield return Application.LoadLevelAsync(GameConfig.Scence_LoginScence);
	}
}
