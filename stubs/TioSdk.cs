// Stand-in for TioSdk, the publisher's SDK: no callbacks, no exit dialog, no ads and no upload here.
using System;
using System.Collections;
using UnityEngine;

namespace TioSdk {

	public class CallbackHandler {
		// No SDK callbacks wait here.
		public static void Update () {
		}
	}

	public class PayManager {
		static readonly PayManager instance = new PayManager();
		public static PayManager Instance { get { return instance; } }

		// False: the SDK shows no exit dialog, so the game quits itself.
		public bool ExitGame () {
			return false;
		}
	}

	public class AdManager {
		static readonly AdManager instance = new AdManager();
		public static AdManager Instance { get { return instance; } }

		public void showAd (int adPoint, Action<bool> onResult) {
			Debug.Log("AdManager: no ad shown for ad point " + adPoint);
			if (onResult != null)
				onResult(false);
		}
	}

	public class Analysis {
		public static IEnumerator UploadDeviceInfo () {
			Debug.Log("Analysis: device info not sent");
			yield break;
		}
	}

	public class Android {
		public class BuildVersion {
			// The device's API level: one fixed, old one.
			public int SDK_INT { get { return 19; } }
		}
	}
}
