/*
 * Describes one slot game's resource set and loads it asynchronously from Resources through a
 * small status machine. StartByHolder must run first, because it builds every path from
 * mCommonPathAndPrefix. LoadResources then issues the requests and sets Loading. Update is polled
 * until all requests are done; it then copies the assets into fields and sets Loaded, and the
 * asserting getters require that status. UnloadResources releases only the three textures and
 * returns to NotLoaded, while the static UnloadMusic releases music clips across a list of
 * entries.
 */
using UnityEngine;
using Data;

namespace BE
{
    [System.Serializable]
    public class SlotGameLoadParams
	{
        /// <summary>
        /// PreparedToLoad is set only by MarkAsPreparedToLoad; Update treats it as idle until
        /// LoadResources moves the status to Loading.
        /// </summary>
        private enum LoadingStatus
        {
            NotLoaded,
			Loaded,
			PreparedToLoad,
			Loading
        }

		/// <summary>
		/// Must equal the length of mcGSymbolSuffix, because index i in both arrays refers to the
		/// same symbol prefab.
		/// </summary>
		private const int      mcSymbolsCount = 14;
		
		public string		   name;

        private Texture           mBackGndTexture_Resource;
        private ResourceRequest   mBackGndTexture_RQ;
        private Texture           mBackGndFSTexture_Resource;
        private ResourceRequest   mBackGndFSTexture_RQ;
        private Texture           mSymbolsTexture_Resource;
        private ResourceRequest   mSymbolsTexture_RQ;
        private AudioClip         mSlotGameMusic_Resource;
        private ResourceRequest   mSlotGameMusic_RQ;
        private GameObject[]      mSlotSymbols_Resource;
        private ResourceRequest[] mSlotSymbols_RQ;
        private GameObject        mSlotGame_Resource;
        private ResourceRequest   mSlotGame_RQ;
        private LoadingStatus     mLoadingStatus;
		
		/// <summary>
		/// File names are appended directly to this prefix, while the symbols prefix must end with
		/// '/', which LoadResources asserts.
		/// </summary>
		public string          mCommonPathAndPrefix              = "SlotGame_Zeus/zeus_";
		public string          mSlotGameSymbolsPrefab_ResPathPrefix = "SlotGame_Zeus/";

        public string mBackGnd_ResPath { get; private set; }
        public string mBackGndFS_ResPath { get; private set; }
		public string mSymbolsTexture_ResPath {get; private set; }
        public string mSlotGamePrefab_ResPath { get; private set; }
		public string mSlotGameMusic_ResPath { get; private set; }

		private readonly string[] mcGSymbolSuffix =  { "Symbol_scatter", "Symbol_wild", "Symbol_1", "Symbol_2",
	  	    "Symbol_3", "Symbol_4", "Symbol_5", "Symbol_6", "Symbol_7",
	  	    "Symbol_8", "Symbol_9", "Symbol_10", "Symbol_wild_2x", "Symbol_bonus"
		    };

		public void StartByHolder()
        {
            // With the default prefix this gives "SlotGame_Zeus/zeus_background"; the other four
            // paths follow the same pattern.
            mBackGnd_ResPath = mCommonPathAndPrefix + "background";
            mBackGndFS_ResPath = mCommonPathAndPrefix + "freespin_background";
            mSymbolsTexture_ResPath = mCommonPathAndPrefix + "symbols";
            mSlotGamePrefab_ResPath = mCommonPathAndPrefix + "slot_game";
            mSlotGameMusic_ResPath = mCommonPathAndPrefix + "music";
        }

		/// <summary>
		/// Unlike the other getters it asserts no status, so it returns null before loading or
		/// after UnloadMusic, and UnloadMusic relies on that to skip entries.
		/// </summary>
		public AudioClip GetMusic()
        {
            return mSlotGameMusic_Resource;
        }

        public Texture GetBackGndTexture()
        {
            Utility.Must(mLoadingStatus == LoadingStatus.Loaded);
            return mBackGndTexture_Resource;
        }

        public Texture GetBackGndFSTexture()
        {
            Utility.Must(mLoadingStatus == LoadingStatus.Loaded);
            return mBackGndFSTexture_Resource;
        }

        public GameObject GetSymbolPrefab(int index)
        {
            // Only the upper bound of index is asserted.
            Utility.Must(index < mcSymbolsCount && mLoadingStatus == LoadingStatus.Loaded);
            return mSlotSymbols_Resource[index];
        }

        public GameObject GetSlotGamePrefab()
        {
            Utility.Must(mLoadingStatus == LoadingStatus.Loaded);
            return mSlotGame_Resource;
        }

        public void MarkAsPreparedToLoad()
        {
            mLoadingStatus = LoadingStatus.PreparedToLoad;
        }

