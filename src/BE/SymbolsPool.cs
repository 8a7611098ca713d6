/*
 * Builds one SingleTypeSymbolsRow per symbol type under a shared root and routes get requests by
 * symbol index. A returned symbol is offered to every row in turn, and an object that no row owns
 * is destroyed. Kill tears down all rows and the root, and a second call does nothing.
 */
using Data;
using UnityEngine;

namespace BE
{
    public class SymbolsPool
    {
        private SlotGame mSlotGame;

        private SingleTypeSymbolsRow[]          mPools                          = null;

        private GameObject mRoot                                                = null;
        public SymbolsPool(SlotGame slotGame)
        {
            mRoot               = new GameObject();
            mRoot.name          = "_Symbols_Pool_";
            mSlotGame           = slotGame;
            mPools              = new SingleTypeSymbolsRow[mSlotGame.Symbols.Count];
	        // Per type, each reel needs room for two more symbols than mRowCount; e.g. 3 rows and
	        // 5 reels give 25 instances per symbol type.
	        int capacity      = (2 + mSlotGame.mRowCount) * mSlotGame.Reels.Count;

            for (int c = 0; c < mPools.Length; ++c)
            {
                mPools[c] = new SingleTypeSymbolsRow(SceneSlotGame.GetInstance().GetSymbolPrefab(c), capacity, c, mRoot);
            }
        }

        public void Kill()
        {
            if (mRoot == null)
            {
                return;
            }

            foreach (var row in mPools)
            {
                row.KillPool();
            }
            mPools = null;

            mRoot.SetActive(false);
            GameObject.Destroy(mRoot);
            mRoot = null;
        }

        public GameObject GetFromPool(int symbolArrayIndex)
        {
            return mPools[symbolArrayIndex].GetFromPool();
        }

        public void BackToPool(GameObject symbol)
        {
            // The warning is logged only when the object was owned by no row and has just been
            // destroyed.
            if (!ProbablyNonPooled_BackToPool(symbol))
            {
                Utility.DebugWarning("SymbolsPool::BackToPool: #warn 1, killing object");
            }
        }

        public bool ProbablyNonPooled_BackToPool(GameObject symbol)
        {
	        // A null or already-destroyed object counts as returned.
	        if (Utility.IsNullGameObject(symbol))
	        {
                return true;
	        }

	        for (int c = 0; c < mPools.Length; ++c) 
	        {
	            if (mPools[c].BackToPool(symbol))
	            {
		            return true;
	            }
	        }

	        // Overflow instances from a row also end up here, because rows accept only their
	        // fixed-array members.
	        GameObject.Destroy(symbol);
	        return false;
        }
    }
}
