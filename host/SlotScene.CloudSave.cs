// The slot scene's cloud save parts: the in-game Google Play sync menu (SynchGPSinGame) opened from the menu panel. GooglePlayServicesManager and its indicator come from the loading scene.
using BE;
using UnityEngine;

namespace Host
{
	public static partial class SlotScene
	{
		/// <summary>
		/// Builds the in-game sync menu under its own SynchGPSinGame root and wires each button to
		/// a handler on that component. The menu has four parts: the sync-now question, a status
		/// window, the no-Google-Play notice and the please-wait blocker.
		/// </summary>
		static void CloudSaveArea()
		{
			var go = Build.Root("SynchGPSinGame");
			go.AddComponent<UIPanel>();
			var sync = go.AddComponent<SynchGPSinGame>();
			sync.mGoogleImage = Build.Comp<UITexture>("GoogleImage", go);

			sync.mSynchNow_GO = Build.Go("SynchNow_GO", go);
			Build.Label("SynchNow_Text", sync.mSynchNow_GO, "Save your game progress with Google Play?");
			Build.NButton("ButtonSynchGPS_OK", sync.mSynchNow_GO, () => sync.OnButtonSynchGPS_OK());
			Build.NButton("ButtonSynchGPS_NO", sync.mSynchNow_GO, () => sync.OnButtonSynchGPS_NO());

			sync.mTroublesOrSynched_GO = Build.Go("TroublesOrSynched_GO", go);
			sync.mSynchStatus = Build.Label("SynchStatus", sync.mTroublesOrSynched_GO);
			// Both close buttons, here and on the no-Google-Play notice, call OnDisableAllWindows
			// rather than hiding only their own window.
			Build.NButton("TroublesOrSynched_Close", sync.mTroublesOrSynched_GO, () => sync.OnDisableAllWindows());

			sync.mNoGPSInfo_GO = Build.Go("NoGPSInfo_GO", go);
			Build.Label("NoGPSInfo_Text", sync.mNoGPSInfo_GO, "Google Play Services are not available.");
			Build.NButton("NoGPSInfo_Close", sync.mNoGPSInfo_GO, () => sync.OnDisableAllWindows());

			sync.mJustInGPSSynch_GO = Build.Go("JustInGPSSynch_GO", go);
			sync.mInSynchBlocker_GO = Build.Go("InSynchBlocker_GO", go);
			Build.Label("InSynchBlocker_Text", sync.mInSynchBlocker_GO, "Please wait...");

			// The entry goes on msMenuPanel, so the menu panel must already exist when this area
			// runs. A tap closes the menu first and then starts the component's sync flow.
			Build.Button("ButtonSyncGPS_MENU", msMenuPanel, () => {
				msMenuPanel.SetActive(false);
				sync.OnButtonSyncGPS_MENU();
			});
		}
	}
}
