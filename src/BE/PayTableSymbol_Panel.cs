/*
 * Builds the symbol page of the pay table as a singleton panel. ReStartBySlotGame destroys the
 * previous entries under the symbols root. It then makes one container for each normal symbol of
 * the SlotGame. Each container shows the symbol's sprite, taken from the scene's prefab, and its
 * payouts for two to five matches, read from reward[1] to reward[4]. The back button hides the
 * root, and prev and next only play the click sound.
 */
using UnityEngine;

namespace BE
{
    public class PayTableSymbol_Panel : MonoBehaviour
    {
        private static PayTableSymbol_Panel msThis = null;
        public static PayTableSymbol_Panel GetInstance() { return msThis ?? (msThis = Utility.FindMonoBehaviourOfType_EnabledAndDisabled <PayTableSymbol_Panel>()); }

        [SerializeField] public UIPanel mUIRoot = null;
        [SerializeField] public GameObject mContainerSymbolPrefab = null;
        [SerializeField] public Transform mSymbolsRoot = null;

        private void Awake()
        {
            Utility.OnAwakeSingleton<PayTableSymbol_Panel>(this, ref msThis);
            mUIRoot.gameObject.SetActive(false);

        }

        private void OnDestroy()
        {
            Utility.OnDestroySingleton<PayTableSymbol_Panel>(this, ref msThis);
        }

        private void RemovePreviousSymbols()
        {
            // Destroy is deferred, so childCount does not shrink during this loop and every index
            // stays valid. Deactivating the child first hides it at once.
            for (int i = 0; i < mSymbolsRoot.childCount; ++i)
            {
                var child = mSymbolsRoot.GetChild(i);
                child.gameObject.SetActive(false);
                GameObject.Destroy(child.gameObject);
            }
        }

        public void ReStartBySlotGame(SlotGame slotGame)
        {
            var slotGameScene = SceneSlotGame.GetInstance();
            RemovePreviousSymbols();

            for (int symIndex = 0; symIndex < slotGame.Symbols.Count; ++symIndex)
            {
                var sym = slotGame.GetSymbol(symIndex);
                // Only normal symbols get an entry. The container name keeps the symbol's own
                // index, so the names can skip numbers.
                if (sym.type != SymbolType.Symbol_Normal)
                    continue;

                //심볼 오브젝트를 만든다.
                var symbolContainer = Utility.Instantiate(mContainerSymbolPrefab);
                symbolContainer.transform.SetParent(mSymbolsRoot);
                symbolContainer.transform.localScale = Vector3.one;
                symbolContainer.name = "Symbol" + symIndex;

                var symObj = symbolContainer.transform.Find("Symbol").GetComponent<UI2DSprite>();
                // The sprite is read from the UI Image on the scene's prefab with the same index,
                // so symbol order and prefab order must match.
                symObj.sprite2D = slotGameScene.GetSymbolPrefab(symIndex).GetComponent<UnityEngine.UI.Image>().sprite;

                // Starts at 1, so reward[0] is never shown. For i = 1 to 4 the labels suffixed 2
                // to 5 are filled: i = 3 writes reward[3] into TextY4 and Text4.
                for (int i = 1; i < 5; ++i)
                {
                    var countLabel = symbolContainer.transform.Find("TextY" + (i + 1)).GetComponent<UILabel>();
                    var rewardLabel = symbolContainer.transform.Find("Text" + (i + 1)).GetComponent<UILabel>();

                    var countString = (i + 1).ToString();
                    var rewardCount = sym.reward[i];

                    Utility.DebugLog(i + 1 == 5 ? (countLabel + "   " + countLabel.text) : string.Empty);

                    // A zero reward leaves both labels empty. Otherwise a reward of 1500 at i = 3
                    // shows "4 - " and "x1,500".
                    countLabel.text = rewardCount == 0 ? string.Empty : countString + " - ";//텍스트 변화가 없으면 표시 안한다.
                    rewardLabel.text = rewardCount == 0 ? string.Empty : "x" + sym.reward[i].ToString("#,##0");

                    Utility.DebugLog(i + 1 == 5 ? (countLabel + "   " + countLabel.text) : string.Empty);
                }
            }
            mSymbolsRoot.GetComponent<UIGrid>().enabled = true;
        }
        public void OnButtonPrev()
        {
            SoundSystem.GetInstance().OnButtonClickSound();
        }
        public void OnButtonNext()
        {
            SoundSystem.GetInstance().OnButtonClickSound();
        }
        public void OnButtonBackToGame()
        {
            SoundSystem.GetInstance().OnButtonClickSound();
            mUIRoot.gameObject.SetActive(false);
        }
    }
}
