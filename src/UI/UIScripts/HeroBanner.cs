/*
 * Shows one character slot. Awake finds the info and empty children and the head icon, name and
 * level widgets under info. Each SetInfo overload then shows one of the two children and hides the
 * other. SetInfo uses those references, so Awake must have run first.
 */
using FensaVel.UI;
using IxdeZo.Data;
using IxdeZo.UI;
using UnityEngine;

namespace UI.UIScripts
{
    /// <summary>
    /// 选角界面的角色栏：有角色时显示头像、名字和等级，空栏显示"创建角色"提示。
    /// </summary>
    public class HeroBanner : MonoBehaviour
    {
        /// <summary>The hero this banner shows; null for an empty slot.</summary>
        public HeroBaseData ThisHeroBaseData;

        GameObject info;
        GameObject empty;
        UISprite icon_head;
        UILabel label_name;
        UILabel label_level;

        void Awake()
        {
            info = MMUIHelper.FindDeepChild(gameObject, "info").gameObject;
            empty = MMUIHelper.FindDeepChild(gameObject, "empty").gameObject;
            icon_head = MMUIHelper.FindDeepChild<UISprite>(info, "icon_head");
            label_name = MMUIHelper.FindDeepChild<UILabel>(info, "label_name");
            label_level = MMUIHelper.FindDeepChild<UILabel>(info, "label_level");
        }

        public void SetInfo(HeroBaseData data)
        {
            ThisHeroBaseData = data;
            info.SetActive(true);
            empty.SetActive(false);
            // The head sprite is chosen by hero type, and the level shows as, for example,
            // "Lv.12".
            icon_head.spriteName = HeroUIUtil.GetHeroHeadIconName(data.HeroType);
            label_name.text = data.UserHeroName;
            label_level.text = "Lv." + data.UserHeroLevel;
        }

        /// <summary>Marks the banner as an empty slot.</summary>
        public void SetInfo()
        {
            ThisHeroBaseData = null;
            info.SetActive(false);
            empty.SetActive(true);
        }
    }
}
