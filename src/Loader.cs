/*
 * Forces garbage collection and unloads unused assets, then after a two-second wait loads the
 * scene whose build index is held in the static levelToLoad.
 */
using UnityEngine;
using System.Collections;

public class Loader : MonoBehaviour
{
	public static int levelToLoad;

	void Start () {
		System.GC.Collect ();
		System.GC.WaitForPendingFinalizers ();
		Resources.UnloadUnusedAssets ();
		StartCoroutine (DelayedLoad ());
	}

	IEnumerator DelayedLoad()
	{
		yield return new WaitForSeconds (2);
		Application.LoadLevel(levelToLoad);
	}

}
