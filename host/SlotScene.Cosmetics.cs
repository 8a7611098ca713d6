// The slot scene's cosmetic helpers (J33) put on the objects whose fields they drive: attention tweeners, gradient title, particles that follow their object, click scale, enable/disable events, sorting order and the iTween demos.
using System;
using BE;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class SlotScene
	{
		// Already placed by their areas: the info panel's move tweener (SceneSlotGameArea), the room
		// lock's scale and rotation tweeners and the lobby parallax (LobbyArea), CoinPathManager
		// (CoinPath), Splash5InRowController and the SlotSplashHiders (SplashArea).

		static void CosmeticsArea()
		{
			OffersAttention();
			LobbyTitle();
			CoinEffects();
			WinBannerGlows();

			// The collect button stops its pulse when tapped; the pulse comes back when it hides.
			var reward = Placed<RewardSystem>();
			var collect = reward.mCollectBonuses_Button;
			var click = collect.gameObject.AddComponent<ClickAnimScale>();
			click.animator_Scale = collect.gameObject.AddComponent<Animator>();
			collect.onClick.AddListener(click.ClickScale);

			// Slow turn of the collect button's light rays.
			reward.mCollectBonuses_ButtonAdditionEffects[0].AddComponent<RotateSample>();

			// A cloud drifting over the lobby background along the path named "path".
			var background = msLobby.mBackgroundUIRoot;
			var path = Build.Comp<iTweenPath>("BackgroundCloudPath", background);
			path.pathName = "path";
			path.nodes.Add(new Vector3(-300f, 200f, 0f));
			path.nodes.Add(new Vector3(0f, 240f, 0f));
			path.nodes.Add(new Vector3(300f, 200f, 0f));
			Build.Image("BackgroundCloud", background).gameObject.AddComponent<NewBehaviourScript>().speed = 30f;

			TreasureHuntRewards();
		}

		/// <summary>
		/// The offers button's attention pulse: OffersTimerButtonController plays every tweener
		/// under its attention root once, then waits its delay.
		/// </summary>
		static void OffersAttention()
		{
			var root = Placed<OffersTimerButtonController>().mOffersButton_AttentionTweenersUIRoot;
			var glow = Build.Image("OffersButton_AttentionGlow", root);
			var scale = glow.gameObject.AddComponent<UnityUI_ScaleTweener>();
			scale.mDurationForward = 0.6f;
			scale.mDurationBackward = 0.6f;
			scale.mScaleModificator = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 1.25f), new Keyframe(1f, 1f));
			var alpha = glow.gameObject.AddComponent<UnityUI_AlphaTweener>();
			alpha.mDurationForward = 0.6f;
			alpha.mDurationBackward = 0.6f;
			alpha.mAlphaTransition = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
		}

		/// <summary>
		/// The lobby's title: a gradient text with its per-vertex colours.
		/// </summary>
		static void LobbyTitle()
		{
			var title = Build.Comp<GradientText>("LobbyTitle", msLobbyUI);
			title.text = "SLOTS";
			var colors = title.gameObject.AddComponent<GradientTextChildParams>();
			colors.mColor1 = colors.mColor2 = new Color(1f, 0.95f, 0.5f, 1f);
			colors.mColor3 = colors.mColor4 = new Color(0.9f, 0.55f, 0.1f, 1f);
			colors.mGradientHeightFillType = GradientTextChildParams.GradientHeightFillType.PerAllTextQuads;
		}

		/// <summary>
		/// The flying coins are meshes drawn above the UI; their trail and explosion particles play
		/// while their clones live.
		/// </summary>
		static void CoinEffects()
		{
			var coins = msScene.mCoinPathManager_GO.GetComponent<CoinPathManager>();
			coins.coin_prefab.AddComponent<MeshRenderer>();
			coins.coin_prefab.AddComponent<LayerID>().sort_Order = 10;
			coins.particle.AddComponent<ParticlePlay>();
			coins.particle_explosion.AddComponent<ParticlePlay>();
		}

		/// <summary>
		/// Each win banner's glow plays while the banner is shown (its enable and disable events).
		/// </summary>
		static void WinBannerGlows()
		{
			foreach (var banner in new[] { msSplash.mBigWin_NGUIRoot, msSplash.mMegaWin_NGUIRoot, msSplash.mJackpot_NGUIRoot, msSplash.mMegaJackpot_NGUIRoot })
			{
				var glow = Build.Particles(banner.name.Replace("_NGUIRoot", "_Glow"), banner);
				var events = banner.AddComponent<EnableDisableEvents>();
				events.mOnEnableEvent.AddListener(() => glow.Play());
				events.mOnDisableEvent.AddListener(() => glow.Stop());
			}
		}

		/// <summary>
		/// An opened chest's reward (BonusGamesArea's "ChestN_Reward" with its text) fades in with a
		/// splash behind it and rises.
		/// </summary>
		static void TreasureHuntRewards()
		{
			var type = typeof(SceneSlotGame).Assembly.GetType("I2.MiniGames.TreasureHuntAnimatingReward");
			foreach (var text in msScene.mBonusGame_UI_TreasureHunt.GetComponentsInChildren<Text>(true))
			{
				var reward = text.transform.parent.gameObject;
				if (!reward.name.EndsWith("_Reward"))
					continue;
				Build.Image(reward.name + "Splash", reward);
				var anim = reward.AddComponent(type);
				type.GetField("mAlphaText_AnimCurve").SetValue(anim, AnimationCurve.Linear(0f, 0f, 1f, 1f));
				type.GetField("mMoveText_AnimCurve").SetValue(anim, AnimationCurve.Linear(0f, 0f, 1f, 1f));
				type.GetField("mAlphaSplash_AnimCurve").SetValue(anim, new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.3f, 1f), new Keyframe(1f, 0f)));
				type.GetField("mScaleSplash_AnimCurve").SetValue(anim, new AnimationCurve(new Keyframe(0f, 0.5f), new Keyframe(1f, 1.5f)));
			}
		}

		/// <summary>
		/// The component of type T that another area placed (active or not).
		/// </summary>
		static T Placed<T>() where T : Component
		{
			foreach (var go in Player.AllGameObjects())
			{
				var component = go.GetComponent<T>();
				if (component != null)
					return component;
			}
			throw new InvalidOperationException("SlotScene: no " + typeof(T).Name);
		}
	}
}
