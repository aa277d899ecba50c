/*
 * Mirrors a turn button's held state onto the touch steering flag for its direction, true while
 * pressed and false on release.
 */
using UnityEngine;

public class TurnButtons : MonoBehaviour {

	public TurnDirections turnDirection;

	public enum TurnDirections{
		left,
		right
	}

	void OnPress(bool pressed){
		switch (turnDirection) {
			case TurnDirections.left: SingletonBehaviour<TouchSteering>.instance.turnLeft = pressed; break;
			case TurnDirections.right: SingletonBehaviour<TouchSteering>.instance.turnRight = pressed; break;
		}
		
	}


}
