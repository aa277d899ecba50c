// Stand-in for NGUI, the UI toolkit: only the members the game calls; nothing is drawn.
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text;
}

public class UISprite : MonoBehaviour {
	public string spriteName;
	public float fillAmount = 1f;
}

public class UIRoot : MonoBehaviour {
	public float pixelSizeAdjustment { get { return 1f; } }
}

public class UICamera : MonoBehaviour {
	// The object last touched; the host sets it.
	public static GameObject selectedObject;
}

// A button's message, as the scene wires it: on release it sends functionName to target.
public class UIButtonMessage : MonoBehaviour {
	public GameObject target;
	public string functionName;

	void OnPress (bool pressed) {
		if (!pressed)
			target.SendMessage(functionName);
	}
}

public class UIPlaySound : MonoBehaviour {
	// No sound here.
	public void Play () {
	}
}

public class RealTime {
	// The frame's unscaled time, which goes on while timeScale is 0.
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
