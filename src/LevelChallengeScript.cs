/*
 * Builds and runs a level-select page for a challenge mode: a 4-by-5 grid of numbered frames for
 * one page of 20 levels, with left, right, menu and random buttons below it. Start copies the
 * level count and current page from MenuScript, loads saved best times and counts from
 * PlayerPrefs, and sets RunStep to 1000. Update then steps the RunStep state machine: step 1000
 * rebuilds the grid and step 1001 waits briefly and sets StartRunFlag. That flag is what lets
 * Checkray, called from OnGUI, turn clicks into raycasts. A hit either changes the page by sending
 * RunStep back to 1000, or writes the chosen level to MenuScript and loads another scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelChallengeScript : MonoBehaviour
{
	private GameObject manager, managerMenu, MenuNameObj, MenuLeftObj, MenuRightObj, MenuHomeObj, MenuRandomObj;
	private string Language;
	/// <summary>
	/// Drives the step machine in Update: 1000 rebuilds the current page, 1001 waits and then
	/// enables input, 9900 leaves for the Menu scene, and 9999 has no case so the machine idles
	/// there.
	/// </summary>
	public static int RunStep= 0;
	private float Scale=0.75f,ButtonScale=0.15f,DevScale=1.0f;
	private GameObject MasManager;
	private float GuiBallWidth, GuiBallHeight,GuiBallStepX,GuiBallStepY;
	private float GuiHomeStartX,GuiHomeStartY,GuiHomeWidth,GuiHomeHeight,GuiHomeStepX,GuiHomeStepY;
	private float GuiFinalMessageX,GuiFinalMessageY;
	private Texture2D texture2DWeb;
	private bool MyAdsLoadFlag;
	private bool ShowMyAdsFlag;
	private string MyAdsUrl;
	private float TextTapStartX,TextTapStartY;
	private GameObject TextSlides0,TextSlides1;
	private float Scale2=1.0f;
	/// <summary>
	/// Per-cell scene objects indexed [column, row]: the frame and up to three digit sprites for
	/// the level number.
	/// </summary>
	private	GameObject [,]childFrameObj,childNum0Obj,childNum1Obj,childNum2Obj;
	/// <summary>
	/// Indexed [slot, column, row]; each cell has 12 slots holding one character sprite each of the
	/// best-time string, or the lock sprite in slot 0.
	/// </summary>
	private GameObject [,,]childTimeObj;
	/// <summary>
	/// Holds the one-based level number shown in each cell, with 0 meaning empty; it is two larger
	/// in each dimension than the grid.
	/// </summary>
	private int [,]BallID;
	/// <summary>
	/// Four columns by five rows gives the 20 cells per page that the divisions by 20 in Start and
	/// InitValBall rely on.
	/// </summary>
	private int DefMaxX=4,DefMaxY=5;
	private float FrameWidth,FrameHeight;
	private int SelFrameIdxX,SelFrameIdxY;
	private float SelTouchScreenX,SelTouchScreenY;
	private bool ShowFinalFlag;
	private bool KeyPressFlag;
	private float KeyPressTime,KeyBusyTime;
	private int SelBallIdxX,SelBallIdxY;
	private string FinalTimeFormatted;
	private float StartRunTime;
	private bool StartRunFlag;
	private float CurrentRunTime;
	private bool QuitMode;
	private	int TouchCount,LastCount;
	private int MainPage;
	private int SelFunction;
	private float SelButtonTime1,SelButtonTime2,SelButtonTime3,SelButtonTime5,SelButtonTime6;
	private bool ShowRecordFlag;
	private string MessageString;
	private bool TouchMoveModeFlag;
	private int SelMenuFunction;
	private string AddString;
	private int RankAccountEnable;
	private float GuiUnderLimit;
	private int SelLevel,SelPage,SelThemes,SelPageMax;
	private GUIStyle smallFont, smallRedFont,AnswerFont,FinalMessFont;
	private Vector3 touchStart;
	/// <summary>
	/// Maximum ray length for the click raycast in Checkray.
	/// </summary>
	private float _fDistance=2000.0f;

	private float TextTopHeight;
	private Vector3 TextPos=Vector3.zero;
	private Animator anim;
	private Quaternion quatAng;
	private float StepCount;
	private int DefMaxLevelB;

	private float RecordTimeOne=0.0f;
	private int MaxLevelOne;
	/// <summary>
	/// Indexed by zero-based level; ReadRecord fills entries 0 to 499 from PlayerPrefs.
	/// </summary>
	public static float []RecordTime;
	public static int []RecordCount;
	/// <summary>
	/// Highest zero-based level that is unlocked; cells above it show a lock instead of a time.
	/// </summary>
	private	int RunMaxLevel;
	private Vector2 AdPosHide;
	private int CheckTapScreenFlag;
	private bool AD_showFlag;
	private bool ADMob_showFlag;
	private bool InternetExistFlag;
	private float TouchDisableTime;
	private int GameOverFlag;
	private int CamStep;
	public Camera _camPlayer;
	private Ray _ray;
	private RaycastHit _rayhit;
	private float CheckRayTime,CheckTouchTime,CheckTouchTime1;

	/// <summary>
	/// Object currently darkened by a click, and the colour to put back when PressKeyTime runs out
	/// in Update.
	/// </summary>
	private GameObject PressKeyObject;
	private Vector4 PressKeyOrgColor;
	private float PressKeyTime;

	// Initializer

	private void Awake() {
	}

	void Start () {
		DefMaxLevelB = MenuScript.DefMaxLevelB;
		SelPage = MenuScript.SelPageB;
		// Rounds the page count up: with DefMaxLevelB = 45, (45 + 19) / 20 = 3 pages, the last
		// holding levels 41 to 45.
		SelPageMax = (DefMaxLevelB + 19) / 20;//20:shojyo 1 page 5*4
		Debug.Log ("DefMaxLevelB =" + DefMaxLevelB);
		DevScale = Screen.width / 1280.0f;
		// This second assignment is the one that stays, so sizes scale against a 720-pixel-wide
		// screen; a 1080-wide screen gives 1.5.
		DevScale = Screen.width / 720.0f;


		Scale *= DevScale;
		Scale2 *= DevScale;
		childFrameObj = new GameObject[DefMaxX, DefMaxY];
		childNum0Obj = new GameObject[DefMaxX, DefMaxY];
		childNum1Obj = new GameObject[DefMaxX, DefMaxY];
		childNum2Obj = new GameObject[DefMaxX, DefMaxY];
		childTimeObj = new GameObject[12,DefMaxX, DefMaxY];
		BallID = new int[DefMaxX + 2, DefMaxY + 2];
		RecordTime = new float[501];
		RecordCount = new int[501];

		FrameWidth=1.2f;
		FrameHeight=1.1f;


		smallFont = new GUIStyle();
		smallFont.normal.textColor = Color.white;
		smallFont.fontSize = (int)(50 * DevScale);

		smallRedFont = new GUIStyle();
		smallRedFont.normal.textColor = Color.red;
		smallRedFont.fontSize = (int)(50 * DevScale);

		FinalMessFont = new GUIStyle();
		FinalMessFont.normal.textColor = new Color(1.0f, 1.0f, 0.0f, 0.65f);
		FinalMessFont.fontSize = (int)(84 * DevScale);
		FinalMessFont.alignment = TextAnchor.UpperCenter;

		GuiBallStepX = Screen.width / 7.0f;
		GuiBallStepY = GuiBallStepX * 1.1f;
		GuiBallWidth = GuiBallStepX * 0.95f;
		GuiBallHeight = GuiBallStepX * 0.95f;
		GuiHomeWidth = Screen.width / 9.5f;
		GuiHomeHeight = Screen.width / 9.5f;
		GuiHomeStepX = -GuiHomeWidth * 1.5f;
		GuiHomeStartX = Screen.width - GuiHomeWidth * 2;
		GuiHomeStartY = 150 * Screen.height /1280.0f;

		ShowRecordFlag = false;
		ShowFinalFlag = false;

		CamStep = 0;
		GameOverFlag = 0;
		QuitMode = false;

		CheckTapScreenFlag = 0;

		StartRunFlag = false;
		StartRunTime = Time.time;

		SelFunction = 0; 
		MainPage = 0;
		StepCount = 0.1f;

		Language = Application.systemLanguage.ToString();
		Debug.Log ("Lang = " + Language);
		MasManager = GameObject.Find ("Master");
		InternetExistFlag=MenuScript.InternetExistFlag;
		RankAccountEnable = PlayerPrefs.GetInt ("RankAccountEnable");

		// Must run before step 1000, because InitPutBall compares against RunMaxLevel and
		// ShowAUseTime reads RecordTime.
		ReadRecord ();

		StartScript.InterstitialShowFlag=true;

		TouchCount=1;
		MainPage=1;
		SelFunction=0;
		// Makes the first Update build the page for SelPage.
		RunStep=1000;
	}
	
	
	void Update () {
		// Ends the 0.3-second click highlight started by SetPressKeyObjectColor.
		if (PressKeyTime > 0.0f) {
			PressKeyTime -= Time.deltaTime;
			if (PressKeyTime <= 0.0f) {
				RestorePressKeyObjectColor();
			}
		}
		// Cases 1 to 3 all rebuild the page, 8 quits from the logo page or loads "Main" otherwise,
		// and 90 opens MyAdsUrl.
		switch (SelFunction) {
		case 1:
			MainPage=1;
			SelFunction=0;
			RunStep=1000;
			break;
		case 2:
			MainPage=1;
			SelFunction=0;
			RunStep=1000;
			break;
		case 3:
			MainPage=1;
			SelFunction=0;
			RunStep=1000;
			break;
		case 10:
			SelFunction=0;
			break;
		case 8:
			SelFunction = 0;
			if (MainPage == 0) {//page0 is logo
				Application.Quit ();
			} else {
				Application.LoadLevel ("Main");
			}
			break;
		case 90:
			StepCount=0.3f;
			SelFunction = 0;
			Application.OpenURL (MyAdsUrl);
			break;
		}

		if (StepCount >= 0) {
			StepCount -= Time.deltaTime;
		}
		switch (RunStep) {
		case 0:
			StartRunFlag = false;
			MainPage = 0;//0: logo 1:menu
			RunStep++;
			break;
		case 1:
			break;
		// InitValBall must come before InitPutBall, which reads BallID. ShowNameAndArrow creates
		// the buttons only on the first pass.
		case 1000:
			ShowRecordFlag = true;
			GameOverFlag = 0;
			TouchCount = 1;
			ShowNameAndArrow (SelPage);
			InitValBall (SelPage);
			InitPutBall (SelPage);
			ShowAllBall (true);
			MainPage = 1;//0: logo 1:menu
			StepCount = 0.1f;
			RunStep++;
			break;
		case 1001:
			// StepCount was set to 0.1 in step 1000, so input stays off for about 0.1 seconds
			// after a rebuild.
			if (StepCount > 0) {//*** wait during loading
				break;
			}
			ShowRecordFlag = false;
			GameOverFlag = 0;
			StepCount = 1.0f;
			StartRunFlag = true;
			// Ending at -1 stops the StepCount countdown above, since it only runs while StepCount
			// is 0 or more.
			StepCount = -1;
			RunStep++;
			break;
		case 9900:
			RunStep = 9999;
			QuitMode=true;
			Application.LoadLevel ("Menu");  
			RunStep = 9999;
			break;
		}

		// While KeyBusyTime is positive, Checkray ignores clicks.
		if (KeyBusyTime >= 0) {
			KeyBusyTime -= Time.deltaTime;
		}

		// Value 3 returns to the Menu scene. Values of 100 or more only clear key state and start
		// the busy and touch-disable timers.
		if (SelMenuFunction > 0) {//GUI Button Action
			switch (SelMenuFunction) {
			case 3:
				SelMenuFunction = 0;			
				KeyBusyTime = 0.5f;
				QuitMode = true;
				Debug.Log ("GUI Run to menu");
				Application.LoadLevel ("Menu");
				break;

			default:
				if (SelMenuFunction >= 100) {
					KeyPressFlag = false;
					KeyPressTime = 0.0f;
					SelMenuFunction = 0;
					KeyBusyTime = 0.5f;
					TouchDisableTime=0.3f;
				}
				break;
			}
		}
	}
	/// <summary>
	/// A key that was never saved reads as 0 from PlayerPrefs, so a new player gets level 0 open
	/// and zero times. Counts are capped at 999 so the count shown by ShowAUseTime has at most
	/// three digits.
	/// </summary>
	private void ReadRecord(){
		int j;
		string str ="RunMaxLevel";
		Debug.Log ("str ="+ str);
		RunMaxLevel = PlayerPrefs.GetInt (str);
		MenuScript.RunMaxSubLevelB=RunMaxLevel;
		for (j = 0; j < 500; j++) {
			str = "RecordTime0_" + j;
			RecordTime [j] = PlayerPrefs.GetFloat (str);
			if (RecordTime [j] <= 0.0f) {
				RecordTime [j] = 0.0f;
			}
			str = "RecordCount0_" + j;
			RecordCount [j] = PlayerPrefs.GetInt (str);
			if (RecordCount [j] > 999) {
				RecordCount [j] = 999;
			}
		}

		if (RunMaxLevel < 0) {//*** has not record
			RunMaxLevel = 0;
		}
	}

	/// <summary>
	/// OnGUI can run several times per frame, so Checkray sets CheckRayTime on a click; later calls
	/// in the same frame only count it down and return.
	/// </summary>
	void OnGUI(){
		Checkray ();
		if (Input.GetKeyDown (KeyCode.Escape)) {
			RunStep = 9900;
			return;
		}
	}

	/// <summary>
	/// Fills BallID for page rep with levels 20 * rep + 1 onward. The top row (uy = 4) is filled
	/// first, left to right. On page 1, cell (0,4) gets 21, (3,4) gets 24 and (0,3) gets 25.
	/// </summary>
	private void InitValBall(int rep){//*** all balls 
		int ux,uy;
		int[] su= new int[1500];

		for (uy = 0; uy < DefMaxY+1; uy++) {
			for (ux = 0; ux < DefMaxX+1; ux++) {
				BallID[ux,uy] = 0;
			}
		}
		// Only the first DefMaxLevelB entries of su are set. On the last page, numbers can run
		// past DefMaxLevelB (page 2 of 45 levels holds 41 to 60); later checks blank those cells.
		for (uy = 0; uy < DefMaxLevelB; uy++) {
			su[uy]=uy+1+20*rep;
		}

		int n = 0;
		for (uy = DefMaxY-1; uy >= 0; uy--) {
			for (ux = 0; ux < DefMaxX; ux++) {
				BallID [ux, uy] = su[n];
				n++;
			}
		}
	}

	/// <summary>
	/// Walks each column bottom to top and spawns a frame per cell. A cell whose zero-based level
	/// is at most RunMaxLevel is open and shows its best time; others show a lock. Cells past
	/// DefMaxLevelB get only a blank frame. An empty cell (BallID 0) ends the method at once.
	/// </summary>
	private void InitPutBall(int rep){//*** all balls 
		int ux,uy,n;
		for (ux = 0; ux < DefMaxX; ux++) {
			for (uy = 0; uy < DefMaxY; uy++) {
				n = BallID [ux, uy]-1;
				if (n < 0) {
					return;
				}
				// With RunMaxLevel = 3, levels 1 to 4 (n = 0 to 3) are open and level 5 is locked.
				if (n <= RunMaxLevel) {//*** OK
					PutABall (ux, uy, BallID [ux, uy],true);
					if (n >= DefMaxLevelB) {
						ShowAUseTime (ux, uy, rep,BallID [ux, uy],false);
					} else {
						ShowAUseTime (ux, uy, rep,BallID [ux, uy],true);
					}
				} else {
					PutABall (ux, uy, BallID [ux, uy],false);
					if (n >= DefMaxLevelB) {
						ShowALock (ux, uy, false);
					} else {
						ShowALock (ux, uy, true);
					}
				}
			}
		}
		LastCount=20;
	}

	/// <summary>
	/// Replaces the frame at a cell and names it "F" plus the level number, the name Checkray
	/// parses on a click. For a level up to DefMaxLevelB, it also draws that number as one to three
	/// centred digit sprites at 85% alpha.
	/// </summary>
	private void PutABall(int rex,int rey,int val,bool flag){
		float qx,qy;
		int wrk=BallID[rex,rey];
		string path;
		Vector4 newColor=new Vector4 (0, 0, 0, 0);
		Vector3 nscale = new Vector3 (0.22f, 0.22f, 0.22f);
		Vector3 position ;
		Object obj;
		float COL=0.85f;

		qx = CalePosX (rex);
		qy = CalePosY (rey);

		if (childFrameObj [rex, rey] != null) {
			Destroy (childFrameObj [rex, rey]);
		}
		path = "Level/fr__blue";
		obj = Resources.Load (path);
		position = new Vector3 (qx, qy, -2.9f);
		childFrameObj [rex, rey] = Instantiate (obj, position, quatAng) as GameObject;
		newColor = childFrameObj [rex, rey].GetComponent<Renderer>().material.color;
		newColor.w = COL;
		childFrameObj [rex, rey].GetComponent<Renderer>().material.color = newColor;
		childFrameObj [rex, rey].name="F"+val;
		if (childNum0Obj [rex, rey] != null) {
			Destroy (childNum0Obj [rex, rey]);
		}
		if (childNum1Obj [rex, rey] != null) {
			Destroy (childNum1Obj [rex, rey]);
		}
		if (childNum2Obj [rex, rey] != null) {
			Destroy (childNum2Obj [rex, rey]);
		}
		// Numbers beyond the level count keep the plain frame, with their old digits already
		// destroyed above.
		if (wrk > DefMaxLevelB) {
			return;
		}

		// Open cells lift the number by 0.12 to leave room for the time line that ShowAUseTime
		// draws 0.2 below centre.
		if (flag) {
			qy += 0.12f;
		}
		if (wrk < 10) {
			position = new Vector3 (qx, qy, -2.92f);
			path = "NumW/num_" + wrk;
			obj = Resources.Load (path);
			childNum0Obj [rex, rey] = Instantiate (obj, position, quatAng) as GameObject;
			childNum0Obj [rex, rey].transform.localScale = nscale;
			newColor = childNum0Obj [rex, rey].GetComponent<Renderer>().material.color;
			newColor.w = COL;
			childNum0Obj [rex, rey].GetComponent<Renderer>().material.color = newColor;
		} else if (wrk < 100) {
			position = new Vector3 (qx-0.12f, qy, -2.92f);
			path = "NumW/num_" + (wrk / 10);
			obj = Resources.Load (path);
			childNum0Obj [rex, rey] = Instantiate (obj, position, quatAng) as GameObject;
			childNum0Obj [rex, rey].transform.localScale = nscale;
			childNum0Obj [rex, rey].transform.position = position;
			newColor = childNum0Obj [rex, rey].GetComponent<Renderer>().material.color;
			newColor.w = COL;
			childNum0Obj [rex, rey].GetComponent<Renderer>().material.color = newColor;


			position = new Vector3 (qx +0.12f, qy, -2.92f);
			path = "NumW/num_" + (wrk % 10);
			obj = Resources.Load (path);
			childNum1Obj [rex, rey] = Instantiate (obj, position, quatAng) as GameObject;
			childNum1Obj [rex, rey].transform.localScale = nscale;
			childNum1Obj [rex, rey].transform.position = position;
			newColor = childNum1Obj [rex, rey].GetComponent<Renderer>().material.color;
			newColor.w = COL;
			childNum1Obj [rex, rey].GetComponent<Renderer>().material.color = newColor;
		} else if (wrk < 1000) {
			position = new Vector3 (qx - 0.22f, qy, -2.92f);
			path = "NumW/num_" + (wrk / 100);
			obj = Resources.Load (path);
			childNum0Obj [rex, rey] = Instantiate (obj, position, quatAng) as GameObject;
			childNum0Obj [rex, rey].transform.localScale = nscale;
			childNum0Obj [rex, rey].transform.position = position;
			newColor = childNum0Obj [rex, rey].GetComponent<Renderer>().material.color;
			newColor.w = COL;
			childNum0Obj [rex, rey].GetComponent<Renderer>().material.color = newColor;

			position = new Vector3 (qx, qy, -2.92f);
			path = "NumW/num_" + (wrk / 10 % 10);
			obj = Resources.Load (path);
			childNum1Obj [rex, rey] = Instantiate (obj, position, quatAng) as GameObject;
			childNum1Obj [rex, rey].transform.localScale = nscale;
			childNum1Obj [rex, rey].transform.position = position;
			newColor = childNum1Obj [rex, rey].GetComponent<Renderer>().material.color;
			newColor.w = COL;
			childNum1Obj [rex, rey].GetComponent<Renderer>().material.color = newColor;

			position = new Vector3 (qx +0.22f, qy, -2.92f);
			path = "NumW/num_" + (wrk % 10);
			obj = Resources.Load (path);
			childNum2Obj [rex, rey] = Instantiate (obj, position, quatAng) as GameObject;
			childNum2Obj [rex, rey].transform.localScale = nscale;
			childNum2Obj [rex, rey].transform.position = position;
			newColor = childNum2Obj [rex, rey].GetComponent<Renderer>().material.color;
			newColor.w = COL;
			childNum2Obj [rex, rey].GetComponent<Renderer>().material.color = newColor;
		}
	}

	private void ShowAllBall(bool flag){
	}




	/// <summary>
	/// Creates the four buttons once, on a row below the grid. CalePosY(-0.5) = -2.2, minus 0.75 *
	/// 1.1 gives y = -3.025. The object names set here are the ones Checkray switches on.
	/// </summary>
	private void ShowNameAndArrow(int rep){
		float qx,qy;
		Vector4 newColor=new Vector4 (0, 0, 0, 0);
		string path = string.Empty;
		Vector3 position;

		path = "Level/pblv_challenge";
		Object obj= Resources.Load (path);
		qx = Screen.width / 2.0f;
		qy = 4.1f;

		// Once the buttons exist, later rebuilds from step 1000 leave them alone.
		if (MenuLeftObj != null) {
			return;
		}


		qy = CalePosY(-0.50f);
		qy -= FrameHeight * 0.75f;
		qx = -1.70f;

		position = new Vector3 (qx, qy, -2.9f);

			path = "Level/pblv_left";
			obj = Resources.Load (path);
			MenuLeftObj = Instantiate (obj, position, quatAng) as GameObject;
			MenuLeftObj.name="pblv_left";
			newColor = MenuLeftObj.GetComponent<Renderer>().material.color;
			newColor.w = 0.7f;
			MenuLeftObj.GetComponent<Renderer>().material.color = newColor;

		qy = CalePosY(-0.50f);
		qy -= FrameHeight * 0.75f;
		qx = 1.70f;
		position = new Vector3 (qx, qy, -2.9f);

			path = "Level/pblv_right";
			obj = Resources.Load (path);
			MenuRightObj = Instantiate (obj, position, quatAng) as GameObject;
			MenuRightObj.name="pblv_right";
			newColor = MenuRightObj.GetComponent<Renderer>().material.color;
			newColor.w = 0.7f;
			MenuRightObj.GetComponent<Renderer>().material.color = newColor;

		qy = CalePosY(-0.50f);
		qy -= FrameHeight * 0.75f;
		qx = 0.5f;
		position = new Vector3 (qx, qy, -2.9f);

		path = "Level/pblv_menu";
		obj = Resources.Load (path);
		MenuHomeObj = Instantiate (obj, position, quatAng) as GameObject;
		MenuHomeObj.name="pblv_menu";
		newColor = MenuHomeObj.GetComponent<Renderer>().material.color;
		newColor.w = 0.7f;
		MenuHomeObj.GetComponent<Renderer>().material.color = newColor;

		qy = CalePosY(-0.50f);
		qy -= FrameHeight * 0.75f;
		qx = -0.5f;
		position = new Vector3 (qx, qy, -2.9f);

		path = "Level/pblv_random";
		obj = Resources.Load (path);
		MenuRandomObj = Instantiate (obj, position, quatAng) as GameObject;
		MenuRandomObj.name="pblv_random";
		newColor = MenuRandomObj.GetComponent<Renderer>().material.color;
		newColor.w = 0.7f;
		// Cuts the red channel of the random button by 0.5 to set it apart from the other buttons.
		newColor.x -= 0.5f;
		MenuRandomObj.GetComponent<Renderer>().material.color = newColor;

	}

	/// <summary>
	/// Draws the saved time and count under an open cell as a row of character sprites. vid is
	/// one-based on entry and decremented to index RecordTime.
	/// </summary>
	private void ShowAUseTime(int rex,int rey,int rep,int vid,bool flag){
		float qx = CalePosX(rex);
		float qy = CalePosY(rey);
		int usex;
		string usestr,numpath = string.Empty;
		Object obj;
		Vector4 newColor = new Vector4 (0, 0, 0, 0);
		Vector3 nscale = new Vector3 (0.1f, 0.13f, 0.13f);
		Vector3 position ;
		int i;
		vid--;
		for (i = 0; i < 12; i++) {
			if (childTimeObj [i, rex, rey] != null) {
				Destroy (childTimeObj [i, rex, rey]);
			}
		}

		if (!flag) {//*** not clear
			return ;
		}
		float times2 = RecordTime [vid];
		// A record under 2 seconds, including the 0 that an unsaved key reads as, counts as not
		// cleared and shows nothing.
		if (times2 < 2.0f) {//*** not clear
			return ;
		}


		// 125.7 seconds gives 2 minutes and 5 seconds; with a count of 3 the string is "02:05(3)".
		int timem2 = (int)(times2 / 60);
		int times2o = (int)(times2 % 60);
		usestr = string.Format("{0:D2}:{1:D2}",timem2,times2o);
		usestr +="(";
		usestr += RecordCount [vid]+")";

		usex = usestr [0] - 48;
		// A two- or three-digit count makes the string longer, so it starts 0.05 further left.
		if (RecordCount [vid] < 10) {
			qx -= 0.3f;
			qy -= 0.2f;
		} else {
			qx -= 0.35f;
			qy -= 0.2f;
		}

		int ttl;
		ttl=usestr.Length;
		Debug.Log ("usetime " + usestr + " " + ttl);
		for (i = 0; i < ttl; i++) {
			if (usestr [i] == '(') {
				numpath = "NumW/nums_brackers";
			} else if (usestr [i] == ')') {
				numpath = "NumW/nums_brackers1";
			} else if (usestr [i] == ':') {
				numpath = "NumW/nums_colon";
			} else {
				// Subtracting 48 ('0') maps a digit character to its sprite number.
				usex = usestr [i] - 48;
				numpath = "NumW/nums_" + usex;
			}
			position = new Vector3 (qx, qy, -2.92f);
			obj = Resources.Load (numpath);
			childTimeObj [i, rex, rey] = Instantiate (obj, position, quatAng) as GameObject;
			childTimeObj [i, rex, rey].transform.localScale = nscale;
			newColor = childTimeObj [i, rex, rey].GetComponent<Renderer>().material.color;
			childTimeObj [i, rex, rey].GetComponent<Renderer>().material.color = newColor;

			// Narrow 0.08 steps follow the second minute digit, the colon, the "(" and the last
			// count digit, tightening the gaps near punctuation. In "02:05(3)" (length 8) these
			// are indices 1, 2, 5 and 6.
			if (i == 1 || i == 2 || i == 5 || i == ttl-2) {
				qx += 0.08f;
			} else {
				qx += 0.10f;
			}
		}
	}
	/// <summary>
	/// Clears the cell's time slots and, if flag is set, puts a semi-transparent lock in slot 0. A
	/// false flag only clears.
	/// </summary>
	private void ShowALock(int rex,int rey,bool flag){
		float qx = CalePosX(rex);
		float qy = CalePosY(rey);
		int i;
		Vector4 newColor = new Vector4 (0, 0, 0, 0);
		Vector3 position = new Vector3 (qx, qy, -2.91f);
		string numpath = "Level/fr__lock";
		Object obj;
		for (i = 0; i < 12; i++) {
			if (childTimeObj [i, rex, rey] != null) {
				Destroy (childTimeObj [i, rex, rey]);
			}
		}

		if (!flag) {//*** not clear
			return ;
		}

		obj = Resources.Load (numpath);
		childTimeObj [0, rex, rey] = Instantiate (obj, position, quatAng) as GameObject;

		newColor = childTimeObj [0, rex, rey].GetComponent<Renderer>().material.color;
		newColor.w = 0.45f;
		childTimeObj [0, rex, rey].GetComponent<Renderer>().material.color = newColor;

	}
	/// <summary>
	/// Darkens RGB by 0.2 for 0.3 seconds. It is ignored while a highlight is running, so one
	/// object is darkened at a time and the saved colour stays its original.
	/// </summary>
	private void SetPressKeyObjectColor(GameObject obj){
		if (PressKeyTime > 0) {
			return;
		}
		Vector4 newColor=new Vector4 (0, 0, 0, 0);
		PressKeyObject = obj;
		Debug.Log ("SetPressKeyObjectColor "+obj);
		newColor = obj.GetComponent<Renderer>().material.color;
		PressKeyOrgColor = newColor;
		newColor.x -= 0.2f;
		newColor.y -= 0.2f;
		newColor.z -= 0.2f;
		obj.GetComponent<Renderer>().material.color = newColor;
		PressKeyTime = 0.3f;
	}
	private void RestorePressKeyObjectColor(){
		if (PressKeyObject != null) {
			PressKeyObject.GetComponent<Renderer> ().material.color = PressKeyOrgColor;
			PressKeyObject = null;
		}
	}
	/// <summary>
	/// Centres the columns on x = 0: column 0 gives (0 - 2) * 1.2 + 0.6 = -1.8 and column 3 gives
	/// 1.8.
	/// </summary>
	private float CalePosX(float x){
		float fw;
		float px = FrameWidth;
		fw = x - DefMaxX / 2.0f;
		fw = fw * px + px * 0.5f;
		return fw;
	}
	/// <summary>
	/// Row 0 gives (0 - 2.5) * 1.1 + 1.1 = -1.65 and row 4 gives 2.75, so higher rows sit higher on
	/// screen.
	/// </summary>
	private float CalePosY(float y){
		float fw;
		float px = FrameHeight;
		fw = y - DefMaxY / 2.0f;
		fw = fw * px + px * 1.0f;
		return fw;
	}

	/// <summary>
	/// Handles at most one click per 0.15 seconds, only after step 1001 has set StartRunFlag and
	/// while KeyBusyTime is not positive. It raycasts from the player camera and dispatches on the
	/// hit object's name.
	/// </summary>
	void Checkray(){
		if (!StartRunFlag) {
			return;
		}
		if (KeyBusyTime > 0) {
			return;
		}
		if (CheckRayTime >= 0) {
			CheckRayTime -= Time.deltaTime;
			return;
		}

		if (Input.GetMouseButtonDown (0)) {
			CheckRayTime = 0.15f;
			CheckTouchTime=0.15f;
			_ray = _camPlayer.ScreenPointToRay (Input.mousePosition);
			if (Physics.Raycast (_ray.origin, _ray.direction, out _rayhit, _fDistance)) {
				string objname = _rayhit.collider.gameObject.name;
				Debug.Log ("objname="+objname);
				SetPressKeyObjectColor (_rayhit.collider.gameObject);
				switch (objname) {
				case "pblv_left":
					// Paging wraps: left from page 0 goes to the last page and right from the last
					// goes to 0. The page is saved in MenuScript and step 1000 rebuilds the grid.
					if (SelPage > 0) {
						SelPage--;
					} else {
						SelPage = SelPageMax - 1;
					}
					MenuScript.SelPageB = SelPage;
					RunStep = 1000;
					Debug.Log ("sel Left"+SelPage);
					break;
				case "pblv_right":
					if (SelPage < SelPageMax-1) {
						SelPage++;
					} else {
						SelPage = 0;
					}
					MenuScript.SelPageB = SelPage;
					RunStep = 1000;
					Debug.Log ("sel right" + SelPage + " " + SelPageMax);
					break;
				case "pblv_menu":{
							RunStep = 9900;
							Debug.Log ("sel home"+SelPage);
							break;
						}
				case "pblv_random":
					{
						SelThemes = 0;
						// The integer Range excludes its upper bound, so this picks a zero-based
						// level from 0 to DefMaxLevelB - 1 without checking RunMaxLevel.
						SelLevel = UnityEngine.Random.Range (0, DefMaxLevelB);
						Debug.Log ("sel random"+SelPage);
						MenuScript.SelLevelB = SelLevel;
						MenuScript.SelThemes = 0;
						Application.LoadLevel ("MainGame");
					}
					break;

				default:
					// Frame names hold up to three digits after 'F'; longer names leave sv at -1 and
					// are ignored. Level 7 becomes sv 6, a zero-based index.
					if (objname [0] == 'F') {
						int sv=-1;
						if (objname.Length == 2) {
							sv = objname [1] - 48;
						}
						if (objname.Length == 3) {
							sv = (objname [1] - 48)*10 + (objname [2] - 48);
						}
						if (objname.Length == 4) {
							sv = (objname [1] - 48)*100 + (objname [2] - 48)*10 + (objname [3] - 48);
						}
						sv--;
						if (sv < 0) {
							break;
						}
						SelLevel=sv;
						Debug.Log ("sel locked ??"+ sv + " "+RunMaxLevel+ " " + SelPage);
						// A frame past the level count, or one above RunMaxLevel, is refused. The
						// click highlight still runs because it was applied before the switch.
						if (sv >= DefMaxLevelB) {
							Debug.Log ("sel Out Range!");
							return;
						}
						if (sv > RunMaxLevel) {
							Debug.Log ("sel locked!");
							return;
						}
						SelThemes = 0;
						SelLevel = sv;
						MenuScript.SelLevelB = SelLevel;
						MenuScript.SelThemes = 0;
						// A long cooldown keeps further clicks from being handled while the game
						// scene loads.
						CheckRayTime = 10.0f;
						Application.LoadLevel ("MainGame");
					}
					break;
				}
			}
		}
	}
}
