/*
 * Drives one reel column. It holds mRowCount + 1 symbol objects at fixed slot positions under a
 * child root and scrolls the reel transform downward. Each time the reel moves one symbol step it
 * wraps back, drops slot 0 and adds a new symbol in the last slot. SlotGame calls StartBySlotGame
 * once, then StartSpin and UpdateBySlotGame every frame, while ApplyResultRow and
 * mInSpinRotation_SymbolsCount decide what the reel stops on and when. After the hold delay the
 * reel accelerates to a capped speed; once enough symbols have scrolled, it runs a three-phase
 * stop: feed the final values while decelerating, overshoot by the bump distance, then return to
 * zero and play the stop sound.
 */
using Data;
using DG.Tweening;
using UnityEngine;

namespace BE
{
    public class SlotReel : MonoBehaviour
    {
        /// <summary>
        /// Caps the per-frame step; e.g. a 0.5 s frame hitch moves the reel as if only 0.1 s had
        /// passed.
        /// </summary>
        private const float mcMaxUsedDt                                          = 0.1f;

        private UnityEngine.Transform mThisTransform                             = null;

	    private SlotGame              mSlotGame                                  = null;

        private bool			      mInSpin                                    = false;

        public  int                   ID;
        
        public  Vector3[]             SymbolPos;
        public  GameObject[]          Symbols                                    = null;

        /// <summary>
        /// Read during the stop by mStopSymbolOffsetIndex, so the first mRowCount symbols fed in
        /// after stopping begins are these values, in order.
        /// </summary>
        [HideInInspector]
        public  int[]                 mFinalValues;

        private float 			      mVelocity;
        private float                 mVelocityMaxAccelerated;

        /// <summary>
        /// Number of shifts since the stop began; zero means the reel is still in the accelerating
        /// part of the spin.
        /// </summary>
        private int                   mStopSymbolOffsetIndex;
        
        [HideInInspector]
	    public  int                   mInSpinRotation_SymbolsCount;
        private int                   mInSpinRotation_SymbolsUpCounter           = 0;
        [HideInInspector]
        public  float                 mSpinRotation_HoldDelay;
        private float                 mSpinRotation_HoldDowntimer                = 0.0f;

        private GameObject            mUIRoot                                    = null;

        private enum StopStatus
        {
            NoStop,
            Stop1St,
            Stop2nd,
            Stop3rd_Bump
        }
        private StopStatus            mStopStatus                                = StopStatus.NoStop;
        
        public void ApplyResultRow(int[] values)
        {
            mFinalValues = values.Clone() as int[];
        }

        public bool IsCompleted()
	    {
            return !mInSpin;
	    }

        public bool IsInStop()
        {
            // The counter grows on every shift, including those during the stop, so once this
            // turns true it stays true until StartSpin resets it.
            return mInSpinRotation_SymbolsUpCounter >= mInSpinRotation_SymbolsCount;
        }

        private bool IsVelocityAccelerated()
        {
            // Acceleration applies only until the first shift of the stop phase.
            return mStopSymbolOffsetIndex <= 0;
        }

        private void SetLocalPosY(float y)
        {
            Vector3 pos = mThisTransform.localPosition;
            pos.y       = y;
            mThisTransform.localPosition = pos;
        }

        private SymbolsPool           mSymbolsPool                               = null;

        private float                 mUsedDt                                    = 0.0f;  // If min boundary set - pauses are not detected.
        public void StartBySlotGame(SymbolsPool pool, SlotGame slotGame)
        {
            mSlotGame       = slotGame;
            mUsedDt         = Time.deltaTime;
            
            mSymbolsPool                     = pool;
	        mInSpinRotation_SymbolsUpCounter = 0;
            mThisTransform                   = transform;
            mInSpin                          = false;

            SetLocalPosY(0.0f);

            mUIRoot                          = new GameObject();
            mUIRoot.name                     = "Symbols UI Root";
            mUIRoot.transform.SetParent(mThisTransform);
            mUIRoot.transform.localPosition  = Vector3.zero;
            mUIRoot.transform.localRotation  = Quaternion.identity;
		    mUIRoot.transform.localScale     = Vector3.one;
        
            // Symbols must have mRowCount + 1 entries; whatever is in them is released, with
            // objects no pool owns destroyed, and each slot is filled with a random pooled symbol.
            for (int c = 0; c <= mSlotGame.mRowCount; ++c)
            {
                mSymbolsPool.ProbablyNonPooled_BackToPool(Symbols[c]);
                Symbols[c] = null;
                SetSymbol(c, GetRandom());
            }
        }

