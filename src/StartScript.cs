/*
 * Keeps an ad controller alive across scenes. It loads a banner and an interstitial, switches to
 * the Menu scene after half a second, and handles ad requests from other code through static
 * flags. Update picks one pending flag only when idle (StepCount 0), then steps a small state
 * machine that shows the interstitial or destroys and reloads an ad. StepTime provides a 0.1 s
 * wait between destroying an ad and requesting a new one. The event handlers log ad events and set
 * outputMessage, and the interstitial loaded handler maintains InterstitialLoadedFlag.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class StartScript:MonoBehaviour
{

    private BannerView bannerView;
    private InterstitialAd interstitial;

    /// <summary>
    /// Static request flags set from outside; Update clears each flag when it takes it.
    /// </summary>
    public static bool BannerViewCloseFlag;
    public static bool BannerViewReloadFlag;
    public static bool InterstitialShowFlag;
    public static bool InterstitialReloadFlag;
    public static bool InterstitialLoadedFlag;

    /// <summary>
    /// The system language name, with both Chinese variants merged into "Chinese".
    /// </summary>
    public static string Language;

    public static int AdsWorkFlag;

   
    private static string APP_ID = "YOUR_BANNER_AD_UNIT_ID";
    private static string APP_INTER_ID = "YOUR_INTERSTITIAL_AD_UNIT_ID";
    private static string TEST_ID = string.Empty;

    private static string outputMessage = string.Empty;


    private float StepTime;
    private int  StepCount;

    /// <summary>
    /// Set-only access to the status text.
    /// </summary>
    public static string OutputMessage
    {
        set { outputMessage = value; }
    }

    void Awake()
    {


        // Keeps this object, and with it the ad views and flag polling, alive when the Menu scene
        // loads.
        DontDestroyOnLoad(this);
        Language=Application.systemLanguage.ToString();
        if(Language=="ChineseTraditional" ||  Language=="ChineseSimplified")
        {
            Language="Chinese";
        }
        
    }



    void Start()
    {
        outputMessage = "Start";
        

        ReadRecord();


        
        RequestBanner();
        RequestInterstitial();
       

    }

    /// <summary>
    /// Countdown to the scene switch; it stays at or below zero afterwards, so Menu is loaded only
    /// once.
    /// </summary>
    float StartTime=0.5f;
    void Start1()
    {

        Application.LoadLevel("Menu");
    }

    // Update is called once per frame
    void Update()
    {

        if(StartTime>0)
        {
            StartTime-=Time.deltaTime;
            if(StartTime<=0)
            {
                Start1();
            }
        }

        // Flags are checked in priority order and only while idle, so a lower flag waits; e.g. a
        // show request and a banner reload set together are taken on two separate idle frames.
        if(StepCount==0)
        {
            if(InterstitialShowFlag==true)
            {
                StepCount=2000;
                InterstitialShowFlag=false;
            }
            else if(InterstitialReloadFlag==true)
            {
                StepCount=2100;
                InterstitialReloadFlag=false;
            }
            else if(BannerViewReloadFlag==true)
            {
                StepCount=3100;
                BannerViewReloadFlag=false;
            }
            else if(BannerViewCloseFlag==true)
            {
                StepCount=3200;
                BannerViewCloseFlag=false;
            }
        }
		// StepTime is reduced before the switch runs, so a 0.1 s wait set on one frame is first
		// reduced on the next; at 60 frames per second it ends after about six frames.
		if(StepTime>=0)
		{
			StepTime-=Time.deltaTime;
		}
		
        switch (StepCount)
        {
            case 1000:
			StepTime=0.1f;
                StepCount++;
                break;
            case 1001:
			if(StepTime>0)
			{
				break;
			}
                StepCount++;
                break;

            // Showing completes within one frame and returns to idle.
            case 2000:
			StepCount++;
			ShowInterstitial1();
			StepCount=0;
			break;
			// Destroys the old interstitial first; 2101 requests the new one once the wait has
			// passed.
			case 2100:
			StepTime=0.1f;
                StepCount++;
			if(interstitial!=null)
			{
			outputMessage = "interstitial.Destroy";
				interstitial.Destroy();
			}
			break;		
			case 2101:
			if(StepTime>0)
			{
				break;
			}
                StepCount++;
			RequestInterstitial();
			StepCount=0;
            break;

            // Closing destroys the banner and returns to idle without requesting another.
            case 3200:
			StepTime=0.1f;
			StepCount++;
			if(bannerView!=null)
				bannerView.Destroy();
			StepCount=0;
			break;
            // Reloading destroys the banner, waits 0.1 s in 3101, then requests a new one.
            case 3100:
			StepTime=0.1f;
                StepCount++;
			if(bannerView!=null)
				bannerView.Destroy();
			break;
            case 3101:
			if(StepTime>0)
			{
              break;
			}
			StepCount=0;
			RequestBanner();
            
            break;
        }
    }

    void OnGUI()
    {

    }



    void ReadRecord()
    {


    }

    /// <summary>
    /// Each call creates a new bottom-anchored smart banner, attaches the logging handlers and
    /// starts loading; the previous view is destroyed by the 3100 and 3200 steps, not here.
    /// </summary>
    private void RequestBanner()
    {

        this.bannerView = new BannerView(APP_ID, AdSize.SmartBanner, AdPosition.Bottom);


        this.bannerView.AdLoaded += HandleAdLoaded;
        this.bannerView.AdFailedToLoad += HandleAdFailedToLoad;
        this.bannerView.AdOpened += HandleAdOpened;
        this.bannerView.AdClosing += HandleAdClosing;
        this.bannerView.AdClosed += HandleAdClosed;
        this.bannerView.AdLeftApplication += HandleAdLeftApplication;

        this.bannerView.LoadAd(createAdRequest());

    }

    private void RequestInterstitial()
    {
        // Cleared before the new request, so the flag only turns true again when
        // HandleInterstitialLoaded fires.
        InterstitialLoadedFlag = false;
        this.interstitial = new InterstitialAd(APP_INTER_ID);


        this.interstitial.AdLoaded += HandleInterstitialLoaded;
        this.interstitial.AdFailedToLoad += HandleInterstitialFailedToLoad;
        this.interstitial.AdOpened += HandleInterstitialOpened;
        this.interstitial.AdClosing += HandleInterstitialClosing;
        this.interstitial.AdClosed += HandleInterstitialClosed;
        this.interstitial.AdLeftApplication += HandleInterstitialLeftApplication;

        this.interstitial.LoadAd(createAdRequest());

        }

        /// <summary>
        /// Builds the request used by both ad types, registering the simulator and TEST_ID as test
        /// devices.
        /// </summary>
        private AdRequest createAdRequest()
    {
        outputMessage="Create.";
        return new AdRequest.Builder()

                                   .AddTestDevice("SIMULATOR")


                                   .AddTestDevice(TEST_ID)

                                   .Build();
    }


    private void ShowInterstitial1()
    {
        // Shows the ad only if it is loaded, then clears InterstitialLoadedFlag; otherwise it only
        // reports that the ad is not ready, and nothing retries.
        if (interstitial.IsLoaded())
        {
            outputMessage = "Interstitial is ready.";
            interstitial.Show();
            InterstitialLoadedFlag = false;
        }
        else
        {
            MonoBehaviour.print("Interstitial is not ready yet.");
            outputMessage = "Interstitial is not ready yet.";
        }
    }


    /// <summary>
    /// The banner handlers only log.
    /// </summary>
    public void HandleAdLoaded(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdLoaded event received.");
 
    }

    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("HandleFailedToReceiveAd event received with message: " + args.Message);
    }

    public void HandleAdOpened(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdOpened event received");
    }

    void HandleAdClosing(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdClosing event received");

    }

    public void HandleAdClosed(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdClosed event received");
    }

    public void HandleAdLeftApplication(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdLeftApplication event received");
    }

    /// <summary>
    /// The only place that sets InterstitialLoadedFlag to true.
    /// </summary>
    public void HandleInterstitialLoaded(object sender, System.EventArgs args)
    {
        InterstitialLoadedFlag = true;
 
        MonoBehaviour.print("HLoaded event received.");

        outputMessage = "ILoaded event received.";    


    }

  
    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
    }

    public  void HandleInterstitialOpened(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialOpened event received");
      
         outputMessage = "HandleInterstitialOpened event received.";
        
    }

    void HandleInterstitialClosing(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialClosing event received");
        outputMessage = "HIClosing event received";
    }

    public  void HandleInterstitialClosed(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialClosed event received");
       
        outputMessage = "andleInterstitialClosed event received.";
    }

    public void HandleInterstitialLeftApplication(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialLeftApplication event received");
    }


    



}
