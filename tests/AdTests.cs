/*
 * Drives ADManager through the engine loop. Each test sets Engine.AdStrategy or PlayerPrefs before
 * Launch, so start-up reads them. It then advances time with wait commands, plays native callbacks
 * with android commands and presses buttons with click. Results are read from the counts Calls
 * gives for native calls such as showInsert(), from Shows, and from the static
 * ADManager._instance.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The ad bridge and the objects it drives.</summary>
public class AdTests : Play
{
    /// <summary>
    /// Logs each callback as its event name and index in arrival order, so a request with index 7
    /// that shows and completes reads "show 7", "complete 7".
    /// </summary>
    class Recorder : ADCallback
    {
        public readonly List<string> events = new List<string>();
        public void onVideoComplete(int index) => events.Add("complete " + index);
        public void onVideoFailed(int index) => events.Add("failed " + index);
        public void onVideoClose(int index) => events.Add("close " + index);
        public void onVideoShow(int index) => events.Add("show " + index);
    }

    [Fact]
    public void StartUpTakesLocaleAndStrategyShowsTheLogoAndBanners()
    {
        Engine.AdStrategy = 1;
        Launch(cn: true);
        Assert.True(ADManager._instance.isGuoNei);
        Assert.Equal(1, ADManager._instance.ggtype);
        // The Image is visible at launch and hidden 2.5 s later; by 15.5 s in all, a second
        // showBanner() call has been made.
        Assert.True(Shows("Image"));
        Assert.Equal(1, Calls("showBanner()"));
        Command("wait 2.5");
        Assert.False(Shows("Image"));
        Command("wait 13");
        Assert.Equal(2, Calls("showBanner()"));
    }

    /// <summary>
    /// Gaps per case: 60 s for cn with strategy 1, 20 s with strategy 2, and 1 s overseas.
    /// </summary>
    [Theory]
    [InlineData(true, 1, 60)]
    [InlineData(true, 2, 20)]
    [InlineData(false, 1, 1)]
    public void InterstitialsKeepTheGapOfTheStrategy(bool cn, int strategy, float gap)
    {
        Engine.AdStrategy = strategy;
        Launch(cn: cn);
        ADManager._instance.showInsert();
        // Waiting gap - 0.2 s, which is 59.8 s in the 60 s case, keeps the second request inside
        // the gap, so it makes no call. Another 0.4 s puts the third request 0.2 s past the gap,
        // and it goes through.
        Command("wait " + (gap - 0.2f));
        ADManager._instance.showInsert();
        Assert.Equal(1, Calls("showInsert()"));
        Command("wait 0.4");
        ADManager._instance.showInsert();
        Assert.Equal(2, Calls("showInsert()"));
    }

    [Fact]
    public void OverseasShowsAnInterstitialEveryMinuteOnItsOwn()
    {
        Launch();
        Command("wait 59.5");
        Assert.Equal(0, Calls("showInsert()"));
        Command("wait 1");
        Assert.Equal(1, Calls("showInsert()"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void PaidNoAdsOrStrategy0BlockAdsAndGrantTheRewardAtOnce(bool paid)
    {
        // The pay_noad flag and strategy 0 give the same result: both video forms complete at
        // once, the recorder sees only "complete 5", and no native ad call is counted.
        if (paid) PlayerPrefs.SetInt("pay_noad", 1);
        else Engine.AdStrategy = 0;
        Launch(cn: true);
        ADManager._instance.showInsert();
        bool rewarded = false;
        ADManager._instance.showVideo(() => rewarded = true);
        Recorder recorder = new Recorder();
        ADManager._instance.showVideo(recorder, 5);
        Assert.True(rewarded);
        Assert.Equal(new[] { "complete 5" }, recorder.events);
        Assert.Equal(0, Calls("showInsert()") + Calls("showBanner()") + Calls("showVideo()"));
    }

    [Fact]
    public void RewardedVideoRewardsOnCompleteInBothForms()
    {
        Launch();
        bool rewarded = false;
        ADManager._instance.showVideo(() => rewarded = true);
        Assert.Equal(1, Calls("showVideo()"));
        Assert.False(rewarded);
        // The reward waits for the native complete callback, which also brings one toast call.
        Command("android onVideoComplete");
        Assert.True(rewarded);
        Assert.Equal(1, Calls("androidToast(Reward for success)"));

        Recorder recorder = new Recorder();
        ADManager._instance.showVideo(recorder, 7);
        Command("android onVideoShow");
        Command("android onVideoComplete");
        Assert.Equal(new[] { "show 7", "complete 7" }, recorder.events);
    }

    [Fact]
    public void AFailedOrClosedVideoRunsOnlyTheCurrentRequestsHandlerOfEitherKind()
    {
        Launch();
        Recorder recorder = new Recorder();
        int failures = 0;
        // Each showVideo replaces the pending request. The first request's failure counts once.
        // The recorder, index 3, then gets both the failure and the close. The last lambda request
        // replaces the recorder, and a close runs its failure handler, which brings failures to 2.
        ADManager._instance.showVideo(() => { }, () => failures++);
        Command("android onVideoFailed");
        ADManager._instance.showVideo(recorder, 3);
        Command("android onVideoFailed");
        Command("android onVideoClose");
        Assert.Equal(new[] { "failed 3", "close 3" }, recorder.events);
        Assert.Equal(1, failures);
        ADManager._instance.showVideo(() => { }, () => failures++);
        Command("android onVideoClose");
        Assert.Equal(new[] { "failed 3", "close 3" }, recorder.events);
        Assert.Equal(2, failures);
    }

    [Theory]
    [InlineData(true, "androidToast(观看完整视频可获得奖励)")]
    [InlineData(false, "androidToast(Watch the full video for a reward)")]
    public void ToastsFollowTheLocale(bool cn, string toast)
    {
        Launch(cn: cn);
        Command("android onVideoShow");
        Assert.Equal(1, Calls(toast));
    }

    [Fact]
    public void TimeoutsExitGameCentrePrivacyAndMoreGames()
    {
        Launch();
        ADManager ad = ADManager._instance;
        int fired = 0;
        // Fires once between 0.9 s and 1.1 s, and not again in the next second.
        ad.setTimeOut(() => fired++, 1);
        Command("wait 0.9");
        Assert.Equal(0, fired);
        Command("wait 0.2");
        Command("wait 1");
        Assert.Equal(1, fired);

        bool exited = false, entered = false;
        ad.reigstExitCb(() => exited = true);
        // Each callback is checked after the android command that follows its native call.
        Command("click exit");
        Assert.Equal(1, Calls("exitGame()"));
        Command("android unityExitGame");
        Assert.True(exited);
        ad.enterVivoGameCenter(() => entered = true);
        Assert.Equal(1, Calls("enterVivoGameCenter()"));
        Command("android enterVivoGameCenterSucccess");
        Assert.True(entered);
        Command("click privacy");
        Command("click more");
        Assert.Equal(1, Calls("yszc()"));
        Assert.Equal(1, Calls("more()"));
    }

    [Fact]
    public void AdButtonsHideWithAdsOffAndLoadingHidesAfterTwoSeconds()
    {
        Engine.AdStrategy = 0;
        Launch(cn: true);
        Assert.True(Shows("Loading"));
        Engine.Step();
        Assert.False(Shows("MoreGames"));
        Command("wait 2");
        Assert.False(Shows("Loading"));
    }

    [Fact]
    public void AnEnabledMenuShowsAnInterstitial()
    {
        Launch();
        // Set before the miss so that the failed menu, up 1.6 s later, requests an interstitial.
        GameManager.menuInsertCount = 1;
        Miss();
        Command("wait 1.6");
        Assert.True(Shows("FailedMenu"));
        Assert.Equal(1, Calls("showInsert()"));
    }

    [Fact]
    public void ASecondADManagerDestroysItself()
    {
        Launch();
        ADManager first = ADManager._instance;
        Miss();
        Command("wait 1.6");
        // Retry reloads the scene. After a frame, the first instance is still _instance, and only
        // one object named ADManager carries the default tag.
        Command("click retry");
        Engine.Step();
        Assert.Same(first, ADManager._instance);
        Assert.Single(GameObject.FindGameObjectsWithTag("Untagged"), o => o.name == "ADManager");
    }
}
