// The machine prefab of a room (BE.SlotGame with five SlotReel children) and its 14 symbol prefabs, with placeholder art, put into the Resources registry where SlotGameLoadParams looks.
using BE;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static class MachinePrefab
	{
		public const int ReelCount = 5;

		/// <summary>
		/// The order SlotGameLoadParams loads them in, which SlotGame's symbol table follows.
		/// </summary>
		public static readonly string[] SymbolSuffixes = {
			"Symbol_scatter", "Symbol_wild", "Symbol_1", "Symbol_2", "Symbol_3", "Symbol_4", "Symbol_5",
			"Symbol_6", "Symbol_7", "Symbol_8", "Symbol_9", "Symbol_10", "Symbol_wild_2x", "Symbol_bonus"
		};

		/// <summary>
		/// Registers everything room's SlotGameLoadParams asks for: backgrounds, symbols texture,
		/// music, the machine prefab and the symbol prefabs. Prefabs live under the inactive holder,
		/// so they never wake, update or show.
		/// </summary>
		public static void AddResources(int room, GameObject prefabs)
		{
			string p = SlotScene.ResourcePrefix(room);
			string s = SlotScene.SymbolsResourcePrefix(room);
			string theme = SlotScene.RoomNames[room].ToLowerInvariant();

			Player.AddResource(p + "background", Build.Texture(theme + "_background"));
			Player.AddResource(p + "freespin_background", Build.Texture(theme + "_freespin_background"));
			Player.AddResource(p + "symbols", Build.Texture(theme + "_symbols"));
			Player.AddResource(p + "music", Build.Clip(theme + "_music", 90f));
			Player.AddResource(p + "slot_game", Machine(theme, prefabs));

			foreach (var suffix in SymbolSuffixes)
				Player.AddResource(s + suffix, Symbol(theme, suffix, prefabs));
		}

		/// <summary>
		/// A symbol: a uGUI Image whose sprite the pay table shows.
		/// </summary>
		static GameObject Symbol(string theme, string suffix, GameObject prefabs)
		{
			var go = Build.Go(suffix, prefabs);
			go.AddComponent<Image>().sprite = Build.Sprite(theme + "_" + suffix);
			return go;
		}

		/// <summary>
		/// The machine root holds SlotGame, its canvas, background and probability controller; each
		/// reel has mRowCount + 1 symbol places (row 0 at the bottom, one spare above the top row)
		/// a symbol step apart. The other tuning stays at SlotGame's defaults.
		/// </summary>
		static GameObject Machine(string theme, GameObject prefabs)
		{
			var go = Build.Go(theme + "_slot_game", prefabs);
			go.AddComponent<RectTransform>();
			var game = go.AddComponent<SlotGame>();
			game.mThisCanvas = go.AddComponent<Canvas>();
			game.mBackGround = Build.Comp<RawImage>("BackGround", go);

			var probability = go.AddComponent<SlotGameProbabilityController>();
			probability.mNextBonusGame_SpinsRange = new IntRangeMem(new IntRange(15, 40));
			probability.mNextBonusGame_TimeRange = new FloatRangeMem(new FloatRange(60f, 180f));
			probability.mNextFreeSpin_SpinsRange = new IntRangeMem(new IntRange(10, 30));
			probability.mNextFreeSpin_TimeRange = new FloatRangeMem(new FloatRange(45f, 120f));
			game.mSlotGameProbabilityController = probability;

			float step = game.mSymbolSizeVerticalStep;
			game.Reels.Clear();
			for (int i = 0; i < ReelCount; ++i)
			{
				var reelGO = Build.Go("Reel" + i, go);
				reelGO.AddComponent<RectTransform>();
				reelGO.transform.localPosition = new Vector3((i - (ReelCount - 1) * 0.5f) * step, -step, 0f);
				var reel = reelGO.AddComponent<SlotReel>();
				reel.ID = i;
				reel.SymbolPos = new Vector3[game.mRowCount + 1];
				for (int row = 0; row < reel.SymbolPos.Length; ++row)
					reel.SymbolPos[row] = new Vector3(0f, row * step, 0f);
				reel.Symbols = new GameObject[game.mRowCount + 1];
				game.Reels.Add(reel);
			}
			return go;
		}
	}
}
