/*
 * Receives press callbacks on its object and takes no action on them.
 */
using UnityEngine;

public class WatchVideo : MonoBehaviour {

	void OnPress(bool pressed){
		if(pressed){

		}
	}
}
