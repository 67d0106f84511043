/*
 * This is the hero select window. Four banners stand for the user's heroes from
 * User.Me.HeroBaseList: a filled banner selects its hero, and an empty one opens the create
 * window. Selecting a hero shows the matching 3D model, hands it to the drag component, dresses it
 * with the hero's fashion and scales six attribute bars by a level curve. The start button only
 * asks AccountManager to check the waiting status. A later "SelectHero" message on "WaitingEvent"
 * starts the fade, and 0.3 s later it sends the selected hero and opens the loading popup.
 * enterGame blocks repeat starts until Reset clears it.
 */
using IxdeZo.Data;
using IxdeZo.Fashion;
using FensaVel.UI;
using FensaVel.UI.MMUIExtend;
using System.Collections;
using UI.UIScripts;
using UnityEngine;
namespace IxdeZo.UI
{
    public class SelectHeroWindowUI : MMUIBaseWindow
    {
        #region components
        GameObject btn_start;
        UILabel label_power;
        
        GameObject model_hero1;
        GameObject model_hero2;
        GameObject model_hero3;
        GameObject model_hero4;
        
        Transform six_int;
        Transform six_str;
        Transform six_agi;
        Transform six_luck;
        Transform six_spi;
        Transform six_sta;
        
        /// <summary>
        /// Banner i is paired with HeroBaseList[i]. Its length of four bounds how many heroes the
        /// window can show.
        /// </summary>
        GameObject[] charBanners = new GameObject[4];
        GameObject modelBg;

        /// <summary>
        /// The hero chosen last by SelectExistedHero. OpenLoadingPopup sends whatever this holds
        /// when the delay ends.
        /// </summary>
        HeroBaseData baseHeroData;
        /// <summary>
        /// Set when the start sequence begins and cleared only in Reset. It guards both the click
        /// path and the message path.
        /// </summary>
        bool enterGame;
        #endregion
        #region callbacks
        public override void OnInitialize()
        {
            base.OnInitialize();

            UIEventListener.Get(btn_start).onClick = (GameObject button) =>
            {
                // The click does not start the game by itself. The start follows from a
                // "SelectHero" message.
                if(!enterGame)
                    AccountManager.Instance.CheckWaitingStatus(false);
            };
            RegisterEvent();
        }

        public void RegisterEvent() {
            // Only the "SelectHero" key on this channel is acted upon.
            MessageManager.Instance.AddListener(DataEventHandler, "WaitingEvent");
        }

        public void DataEventHandler(string key, Hashtable hash)
        {
            // StartGame ignores its button argument, so passing null is fine here. A second
            // "SelectHero" after the start has begun is ignored, as a second click is.
            if (key == "SelectHero" && !enterGame) {
                StartGame(null);
            }
        }

        public override void OnWindowOpen(Hashtable hash, MMUIWindowInfo windowInfoData)
        {
            base.OnWindowOpen(hash, windowInfoData);
            
            // Banner handlers are reassigned on every open, because the hero count may have
            // changed since the last one, e.g. after a hero was created.
            ResetBannerEvent();
            RefreshUI();

            // When heroes exist, the first banner is selected by default. Otherwise every model is
            // hidden, and baseHeroData keeps whatever it held before.
            if (User.Me.HeroBaseList.Count > 0)
            {
                SelectExistedHero(charBanners[0]);
            }
            else {
                model_hero1.SetActive(false);
                model_hero2.SetActive(false);
                model_hero3.SetActive(false);
                model_hero4.SetActive(false);
            }
        }

        public override void LoadContent()
        {
            btn_start = MMUIHelper.FindDeepChild(gameObject,"startButton").gameObject;
            label_power = MMUIHelper.FindDeepChild<UILabel>(gameObject,"label_power");

            modelBg = MMUIHelper.FindDeepChild(gameObject,"modelBg").gameObject;
            model_hero1 = MMUIHelper.FindDeepChild(modelBg, "Hero_1").gameObject;
            model_hero2 = MMUIHelper.FindDeepChild(modelBg, "Hero_2").gameObject;
            model_hero3 = MMUIHelper.FindDeepChild(modelBg, "Hero_3").gameObject;
            model_hero4 = MMUIHelper.FindDeepChild(modelBg, "Hero_4").gameObject;

            for (int i = 0; i < charBanners.Length; i++)
            {
                // The banners are named banner1 to banner4; i + 1 turns the 0-based index into
                // that name.
                charBanners[i] = MMUIHelper.FindDeepChild(gameObject,"banner" + (i + 1)).gameObject;
            }

            var six = MMUIHelper.FindDeepChild(gameObject,"six_j");
            six_int = six.FindChild("six_int");
            six_str = six.FindChild("six_str");
            six_agi = six.FindChild("six_agi");
            six_luck = six.FindChild("six_luck");
            six_spi = six.FindChild("six_spi");
            six_sta = six.FindChild("six_sta");
        }

        #endregion
        #region UI events


        public void ResetBannerEvent() {
            for (int i = 0; i < charBanners.Length; i++)
            {
                // With 2 heroes, banners 0 and 1 select a hero, and banners 2 and 3 open hero
                // creation.
                if (i < User.Me.HeroBaseList.Count)
                {
                    UIEventListener.Get(charBanners[i]).onClick = SelectExistedHero;
                }
                else
                {
                    UIEventListener.Get(charBanners[i]).onClick = CreateNewHero;
                }
            }
        }

        #region HasCharacterPanel

