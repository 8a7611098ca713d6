/*
 * Draws one win line as particles laid along a polyline. Build instantiates a prefab and resets it
 * to OFF. AcceptTrack picks emission settings, clears old particles and creates a
 * RenderWinLine.Track, which emits invisible particles evenly along each segment. Update then
 * drives a state machine: in Arise the Track reveals particles from the line's start toward its
 * end, in Hold all stay shown, and StartDisappearingLine switches to Dying with new lifetimes and
 * velocities. When total life runs out the effect turns OFF and clears. Every instance and Track
 * share one static particle buffer.
 */
using System;
using UnityEngine;
using BE;

public class PSLineEffect : MonoBehaviour
{
    private enum AnimState
    {
        Arise,
        Dying,
        OFF,
        Hold
    }

    #region Function
    /// <summary>
    /// Each effect gets its own depth: index 3 gives -500 - 3 × 20 = -560.
    /// </summary>
    private const float mcZParticleOffset = -500f;
    private const float mcZParticleFactor = 20f;
    #endregion

    #region Data
    private AnimState mAnimState;

    public ParticleSystem mMainEmitter;
    public ParticleSystem mStarHaloEmitter;

    /// <summary>
    /// Velocity ranges given to each particle on Dying; the main emitter uses this one range for
    /// both X and Y.
    /// </summary>
    [Space(5f)]public FloatRange mMainParticlesDyingXYAbberation = new FloatRange(-0.3f, 0.3f);
    public FloatRange mStarHaloParticlesDyingXAbberation = new FloatRange(-0.01f, 0.01f);
    public FloatRange mStarHaloParticlesDyingYAbberation = new FloatRange(-0.3f, 0f);

    [Serializable]
    public class EmissionParams
    {
        /// <summary>
        /// Density per 1000 units of line length; Track samples the star range once per segment.
        /// </summary>
        public float mMainParticles_Per1000CamPixels = 80f;
        public FloatRange mStarHaloParticles_Per1000CamPixels = new FloatRange(10f, 20f);
    }

    public EmissionParams mMultipleLaunch_EmissionParams;
    public EmissionParams mSingleLaunch_EmissionParams;
    /// <summary>
    /// StartBySelf sets single-launch settings; AcceptTrack chooses per track.
    /// </summary>
    private EmissionParams mSelected_EmissionParams;

    /// <summary>
    /// Full reveal duration; mArise_Downtimer counts it down and mTotalLife_Downtimer counts the
    /// whole effect.
    /// </summary>
    private float mArise_Time;
    private float mArise_Downtimer;
    private float mTotalLife_Downtimer;
    private RenderWinLine.Track mTrack;
    private string mOriginName = "EditorWinLine(Kill)";
    private float mOriginStartLifetimeAllPS;

    private Transform mThisTransform;
    private int mLineEffectIndex;
    /// <summary>
    /// Shared by all instances and by Track; it only grows and is at least 100 long.
    /// </summary>
    private static ParticleSystem.Particle[] msPSCache;
    #endregion

    #region Interface
    public static ParticleSystem.Particle[] GetPSCache()
    {
        return msPSCache;
    }

    /// <summary>
    /// The object gets the prefab name plus the index in two digits, so index 7 adds " [ 07 ]".
    /// StartBySelf stores that name as the base for Update's state suffix.
    /// </summary>
    public static PSLineEffect Build(GameObject prefab, int PSLineEffectIndex, GameObject parent)
    {
        PSLineEffect element = Utility.Instantiate(prefab).GetComponent<PSLineEffect>();
        Transform elementTransform = element.transform;

        elementTransform.SetParent(parent.transform);
        element.gameObject.name = prefab.name + " [ " + PSLineEffectIndex.ToString("00") + " ]";
        element.StartBySelf(PSLineEffectIndex);
        return element;
    }
    private void StartBySelf(int PSLineEffectIndex)
    {
        // The buffer is sized before anything reads particles into it.
        CheckParticlesCacheCapacity();

        mLineEffectIndex = PSLineEffectIndex;
        mThisTransform = transform;
        mTrack = null;
        // With no track, the first Update takes the OFF branch.
        mAnimState = AnimState.OFF;
        mThisTransform.localPosition = Vector3.zero;
        mThisTransform.localRotation = Quaternion.identity;
        mThisTransform.localScale = Vector3.one;
        gameObject.SetActive(true);
        mOriginName = gameObject.name;

        // Inner design:
        mMainEmitter.emissionRate = 0;
        mStarHaloEmitter.emissionRate = 0;

        mMainEmitter.Stop();
        mStarHaloEmitter.Stop();

        mMainEmitter.playOnAwake = false;
        mStarHaloEmitter.playOnAwake = false;
        // End of Inner design.
        mSelected_EmissionParams = mSingleLaunch_EmissionParams;
    }
    private void CheckParticlesCacheCapacity()
    {
        // Takes the largest of 100 and both emitters' maxParticles, so GetParticles into the
        // shared buffer can hold every live particle; a larger existing buffer is kept.
        int parts = Mathf.Max(100, mStarHaloEmitter.maxParticles, mMainEmitter.maxParticles);

        if (msPSCache == null || parts > msPSCache.Length)
        {
            msPSCache = new ParticleSystem.Particle[parts];
        }
    }
    #endregion

