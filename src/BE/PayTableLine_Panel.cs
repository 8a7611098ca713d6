/*
 * Builds the pay-line page of the pay table as a singleton panel. ReStartBySlotGame clears the
 * grid and adds one row per line of the given SlotGame. Each row gets its 1-based number and a
 * marker, using the active spot sprite, at that line's row in each of the five reel columns. Awake
 * hides the panel root, and the back button hides it again. The prev and next buttons only play
 * the click sound.
 */
using UnityEngine;

namespace BE
{
    public class PayTableLine_Panel : MonoBehaviour
    {
        private static PayTableLine_Panel msThis = null;
        /// <summary>
        /// Returns the cached instance, or falls back to a search that includes disabled objects
        /// when nothing is cached yet.
        /// </summary>
        public static PayTableLine_Panel GetInstance() { return msThis ?? (msThis = Utility.FindMonoBehaviourOfType_EnabledAndDisabled<PayTableLine_Panel>()); }

        [SerializeField] public UIPanel mUIRoot = null;
        [SerializeField] public GameObject mPrefabLineItem = null;
        [SerializeField] public UIGrid mUIGrid;
        [SerializeField] public Transform mDumpRoot = null;
        [SerializeField] public Sprite mActiveLineSpotSprite = null;

        #region Runtime Method    

        private void Awake()
        {
            Utility.OnAwakeSingleton<PayTableLine_Panel>(this, ref msThis);
            // Hidden at startup so the page appears only when something activates the root.
            mUIRoot.gameObject.SetActive(false);

        }

        private void OnDestroy()
        {
            Utility.OnDestroySingleton<PayTableLine_Panel>(this, ref msThis);
        }
        #endregion


        public void ReStartBySlotGame(SlotGame slotGame)
        {
            //기존의 것 모조리 제거 + 스프라이트 교체
            foreach (var item in mUIGrid.GetChildList())
            {
                // Each child leaves the grid before it is destroyed, because Destroy only takes
                // effect at the end of the frame.
                mUIGrid.RemoveChild(item);
                Destroy(item.gameObject);
            }

            //새로 만드는 코드
            for (int index = 0; index < slotGame.Lines.Count; index++)
            {
                var lineItem = Utility.Instantiate(mPrefabLineItem);
                mUIGrid.AddChild(lineItem.transform);

                lineItem.transform.localScale = Vector3.one;
                lineItem.name = "Symbol" + index;
                var slot = slotGame.GetLine(index);
                //라인 인덱스 표시
                var leftGroup = lineItem.transform.Find("Left").gameObject;
                var lineIndexLabel = leftGroup.transform.Find("ID").GetComponent<UILabel>();
                lineIndexLabel.text = (index + 1).ToString();
                lineIndexLabel.color = new Color32(255, 255, 135, 255);
                for (int i = 0; i < 5; i++)
                {
                    // Slots[i] picks the row child under Left, so Slots[2] = 1 selects Row1. Image
                    // i inside that row is the cell for column i. Only five entries are read,
                    // which matches the size of Line's array.
                    UI2DSprite spr = leftGroup.transform.Find(string.Format("Row{0}", slot.Slots[i])).transform.Find("Image" + i).GetComponent<UI2DSprite>();
                    spr.sprite2D = mActiveLineSpotSprite;
                }
            }

            mUIGrid.enabled = true;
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
