/*
 * Runs as a coroutine started with StartCoroutine. It pings a fixed host and adds up frame time
 * for at most four seconds, then sets isConnected from the result. It waits one more frame and
 * then calls the callback, which must not be null.
 */
using UnityEngine;
using System.Collections;

public class InternetConnection : MonoBehaviour {
	public static bool isConnected = false;

	public static IEnumerator TestConnection(System.Action callback) {
		
		float timeTaken=0;
		float maxTime=4;
		/* Ping before test*/
		Ping testPing = new Ping("203.0.113.1");
		timeTaken = 0;
		while (!testPing.isDone) {
				timeTaken += Time.deltaTime;
				if (timeTaken > maxTime) {
						isConnected = false;
						break;
				}
				yield return null;
		}
		
		if (timeTaken <= maxTime) {
				isConnected = testPing.time >= 0;
		} else {
				isConnected = false;
		}
		yield return null; 
		
		callback();

}

}