    #region MonoBehaviour
    public void AcceptTrack(Vector2[] track, float timeActiveGrow, Color startColor, float particleStartLifetime, bool isMultipleLaunch)
    {
        // Set WinLine PartclesParams Params.
        mSelected_EmissionParams = (isMultipleLaunch) ? mMultipleLaunch_EmissionParams : mSingleLaunch_EmissionParams;

        mAnimState = AnimState.Arise;
        mMainEmitter.startColor = startColor;
        // Emitters get 5% more lifetime than mTotalLife_Downtimer counts, so this track's
        // particles are still alive when the countdown ends and the OFF branch clears them.
        mMainEmitter.startLifetime = particleStartLifetime * 1.05f;
        mStarHaloEmitter.startLifetime = particleStartLifetime * 1.05f;
        mOriginStartLifetimeAllPS = particleStartLifetime;
        mTotalLife_Downtimer = particleStartLifetime;
        mArise_Downtimer = mArise_Time = timeActiveGrow;

        // Old particles go first because Track numbers new ones from the current particleCount,
        // and UpdatePS reveals by index.
        if (mMainEmitter.particleCount >= 1)
        {
            mMainEmitter.Clear();
        }
        if (mStarHaloEmitter.particleCount >= 1)
        {
            mStarHaloEmitter.Clear();
        }

        mTrack = new RenderWinLine.Track(track, mcZParticleOffset - mLineEffectIndex * mcZParticleFactor, mMainEmitter, mStarHaloEmitter, mSelected_EmissionParams);
    }
    public void Update()
    {
        // Renames the object each frame so its name shows the current state.
        switch (mAnimState)
        {
            case AnimState.Arise:
                gameObject.name = mOriginName + " Active, Arise ";
                break;
            case AnimState.Dying:
                gameObject.name = mOriginName + " Active, Dying ";
                break;
            case AnimState.Hold:
                gameObject.name = mOriginName + " Active, Hold ";
                break;
            case AnimState.OFF:
                gameObject.name = mOriginName;
                break;
        }

        // Life over or no track: turn OFF. Only the reveal time over: keep counting life and
        // updating. Otherwise both timers are running.
        if (mTotalLife_Downtimer <= 0f || mArise_Downtimer <= 0f || mTrack == null)
        {
            if (mTotalLife_Downtimer <= 0f || mTrack == null)
            {
                // Both timers are zeroed and the track dropped, so this branch repeats each frame
                // until AcceptTrack starts a new line.
                mTrack = null;
                mAnimState = AnimState.OFF;

                if (mMainEmitter.particleCount >= 1)
                {
                    mMainEmitter.Clear();
                }
                if (mStarHaloEmitter.particleCount >= 1)
                {
                    mStarHaloEmitter.Clear();
                }

                mTotalLife_Downtimer = 0f;
                mArise_Downtimer = 0f;
            }
            else if (mArise_Downtimer <= 0f)
            {
                // Arise becomes Hold here, while Dying stays Dying; only the life timer keeps
                // counting.
                if (mAnimState == AnimState.Arise)
                {
                    mAnimState = AnimState.Hold;
                }

                mTotalLife_Downtimer -= Time.deltaTime;
                mArise_Downtimer = 0f;
                Update_Track();
            }
        }
        else
        {
            // The track is updated before this frame's decrement; Update_Track subtracts deltaTime
            // itself to look one frame ahead.
            Update_Track();

            mTotalLife_Downtimer -= Time.deltaTime;
            mArise_Downtimer -= Time.deltaTime;
        }
    }
    #endregion

    #region Private
    private void Update_Track()
    {
        // Only Arise and Hold touch particles; in Dying they move freely with velocities from
        // SetPartclesParams.
        if (mAnimState == AnimState.Arise || mAnimState == AnimState.Hold)
        {
            // Example: mArise_Time 1, downtimer 0.6, deltaTime 0.1 gives 1 - 0.5 / 1 = 0.5. In
            // Hold the downtimer is 0, which gives 1.
            float arisePerCent = 1f - Mathf.Clamp(mArise_Downtimer - Time.deltaTime, 0f, mArise_Time) / mArise_Time;
            mTrack.Update(mMainEmitter, mStarHaloEmitter, arisePerCent);
        }
    }
    #endregion

