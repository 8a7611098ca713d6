/*
 * Spawns number_coins coin prefabs at start_point, one at a time at random gaps between 0.05 s and
 * interval, each scaled by mGoldCoinScale. Every collider entering this object's trigger is
 * destroyed and counted. The first hit adds an explosion effect and a sound, and the hit that
 * reaches number_coins deactivates the object and removes both effects. OnEnable resets the
 * counters and spawns the particle effect, so the object can be re-enabled for another run.
 */
using UnityEngine;

public class CoinPathManager : MonoBehaviour {

	public GameObject coin_prefab;
	public GameObject particle;
	public GameObject particle_explosion;

	public Transform start_point;

	public int number_coins;
	public float interval;

	public int soundNumber;
	private float mTime;
	private int mTempNumber;
	private int mCollisionsCount;

	private GameObject mTempParticleGO;
	private GameObject mTempParticleExplosionGO;

	[Range(0.2f, 10.0f)]
	public float mGoldCoinScale;

	void Update () 
	{
		if (Time.time > mTime && mTempNumber < number_coins) 
		{
			mTime = Time.time + Random.Range (0.05f, interval);

			GameObject temp_coin = Utility.Instantiate(coin_prefab, start_point.position, Random.rotation);
            temp_coin.transform.localScale *= mGoldCoinScale;
            ++mTempNumber;
        }
	}	

	void OnTriggerEnter2D(Collider2D other) 
	{
		Destroy(other.gameObject);
		++mCollisionsCount;
		if (mCollisionsCount == 1)
		{
			mTempParticleExplosionGO = Utility.Instantiate(particle_explosion, transform.position, Quaternion.identity);
	        SoundSystem.GetInstance().SoundPlay(soundNumber);	
		}
		if (mCollisionsCount == number_coins)
		{
			gameObject.SetActive(false);
			Destroy(mTempParticleGO);
			Destroy(mTempParticleExplosionGO);
		}
	}

    void OnEnable(){
		mTempNumber = 0;
		mCollisionsCount = 0;
		mTempParticleGO = Utility.Instantiate(particle, start_point.position);
	}
}