        public void LoadResources()
		{
            // Any status other than Loaded, including an ongoing Loading, re-issues the three
            // texture requests.
            if (mLoadingStatus == LoadingStatus.Loaded)
            {
                return;
            }
            mLoadingStatus = LoadingStatus.Loading;

            mBackGndTexture_RQ = Resources.LoadAsync<Texture>(mBackGnd_ResPath);
            mBackGndFSTexture_RQ = Resources.LoadAsync<Texture>(mBackGndFS_ResPath);
            mSymbolsTexture_RQ = Resources.LoadAsync<Texture>(mSymbolsTexture_ResPath);
			mBackGndTexture_RQ.priority = (int)ThreadPriority.Low;

			// Music, symbol and game-prefab requests are reused when present, because
			// UnloadResources clears only the texture requests; UnloadMusic clears the music
			// request, so a later load requests music again.
			if (mSlotGameMusic_RQ == null)
			{
				mSlotGameMusic_RQ = Resources.LoadAsync<AudioClip>(mSlotGameMusic_ResPath);
			}

            Utility.Must(mSlotGameSymbolsPrefab_ResPathPrefix[mSlotGameSymbolsPrefab_ResPathPrefix.Length - 1] == '/');
            if (mSlotSymbols_RQ == null)
            {
                mSlotSymbols_Resource = new GameObject[mcSymbolsCount];
                mSlotSymbols_RQ       = new ResourceRequest[mcSymbolsCount];
                for (int i = 0; i < mcSymbolsCount; ++i)
                {
                    // E.g. index 0 with the default prefix loads "SlotGame_Zeus/Symbol_scatter".
                    mSlotSymbols_RQ[i] = Resources.LoadAsync<GameObject>(mSlotGameSymbolsPrefab_ResPathPrefix + mcGSymbolSuffix[i]);
				}
            }

            if (mSlotGame_RQ == null)
            {
                mSlotGame_RQ = Resources.LoadAsync<GameObject>(mSlotGamePrefab_ResPath);
            }
		}
        
		public void UnloadResources()
		{
            if (mLoadingStatus == LoadingStatus.NotLoaded)
            {
                return;
            }
            // Unloading while requests are in flight is rejected by the assertion; PreparedToLoad
            // passes through and is reset to NotLoaded.
            Utility.Must(mLoadingStatus != LoadingStatus.Loading); 
            mLoadingStatus = LoadingStatus.NotLoaded;

            // Only the textures are released; the symbol prefabs and the game prefab stay
            // referenced along with their requests.
            Resources.UnloadAsset(mBackGndTexture_Resource);
            Resources.UnloadAsset(mBackGndFSTexture_Resource);
            Resources.UnloadAsset(mSymbolsTexture_Resource);

            mBackGndTexture_Resource = null;
            mBackGndTexture_RQ = null;

            mBackGndFSTexture_Resource = null;
            mBackGndFSTexture_RQ = null;

            mSymbolsTexture_Resource = null;
            mSymbolsTexture_RQ = null;
        }

        /// <summary>
        /// For each entry that holds a clip, the clip is released only when the cross-fader allows
        /// it and its request has finished; clearing both fields makes GetMusic return null
        /// afterwards.
        /// </summary>
        public static void UnloadMusic(SlotGameLoadParams[] stack, CrossFadeMusic CrossFM)
		{
			foreach (var item in stack)
			{
				AudioClip currentMusic = item.GetMusic();
				if (currentMusic == null)
				{
					continue;
				}

                if (CrossFM.CanUnloadAudioClip(currentMusic) && item.mSlotGameMusic_RQ != null && item.mSlotGameMusic_Resource != null && item.mSlotGameMusic_RQ.isDone)
                {
					Resources.UnloadAsset(item.mSlotGameMusic_Resource);
					item.mSlotGameMusic_RQ       = null;
					item.mSlotGameMusic_Resource = null;
                }
			}
		}

        /// <summary>
        /// Returns true exactly once per load, on the poll where every request is done and the
        /// status becomes Loaded.
        /// </summary>
        public bool Update()  // @return if resource count changed
	  	{
            if (mLoadingStatus == LoadingStatus.PreparedToLoad)
            {
                return false;
            }
            else if (mLoadingStatus == LoadingStatus.Loading)
            {
                // The single-asset requests are checked first, then each symbol request; any
                // unfinished one keeps the status at Loading for the next poll.
                if (!mBackGndTexture_RQ.isDone          || !mBackGndFSTexture_RQ.isDone     ||
                    !mSymbolsTexture_RQ.isDone  ||
                    !mSlotGameMusic_RQ.isDone        ||
                    !mSlotGame_RQ.isDone)
                {
                    return false;
                }

                foreach (var rq in mSlotSymbols_RQ)
                {
                    if (!rq.isDone)
                    {
                        return false;
                    }
                }
                mLoadingStatus = LoadingStatus.Loaded;
                
                // The `as` casts yield null for a missing or mismatched asset, and no check
                // follows, so getters can return null.
                mBackGndTexture_Resource           = mBackGndTexture_RQ.asset as Texture;
                mBackGndFSTexture_Resource         = mBackGndFSTexture_RQ.asset as Texture;
                mSymbolsTexture_Resource    = mSymbolsTexture_RQ.asset as Texture;
                mSlotGameMusic_Resource     = mSlotGameMusic_RQ.asset as AudioClip;
                mSlotGame_Resource          = mSlotGame_RQ.asset as GameObject;

                Utility.Must(mSlotSymbols_RQ.Length == mSlotSymbols_Resource.Length);
                for (int i = 0; i < mSlotSymbols_RQ.Length; ++i)
                {
                    mSlotSymbols_Resource[i] = mSlotSymbols_RQ[i].asset as GameObject;
                }

                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
