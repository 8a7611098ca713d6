/*
 * Keeps a fixed set of pre-built instances of one symbol prefab and uses each object's layer as
 * its free or in-use flag. The constructor builds `capacity` parked instances under a named row
 * root. GetFromPool hands out the first instance on the passive layer and switches it to the
 * active layer. When none is free, it builds an extra instance that is tracked only in a side
 * list. BackToPool accepts only members of the fixed array and re-parks them, and KillPool
 * destroys both sets, after which the row cannot be used again.
 */
using System.Collections.Generic;
using Data;
using UnityEngine;

namespace BE
{
    public class SingleTypeSymbolsRow
    {
        private const string mcLayerActiveName    = "UI";
        private const string mcLayerPassiveName   = "UI_Disabled";
        /// <summary>
        /// Resolved once in the constructor from the two layer names; a symbol whose layer equals
        /// the passive number counts as free.
        /// </summary>
        private readonly int mLayerActiveNumber;
        private readonly int mLayerPassiveNumber;

        private GameObject[] mSymbols                               = null;
        /// <summary>
        /// Overflow instances built when the fixed array had no free slot; they are never reused,
        /// and only KillPool destroys them.
        /// </summary>
        private List<GameObject> mListedSymbols                     = null;
        
        private readonly GameObject mPrefab;
        private readonly Transform mRowRootTransform;

        public SingleTypeSymbolsRow(GameObject symbolPrefab, int capacity, int poolRowIndex, GameObject poolRoot)
        {
            mLayerActiveNumber  = LayerMask.NameToLayer(mcLayerActiveName);
	        mLayerPassiveNumber = LayerMask.NameToLayer(mcLayerPassiveName);

            mPrefab             = symbolPrefab;
            mSymbols            = new GameObject[capacity];
            mListedSymbols      = new List<GameObject>();

            // Row root under the shared pool root; in the editor, parked symbols are reparented
            // here so each prefab's pool shows as its own group.
            mRowRootTransform   = new GameObject().transform;
            mRowRootTransform.SetParent(poolRoot.transform);
            mRowRootTransform.gameObject.name   = "Symbol pool #" + poolRowIndex + " Named: \"" + symbolPrefab.name + "\"";
            mRowRootTransform.localPosition     = Vector3.zero;
            mRowRootTransform.localRotation     = Quaternion.identity;
            mRowRootTransform.localScale        = Vector3.one;

            for (int i = 0; i < capacity; ++i)
            {
                mSymbols[i]     = Build(i);
            }
        }

        public void KillPool()
        {
            if (mSymbols != null)
            {
                foreach (var symbol in mSymbols)
                {
                    GameObject.Destroy(symbol);
                }
            }
            if (mListedSymbols != null)
            {
                foreach (var symbol in mListedSymbols)
                {
                    GameObject.Destroy(symbol);
                }
            }

            mSymbols       = null;
            mListedSymbols = null;
        }

        /// <summary>
        /// A negative poolIndex marks an overflow instance: it is named NON-Pool and added to
        /// mListedSymbols instead of the fixed array.
        /// </summary>
        private GameObject Build(int poolIndex = -1)
        {
            GameObject instance = Utility.Instantiate(mPrefab);
	
            instance.name = mPrefab.name + (poolIndex < 0 ? "  NON-Pool" : ("  Pool Id: " + poolIndex));

            SymbolToOriginState(instance);
	        if (poolIndex < 0)
	        {
                mListedSymbols.Add(instance);
	        }
	
            return instance;
        }

        private void SymbolToOriginState(GameObject go)
        {
            MarkLayer(true, go);
            Transform transform = go.transform;
            if (Utility.IsEditorPlatform())
            {
                transform.SetParent(mRowRootTransform);
            }
            // The parked position is relative to the current parent; outside the editor the parent
            // is not reset, so the offset applies under whatever object the symbol last sat in.
            transform.localPosition = new Vector3(0.0f, 100500.0f, 0.0f);
            transform.localRotation = Quaternion.identity;
            transform.localScale    = Vector3.one;
        }

        private void MarkLayer(bool inPool, GameObject go)
        {
            go.layer = inPool ? mLayerPassiveNumber : mLayerActiveNumber;
        }

        /// <summary>
        /// Any layer other than the two known ones is treated as in use, so such an object is never
        /// handed out.
        /// </summary>
        private bool IsInPool(GameObject go)
        {
            if (go.layer == mLayerPassiveNumber)
            {
                return true;
            }
            if (go.layer == mLayerActiveNumber)
            {
                return false;
            }
            return false;
        }

        public GameObject GetFromPool()
        {
            // Linear scan where the first free slot wins; e.g. with capacity 3 and slots 0 and 1
            // active, slot 2 is returned.
            for (int c = 0; c < mSymbols.Length; ++c)
            {
                if (IsInPool(mSymbols[c]))
                {
	                MarkLayer(false, mSymbols[c]);
                    return mSymbols[c];
                }
            }
            Utility.DebugWarning("SingeTypeSymbolsRow::GetFromPool: #warn 1, not enough capacity");

            // Overflow path: Build parks the instance on the passive layer, so it is switched to
            // active here before being returned.
            GameObject non_pooled = Build();
	        MarkLayer(false, non_pooled);
            return non_pooled;
        }

        /// <summary>
        /// Matches by reference against the fixed array only, so overflow instances return false
        /// and the caller decides their fate.
        /// </summary>
        public bool BackToPool(GameObject pooled)
        {
            for (int c = 0; c < mSymbols.Length; ++c)
            {
                if (mSymbols[c] == pooled)
                {
                    SymbolToOriginState(pooled);
                    return true;
                }
            }
            return false;
        }
    }
}
