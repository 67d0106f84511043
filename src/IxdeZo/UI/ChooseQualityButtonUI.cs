/*
 * This option button shows or hides its "hook" child as a check mark. Awake finds the hook, and
 * SetActive and SetFalse toggle it. QualityNum records which quality level the button stands for.
 */
using UnityEngine;
using FensaVel.UI;
using FensaVel.UI.MMUIExtend;

namespace IxdeZo.UI
{
    public class ChooseQualityButtonUI : MonoBehaviour
    {
        #region components
        GameObject Hook;
        public QualityLevelType QualityNum;

        #endregion

        void Awake()
        {
            LoadContent();
        }

        void LoadContent()
        {
            Hook= MMUIHelper.FindDeepChild(gameObject, "hook").gameObject;
        }

		private void Start()
		{
			
		}

		void Update()
		{

		}

        #region UI events

        /// <summary>
        /// Only the hook child is switched on here; the button's own GameObject is not touched.
        /// </summary>
        public void SetActive()
        {
            Hook.gameObject.SetActive(true);
        }
        public void SetFalse()
        {
            Hook.gameObject.SetActive(false);
        }
        #endregion

    }
}