    #region Inner Design
    public void InterruptEffectWithEnding(float particleCurrentLifetime)
    {
        // This matches StartDisappearingLine, which also acts only in Arise or Hold.
        if (mAnimState == AnimState.Arise || mAnimState == AnimState.Hold)
        {
            StartDisappearingLine(particleCurrentLifetime);
        }
    }
    public void StartDisappearingLine(float particleCurrentLifetime)
    {
        if (mAnimState == AnimState.OFF || mAnimState == AnimState.Dying)
        {
            return;
        }
        // The end of Dying is still timed by mTotalLife_Downtimer; particles with longer remaining
        // life are removed by the Clear in the OFF branch.
        mAnimState = AnimState.Dying;

        SetPartclesParams(mMainEmitter, mMainParticlesDyingXYAbberation, mMainParticlesDyingXYAbberation, particleCurrentLifetime);
        SetPartclesParams(mStarHaloEmitter, mStarHaloParticlesDyingXAbberation, mStarHaloParticlesDyingYAbberation, particleCurrentLifetime);
    }
    private void SetPartclesParams(ParticleSystem PS, FloatRange xVelocity, FloatRange yVelocity, float particleCurrentLifetime)
    {
        CheckParticlesCacheCapacity();
        // Copies the live particles into the shared buffer, rewrites them, and writes back the
        // same count.
        int curr = PS.GetParticles(GetPSCache());

        for (int i = 0; i < curr; i++)
        {
            // Remaining life becomes the given value, and startLifetime goes back to the unscaled
            // lifetime from AcceptTrack.
            msPSCache[i].lifetime = particleCurrentLifetime;
            msPSCache[i].startLifetime = mOriginStartLifetimeAllPS;
            // Each particle gets its own GetMutation of each range, with no Z component.
            msPSCache[i].velocity = new Vector3(xVelocity.GetMutation(), yVelocity.GetMutation(), 0);
        }
        PS.SetParticles(msPSCache, curr);
    }
    #endregion
}
namespace RenderWinLine {
    // Note: single line drawer.
    public class Track
    {
        #region Function
        /// <summary>
        /// Fade-in span, in seconds of particle age, after a particle is revealed.
        /// </summary>
        private const float mcAlphaTimeOffset = 0.025f;
        #endregion

        #region PublicData
        private float mTotalLengthLocal;
        private TrackLine[] mLines;

        /// <summary>
        /// Fractional particle counts carried from one segment to the next, kept separately per
        /// emitter.
        /// </summary>
        private float mMainPartsFloor;
        private float mStarPartsFloor;
        private float mPreviousLaunchedStartLen = 0f;
        #endregion

        #region PrivateMethod
        public Track(Vector2[] points, float zDepth, ParticleSystem PSMain, ParticleSystem PSStars, PSLineEffect.EmissionParams emissionParams)
        {
            mTotalLengthLocal = 0f;
            // There are points.Length - 1 segments, so GetStartPos and GetEndPos need at least two
            // points. All segments are measured before any emission.
            mLines = new TrackLine[points.Length - 1];
            for (int i = 0; i < mLines.Length; i++)
            {
                mLines[i] = new TrackLine(new Vector3(points[i].x, points[i].y, zDepth), new Vector3(points[i + 1].x, points[i + 1].y, zDepth));
                mTotalLengthLocal += mLines[i].length;
            }

            for (int i = 0; i < mLines.Length; i++)
            {
                GenerateEmission(PSMain, PSStars, mLines[i].p1, mLines[i].p2, emissionParams);
            }
        }
        public Vector3 GetStartPos()
        {
            return mLines[0].p1;
        }
        public Vector3 GetEndPos()
        {
            return mLines[mLines.Length - 1].p2;
        }
        #endregion

        #region PublicMethod
        /// <summary>
        /// endLenNormalized is the revealed fraction from 0 to 1, applied to both emitters with
        /// their own start colors.
        /// </summary>
        public void Update(ParticleSystem PSMain, ParticleSystem PSStars, float endLenNormalized)
        {
            UpdatePS(PSMain, endLenNormalized, PSMain.startColor);
            UpdatePS(PSStars, endLenNormalized, PSStars.startColor);
        }
        #endregion

