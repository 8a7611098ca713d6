/*
 * Builds a pay-table panel with one entry per defined symbol of a slot game. It is a scene
 * singleton: Awake registers it and hides its root, and GetInstance finds it even when disabled.
 * ReStartBySlotGame removes earlier entries and instantiates a container prefab per symbol. It
 * copies the sprite from the scene's symbol prefab into each entry, blanks its win labels, then
 * enables the grid to lay the entries out. The back button hides the root again.
 */
using UnityEngine;
using System;                                                       // For Serialized classes...
using UnityEngine.UI;                                   // Need it for LinksStorage inner class. 

namespace BE
{
    public class PayTableBonus_Panel : MonoBehaviour
    {
        #region Private Static Data
        private static PayTableBonus_Panel msThis = null;
        #endregion

        #region Private Local Data
        #region Find Replace Saved Force
        public UIPanel mUIRoot;
        #endregion
        #endregion

        #region Links
        public GameObject mContainerSymbolPrefab;
        public Transform mSymbolsRoot;
        #endregion

        #region Static Methods
        /// <summary>
        /// Falls back to a search that includes disabled objects, so it can answer before this
        /// object's Awake has run, and caches what it finds.
        /// </summary>
        public static PayTableBonus_Panel GetInstance()
        {
            return msThis ??
                (msThis = Utility.FindMonoBehaviourOfType_EnabledAndDisabled<PayTableBonus_Panel>());
        }
        #endregion

        #region Utility System Methods
        private void Awake()
        {
            Utility.OnAwakeSingleton<PayTableBonus_Panel>(this, ref msThis);
            // The panel starts hidden; OnButtonBackToGame hides it again.
            mUIRoot.gameObject.SetActive(false);
        }
        private void OnDestroy()
        {
            Utility.OnDestroySingleton<PayTableBonus_Panel>(this, ref msThis);
        }
        #endregion

        #region Utility Methods
        private void RemovePreviousSymbols()
        {
            // Object.Destroy takes effect at the end of the frame, so childCount stays fixed
            // during this loop; deactivating first hides each child right away.
            for (int i = 0; i < mSymbolsRoot.childCount; i++)
            {
                Transform child = mSymbolsRoot.GetChild(i);
                child.gameObject.SetActive(false);

                UnityEngine.Object.Destroy(child.gameObject);
            }
        }
        #endregion

        #region StateMethods
        public void ReStartBySlotGame(SlotGame slotGame)
        {
            SceneSlotGame instance = SceneSlotGame.GetInstance();
            RemovePreviousSymbols();

            // i is the game's symbol index. Undefined symbols are skipped without closing the gap,
            // so names and GetSymbolPrefab use that same index.
            for (int i = 0; i < slotGame.Symbols.Count; i++)
            {
                Symbol currentSymbol = slotGame.GetSymbol(i);

                if (currentSymbol.type == SymbolType.Undefined)
                {
                    continue;
                }
                
                GameObject container = Utility.Instantiate(mContainerSymbolPrefab);
                // SetParent keeps the world transform by default, which alters local scale under a
                // scaled parent, so the scale is reset.
                container.transform.SetParent(mSymbolsRoot);
                container.transform.localScale = Vector3.one;

                container.name = "Symbol" + i;
                // The prefab must have children named Symbol, Text2 to Text5 and TextY2 to TextY5;
                // a missing one makes Find return null and the GetComponent call throw.
                UI2DSprite sprite = container.transform.Find("Symbol").GetComponent<UI2DSprite>();
                sprite.sprite2D = instance.GetSymbolPrefab(i).GetComponent<Image>().sprite;

                #region Add numbers.
                // k from 1 to 4 addresses labels 2 to 5, and every one is cleared, so entries show
                // no payout numbers.
                for (int k = 1; k < 5; k++)
                {
                    UILabel win = container.transform.Find("Text" + (k + 1)).GetComponent<UILabel>();
                    UILabel winY = container.transform.Find("TextY" + (k + 1)).GetComponent<UILabel>();

                    win.text = ""; winY.text = "";
                }
                #endregion
            }

            // Enabled after all new entries exist, so the grid arranges them.
            mSymbolsRoot.GetComponent<UIGrid>().enabled = true;
        }
        #endregion

        #region Public Interface
        public void OnButtonPrev()
        {
            // Do nothing.
            SoundSystem.GetInstance().OnButtonClickSound();
        }
        public void OnButtonNext()
        {
            // Do nothing.
            SoundSystem.GetInstance().OnButtonClickSound();
        }

        public void OnButtonBackToGame()
        {
            SoundSystem.GetInstance().OnButtonClickSound();
            
            mUIRoot.gameObject.SetActive(false);            
        }
        #endregion
    }
}
