/*
 * Runs the main menu. Start picks the title by StartScript.Language, hides the continue button
 * unless saved progress equals 99, and starts GetPhotos to fetch an optional banner. Clicks are
 * handled in OnGUI by Checkray, which raycasts against scene buttons, hides the hit button as a
 * press effect and arms two timers. Update restores the buttons after SelPbTime, and RunFunProc
 * performs the chosen action after RunFunWaitTime. Static selection fields carry the chosen theme
 * and the continue choice to the scenes loaded next.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class MenuScript : MonoBehaviour {

	GameObject manager;
	GameObject managerMenu;
	
	private Vector3 _velocity = Vector3.zero;

	GUIStyle gs_Dialog_Help = new GUIStyle();

	public Texture2D myGUI_Dialog_Help;

	GUIStyle gs_Dialog_HelpZH = new GUIStyle();

	public Texture2D myGUI_Dialog_HelpZH;
	
	GUIStyle gs99 = new GUIStyle();

	string Language;

	float DevScale;
	float AdDevScale;

	/// <summary>
	/// Starts at 0. Update then enables the banner and moves it to 1, after which nothing here acts
	/// on it again.
	/// </summary>
	static public int RunStep = 0;

	public static int[] SelLevel = new int[3];
	public static int SelPage = 0 ;
	public static int SelThemes = 0;

	public static int DefMaxLevelB = 80 ;
	public static int SelPageB ;
	public static int SelLevelB ;

	public static int DefMaxLevelC = 50 ;
	public static int SelPageC ;
	public static int SelLevelC ;

	Texture2D texture2DWeb;
	bool MyAdsLoadFlag;
	bool ShowMyAdsFlag;
	string MyAdsUrl;
	float MyAdsWidth;
	float MyAdsHeight;
	float MyAdsStartX;
	float MyAdsStartY;

	Vector3 TextPos = Vector3.zero;

	bool QuitMode;
	/// <summary>
	/// 0 is the menu and 40 shows the help image. It also decides whether code 999 quits or loads
	/// "Main".
	/// </summary>
	int MainPage;
	/// <summary>
	/// Pending action code read by Update: 7 and 999 quit or leave, and 90 opens the banner link.
	/// It is reset to 0 before acting, so each code runs once.
	/// </summary>
	int SelFunction;

	Quaternion quatAng ;

	float StepCount;

	public static bool InternetExistFlag;
	public static bool SelContinue ;
	public static int SelPageMax;
	public static int RunMaxSubLevelB;
	public static int SelPageMaxC;
	public static int RunMaxSubLevelC;

	int RecordLastCheck;

	public Camera _camPlayer;
	Ray _ray;
	RaycastHit _rayhit;
	float _fDistance = 2000.0f;

	float CheckRayTime;
	float SelPbTime;
	/// <summary>
	/// Button code set by Checkray: 1 to 3 pick a theme, 8 continues, and 9 opens help.
	/// </summary>
	int SelPbIdx;
	float RunFunWaitTime;

	GameObject DialogMenuObjectEasy ;
	GameObject DialogMenuObjectEasy1 ;
	GameObject DialogMenuObjectMedium ;
	GameObject DialogMenuObjectMedium1 ;
	GameObject DialogMenuObjectHard ;
	GameObject DialogMenuObjectHard1 ;

	GameObject DialogMenuObjectHelp ;
	GameObject DialogMenuObjectHelp1 ;

	GameObject DialogMenuObjectContinue ;
	GameObject DialogMenuObjectContinue1 ;

	GameObject DialogMenuObjecttitleEn ;
	GameObject DialogMenuObjecttitleZh ;



	// Use this for initialization
	void Awake()
	{
	}

	void Start()
	{
		DevScale = Screen.width/1920.0f;
		// Banner scale: on a 1440-wide screen AdDevScale is 2, so a 300-pixel-wide banner image is
		// drawn 600 wide.
		AdDevScale = Screen.width/720.0f;

		Language = StartScript.Language;


		gs_Dialog_Help.normal.background = myGUI_Dialog_Help;
		
		gs_Dialog_HelpZH.normal.background = myGUI_Dialog_HelpZH;
		
		DialogMenuObjectEasy = GameObject.Find ("MenuGroup/pb_easy");
		DialogMenuObjectEasy1 = GameObject.Find ("MenuGroup/pb_easy1");

		DialogMenuObjectHelp = GameObject.Find ("MenuGroup/pb_help");
		DialogMenuObjectHelp1 = GameObject.Find ("MenuGroup/pb_help1");

		DialogMenuObjectContinue = GameObject.Find ("MenuGroup/pb_continue");
		DialogMenuObjectContinue1 = GameObject.Find ("MenuGroup/pb_continue1");

		DialogMenuObjecttitleZh = GameObject.Find ("MenuGroup/title_zh");
		DialogMenuObjecttitleEn = GameObject.Find ("MenuGroup/title_en");

		if (Language == "Chinese") {
			DialogMenuObjecttitleZh.SetActive (true);
			DialogMenuObjecttitleEn.SetActive (false);
		} else {
			DialogMenuObjecttitleZh.SetActive (false);
			DialogMenuObjecttitleEn.SetActive (true);
		}


		QuitMode = false;

		// PlayerPrefs.GetInt returns 0 for a missing key, so with no saved record the continue
		// buttons stay hidden.
		RecordLastCheck = CheckProgress();

		if(RecordLastCheck != 99)
		{
			DialogMenuObjectContinue.SetActive(false);
			DialogMenuObjectContinue1.SetActive(false);
		}

		SelLevel[0] = 0 ;
		SelLevel[1] = 0 ;
		SelLevel[2] = 0 ;
		SelPage = 0 ;
		SelThemes = 0 ;

		SelFunction = 0;
		MainPage = 0 ;

		StepCount = 0.1f;

		MyAdsLoadFlag = false;

		InternetExistFlag = false;
		// Only local-network reachability sets the flag; carrier data leaves it false.
		if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) 
		{
			InternetExistFlag = true;
		}


		StartCoroutine( GetPhotos());

		RunStep = 0 ;
	}



	int CheckProgress()
	{	
		return PlayerPrefs.GetInt("RecordLastCheck");

	}

	void GotoLevel(int ret)
	{
		StartScript.BannerViewReloadFlag = true;

		// Buttons 1 to 3 give theme 0, 1 or 2. The next scene receives SelThemes with SelPage
		// reset.
		SelThemes = ret;
		SelPage = 0 ;

		SelContinue = false;
		Application.LoadLevel ("LevelChallenge");
	}

	
	void GotoContinue(int ret)
	{

		StartScript.BannerViewReloadFlag = true;

		SelContinue = true ;
		
		Application.LoadLevel ("MainGame");
	}



	// Update is called once per frame
	void Update()
	{
		if(CheckRayTime > 0.0f)CheckRayTime-=Time.deltaTime ;

		if(SelPbTime > 0.0f)
		{	SelPbTime-=Time.deltaTime ;
			if(SelPbTime <= 0.0f)
			{
				ButtonShowRestoreAll () ;
			}
		}

		RunFunProc () ;

		switch(SelFunction)
		{		case 7:		SelFunction = 0;
							Debug.Log ("Bye2");
							Application.Quit();						
							break;
				case 999:	SelFunction = 0;
							if(MainPage == 0)
							{	Application.Quit();
							}
							else
							{	Application.LoadLevel ("Main");
							}
							break;
				case 90:	StepCount = 0.3f;
							SelFunction = 0;							
							Application.OpenURL(MyAdsUrl);
							break;
		}


		if(StepCount >= 0.0f) StepCount-=Time.deltaTime;

		switch(RunStep)
		{
			case 0:	ShowMyAdsFlag = true;
					MainPage = 0;
					RunStep++;
					break;
		}


	}

	/// <summary>
	/// Acts only on the frame RunFunWaitTime crosses zero, 0.2 s after the click, so the pressed
	/// look shows first. SelPbIdx is cleared before the scene load, so the action cannot repeat.
	/// </summary>
	void RunFunProc()
	{	if(RunFunWaitTime > 0.0f)
		{	RunFunWaitTime-=Time.deltaTime;
			if(RunFunWaitTime <= 0.0f)
			{	switch(SelPbIdx)
				{	case 1:		SelPbIdx = 0;
								GotoLevel(0);
								break;
					case 2:		SelPbIdx = 0;
								GotoLevel(1);
								break;
					case 3:		SelPbIdx = 0;
								GotoLevel(2);
								break;
					case 8:		SelPbIdx = 0;
								GotoContinue(0);
								break;
					case 9:		SelPbIdx = 0;
								MainPage = 40;
								break;
				}
			}
		}
		
	}

	void ButtonShowDown(int idx)
	{	switch(idx)
		{	case 1:		DialogMenuObjectEasy.SetActive(false);
						break;
			case 2:		DialogMenuObjectMedium.SetActive(false);
						break;
			case 3:		DialogMenuObjectHard.SetActive(false);
						break;
			case 8:		DialogMenuObjectContinue.SetActive(false);
						break;
			case 9:		DialogMenuObjectHelp.SetActive(false);
						break;
		}
	}

	void ButtonShowRestoreAll()
	{	DialogMenuObjectEasy.SetActive(true);

		// Continue reappears only when it was shown at start, matching the check in Start.
		if(RecordLastCheck == 99)DialogMenuObjectContinue.SetActive(true);

		DialogMenuObjectHelp.SetActive(true);
	}

	void Checkray()
	{
		// OnGUI calls this several times per frame, and GetMouseButtonDown stays true for the
		// whole frame. The cooldown set after a hit or a help close stops one click from being
		// handled twice.
		if(CheckRayTime > 0.0f) return;

		if (Input.GetMouseButtonDown (0))
		{
				// While help is open, any click closes it instead of testing buttons, with a
				// longer 0.5 s cooldown.
				if(MainPage == 40)
				{	MainPage = 0;
					CheckRayTime = 0.5f;
				}
				else
				{
						_ray = _camPlayer.ScreenPointToRay(Input.mousePosition);

						if (Physics.Raycast (_ray, out _rayhit, _fDistance)) 
						{
							string objname = _rayhit.collider.gameObject.name;

							Debug.Log ("Checkray "+objname);

							switch(objname)
							{	case "pb_easy":		SelPbIdx = 1 ;
													SelPbTime = 0.1f;
													ButtonShowDown(SelPbIdx);
													RunFunWaitTime = 0.2f;
													break;
								case "pb_medium":	SelPbIdx = 2 ;
													SelPbTime = 0.1f;
													ButtonShowDown(SelPbIdx);
													RunFunWaitTime = 0.2f;
													break;
								case "pb_hard":		SelPbIdx = 3 ;
													SelPbTime = 0.1f;
													ButtonShowDown(SelPbIdx);
													RunFunWaitTime = 0.2f;
													break;
								case "pb_continue":	SelPbIdx = 8 ;
													SelPbTime = 0.1f;
													ButtonShowDown(SelPbIdx);
													RunFunWaitTime = 0.2f;
													break;
								case "pb_help":		SelPbIdx = 9 ;
													SelPbTime = 0.1f;
													ButtonShowDown(SelPbIdx);
													RunFunWaitTime = 0.2f;
													break;
							}

							CheckRayTime = 0.1f;

						}
				}
		}

	}

	void OnGUI()
	{


		Checkray();

		// The banner is drawn centred at the top once the image has loaded and RunStep 0 has
		// enabled it. A click queues code 90 so Update opens MyAdsUrl, and the return skips the
		// help drawing for that event.
		if(MyAdsLoadFlag && ShowMyAdsFlag)
		{	
			if(GUI.Button(new Rect(Screen.width/2f - (texture2DWeb.width/2f) * AdDevScale , 0	,texture2DWeb.width*AdDevScale,texture2DWeb.height*AdDevScale),string.Empty, gs99))
			{
				Debug.Log("Loadurl");

				StepCount=0.5f;
				SelFunction=90;

				return;
			}
		}

		if(MainPage == 40)
		{
			// The help image is 85% of the screen width, with its height scaled to keep the
			// texture's aspect. For a 1000-wide screen and an 800 by 600 image: width 850, rate
			// about 0.94, height about 637, centred both ways.
			float zoomx = Screen.width*0.85f;
			float zoomx2 = zoomx/2;
			float rate = myGUI_Dialog_Help.width/zoomx;
			float temp = myGUI_Dialog_Help.height/rate;
			float temp2 = temp/2;

			if(Language == "Chinese")
			{

				GUI.Button (new Rect (Screen.width * 0.5f - zoomx2, Screen.height * 0.5f - temp2, zoomx, temp), string.Empty, gs_Dialog_HelpZH);
			}else
			{		
				//help
				GUI.Button (new Rect (Screen.width*0.5f - zoomx2,Screen.height*0.5f - temp2,zoomx,temp),string.Empty, gs_Dialog_Help);

			}

		}
	}


	void WriteRecord_AdsWorkFlag(int val)
	{

	}

	IEnumerator GetPhotos()
	{
		string str1;

		str1="http://apps.promo.example/apps/games/promotion/pandroid_app30.php?type=mahjongempires";

		// The query adds screen size and language to the request.
		string str1b="&height="+Screen.height+"&width="+Screen.width+"&lang="+Language+"&seque=2000";

		WWW wwwData = new WWW(str1 + str1b);
		
		yield return wwwData;

		string jsonText=wwwData.text;
		// A failed or empty reply ends the coroutine and leaves MyAdsLoadFlag false, so no banner
		// is drawn.
		if(wwwData.error!=null || jsonText.Length==0)
			yield break;
		JsonData jsonData =  JsonMapper.ToObject(jsonText);
		
		int enable = (int)jsonData["enable"];
		string message = (string)jsonData["picture"];
		// The url is stored even when enable is not 1, but it is only used once the banner shows
		// and is clicked.
		MyAdsUrl=(string)jsonData["url"];

		if(enable==1)
		{
			// picture is a path relative to the same base as the JSON request.
			WWW wwwPic  = new WWW("http://apps.promo.example/apps/games/promotion/"+message);
			yield return wwwPic;

			texture2DWeb = wwwPic.texture;

			gs99.normal.background = texture2DWeb;

			MyAdsLoadFlag = true;
		}

	}

}
