// Stand-in for PlayerPrefsX, the PlayerPrefs add-on: booleans kept as 0 and 1 in PlayerPrefs.
using UnityEngine;

public class PlayerPrefsX {

	public static bool GetBool (string name) {
		return PlayerPrefs.GetInt(name) == 1;
	}

	public static void SetBool (string name, bool value) {
		PlayerPrefs.SetInt(name, value ? 1 : 0);
	}
}
