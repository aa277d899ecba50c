/*
 * Binds each settings button to one field of the game manager's settings and keeps its highlight
 * sprite in step with that field. A press changes the setting and then redraws this button's
 * sprite. Steering and handedness are exclusive groups, so their handlers also hide the other
 * buttons' sprites in the group, listed in twinButtonsSprites. Music and sound effects are toggles
 * that flip their mute flag instead.
 */
using UnityEngine;

public class SettingsButtons : MonoBehaviour {

	public SettingsButtonTypes button;
	public UISprite buttonSprite;
	/// <summary>
	/// Sprites of the other buttons in the same exclusive group; they are hidden directly, since
	/// those buttons only recompute their own sprite in OnEnable.
	/// </summary>
	public UISprite[] twinButtonsSprites;

	public enum SettingsButtonTypes{
		wheel,
		buttons,
		tilt,
		music,
		sfx,
		rightHanded,
		leftHanded
	}


	void OnEnable(){
		if(Application.isPlaying){
			// Settings live on the game manager, so the sprite is refreshed only once that
			// singleton exists; running on every enable makes a reopened panel show current
			// values.
			if(SingletonBehaviour<GameManager>.instance != null){
				UpdateButtonSprite();
			}
		}
	}

	void UpdateButtonSprite(){
		
		switch (button) {
			case SettingsButtonTypes.wheel: buttonSprite.enabled = SingletonBehaviour<GameManager>.instance.settings.wheelSteering?true:false; break;
			case SettingsButtonTypes.buttons: buttonSprite.enabled = SingletonBehaviour<GameManager>.instance.settings.buttonSteering?true:false; break;
			case SettingsButtonTypes.tilt: buttonSprite.enabled = SingletonBehaviour<GameManager>.instance.settings.tiltSteering?true:false; break;
			// The music and sfx sprites show while sound is on, so they invert the mute flags;
			// leftHanded likewise shows when rightHanded is false.
			case SettingsButtonTypes.music: buttonSprite.enabled = SingletonBehaviour<GameManager>.instance.settings.muteMusic?false:true; break;
			case SettingsButtonTypes.sfx: buttonSprite.enabled = SingletonBehaviour<GameManager>.instance.settings.muteFX?false:true; break;
			case SettingsButtonTypes.rightHanded: buttonSprite.enabled = SingletonBehaviour<GameManager>.instance.settings.rightHanded?true:false; break;
			case SettingsButtonTypes.leftHanded: buttonSprite.enabled = SingletonBehaviour<GameManager>.instance.settings.rightHanded?false:true; break;
		}
		
	}

	void OnPress(bool pressed){
		if(pressed){
			switch (button) {
				case SettingsButtonTypes.wheel: WheelSteering(); break;
				case SettingsButtonTypes.buttons: ButtonsSteering(); break;
				case SettingsButtonTypes.tilt: TiltSteering(); break;
				case SettingsButtonTypes.music: Music(); break;
				case SettingsButtonTypes.sfx: Sfx(); break;
				case SettingsButtonTypes.rightHanded: RightHanded(); break;
				case SettingsButtonTypes.leftHanded: LeftHanded(); break;
			}
		}
	}

	/// <summary>
	/// Exactly one steering mode stays true: choosing wheel clears buttons and tilt.
	/// </summary>
	void WheelSteering(){
		SingletonBehaviour<GameManager>.instance.settings.wheelSteering = true;
		SingletonBehaviour<GameManager>.instance.settings.buttonSteering = false;
		SingletonBehaviour<GameManager>.instance.settings.tiltSteering = false;
		UpdateButtonSprite();
		DisableTwinSprites();
	}

	void ButtonsSteering(){
		SingletonBehaviour<GameManager>.instance.settings.wheelSteering = false;
		SingletonBehaviour<GameManager>.instance.settings.buttonSteering = true;
		SingletonBehaviour<GameManager>.instance.settings.tiltSteering = false;
		UpdateButtonSprite();
		DisableTwinSprites();
	}

	void TiltSteering(){
		SingletonBehaviour<GameManager>.instance.settings.wheelSteering = false;
		SingletonBehaviour<GameManager>.instance.settings.buttonSteering = false;
		SingletonBehaviour<GameManager>.instance.settings.tiltSteering = true;
		UpdateButtonSprite();
		DisableTwinSprites();
	}

	void Music(){
		SingletonBehaviour<GameManager>.instance.settings.muteMusic = !SingletonBehaviour<GameManager>.instance.settings.muteMusic;
		UpdateButtonSprite();
		SingletonBehaviour<GameManager>.instance.MusicToggle();
	}

	void Sfx(){
		SingletonBehaviour<GameManager>.instance.settings.muteFX = !SingletonBehaviour<GameManager>.instance.settings.muteFX;
		UpdateButtonSprite();
	}

	void RightHanded(){
		SingletonBehaviour<GameManager>.instance.settings.rightHanded = true;
		UpdateButtonSprite();
		DisableTwinSprites();
		// Outside a game only the stored setting changes; during play the touch controls are also
		// rearranged at once.
		if(SingletonBehaviour<GameManager>.instance.inGame){
			SingletonBehaviour<TouchSteering>.instance.ChangeToRightHanded();
		}
	}

	void LeftHanded(){
		SingletonBehaviour<GameManager>.instance.settings.rightHanded = false;
		UpdateButtonSprite();
		DisableTwinSprites();
		if(SingletonBehaviour<GameManager>.instance.inGame){
			SingletonBehaviour<TouchSteering>.instance.ChangeToLeftHanded();
		}
	}

	void DisableTwinSprites(){
		foreach(UISprite sprite in twinButtonsSprites){
			sprite.enabled = false;
		}
	}

}
