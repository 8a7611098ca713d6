// The loading scene "01_Loading_Scene" built in code: LoadingScreen with its Google Play banner and progress bars, and GooglePlayServicesManager with its indicator, hint and debug canvas (both survive into the slot scene).
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static class LoadingScene
	{
		public const string Name = "01_Loading_Scene";

		public static void Register()
		{
			Player.RegisterScene(Name, BuildScene);
		}

		static void BuildScene()
		{
			GPSManagerArea();
			LoadingScreenArea();
			Build.Activate();
		}

		/// <summary>
		/// The manager carries its own UI: it outlives the loading scene, so what it refers to
		/// lives under it. The indicator is the hint's button; the hint fades in and out.
		/// </summary>
		static void GPSManagerArea()
		{
			// Early: LoadingScreen.Awake looks the manager up.
			var go = Build.Root("GooglePlayServicesManager", true);
			var gps = go.AddComponent<GooglePlayServicesManager>();

			gps.mDebugUICanvas = Build.Canvas("GPSDebugUICanvas", go);
			gps.mGPSStatusText = Build.Text("GPSStatusText", gps.mDebugUICanvas.gameObject);
			gps.mGPSLogText = Build.Text("GPSLogText", gps.mDebugUICanvas.gameObject);

			var ui = Build.Canvas("GPSIndicatorCanvas", go).gameObject;
			var indicator = Build.Go("GPSStatusIndicator", ui);
			gps.mGPSStatusIndicator = indicator.AddComponent<RawImage>();
			var hintButton = indicator.AddComponent<Button>();
			hintButton.onClick.AddListener(() => gps.OnButtonPressed_HintGPSButton());
			hintButton.enabled = false;
			indicator.AddComponent<ShownGraphicTakesTaps>();

			gps.mHintRoot = Build.Go("HintRoot", ui);
			var hint = Build.Text("HintGPS_Text", gps.mHintRoot, "Your progress is saved to Google Play");
			var fade = hint.gameObject.AddComponent<UnityUI_AlphaTweener>();
			fade.mDurationForward = 0.3f;
			fade.mDurationBackward = 0.3f;
			fade.mTimingType = UnityUI_Tweener.TimingType.Once;
			fade.mAlphaTransition = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		}

		static void LoadingScreenArea()
		{
			var go = Build.Root("LoadingScreen");
			var ui = Build.Canvas("LoadingCanvas", go).gameObject;
			Build.Text("LoadingScreen_Title", ui, "Slots");

			var bar = Build.Go("ProgressBarRoots0", ui);
			Build.Text("ProgressBar_Text", bar, "Loading...");
			var image = Build.Go("ProgressBars0", bar).AddComponent<RawImage>();
			image.material = new Material { name = "RadialProgress" };
			image.rectTransform.sizeDelta = new Vector2(200f, 200f);

			var banner = Build.Go("GPSConnectionBanner_RootGO", ui);
			Build.Text("GPSConnectBanner_Text", banner, "Connect Google Play Games to save your progress?");

			var loading = go.AddComponent<LoadingScreen>();
			loading.mProgressBars = new[] { image };
			loading.mProgressBarRoots = new[] { bar };
			loading.mGPSConnectionBanner_RootGO = banner;
			Build.Button("GPSConnectBanner_ButtonOK", banner, () => loading.OnGPSConnectBanner_ButtonOK());
			Build.Button("GPSConnectBanner_ButtonNO", banner, () => loading.OnGPSConnectBanner_ButtonNO());

			// A new player goes straight through; one who has played a while is offered the sign-in.
			loading.mLevelIndex_AllowUserToUseGPS = 5;
			loading.mGoldAmount_AllowUserToUseGPS = 1000000;
			loading.mSlotSpinsCount_AllowUserUseGPS = 300;
			loading.mAllowOnIAP_AllowUserToUseGPS = true;
		}
	}

	/// <summary>
	/// A button whose graphic is hidden or fully transparent can't be seen, so it takes no taps
	/// (and the screen leaves it out).
	/// </summary>
	public class ShownGraphicTakesTaps : MonoBehaviour
	{
		void LateUpdate()
		{
			var graphic = GetComponent<RawImage>();
			GetComponent<Button>().enabled = graphic.enabled && graphic.color.a > 0.0001f;
		}
	}
}
