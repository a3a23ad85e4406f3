/*
 * Coroutine that waits delaySeconds, then calls action once; it runs only when started with
 * StartCoroutine.
 */
using UnityEngine;
using System.Collections;
using System;

public class DelayToInvoke{

	//这是个协同方法
	//会等上delaySeconds秒之后，才会执行action
	public static IEnumerator DelayToInvokeDo(Action action,float delaySeconds){
	        yield return new WaitForSeconds(delaySeconds);
			action();
	}
}
