/*
 * Shows a car's star total and, on press, selects that car and opens level selection.
 */
using UnityEngine;
using System.Linq;

public class SelectCarButton : MonoBehaviour {

	public int carIndex;
	public UILabel stars;

	void OnEnable(){
		if(Application.isPlaying){
			// The label is left unchanged until the game manager reports its data is set; it is
			// refreshed on every enable.
			if(SingletonBehaviour<GameManager>.instance.everythingSet){
				stars.text = SingletonBehaviour<GameManager>.instance.levelStars[carIndex].Sum().ToString()+"/30";
			}
		}
	}

	void OnPress(bool pressed){
		if(pressed){
			if(!SingletonBehaviour<GameManager>.instance.settings.muteFX){
				GetComponent<UIPlaySound>().Play();
			}
			SingletonBehaviour<GameManager>.instance.selectedCar = carIndex;
			SingletonBehaviour<GUIController>.instance.EnterLevels();
		}
	}
}
