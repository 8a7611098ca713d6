/*
 * Drives a particle effect that follows a target transform at a fixed local offset. The effect
 * emits only within a time window after the object is enabled: from mStartEmissionDelay until
 * mMaxEmissionTime.
 */
using UnityEngine;

  
  public class Splash5InRowController : MonoBehaviour
  {
    public float mMaxEmissionTime = 2.5f;
    public float mStartEmissionDelay = 0.25f;
    public Vector3 mPS5InRow_LocalOffset = new Vector3 (-100f, 30f, 0f);
    public ParticleSystem mPS5InRow;
    public Transform mPS5InRow_TargetFollow;

    private float mStartEmissionDelayDowntimer;
    private float mEmissionDowntimer;    

    void OnEnable()
    {
      mStartEmissionDelayDowntimer = mStartEmissionDelay;
      mEmissionDowntimer = mMaxEmissionTime;

      mPS5InRow.gameObject.SetActive (true);
    }

    void OnDisable()
    {
      // Only emission stops here. Particles already emitted are left to finish.
      mPS5InRow.enableEmission = false;
    }
    
    void Update()
    {
      mPS5InRow.transform.localPosition = 
        mPS5InRow_TargetFollow.localPosition +
        mPS5InRow_LocalOffset;

      // With the defaults, emission is on from 0.25 s to 2.5 s after enabling. Both timers count
      // from OnEnable, so a delay longer than the max time never emits.
      mPS5InRow.enableEmission = mEmissionDowntimer > 0f &&
        mStartEmissionDelayDowntimer <= 0f;

      mEmissionDowntimer -= Time.deltaTime;      
      mStartEmissionDelayDowntimer -= Time.deltaTime;
    }

  }
