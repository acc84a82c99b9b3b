/*
 * Static analytics helper that maps game and UI actions to fixed event-name strings and routes
 * them through sendFireBaseEvent, which checks isInited first. PlayLevel and userClickExchangeBtn
 * pick the name from their flag. BuyInapp also reports a purchase to AppsFlyer with currency,
 * price and a quantity of one. FetchComplete refreshes difficulty levels once a fetch task
 * finishes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Purchasing;

public class FireBaseAnalytic
{
    /// <summary>
    /// Shared by every sender; while it is false, init and sendFireBaseEvent return at once.
    /// </summary>
    public static bool isInited = false;

    public static void init()
    {
        if (!isInited) return;
    }

    public static void FetchDataAsync()
    {

    }

    private static void FetchComplete(Task fetchTask)
    {
        // The task's outcome is not checked, so the difficulty refresh runs whether the fetch
        // succeeded or failed.
        DifficultManager.refreshDifLevel();
    }

    #region INGAME_EVENT
    public static void PlayLevel(int level, bool isEndLess)
    {
        if (!isEndLess)
        {
            // Campaign levels get a per-level name, for example level 12 sends play_level_12,
            // while endless play shares one name.
            sendFireBaseEvent("play_level_" + level);
        }
        else
        {
            sendFireBaseEvent("play_endless");
        }
    }

    public static void ShowRewardChance()
    {
        sendFireBaseEvent("RewardShow");
    }

    public static void ShowAdsCompleted()
    {
        sendFireBaseEvent("ad_reward_custom");
    }

    public static void ShowAds()
    {
        sendFireBaseEvent("show_ads");
    }
    public static void SendShare()
    {
        sendFireBaseEvent("btn_share");
    }

    public static void SendNoAds()
    {
        sendFireBaseEvent("btn_no_ads");
    }

    public static void BuyInapp(ProductMetadata producMeta)
    {
        // Any exception from building the data or from the AppsFlyer call is swallowed here, so
        // callers never see it.
        try
        {
            string eventName = "af_purchase";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("af_currency", producMeta.isoCurrencyCode);
            // localizedPrice is turned into text through its default string form.
            dic.Add("af_revenue", producMeta.localizedPrice + "");
            dic.Add("af_quantity", "1");
            AppsFlyer.trackRichEvent(eventName, dic);
            sendFireBaseEvent("zSend_AppFlyer_inapp_Count");
        }
        catch
        {
        }
    }

    public static void UserClickSetting()
    {
        sendFireBaseEvent("btn_setting");
    }

    public static void UserLoginFacebook()
    {
        sendFireBaseEvent("btn_login_facebook");
    }
    public static void UserLoginFacebookSuccess()
    {
        sendFireBaseEvent("login_facebook_success");
    }

    public static void UserConfirmedInvite()
    {
        sendFireBaseEvent("invite_facebook_confirm");
    }
    public static void UserRecieveGiftInviteFriend()
    {
        sendFireBaseEvent("invite_facebook_sucess");
    }

    public static void UserHelpConfirmed()
    {
        sendFireBaseEvent("help_facebook_confirm");
    }
    public static void UserWasHelp()
    {
        sendFireBaseEvent("help_facebook_sucess");
    }
    public static void UserLogoutFacebook()
    {
        sendFireBaseEvent("btn_logout_facebook");
    }

    public static void UserChangeNickName()
    {
        sendFireBaseEvent("btn_change_name");
    }

    public static void UserClickAddGold(bool isPlayingGame)
    {
        sendFireBaseEvent("btn_gold_shop");
    }

    public static void userClickExchangeBtn(bool isPlayingGame)
    {
        // In-game clicks get a play_ prefix so the two contexts are reported under separate names.
        if (isPlayingGame)
        {
            sendFireBaseEvent("play_btn_pearl");
        }
        else
        {
            sendFireBaseEvent("btn_pearl");
        }
    }

    static void sendFireBaseEvent(string strEvent)
    {
        if (!isInited) return;
    }
    #endregion INGAME_EVENT
}
