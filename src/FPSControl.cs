/*
 * Measures frame rate from unscaled frame time and keeps two ring buffers of recent samples: one
 * is averaged, the other is scanned for the highest and lowest values. Awake registers the
 * singleton, turns VSync off in the editor if the flag asks for it, and fills both buffers. Update
 * then writes one sample per frame into each buffer, at the frame id modulo that buffer's length.
 * GetStandardInfo caches a summary string and rebuilds it only after mRefreshFPSDelay seconds of
 * unscaled time. The statistics getters require Awake to have run first.
 */
using UnityEngine;

// This component doesn't depend on any Instance, and can be placed on Success Coin prefabs
public class FPSControl : MonoBehaviour 
{
    #region Static
    static FPSControl msThis;
    public static FPSControl GetInstance()
    {
		return msThis ?? (msThis = GameObject.FindObjectOfType<FPSControl>());
    }
    #endregion

    #region Interface Data
    [Range(0f, 1f)]
    public float mRefreshFPSDelay = 0.17f;
    public bool mDisableVSync_InEditor = true;
    public int mAverageCapacity = 50;
    public int mExtremumCapacity = 30;
    #endregion

    #region Support Data
    long mCurrentFrameId = 0;
    string mStrInfo = null;
    float[] mAverageFPS = null;
    float[] mExtremumFPS = null;
	float mRefreshStrInfo_DelayUpTimer = 0f;
    #endregion

    #region Inner Data
	bool mIsStarted = false;
    #endregion

    #region Static Logic
	static float GetCurrentFPS()
	{
		// The tiny offset avoids a division by zero on a zero-length frame; a frame of 0.016 s
		// gives about 62.5, and the result is clamped to 0..300.
		return Mathf.Clamp(1f / (0.00001f + Time.unscaledDeltaTime), 0f, 300f);
	}
    #endregion

    #region MonoBehaviour
    void Awake()
    {
        Utility.OnAwakeSingleton(this, ref msThis);
        if (Utility.IsEditorPlatform() && mDisableVSync_InEditor)
            QualitySettings.vSyncCount = 0;

        // Drop our internal data
        mCurrentFrameId = 0;
        mRefreshStrInfo_DelayUpTimer = 0f;
		UpdateArrays();
        
		mIsStarted = true;
    }
    void OnDestroy()
    {
        Utility.OnDestroySingleton(this, ref msThis);
    }
    #endregion

    #region Ex Support Logic
    void UpdateArrays()
    {
        // Each buffer is recreated when its capacity field no longer matches its length, and it is
        // filled with the current rate so the statistics do not start from zero.
        float current_fps = GetCurrentFPS();

		// Update stats data
        if (mAverageFPS == null || mAverageCapacity != mAverageFPS.Length)
        {
            mAverageFPS = new float[mAverageCapacity];
            for (int i = 0; i < mAverageFPS.Length; ++ i)
                mAverageFPS[i] = current_fps;
        }
        if (mExtremumFPS == null || mExtremumCapacity != mExtremumFPS.Length)
        {
            mExtremumFPS = new float[mExtremumCapacity];
            for (int i = 0; i < mExtremumFPS.Length; ++ i)
                mExtremumFPS[i] = current_fps;
        }
    }
    #endregion

    #region Unity Callbacks
    void Update()
    {
		UpdateArrays();

        ++ mCurrentFrameId;
        mRefreshStrInfo_DelayUpTimer += Time.unscaledDeltaTime;

		// The frame id is incremented before the write, so with capacity 50 the first sample lands
		// in slot 1 and slot 0 is first overwritten on frame 50.
		mAverageFPS[mCurrentFrameId % mAverageFPS.Length] = GetCurrentFPS();
		mExtremumFPS[mCurrentFrameId % mExtremumFPS.Length] = GetCurrentFPS();
    }
    #endregion

    #region Interface - Statistics
    public int GetLowestFPS()
    {
        Utility.Must(mIsStarted, "No Info");

        float ret = mExtremumFPS[0];
        for (int i = 1; i < mExtremumFPS.Length; ++ i)
            ret = Mathf.Min(mExtremumFPS[i], ret);
        // The cast truncates, so a lowest sample of 59.9 reports as 59.
        return (int)ret;
    }
    public int GetHighestFPS()
    {
        Utility.Must(mIsStarted, "No Info");

        float ret = mExtremumFPS[0];
        for (int i = 1; i < mExtremumFPS.Length; ++ i)
            ret = Mathf.Max(mExtremumFPS[i], ret);
        return (int)ret;
    }
    public int GetAverageFPS()
    {
        Utility.Must(mIsStarted, "No Info");

        float ret = 0f;
        for (int i = 0; i < mAverageFPS.Length; ++ i)
            ret += mAverageFPS[i];
        ret /= mAverageFPS.Length;
        return (int)ret;
    }
    #endregion

    #region Exchange information
    public string GetStandardInfo(string prefix = null, string suffix = null)
    {
        Utility.Must(mIsStarted, "No Info");
        
		// The string is rebuilt on the first call or once the timer passes the delay, and the
		// timer is then reset, so the text returned can be up to mRefreshFPSDelay seconds old.
		if (mStrInfo == null || mStrInfo.Length <= 0 || mRefreshStrInfo_DelayUpTimer > mRefreshFPSDelay)
		{
			mStrInfo = "High: " + GetHighestFPS() + ", Aver: " + GetAverageFPS() + ", Low: " + GetLowestFPS();
            mRefreshStrInfo_DelayUpTimer = 0f;
		}

        if (prefix == null && suffix == null)
            return mStrInfo;
        if (prefix != null && suffix == null)
            return prefix + mStrInfo;
        if (prefix == null && suffix != null)
            return mStrInfo + suffix;
        return prefix + mStrInfo + suffix;
    }
    #endregion
}
