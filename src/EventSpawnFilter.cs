/*
 * Suppresses repeats of the same event id. TrySpawnSound admits an id only when no filter for it
 * exists, and then records a filter that blocks the id for a number of frames and seconds.
 * UpdateBy_SceneSlotGame has to be called once per frame to count those windows down and drop
 * expired filters; until it runs, an admitted id stays blocked. One lazily created instance holds
 * all the filters.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventSpawnFilter
{
	#region Static
	static EventSpawnFilter msThis;
	public static EventSpawnFilter GetInstance()
	{
		return msThis ?? (msThis = new EventSpawnFilter());
	}
	#endregion

	#region Inner - Filter
	private class Filter
	{
		public readonly long mEventId;
		private float mTimeBlockCounter;
		private int mFrameBlockCounter;

		public Filter(long eventId, float timeBlock, int frameBlock)
		{
			mEventId = eventId;
			mTimeBlockCounter = timeBlock;
			mFrameBlockCounter = frameBlock;
		}

		public bool ShouldRemove()
		{
			// A filter expires only after both windows have run out, so 3 frames and 0.5 s keep it
			// until whichever ends later.
			return mFrameBlockCounter <= 0 && mTimeBlockCounter <= 0.0f;
		}

		public void Update()
		{
			mTimeBlockCounter -= Time.deltaTime;
			-- mFrameBlockCounter;
		}
	}
	#endregion

    #region Globals
    private int mFrameIndexCounter;
	private SortedDictionary<long, Filter> mFilters;
    #endregion

    #region Ctors
    private EventSpawnFilter()
    {
		mFilters = new SortedDictionary<long, Filter>();
    }
    #endregion

	#region Interface For:	Update logic (By Slot-Game scene)
    public void UpdateBy_SceneSlotGame()
	{
		++ mFrameIndexCounter;

		// Update all filters
		List<long> remove_list = new List<long>();
		foreach (var pair in mFilters)
		{		
			pair.Value.Update();

			// By Filter's data - define that filter should be deleted
			if (pair.Value.ShouldRemove())
				remove_list.Add(pair.Key);
		}

		// Remove useless filters
		foreach (var elementToRemove in remove_list)
			mFilters.Remove(elementToRemove);
    }
	#endregion

	#region Interface For:	Main target
	public bool TrySpawnSound(long eventId, int frameOffset, float timeOffset)
	{
		// Fail case: if data about eventId exists
		foreach (var pair in mFilters)
		{		
			// A matching id rejects the spawn, which also keeps the Add below from meeting a
			// duplicate key.
			if (pair.Key == eventId)
				return false;
		}

		// Add information about spawning event and protect it's playing (Or filter it) for  'window' )
		mFilters.Add(eventId, new Filter(eventId, timeOffset, frameOffset));

		return true;
	}
	#endregion
}
