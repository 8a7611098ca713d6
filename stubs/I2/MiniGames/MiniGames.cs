// Stand-in for Inter Illusion's I2 MiniGames (PrizeWheel, TreasureHunt), with the members src/ and the host use: a round picks a random reward and reports it through events.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace I2.MiniGames
{
	public class UnityEventString : UnityEvent<string>
	{
	}

	public class UnityEventInt : UnityEvent<int>
	{
	}

	public class MiniGame_Reward : MonoBehaviour
	{
		/// <summary>
		/// The designed reward; the game scales it by the player's level.
		/// </summary>
		public int mOriginRewardValue;
	}

	/// <summary>
	/// A game of a few rounds. Each round picks one of mActiveSelectableRewards at random and fires
	/// mOnReward with its index in that list (the host wires it to Example_Reward.CollectReward(int)).
	/// mOnStart fires when a game (re)starts and mOnFinished when the last round is played.
	/// </summary>
	public abstract class MiniGame : MonoBehaviour
	{
		/// <summary>
		/// All rewards of the game; when empty, the MiniGame_Reward components below this object.
		/// </summary>
		public List<MiniGame_Reward> mRewards = new List<MiniGame_Reward>();
		public List<MiniGame_Reward> mActiveSelectableRewards = new List<MiniGame_Reward>();
		public int mRoundsPerGame = 1;
		/// <summary>
		/// A picked reward leaves mActiveSelectableRewards until the next game.
		/// </summary>
		public bool mRemovePickedRewards = false;

		public UnityEvent mOnStart = new UnityEvent();
		public UnityEventInt mOnReward = new UnityEventInt();
		public UnityEvent mOnFinished = new UnityEvent();

		int mRoundsLeft;
		bool mIsPlaying;

		public bool IsPlaying() { return mIsPlaying; }


		public virtual void StartGame()
		{
			if(mRewards.Count == 0)
				mRewards.AddRange(GetComponentsInChildren<MiniGame_Reward>(true));
			mActiveSelectableRewards = new List<MiniGame_Reward>(mRewards);
			mRoundsLeft = mRoundsPerGame;
			mIsPlaying = true;
			mOnStart.Invoke();
		}

		public void AddRounds(int count)
		{
			mRoundsLeft += count;
			mIsPlaying = mRoundsLeft > 0;
		}

		public void StopGame()
		{
			mIsPlaying = false;
		}

		protected bool PlayRound()
		{
			if(!mIsPlaying || mRoundsLeft <= 0 || mActiveSelectableRewards.Count == 0)
				return false;

			int index = Random.Range(0, mActiveSelectableRewards.Count);
			MiniGame_Reward reward = mActiveSelectableRewards[index];
			mRoundsLeft--;
			mOnReward.Invoke(index);
			if(mRemovePickedRewards)
				mActiveSelectableRewards.Remove(reward);

			if(mRoundsLeft <= 0)
			{
				mIsPlaying = false;
				mOnFinished.Invoke();
			}
			return true;
		}
	}

	public class PrizeWheel : MiniGame
	{
		/// <summary>
		/// The player's spin.
		/// </summary>
		public void SpinWheel()
		{
			PlayRound();
		}
	}

	public class TreasureHunt : MiniGame
	{
		public int mChestCount = 9;

		bool[] mOpenedChests = new bool[0];

		public TreasureHunt()
		{
			mRoundsPerGame = 3;
			mRemovePickedRewards = true;
		}

		public override void StartGame()
		{
			mOpenedChests = new bool[mChestCount];
			base.StartGame();
		}

		public bool IsChestOpened(int index)
		{
			return index >= 0 && index < mOpenedChests.Length && mOpenedChests[index];
		}

		/// <summary>
		/// The player's pick of chest index (0 .. mChestCount - 1); an opened chest stays opened.
		/// </summary>
		public void PickChest(int index)
		{
			if(index < 0 || index >= mOpenedChests.Length || mOpenedChests[index])
				return;
			if(PlayRound())
				mOpenedChests[index] = true;
		}
	}

	/// <summary>
	/// Starts its game each time it is enabled.
	/// </summary>
	public class MiniGame_Controller : MonoBehaviour
	{
		public MiniGame _Game;
		public int mContinueRounds = 1;

		void OnEnable()
		{
			if(_Game != null)
				ResetGame();
		}

		public void ResetGame()
		{
			_Game.StartGame();
		}

		public void StopGame()
		{
			_Game.StopGame();
		}

		/// <summary>
		/// Gives more rounds in the game being played, keeping what was picked.
		/// </summary>
		public void ContinueGaming()
		{
			_Game.AddRounds(mContinueRounds);
		}
	}
}
