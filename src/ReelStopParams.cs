/*
 * Scales the speed a reel had before stopping by an animation curve sampled at the stop's
 * progress.
 */
using DG.Tweening;
using Spine.Unity;
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

[Serializable]
public class ReelStopParams
{
    [SerializeField]
    public AnimationCurve mVelocityCurve;

    public ReelStopParams() { }

    //가속/감속 그래프

    /// <param name="pathFactor">: 진행도 100%</param>
    /// <param name="velocityBeforeStop">: 현재 속도</param>
    public float GetVelocity(float pathFactor, float velocityBeforeStop)
    {
        // Progress must lie in 0 to 1. A curve value of 0.5 at progress 0.8 with speed 10 gives 5.
        Utility.Must(pathFactor <= 1.0f && pathFactor >= 0.0f, "No Info");

        return mVelocityCurve.Evaluate(pathFactor)  * velocityBeforeStop;
    }
}
