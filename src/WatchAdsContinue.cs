/*
 * Shows a continue offer with a once-per-second countdown; watching a rewarded IronSource video
 * before it runs out restarts play, while a timeout or an ad closed without reward ends the game.
 * showCountDown wires the button, resets both counters to timeToCantRespawn and starts the
 * coroutine. WatchAds stops the countdown, subscribes to the close and reward events and shows the
 * video. The close handler unsubscribes both events and picks the outcome from the reward flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WatchAdsContinue : MonoBehaviour
{
    public Text txtTimecountDown;
    public Button btnWatchAds;
    /// <summary>
    /// Set only by the reward event and read in the close handler, so a reward counts only if it
    /// arrives before the close.
    /// </summary>
    bool completed = false;
    private int _currentTimeReSpawn;


    // thời gian được coi là đủ đê xem xem quảng cáo, nếu lớn hơn thì chiết không cho hồi sinh bằng xem quảng cáo nữa
    public int timeToCantRespawn = 10;
    private int _currentTime = 5;

    public void showCountDown()
    {
        // Clearing first keeps repeated calls from adding WatchAds more than once.
        btnWatchAds.onClick.RemoveAllListeners();
        btnWatchAds.onClick.AddListener(WatchAds);
        gameObject.SetActive(true);
        this._currentTime =  this._currentTimeReSpawn = this.timeToCantRespawn;
        // WaitForSeconds uses scaled time, so at a time scale of 0 the countdown would never
        // advance.
        Time.timeScale = 1;
        StartCoroutine(CountDown());
    }
    

    public void WatchAds()
    {
        StopAllCoroutines();
        completed = false;
        IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        IronSource.Agent.showRewardedVideo();
    }

    private void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
    {
        completed = true;
    }

    private void RewardedVideoAdClosedEvent()
    {
        IronSourceEvents.onRewardedVideoAdClosedEvent -= RewardedVideoAdClosedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoAdRewardedEvent;
        if (completed)
        {
            gameObject.SetActive(false);
            SCR_Gameplay.instance.RePlayGame();
            FireBaseAnalytic.ShowAdsCompleted();
        }
        else
            cancelWatchAds();
    }

    IEnumerator CountDown()
    {
        // Both counters start equal: with timeToCantRespawn 10 the label shows 9 down to 0, one
        // per second, and the game ends about 10 s after the start.
        while (_currentTime > 0)
        {
            _currentTime--;
            _currentTimeReSpawn--;
            txtTimecountDown.text = _currentTimeReSpawn.ToString();
            DOTween.Sequence().Append(btnWatchAds.transform.DOScale(1.2f, 0.2f)).Append(btnWatchAds.transform.DOScale(1f, 0.3f));
            yield return new WaitForSeconds(1);
        }
        cancelWatchAds();
    }

    public void cancelWatchAds()
    {
        gameObject.SetActive(false);
        SCR_Gameplay.instance.EndGame();
    }
}