        public void UpdateBySlotGame()
        {
            mUsedDt = Mathf.Clamp(Time.deltaTime, 0.0f, mcMaxUsedDt);  // Possible a debug step.

            mSpinRotation_HoldDowntimer -= mUsedDt;
	        // The hold timer decrements even while idle, so it only delays motion after StartSpin
	        // reloads it.
	        if (!mInSpin || mSpinRotation_HoldDowntimer > 0.0f)
		    {
			    // Hold on center.
			    if (mUIRoot != gameObject) // Vibration effect has it's nuance.
				    mUIRoot.transform.localPosition = Vector3.zero;  
			    return;
		    }

 		    if (IsVelocityAccelerated())
 		    {
		        // Speed grows by acceleration × dt and is capped, using free-spin values when in
		        // free spin; e.g. acceleration 20 at dt 0.05 adds 1 per frame up to the maximum.
		        mVelocity = Mathf.Clamp(mVelocity +  (mSlotGame.IsInFreeSpin() ? mSlotGame.mFSAcceleration : mSlotGame.mAcceleration) * mUsedDt, 0.0f, mSlotGame.IsInFreeSpin() ? mSlotGame.mFSSpeedMax : mSlotGame.mSpeedMax);
            }

            if (IsInStop())
            {
                UpdateInStop(mThisTransform.localPosition);
            }
            else
            {
                UpdateInSpin(mThisTransform.localPosition);
    	    }
	    }

        private void RepositionReelInStop(ref Vector3 localPosition)
        {
            // Wraps once per step and feeds the next value: final values while the offset is below
            // mRowCount, then random ones; e.g. with mRowCount 3, offsets 0 to 2 take
            // mFinalValues[0..2] and offset 3 takes a random symbol.
            if (localPosition.y < -mSlotGame.mSymbolSizeVerticalStep)
            {
                localPosition.y += mSlotGame.mSymbolSizeVerticalStep;
                ShiftSymbolsInReel(mStopSymbolOffsetIndex < mSlotGame.mRowCount ? mFinalValues[mStopSymbolOffsetIndex] : GetRandom());
                ++mStopSymbolOffsetIndex;
            }
        }

        private void UpdateInStop_1stIteration(ref Vector3 localPosition)
        {
	        // Distance covered since the first stop shift; e.g. offset 2, step 100 and y −30 give
	        // 130, and over the 200 window xT is 0.65.
	        float originallyMoved = (mStopSymbolOffsetIndex - 1) * mSlotGame.mSymbolSizeVerticalStep + Mathf.Abs(mThisTransform.localPosition.y);
	        Utility.Must(originallyMoved >= 0.0f);
	        
	        float xDeltaTime  = 2 * mSlotGame.mSymbolSizeVerticalStep;

            float xT          = Mathf.Clamp01(originallyMoved / xDeltaTime);
			                              
            // The curve output is scaled by the last spin speed, so the deceleration matches how
            // fast the reel was moving.
            mVelocity         = mSlotGame.mReelStopParams_BeforeBump_1stIteration.GetVelocity(xT, mVelocityMaxAccelerated);

            localPosition.y  -= mUsedDt * mVelocity;

            RepositionReelInStop(ref localPosition);

	        // After mRowCount + 1 shifts, all final values plus one extra random symbol are in
	        // place.
	        if (mStopSymbolOffsetIndex >= mSlotGame.mRowCount + 1)
	        {
                mStopStatus = StopStatus.Stop2nd;
	        }
        }

        private void UpdateInStop_2ndIteration(ref Vector3 localPosition)
        {
	        float originallyMoved = Mathf.Abs(mThisTransform.localPosition.y);
            // Progress through the overshoot, as the fraction of the bump distance moved below
            // zero.
            float xT              = Mathf.Clamp01(originallyMoved / mSlotGame.mSymbolVerticalStep_Bump);
 			                                            
            mVelocity             = mSlotGame.mReelStopParams_BeforeBump_2ndIteration.GetVelocity(xT, mVelocityMaxAccelerated);
            localPosition.y      -= mUsedDt * mVelocity;

	        if (localPosition.y <= -mSlotGame.mSymbolVerticalStep_Bump || xT >= 1.0f)
	        {
				// Snapping to exactly −bump gives the return phase a known starting offset.
				localPosition.y  = -mSlotGame.mSymbolVerticalStep_Bump;
				
				mStopStatus = StopStatus.Stop3rd_Bump;
            }
        }

