using UnityEngine;

/// <summary>
/// The gold-coin shower over the slot screen: a burst runs for the asked time, then stops.
/// </summary>
public class GoldCoinsPSCtrl : MonoBehaviour
{
	private static GoldCoinsPSCtrl msThis = null;

	public ParticleSystem mGoldCoinsPS;

	private float mEmissionDownTimer = 0.0f;

	public static GoldCoinsPSCtrl GetInstance()
	{
		return msThis ?? (msThis = Utility.FindMonoBehaviourOfType_EnabledAndDisabled<GoldCoinsPSCtrl>());
	}

	void Awake()
	{
		Utility.OnAwakeSingleton(this, ref msThis);
		mGoldCoinsPS.enableEmission = false;
	}

	void OnDestroy()
	{
		Utility.OnDestroySingleton(this, ref msThis);
	}

	/// <summary>
	/// Daily or hourly bonus collected.
	/// </summary>
	public void EmitBonusCoins(float seconds)
	{
		Emit(seconds);
	}

	/// <summary>
	/// All daily tasks won.
	/// </summary>
	public void EmitDailyTasks(float seconds)
	{
		Emit(seconds);
	}

	/// <summary>
	/// A new burst while one runs just extends it to the longer of the two times.
	/// </summary>
	void Emit(float seconds)
	{
		mEmissionDownTimer = Mathf.Max(mEmissionDownTimer, seconds);
		mGoldCoinsPS.Play();
		mGoldCoinsPS.enableEmission = true;
	}

	void Update()
	{
		if (mEmissionDownTimer <= 0.0f)
			return;

		mEmissionDownTimer -= Time.deltaTime;
		if (mEmissionDownTimer <= 0.0f)
		{
			mGoldCoinsPS.enableEmission = false;
			mGoldCoinsPS.Stop();
		}
	}
}