        #region Private
        //Note: use PSLineEffect.GetPSCache() instead of ParticleSystem.Particle[] psCache.
        private void UpdatePS(ParticleSystem PS, float endLenNormalized, Color color)
        {
            // Relies on the buffer being at least particleCount long; PSLineEffect sizes it from
            // maxParticles.
            ParticleSystem.Particle[] psCache = PSLineEffect.GetPSCache();
            PS.GetParticles(psCache);

            Color colorCleared = color;
            colorCleared.a = 0.01f;

            // Example: 40 particles at 0.5 reveals the first 20. Values from 0.999 up reveal all,
            // so truncation can't leave the last one hidden.
            int particleIndexForAlpha = (endLenNormalized < 0.999f) ? (int)(endLenNormalized * PS.particleCount) : PS.particleCount;
            for (int i = 0; i < particleIndexForAlpha; i++)
            {
                // Alpha 0 marks a particle not yet revealed, since GenerateEmission gives it
                // Color.clear. It gets alpha 0.01 and its remaining life is restarted, so it lives
                // a full lifetime from reveal.
                if (psCache[i].startColor.a <= 0)
                {
                    psCache[i].startColor = colorCleared;
                    psCache[i].lifetime = psCache[i].startLifetime;
                }
                else if (psCache[i].startLifetime - psCache[i].lifetime <= mcAlphaTimeOffset)
                {
                    // Utility.LerpClamp gets alpha 0.01 and 1, with remaining life running from
                    // startLifetime to startLifetime - 0.025.
                    float alphaDiff = Utility.LerpClamp(0.01f, 1f, psCache[i].startLifetime, psCache[i].startLifetime - mcAlphaTimeOffset, psCache[i].lifetime);
                    Color alpha = new Color(color.r, color.g, color.b, alphaDiff);
                    psCache[i].startColor = alpha;
                }
                else
                {
                    // Past the fade span the particle takes the emitter's full color.
                    psCache[i].startColor = color;
                }
            }

            // Writes back every live particle; only the revealed ones were changed.
            PS.SetParticles(psCache, PS.particleCount);
        }

        private void GenerateEmission(ParticleSystem PSMain, ParticleSystem PSStars, Vector3 startPosLocal, Vector3 endPosLocal, PSLineEffect.EmissionParams emissionParams)
        {
            // Main density is fixed, while star density is sampled per segment; each emitter
            // carries its own remainder.
            mMainPartsFloor = GenerateEmission(PSMain, startPosLocal, endPosLocal, emissionParams.mMainParticles_Per1000CamPixels, mMainPartsFloor);
            mStarPartsFloor = GenerateEmission(PSStars, startPosLocal, endPosLocal, emissionParams.mStarHaloParticles_Per1000CamPixels.GetMutation(), mStarPartsFloor);
        }
        private float GenerateEmission(ParticleSystem PS, Vector3 startPosLocal, Vector3 endPosLocal, float partsPer1000, float floorRest)
        {
            // Example: segment length 230 at 80 per 1000 gives 18.4, so 18 are emitted and 0.4
            // carried. The next equal segment gives 18.8, so 19 are emitted and -0.2 carried.
            float partsToShow = (startPosLocal - endPosLocal).magnitude / 1000f * partsPer1000 + floorRest;
            // Rounds half up: 18.5 becomes 19.
            int roundedParts = (partsToShow - (int)partsToShow >= 0.5) ? (int)Mathf.Ceil(partsToShow) : (int)Mathf.Floor(partsToShow);
            if (roundedParts >= 1)
            {
                int start = PS.particleCount;
                PS.Emit(roundedParts);
                int end = PS.particleCount;
                ParticleSystem.Particle[] particlesCache = PSLineEffect.GetPSCache();
                // The buffer must hold every particle, including those just emitted.
                Utility.Must(end == PS.GetParticles(particlesCache), "No Info");

                Transform PSTransform = PS.transform;
                float particlesActiveRange = (float)(end - start);
                for (int i = start; i < end; i++)
                {
                    // Spacing is even from the segment start up to (n-1)/n of its length, so the
                    // end point is left to the next segment's first particle.
                    Vector3 currLocalPoint = Vector3.Lerp(startPosLocal, endPosLocal, (i - start) / particlesActiveRange);
                    // TransformPoint turns the emitter-local point into world space.
                    currLocalPoint = PSTransform.TransformPoint(currLocalPoint);
                    particlesCache[i].position = currLocalPoint;
                    // Invisible until UpdatePS reveals it.
                    particlesCache[i].startColor = Color.clear;
                }
                PS.SetParticles(particlesCache, end);
            }
            // The remainder may be negative after rounding up, which lowers the next segment's
            // count.
            float newFloorRest = partsToShow - roundedParts;

            return newFloorRest;
        }
        #endregion
    }

    public class TrackLine
    {
        public TrackLine(Vector3 pointStart, Vector3 pointEnd)
        {
            p1 = pointStart;
            p2 = pointEnd;
            length = (p1 - p2).magnitude;
        }
        public Vector3 p1 { get; private set; }
        public Vector3 p2 { get; private set; }
        public float length { get; private set; }
        public Vector3 LerpWayByLength(float len)
        {
            // Lengths outside [0, length] are clamped, so results stay on the segment.
            len = Mathf.Clamp(len, 0, length);
            return Vector3.Lerp(p1, p2, len / length);
        }
    }
}
