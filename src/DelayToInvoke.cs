using UnityEngine;
using System.Collections;
using System;

public class DelayToInvoke : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public static IEnumerator DelayToInvokeDo (Action action, float delaySeconds)
	{
		yield return new WaitForSeconds (delaySeconds);
		action ();
	}

	/*
	 * 等待xx个fix帧
	 */
	public static IEnumerator DelayFixedupdateInvokeDo (Action action, int fixedTimeCount)
	{
		while (fixedTimeCount > 0) {
			yield return new WaitForFixedUpdate ();
			fixedTimeCount--;
		}
		action ();
	}
}