        private void CreateNewHero(GameObject button)
        {
            Singleton<MMUIManager>.Instance.OpenWindow("CreateHeroWindow");
        }

        private void SelectExistedHero(GameObject button)
        {
            // All models are hidden first, so only the one for the new hero's type is shown below.
            model_hero1.SetActive(false);
            model_hero2.SetActive(false);
            model_hero3.SetActive(false);
            model_hero4.SetActive(false);

            // Every banner is set to the unselected sprite, then the clicked one gets the selected
            // sprite. Both spriteName and UIButton.normalSprite are set, so the button's state
            // changes do not bring back the old sprite.
            for (int i = 0; i < charBanners.Length; i++) {
                charBanners[i].GetComponent<UISprite>().spriteName = "xuanze_button_1_2";
                charBanners[i].GetComponent<UIButton>().normalSprite = "xuanze_button_1_2";
            }
            button.GetComponent<UISprite>().spriteName = "xuanze_button_1_1";
            button.GetComponent<UIButton>().normalSprite = "xuanze_button_1_1";

            // The hero comes from the clicked banner's HeroBanner, which RefreshUI filled from
            // HeroBaseList.
            this.baseHeroData = button.GetComponent<HeroBanner>().ThisHeroBaseData;
            label_power.text = baseHeroData.UserHeroPower;
            // A type other than the four listed shows no model and leaves the drag target
            // unchanged.
            switch (baseHeroData.HeroType) {
                case "Knight":
                    model_hero1.SetActive(true);
                    // Each shown model is set to a fixed facing of -180 degrees on Y when
                    // selected.
                    model_hero1.transform.localEulerAngles = new Vector3(0, -180, 0);
                    modelBg.GetComponent<Wellavia.DragModel>().DragedModel = model_hero1;
                    model_hero1.GetComponent<FashionCpt>().SetFashion(baseHeroData.GetFashionInfo());
                    break;
                case "Warrior":
                    model_hero2.SetActive(true);
                    model_hero2.transform.localEulerAngles = new Vector3(0, -180, 0);
                    modelBg.GetComponent<Wellavia.DragModel>().DragedModel = model_hero2;
                    model_hero2.GetComponent<FashionCpt>().SetFashion(baseHeroData.GetFashionInfo());
                    break;
                case "Archer":
                    model_hero3.SetActive(true);
                    model_hero3.transform.localEulerAngles = new Vector3(0, -180, 0);
                    modelBg.GetComponent<Wellavia.DragModel>().DragedModel = model_hero3;
                    model_hero3.GetComponent<FashionCpt>().SetFashion(baseHeroData.GetFashionInfo());
                    break;
                case "Mage":
                    model_hero4.SetActive(true);
                    model_hero4.transform.localEulerAngles = new Vector3(0, -180, 0);
                    modelBg.GetComponent<Wellavia.DragModel>().DragedModel = model_hero4;
                    model_hero4.GetComponent<FashionCpt>().SetFashion(baseHeroData.GetFashionInfo());
                    break;
            }

            RefreshSixValue();
        }

        private void RefreshSixValue() {
            // UserHeroLevel is a string; int.Parse throws if it is not a whole number.
            var level = int.Parse(baseHeroData.UserHeroLevel);
            // Each attribute is divided by this level curve to get a bar fill. Level 1 gives 0.19
            // + 1.445 + 4 = 5.635, and level 10 gives 19 + 14.45 + 4 = 37.45. SixValueUI turns
            // exactly 0 into 0.1 and caps anything at or above 1 at 1.
            float scale = (0.19f * level * level + 1.445f * level + 4);
            six_int.GetComponent<SixValueUI>().SetValue(baseHeroData.Intelligence / scale);
            six_str.GetComponent<SixValueUI>().SetValue(baseHeroData.Strength / scale);
            six_agi.GetComponent<SixValueUI>().SetValue(baseHeroData.Agility / scale);
            six_luck.GetComponent<SixValueUI>().SetValue(baseHeroData.Luck / scale);
            six_spi.GetComponent<SixValueUI>().SetValue(baseHeroData.Spirit / scale);
            six_sta.GetComponent<SixValueUI>().SetValue(baseHeroData.Stamina / scale);
        }
        #endregion


        private void StartGame(GameObject button)
        {
            enterGame = true;
            // OpenLoadingPopup is invoked by its name string after 0.3 s, the same time given to
            // the fade. Renaming that method would silently stop the call.
            AlphaMaskTransition.Create().SimpleFadeInOut(0.3f);
            Invoke("OpenLoadingPopup",0.3f);
        }
        #endregion
        #region internal logic
        public override void Reset()
        {
            base.Reset();
            // Clearing the flag lets this window start a game again after a reset.
            enterGame = false;
        }

        private void OpenLoadingPopup()
        {

            AccountManager.Instance.SelectHero(baseHeroData);
            Singleton<MMUIManager>.Instance.OpenWindow("LoadingPopup");
        }
        #endregion

        private void RefreshUI() {
            for (int i = 0; i < charBanners.Length; i++)
            {
                if (i < User.Me.HeroBaseList.Count)
                {
                    charBanners[i].GetComponent<HeroBanner>().SetInfo(User.Me.HeroBaseList[i]);
                }
                else
                {
                    // Banners past the hero count get the parameterless SetInfo.
                    charBanners[i].GetComponent<HeroBanner>().SetInfo();
                    
                }
            }
        }
    }
}
