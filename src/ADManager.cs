/*
 * Keeps one persistent ad manager that forwards ad requests to static methods of the Android class
 * named in calssl, and takes results back through its public methods such as onVideoComplete and
 * onVideoFailed. Start reads the ad strategy with getGGType, which sets the interstitial cooldown.
 * Update refreshes the banner, shows overseas auto-interstitials and runs setTimeOut timers. A
 * video request stores either an Action pair or an ADCallback with an index, and clears the other
 * kind. The strategy value 0 or a "pay_noad" PlayerPrefs value of 1 turns off banners and
 * interstitials and grants video rewards at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
 
public class ADManager : MonoBehaviour
{
    [HideInInspector]
    public string calssl = "com.game.common.UnityMainActivity";

    [Tooltip("勾选每次都会清除数据，单次清除可选择菜单里的SDKTool,清除")]
    public bool cleanData;
    [HideInInspector]
    public int startAdtime;
    public enum gnhw
    {
        EN,
        CN
    }
    /// <summary>
    /// Read in Awake to set isGuoNei; EN also forces ggtype to 3 in getGGType and lets Update show
    /// automatic interstitials.
    /// </summary>
    [Tooltip("国家地区，cn：国内，en：海外")]
    public gnhw Locale_area;
    /// <summary>
    /// Set by the first instance's Awake; other scripts reach the manager through it.
    /// </summary>
    public static ADManager _instance;




    /// <summary>
    /// Handlers for the Action form of showVideo; the index form clears both before it shows a
    /// video.
    /// </summary>
    private System.Action action;
    private System.Action falsecb;

    [Tooltip("是否开启自动弹插屏")]
    public bool hasInsert_Seconds = true;
    [Tooltip("自动弹插屏的间隔设置秒")]
    public int hasInsert_Seconds_time = 30;

    [Tooltip("广告策略，海外版会自动设置固定3")]
    public int ggtype = 2;
    [HideInInspector]
    public bool isGuoNei = true;

    /// <summary>
    /// Update calls showBanner each time bjgcount reaches this many seconds.
    /// </summary>
    float bannertimejg = 15;// banner刷新时间
    float inserttime = 60;// 插屏刷新时间

    /// <summary>
    /// Seconds left of the interstitial cooldown; showInsert refuses while this is above 0.
    /// </summary>
    float insertTimeCount;//插屏时间计数
    int insertTimeLimit;// 插屏时间间隔
    GameObject logoimg;//logo



    float bjgcount;
    float insertcount;
    GameObject insertobj;
    GameObject banerobj;
    GameObject videoobj;

    /// <summary>
    /// Pending setTimeOut callbacks, each keyed by its delegate, with the seconds still to wait.
    /// </summary>
    Dictionary<System.Action, float> times = new Dictionary<System.Action, float>();

    void Awake()
    {
        print("===awake==");
        // Only the first instance is kept; a later copy destroys its own object.
        if (ADManager._instance == null)
        {
            ADManager._instance = this;
        }
        else
        {
            Destroy(this.gameObject); //当已经存在一个ADManager时 自毁
        }
        DontDestroyOnLoad(this.gameObject);

        // isGuoNei is set here in Awake so that it is ready before Start calls getGGType, which
        // reads it.
        if (Locale_area == gnhw.EN)
        {
            isGuoNei = false;
        }
        else if (Locale_area == gnhw.CN)
        {
            isGuoNei = true;
        }
    }

    GameObject entergameCenter;//进入游戏中心打分
    void Start()
    {
        print("===Start==");
        ggtype = getGGType();

        // Example: ggtype 2 gives 20, so a second showInsert 10 s after the first is refused. Any
        // other value leaves the limit at 0, with no cooldown.
        if (ggtype == 1)
        {
            insertTimeLimit = 60;
        }
        else if (ggtype == 2)
        {
            insertTimeLimit = 20;
        }
        else if (ggtype == 3)
        {
            insertTimeLimit = 1;
        }

        // The Find chain needs Canvas/Image and the four children under Canvas/ADTest; a missing
        // one throws when .gameObject is read.
        logoimg = transform.Find("Canvas").Find("Image").gameObject;
        insertobj = transform.Find("Canvas").Find("ADTest").Find("InsertTest").gameObject;
        banerobj = transform.Find("Canvas").Find("ADTest").Find("bannerTest").gameObject;
        videoobj = transform.Find("Canvas").Find("ADTest").Find("videoTest").gameObject;
        entergameCenter = transform.Find("Canvas").Find("ADTest").Find("gameCenterDialog").gameObject;


        // Sets the banner test object's y position to half its rect height; for example, a height
        // of 100 gives y = 50.
        float bh = banerobj.GetComponent<RectTransform>().rect.height;
        banerobj.transform.position = new Vector3(banerobj.transform.position.x, bh / 2, banerobj.transform.position.z);


        // Domestic builds show the logo for 2.5 s before logo() hides it; overseas builds hide it
        // at once.
        if (isGuoNei)
        {
            logoimg.SetActive(true);
            Invoke("logo", 2.5f);

        }
        else
        {
            logoimg.SetActive(false);
        }
        // First banner request; Update repeats it every bannertimejg seconds.
        showBanner();
    }

    /// <summary>
    /// 秒后执行某回调
    /// </summary>
    /// <param name="acb"></param>
    /// <param name="time"></param>
    public void setTimeOut(System.Action acb, float time)
    {
        // Dictionary.Add throws if the same delegate is already pending. The wait counts in
        // unscaled time, so it keeps running while Time.timeScale is 0.
        times.Add(acb, time);
    }

    void logo()
    {

        {
            logoimg.SetActive(false);
        }
    }

    void Update()
    {
        // All counters use unscaled time, so they keep running while the game is paused with
        // Time.timeScale = 0.
        if (insertTimeCount > 0)
        {
            insertTimeCount -= Time.unscaledDeltaTime;
        }


        bjgcount += Time.unscaledDeltaTime;

        if (bjgcount >= bannertimejg)
        {
            bjgcount = 0;
            showBanner();
        }

        // Automatic interstitials run only overseas and when enabled; showInsert still applies its
        // own checks.
        if (!isGuoNei && hasInsert_Seconds)
        {
            insertcount += Time.unscaledDeltaTime;
            if (insertcount >= inserttime)
            {
                insertcount = 0;
                showInsert();
            }

        }


        // Keys are copied so entries can be removed while looping; an entry is removed before its
        // callback runs, so the callback can set the same timeout again.
        List<System.Action> keys = new List<System.Action>(times.Keys);
        for (int i = 0; i < keys.Count; i++)
        {
            times[keys[i]] -= Time.unscaledDeltaTime;
            if (times[keys[i]] <= 0)
            {
                times.Remove(keys[i]);
                keys[i]();
            }
        }
    }

    public void enterVivoGameCenter(System.Action succcb)
    {
        // A later call replaces the stored callback; enterVivoGameCenterSucccess runs whichever
        // one is stored.
        evgcsuccb = succcb;
        AndroidJavaClass jo = new AndroidJavaClass(calssl);
        jo.CallStatic("enterVivoGameCenter"); //调用静态方法，无参数
    }

    System.Action evgcsuccb;
    public void enterVivoGameCenterSucccess()
    {
        if (evgcsuccb != null)
        {
            evgcsuccb.Invoke();
        }
    }

    public void showInsert()
    {
        // The paid flag, then the strategy, then the cooldown are checked; the cooldown starts
        // only when a request gets past all three.
        if (PlayerPrefs.GetInt("pay_noad") == 1)
        {
            print("==haspaynoad==");
            return;
        }

        if (ggtype == 0)
        {
            print("==ggtype == 0==");
            return;
        }
        if (insertTimeCount > 0)
        {
            print("==插屏间隔未到==" + insertTimeCount.ToString());
            return;
        }
        // The cooldown starts before the Java call, so it applies even if no ad is shown.
        insertTimeCount = insertTimeLimit;
        print("==showInsert==");
        AndroidJavaClass jo = new AndroidJavaClass(calssl);
        jo.CallStatic("showInsert"); //调用静态方法，无参数
    }

    public void showBanner()
    {
        // Banners have no cooldown; each call that passes the checks reaches the Java side.
        if (ggtype == 0)
        {
            print("==ggtype=0=");
            return;
        }
        if (PlayerPrefs.GetInt("pay_noad") == 1)
        {
            print("==haspaynoad==");
            return;
        }
        print("==showBanner==");
        AndroidJavaClass jo = new AndroidJavaClass(calssl);
        jo.CallStatic("showBanner"); //调用静态方法，无参数
    }
    ADCallback adcallback;
    /// <summary>
    /// Sent back with every result to ADCallback, so one callback can tell its requests apart.
    /// </summary>
    int ADIndex = 0;
    /// <summary>
    /// Index form: the reward goes to the ADCallback with this index, and action and falsecb are
    /// cleared so an earlier request's handlers do not run for this one.
    /// </summary>
    public void showVideo(ADCallback adc, int index)
    {

        action = null;
        falsecb = null;
        print("==showVideo==");
        ADIndex = index;
        adcallback = adc;
        // With ads off, the reward is granted at once through onVideoComplete and no Java call is
        // made.
        if (ggtype == 0)
        {
            print("==ggtype=0=");
            onVideoComplete();
            return;
        }
        if (PlayerPrefs.GetInt("pay_noad") == 1)
        {
            print("==haspaynoad==");
            onVideoComplete();
            return;
        }
        AndroidJavaClass jo = new AndroidJavaClass(calssl);
        jo.CallStatic("showVideo"); //调用静态方法，无参数
    }

    public void yizc()
    {
        print("==yszc==");

        AndroidJavaClass jo = new AndroidJavaClass(calssl);
        jo.CallStatic("yszc"); //调用静态方法，无参数
    }
    public void more()
    {
        print("==more==");

        AndroidJavaClass jo = new AndroidJavaClass(calssl);
        jo.CallStatic("more"); //调用静态方法，无参数
    }




    public void showVideo(System.Action action, System.Action falsecb = null)
    {

        // Clearing adcallback makes onVideoComplete, onVideoFailed and onVideoClose use only this
        // call's handlers.
        adcallback = null;
        this.action = action;
        this.falsecb = falsecb;
        if (ggtype == 0)
        {
            onVideoComplete();
            return;
        }
        if (PlayerPrefs.GetInt("pay_noad") == 1)
        {
            print("==haspaynoad==");
            onVideoComplete();
            return;
        }
        print("==showVideo==");
        AndroidJavaClass jo = new AndroidJavaClass(calssl);
        jo.CallStatic("showVideo"); //调用静态方法，无参数
    }

    System.Action exitcb;



    /// <summary>
    /// Runs the callback registered by reigstExitCb; does nothing if none is registered.
    /// </summary>
    public void unityExitGame()
    {
        print("==unityExitGame==");
        if (exitcb != null)
        {
            exitcb.Invoke();
        }
    }

    /// <summary>
    /// 注册游戏退出回调，安卓便于再android中调用
    /// </summary>
    /// <param name="ecb"></param>
    public void reigstExitCb(System.Action ecb)
    {
        exitcb = ecb;
    }
    public void exitGame()
    {
        // First asks for an interstitial, which is subject to its usual checks, and then asks the
        // Java side to exit.
        showInsert();
        AndroidJavaClass jo = new AndroidJavaClass(calssl);
        jo.CallStatic("exitGame"); //调用静态方法，无参数
    }

    public int getGGType()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // The strategy comes from the current activity's getGGtype. Overseas builds then
                // override it with 3, and the field is updated as well as returned.
                ggtype = jo.Call<int>("getGGtype");
            }
        }
        if (!isGuoNei)
        {
            ggtype = 3;
        }
        print("==ggtype==" + ggtype.ToString());
        return ggtype;
    }


    public void androidToast(string str)
    {
        AndroidJavaClass jo = new AndroidJavaClass(calssl);
        jo.CallStatic("androidToast", str); //调用静态方法，带一个参数
    }
    int lianxfailedtime = 0;
    public void onVideoComplete()
    {
        // GameObject.Find finds only active objects by name, so no reward is given unless an
        // active object named "ADManager" exists.
        if (GameObject.Find("ADManager") == null)
        {
            print("ADManager");
            return;
        }

        print("==onVideoComplete==");
        // The Action handler wins; the ADCallback is used only when no Action is stored.
        if (action != null)
        {
            action.Invoke();
        }
        else if (adcallback != null)
        {
            adcallback.onVideoComplete(ADIndex);
        }
        // The toast shows whether or not a handler ran.
        if (isGuoNei)
        {
            androidToast("成功获得奖励");
        }
        else
        {
            androidToast("Reward for success");
        }
    }
    public void onVideoFailed()
    {
        print("==onVideoFailed==");

        // Both callback kinds are checked; each request clears the other kind, so only the
        // current request's handler runs.
        if (adcallback != null)
        {
            adcallback.onVideoFailed(ADIndex);
        }
        if (falsecb != null)
        {

            falsecb.Invoke();
        }

        if (isGuoNei)
        {
            androidToast("暂时无广告");
        }
        else
        {
            androidToast("No advertising for the time being");
        }
    }
    public void onVideoClose()
    {
        print("==onVideoClose==");

        // On a close, the same falsecb runs as on a failure, so callers of the Action form cannot
        // tell the two apart.
        if (adcallback != null)
        {
            adcallback.onVideoClose(ADIndex);
        }
        if (falsecb != null)
        {
            falsecb.Invoke();
        }


        if (isGuoNei)
        {
            androidToast("未观看完整视频无法获得奖励");
        }
        else
        {
            androidToast("No reward for not watching full video");
        }
    }

    public void onVideoShow()
    {
        print("==onVideoShow==");
        // Only the ADCallback form is told that the video was shown; the Action form just gets the
        // toast.
        if (adcallback != null)
        {
            adcallback.onVideoShow(ADIndex);
        }

        if (isGuoNei)
        {
            androidToast("观看完整视频可获得奖励");
        }
        else
        {
            androidToast("Watch the full video for a reward");
        }


    }
}