        private void UpdateInStop(Vector3 localPosition)
        {
	        switch (mStopStatus)
	        {
                case StopStatus.NoStop:
	                // Still accelerating here, since the offset index is 0 until the first wrap.
	                localPosition.y -= mUsedDt * mVelocity;
                    RepositionReelInStop(ref localPosition);
	                if (mStopSymbolOffsetIndex >= 1)
	                {
		                mStopStatus = StopStatus.Stop1St;
	                }
                    break;
                case StopStatus.Stop1St:
                    UpdateInStop_1stIteration(ref localPosition);
                    break;
                case StopStatus.Stop2nd:
                    UpdateInStop_2ndIteration(ref localPosition);
                    break;
                case StopStatus.Stop3rd_Bump:
	                // Progress of the return: 0 at y = −bump and the full bump distance at y = 0.
	                float originallyMoved = mSlotGame.mSymbolVerticalStep_Bump - Mathf.Abs(mThisTransform.localPosition.y);
	                float dt = mSlotGame.mSymbolVerticalStep_Bump;
	                float xT = originallyMoved / dt;
	                xT = Mathf.Clamp01(xT);
	                mVelocity = mSlotGame.mReelStopParams_AfterBump.GetVelocity(xT, mVelocityMaxAccelerated);

	                localPosition.y += mUsedDt * mVelocity;
	                if (localPosition.y >= 0.0f || xT >= 1.0f)
	                {
	                    OnReelStopped(ref localPosition);
                        // Skips the final assignment, since OnReelStopped has already placed the
                        // reel at zero.
                        return; // exit from function!
	                }
                    break;
                default:
                    Utility.DebugError("");
                    break;
	        }

            mThisTransform.localPosition = localPosition;
        }

        private void OnReelStopped(ref Vector3 localPosition)
        {
            mInSpin             = false;

            SetLocalPosY(0.0f);
            SoundSystem.GetInstance().SoundPlay_StopSound();

            localPosition = Vector3.zero;
        }

        private void UpdateInSpin(Vector3 localPosition)
        {
            // At most one wrap per frame; if a step is larger than the symbol height, y stays
            // below −step and wraps again on the next frame.
            localPosition.y -= mVelocity * mUsedDt;

	        if (localPosition.y < -mSlotGame.mSymbolSizeVerticalStep)
	        {
		        localPosition.y += mSlotGame.mSymbolSizeVerticalStep;
		        ShiftSymbolsInReel(GetRandom());
	        }

            // Records the running speed so that every stop curve scales from it.
            mVelocityMaxAccelerated  = mVelocity;
	        mThisTransform.localPosition = localPosition;
        }

        private int GetRandom()
        {
	        return Random.Range(0, mSlotGame.Symbols.Count);
        }

        private void SetSymbol(int reelId, int symbolArrayIndex)
        {
	        // Releases whatever occupied the slot, which may be null on the first fill.
	        mSymbolsPool.BackToPool(Symbols[reelId]);
	        Symbols[reelId] = null;

	        GameObject symbol = mSymbolsPool.GetFromPool(symbolArrayIndex);
	        symbol.transform.SetParent(mUIRoot.transform);
            symbol.transform.localScale = Vector3.one;
		    symbol.transform.localPosition = SymbolPos[reelId];
		    Symbols[reelId] = symbol;
        }

        public void ResetSymbolsLocalScale()
        {
            for (int c = 0; c <= mSlotGame.mRowCount; ++c)
            {   
                Symbols[c].transform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// Counts toward IsInStop. Slot 0 is released, every other symbol moves down one slot, and
        /// a new symbol fills the last slot.
        /// </summary>
        public void ShiftSymbolsInReel(int symbolArrayIndex)
        {
	        ++mInSpinRotation_SymbolsUpCounter;
	        mSymbolsPool.BackToPool(Symbols[0]);
	        Symbols[0] = null;

	        for (int c = 0; c <= mSlotGame.mRowCount; ++c)
	        {
		        if (c == mSlotGame.mRowCount)
		        {
			        // After the shift, this slot still references the same object as the slot
			        // below; nulling it first stops SetSymbol from returning that object to the
			        // pool.
			        Symbols[mSlotGame.mRowCount] = null;
                    SetSymbol(mSlotGame.mRowCount, symbolArrayIndex);
		        }
                else
		        {
		            Symbols[c] = Symbols[c + 1];
		        }

		        Symbols[c].transform.localPosition = SymbolPos[c];
		        Symbols[c].transform.localRotation = Quaternion.identity;
                Symbols[c].transform.localScale    = Vector3.one;
	        }
        }

        public void StartSpin()
        {
            // Requires a non-negative hold delay and symbol count; mSpeedMax and mAcceleration
            // must both be positive.
            Utility.Must(0.0f <= mSpinRotation_HoldDelay && mInSpinRotation_SymbolsCount >= 0);

            mSpinRotation_HoldDowntimer       = mSpinRotation_HoldDelay;
            mInSpinRotation_SymbolsUpCounter  = 0;
            mVelocityMaxAccelerated           = 0.0f;
			
            mStopStatus                       = StopStatus.NoStop;
            mVelocity                         = 0.0f;
            mInSpin                           = true;
            mStopSymbolOffsetIndex            = 0;

            Utility.Must(mSlotGame.mSpeedMax > 0.0f && mSlotGame.mAcceleration > 0.0f);

            SetLocalPosY(0.0f);

            // Only the last slot is refreshed with a random symbol, and the visible slots keep
            // their previous symbols.
            SetSymbol(mSlotGame.mRowCount, GetRandom());
        }
    }
}
