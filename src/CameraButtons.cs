/*
 * Routes a camera button's presses to the camera controls, picked by the button field. The turn
 * buttons forward both press and release, so turning lasts while held; the other kinds act only on
 * the press.
 */
using UnityEngine;

public class CameraButtons : MonoBehaviour {

	public CameraButtonTypes button;

	public enum CameraButtonTypes{
		turnLeft,
		turnRight,
		center,
		front,
		auto
	}

	void OnPress(bool pressed){
		switch (button) {
			case CameraButtonTypes.turnLeft: SingletonBehaviour<TouchSteering>.instance.TurnCameraLeft(pressed); break;
			case CameraButtonTypes.turnRight: SingletonBehaviour<TouchSteering>.instance.TurnCameraRight(pressed); break;
		}
		if(pressed){
			switch (button) {
				case CameraButtonTypes.center: SingletonBehaviour<TouchSteering>.instance.TopCamera();break;
				case CameraButtonTypes.front: 
				// Planes toggle the player camera's mode rather than using the car front view.
				if(SingletonBehaviour<VehicleManager>.instance.vehicleType == VehicleManager.VehicleTypes.planes){
					SingletonBehaviour<VehicleManager>.instance.playerCamera.ToggleCameraMode();
				}else{
					SingletonBehaviour<TouchSteering>.instance.CarFrontCamera();
				}
				break;
				case CameraButtonTypes.auto: SingletonBehaviour<TouchSteering>.instance.TurnCameraAuto(); break;
			}
		}

	}
}
