/*
 * Runs the level-select scene for the theme stored in MenuScript.SelThemes, showing one level per
 * page. Start sizes the GUI from the screen, finds the level camera, works out the page count and
 * sets the shared RunStep to 1000. Update then steps through it: step 1000 loads saved records and
 * spawns arrow and home prefabs, and step 1001 asks the camera to build the page's level cubes.
 * The left and right buttons in OnGUI change SelPage and set RunStep to 4000 or 5000, which
 * rebuilds the cubes. Clicking the built cube stores the chosen level in MenuScript statics and
 * loads MainGame; the home button or Escape loads Menu.
 */
using UnityEngine;
using System;

public class LevelSingleScript : MonoBehaviour
{
	public GUISkin skin; 

	private GameObject MenuNameObj;
	private GameObject MenuLeftObj;
	private GameObject MenuRightObj;
	private GameObject MenuHomeObj;
	
		private float _fDistance = 200;
	
	public Camera _camPlayer;
	private Ray _ray;
	private RaycastHit _rayhit;
	public Camera _CamObjPlayer;

	/// <summary>
	/// Level count for each theme, indexed by SelThemes; with one level per page, theme 0 gets ((70
	/// - 1) / 1) + 1 = 70 pages.
	/// </summary>
	static public int[] MaxLevel = { 70, 30,28};
	static public int[] MaxEveryLevel = { 25, 25,20};		//最大 25格；25*3=75格

	
	/// <summary>
	/// Static step-machine state read by Update; values with no matching case leave the scene idle.
	/// </summary>
	public static int RunStep = 0;
	/// <summary>
	/// Sized 250, but ReadRecord fills only indices 0 to 199.
	/// </summary>
	public static float[] RecordTime = new float[250];
	public static int[] RecordCount = new int[250];
	/// <summary>
	/// These timers count down by Time.deltaTime in Update; each gate tests whether its timer is
	/// still above zero.
	/// </summary>
	private float StepCount;
	private float CheckRayTime;
	private float BusyTime;
	private bool InternetExistFlag;

	private GUIStyle smallFont;
		
	/// <summary>
	/// Levels, and level cameras, shown per page; Start looks up cameras named "L1 Camera" up to
	/// this count, so it must stay within the 8-slot position arrays.
	/// </summary>
	private int LCamPosMax = 1;
	private float[] LCamPosX = new float[8];
	private float[] LCamPosY = new float[8];
	private Camera[] LCamManager = new Camera[ 10];

	float RateWH;
	float ScaleRateX;
	float ScaleRateY;
	
	private float LCamWidth2 = 2.0f;
	private float LCamHeight2 = 2.0f;
	private float LCamPosWidth;
	private float LCamPosHeight;


	Texture2D myGUI_Home;
	Texture2D myGUI_Left;
	Texture2D myGUI_Right;
	GUIStyle gsHome = new GUIStyle();
	GUIStyle gsLeft = new GUIStyle();
	GUIStyle gsRight = new GUIStyle();
	
	// -------------------------
	private float GuiHomeWidth;
	private float GuiHomeHeight; 
	private float GuiHomeStartX;
	private float GuiHomeStartY;
	private float GuiLeftWidth; 
	private float GuiLeftHeight; 
	private float GuiLeftStartX;
	private float GuiLeftStartY;
	private float GuiRightWidth;
	private float GuiRightHeight;
	private float GuiRightStartX;
	private float GuiRightStartY;
	private float GuiLabelStartX;
	private float GuiLabelStartY;
	
	private int SelPage;
	private int SelThemes;
	private float KeyBusyTime;
	
	// Use this for initialization

	void Awake ()
	{
		// Clears the selected level of all three themes every time this scene loads.
		MenuScript.SelLevel[0] = 0;
		MenuScript.SelLevel[1] = 0;
		MenuScript.SelLevel[2] = 0;
	}
	
	void Start ()
	{
				//取出現在使用手機的螢幕長寬比例
		RateWH = (float)Screen.width / Screen.height;
				//如果比ipad小的尺寸，要放大UI
		ScaleRateX = Screen.width / 1920.0f;
		ScaleRateY = Screen.height / 1080.0f; 
		
		SelPage = MenuScript.SelPage;
		SelThemes = MenuScript.SelThemes;
		smallFont = new GUIStyle();
	    smallFont.normal.textColor = new Color(0.5f, 1.0f, 1.0f, 0.65f); 
		// Scales from 30 at a 720-pixel width, so a 1440-wide screen gets size 60.
		smallFont.fontSize = (int)(30 * Screen.width / 720.0f);
			
		InitGuiPanel();
		
		StartScript.InterstitialReloadFlag = true;
		LCamPosWidth = 0;
		LCamPosHeight = 0;
		for (int i = 0; i < LCamPosMax; i++) {
			// The scene must contain this camera object, or GetComponent is called on null and
			// Start stops here.
			LCamManager [i] = GameObject.Find ("L" + (i + 1) + " Camera").GetComponent <Camera> ();
			// Viewport rects are 0-1 fractions, so multiplying by the screen size turns them into
			// pixels.
			LCamPosX [i] = LCamManager [i].rect.x * Screen.width;
			LCamPosY [i] = LCamManager [i].rect.y * Screen.height;
			if (i == 0) {
				LCamPosWidth = LCamManager [i].rect.width * Screen.width * 0.75f;
				LCamPosHeight = LCamManager [i].rect.height * Screen.height * 0.75f;
			}
			Debug.Log ("rete = " + LCamManager [i] + " " + LCamPosX [i] + " " + LCamPosY [i] + " " + LCamPosWidth + " " + LCamPosHeight);
		}
		
		Camera cameraA = Camera.main;
		// An orthographic camera's visible height is twice its orthographicSize, and its width is
		// that height times the aspect.
		float heightX = 2f * cameraA.orthographicSize;
		float widthX = heightX * cameraA.aspect;
		Vector3 tmp = new Vector3(0,-2f, -20);
		Vector3 buff = cameraA.WorldToScreenPoint(tmp);
		Debug.Log ("CameraA = " + heightX + " " + widthX + LCamPosX [ 0] + " " +  LCamPosY [0] + " " + buff);
		
		
		InternetExistFlag = MenuScript.InternetExistFlag;
		
		ReadRecord(MenuScript.SelThemes);					//第幾大關
		// Ceiling division of levels by levels-per-page gives the number of pages.
		MenuScript.SelPageMax = ((MaxLevel[MenuScript.SelThemes] - 1) / LCamPosMax) + 1;
		
		StepCount = 0.1f;
		BusyTime = 0.5f;
		
		// Starts Update's step machine at its first step.
		RunStep = 1000;
		
		// Fix Camera.....
		UnityStandardAssets.Cameras.ProtectCameraFromWallClip.closestDistance1 = 10f;
		UnityStandardAssets.Cameras.FreeLookCam.RotYVal = (- 10f);
		}

	// 根據page，產生cube 
	void CreateAllCube(int page)
	{
		// First level index on this page; with one level per page, page 3 maps to level 3.
		int k = page * LCamPosMax;			//實際關卡
		for (int i = 0; i < LCamPosMax; i++) {		
			int run = k + i; 
			if (run < MaxLevel [SelThemes]) {
					// SendMessage reaches any script on the camera object, and DontRequireReceiver
					// means no error if none handles it.
					LCamManager [ i].SendMessage("CreateLevel",  run, SendMessageOptions.DontRequireReceiver);
			} else {
				// -1 marks a slot past the theme's last level.
				LCamManager [ i].SendMessage("CreateLevel",  -1, SendMessageOptions.DontRequireReceiver);
			}
		}

	}

	void RemoveAllCube()
	{
		for (int i = 0; i < LCamPosMax; i++) {		
			// Passes the slot index, not the level index.
			LCamManager [i].SendMessage ("RemoveCube", i, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	// Update is called once per frame

	void Update ()
	{
		UnityStandardAssets.Cameras.FreeLookCam.RotXVal = - 0.35f;
		
		// CheckObjectRay returns early only while this is positive.
		if (CheckRayTime >= 0) {
			CheckRayTime -= Time.deltaTime;
		}
	
		if (BusyTime > 0) {
			BusyTime -= Time.deltaTime;
		}
	
		if (KeyBusyTime > 0) {
			KeyBusyTime -= Time.deltaTime;
		}
	
		if (StepCount >= 0) {
			StepCount -= Time.deltaTime;
		}
		
		switch (RunStep) {
			case 1000:
				ReadRecord (SelThemes);
				
				ShowNameAndArrow (SelThemes);		//Game的大關名稱
				
				StepCount = 0.1f;
				RunStep++;
				Debug.Log ("SelPage=" + SelPage);
			break;
			
		
			case 1001:
				// Waits out the 0.1 seconds that step 1000 set before building cubes.
				if( StepCount > 0) break;
				CreateAllCube (SelPage);
				// Moves to 1002, which has no case, so the cubes are built once.
				StepCount = -1.0f;
				RunStep++;
			break;
			
			
			case 4000:
			// Advancing the step before the rebuild makes it run only once per button press.
			RunStep++;
			RemoveAllCube();
			CreateAllCube(SelPage);					//重新產生
			break;
			
			case 5000:
			RunStep++;
			RemoveAllCube();
			CreateAllCube(SelPage);					//重新產生
			break;
			
			
			case 9900:					//回到Menu
				// Set before loading so this case cannot fire again during the switch.
				RunStep = 9999;
				Application.LoadLevel ("Menu");
			break;

		}
		
		// Loads Menu directly without going through step 9900.
		if( Input.GetKeyDown(KeyCode.Escape)) { 	//回到Menu
			Application.LoadLevel ("Menu");
		}
	
	}
	
	/// <summary>
	/// Called from OnGUI once BusyTime has run out, which is 0.5 seconds after Start.
	/// </summary>
	void CheckObjectRay()
	{
		if (CheckRayTime > 0)
						return;
		
		if (Input.GetMouseButtonDown (0)) { 
			_ray = _CamObjPlayer.ScreenPointToRay (Input.mousePosition);
			// Casts from the object camera up to _fDistance (200 units).
			if (Physics.Raycast (_ray, out _rayhit, _fDistance)) {
				string cname = _rayhit.collider.gameObject.name;
				// Matches the default name Unity gives to an instantiated copy of the box prefab.
				if( cname == "Cube_Box(Clone)") {			//表示完成
					int resel = SelPage * LCamPosMax;		//實際關卡
					// Stores the level in both the shared and per-theme slots; SelPage is saved
					// too, so returning to this scene reopens the same page.
					MenuScript.SelLevelB = MenuScript.SelLevel[SelThemes] = resel;		//0 ~ n
					MenuScript.SelPage = SelPage;
					StartScript.BannerViewCloseFlag = true;
					Application.LoadLevel ("MainGame");
				}
			

				Debug.Log ("Checkray " + cname);
			}
		}
	}
	
					//回滾時間 分數紀錄
	private void ReadRecord(int ret)
	{
		string tk;
		// Keys look like "RecordTime{theme}_{level}"; keys never saved read as 0, and negative
		// values are clamped to 0.
		for (int i = 0; i < 200; i++) {
			tk = "RecordTime" + ret + "_" + i;
			RecordTime [i] = PlayerPrefs.GetFloat(tk);
			if( RecordTime [i] <= 0) RecordTime[i] = 0;
			tk = "RecordCount" + ret + "_" + i;
			RecordCount [i] = PlayerPrefs.GetInt(tk);
			if( RecordCount [i] <= 0) RecordCount[i] = 0;

		}
		
	}
	
	
	/// <summary>
	/// Times under 5 seconds are ignored. A stored time is replaced when it is missing or under 5,
	/// or when the new time is faster. For example, stored 42.0 and val 37.5 saves 37.5, while val
	/// 50 keeps 42.0. The play count still rises, up to 999999.
	/// </summary>
	private void WriteRecord(int ret,  int rel, float val)
	{
		if (val < 5.0f)
						return;

		string tk;
		tk = "RecordTime" + ret + "_" + rel;
		float tmptime;
		tmptime = PlayerPrefs.GetFloat(tk);
		if( tmptime < 5.0f || val < tmptime) {
			PlayerPrefs.SetFloat(tk, val);
		}
		
		tk = "RecordCount" + ret + "_" + rel;
		int tmpcount;
		tmpcount = PlayerPrefs.GetInt(tk);
		if( tmpcount < 999999) {
			tmpcount++;
			PlayerPrefs.SetInt(tk, tmpcount);
		}
		
	}
	
	// Xn型態使用3dtext 或 mesh都沒關係
	private void ShowNameAndArrow(int rep)
	{
		float ww = Screen.width / 2.0f;
		float hh = 6f;
				
		//以下移動
		hh -= 500.0f;
				
		// Destroys the earlier buttons first, so running step 1000 again does not leave
		// duplicates.
		if (MenuLeftObj != null) {
			UnityEngine.Object.Destroy (MenuLeftObj);
		}
		
		if (MenuRightObj != null) {
			UnityEngine.Object.Destroy (MenuRightObj);
		}
		
		if (MenuHomeObj != null) {
			UnityEngine.Object.Destroy (MenuHomeObj);
		}
		
		Vector3 tmp;
		UnityEngine.Object pb;
		
		Camera cameraA = Camera.main;
		float heightX = 2f * cameraA.orthographicSize;
		float widthX = heightX * cameraA.aspect;
		Debug.Log ("Camera = " + heightX + " " + widthX);
		
		// Places the buttons by fractions of the camera's world view, then 500 units lower. For
		// size 5 at 16:9, the view is 10 by 17.78, so left sits at x = -8.89 + 4.89 = -4.0 and y =
		// -5 + 2 - 500 = -503.
		ww = - widthX / 2.0f + widthX * 0.275f;
		hh = - heightX / 2.0f + heightX * 0.2f;
		
		hh -= 500.0f;
		tmp = new Vector3 (ww, hh, -2.9f);
		pb = Resources.Load("Level/pblv_left");
		MenuLeftObj = UnityEngine.Object.Instantiate (pb, tmp, Quaternion.identity) as GameObject;
		
		ww = - widthX / 2.0f + widthX * 0.725f;
		hh = - heightX / 2.0f + heightX * 0.2f;
		
		hh -= 500.0f;
		tmp = new Vector3 (ww, hh, -2.9f);
		pb = Resources.Load("Level/pblv_right");
		MenuRightObj = UnityEngine.Object.Instantiate (pb, tmp, Quaternion.identity) as GameObject;
		
		
		
		//重產生 home 按鈕
		ww = - widthX / 2.0f + widthX * 0.225f;
		// Home sits 22.5% across and 76% up the view.
		hh = - heightX / 2.0f + heightX * 0.76f;
					
		hh -= 500.0f;
		tmp = new Vector3 (ww, hh, -2.9f);
		pb = Resources.Load("Level/pblv_menu");
		MenuHomeObj = UnityEngine.Object.Instantiate (pb, tmp, Quaternion.identity) as GameObject;
	}
	
	private void InitGuiPanel()
	{
				//gui 位置設定
		if (RateWH <= 1.44f) {			// 4:3
			GuiHomeWidth = Screen.width / 17.0f;
			GuiHomeHeight = Screen.width / 17.0f;
			GuiHomeStartX = GuiHomeWidth * 0.2f;
			GuiHomeStartY = 110.0f * ScaleRateY; 
			
			GuiLeftHeight = Screen.width / 12f;
			// Keeps the arrow texture's width-to-height ratio of 315/256.
			GuiLeftWidth = (Screen.width / 12f) * (315f/256f);                 //原圖441 x 361
			GuiLeftStartX = Screen.width * 0.15f;
			GuiLeftStartY = Screen.height * 0.7f;
		
			GuiRightHeight = GuiLeftHeight;
			GuiRightWidth = GuiLeftWidth;
			// Puts the right arrow's right edge at 85% of the width, mirroring the left arrow at
			// 15%.
			GuiRightStartX = (Screen.width * 0.85f) - GuiRightWidth;
			GuiRightStartY = GuiLeftStartY;
			
			GuiLabelStartX = Screen.width * 0.5f;
			// The label sits 2% of the screen height below the top of the arrows.
			GuiLabelStartY = GuiLeftStartY + (Screen.height * 0.02f);
		} else {
			GuiHomeWidth = Screen.width / 18.0f;
			GuiHomeHeight = Screen.width / 18.0f;
			GuiHomeStartX = GuiHomeWidth * 0.2f;
			GuiHomeStartY = 120.0f * ScaleRateY; 
			
			GuiLeftHeight = Screen.width / 12f;
			GuiLeftWidth = (Screen.width / 12f) * (315f/256f);                 //原圖441 x 361
			GuiLeftStartX = Screen.width * 0.15f;
			GuiLeftStartY = Screen.height * 0.7f;
		
			GuiRightHeight = GuiLeftHeight;
			GuiRightWidth = GuiLeftWidth;
			GuiRightStartX = (Screen.width * 0.85f) - GuiRightWidth;
			GuiRightStartY = GuiLeftStartY;
			
			GuiLabelStartX = Screen.width * 0.5f;
			GuiLabelStartY = GuiLeftStartY + (Screen.height * 0.02f);
		}
						
		
		// ------ GUI起始畫面2D資料讀入
		myGUI_Home = Resources.Load("LevelTexture2D/level_home") as Texture2D;		//自定義texd在resource
		myGUI_Left = Resources.Load("LevelTexture2D/level_left") as Texture2D;		//自定義texd在resource
		myGUI_Right= Resources.Load("LevelTexture2D/level_right") as Texture2D;		//自定義texd在resource
		
		gsHome.normal.background = myGUI_Home;
		gsLeft.normal.background  = myGUI_Left;
		gsRight.normal.background  = myGUI_Right;
		
		
		
	}
	
	void OnGUI()
	{
		GUI.skin = skin;
		
		if( BusyTime <= 0)	CheckObjectRay();
		
		
		skin.label.alignment = TextAnchor.MiddleCenter;
		// Records under 5 seconds count as no record, matching WriteRecord; SelPage works as the
		// level index because each page holds one level.
		if( RecordTime[SelPage] < 5.0f) {
				GUI.Label(new Rect(GuiLabelStartX - 100,  GuiLabelStartY, 200,10), "Level:" + (SelPage + 1), smallFont);
		} else {
			TimeSpan t = TimeSpan.FromSeconds( RecordTime[SelPage] );
			// Folds hours into minutes, so 3725 seconds shows as "62:05".
			string answer = string.Format("{0:D2}:{1:D2}", t.Hours * 60 + t.Minutes, t.Seconds );
			GUI.Label(new Rect(GuiLabelStartX - 100,  GuiLabelStartY, 200,10), "Level:" + (SelPage + 1) + " ("+ answer + ")", smallFont);
		}
		
		// GUI.Button is drawn and tested first, and KeyBusyTime then drops repeat clicks; return
		// skips the other buttons for this event.
		if( GUI.Button( new Rect(GuiHomeStartX, GuiHomeStartY,GuiHomeWidth,GuiHomeHeight), string.Empty, gsHome) && KeyBusyTime <= 0) {
			KeyBusyTime = 0.2f;
			Debug.Log("GUI Zoom In");
			RunStep = 9900;
			return;
		}
		
		if( GUI.Button( new Rect(GuiLeftStartX, GuiLeftStartY,GuiLeftWidth,GuiLeftHeight), string.Empty, gsLeft) && KeyBusyTime <= 0) {
			KeyBusyTime = 0.1f;
			Debug.Log("GUI Left");
			
			// Left wraps from the first page to the last.
			if( SelPage > 0) {
				SelPage--;
			} else {
				SelPage = MenuScript.SelPageMax - 1;
			}
			
			// Update picks this up on the next frame and rebuilds the cubes.
			RunStep = 4000;
										
			return;
		}
		
		if( GUI.Button( new Rect(GuiRightStartX, GuiRightStartY,GuiRightWidth,GuiRightHeight), string.Empty, gsRight) && KeyBusyTime <= 0) {
			KeyBusyTime = 0.1f;
			Debug.Log("GUI Right");
			
			// Right stops at the last page instead of wrapping.
			if( SelPage < MenuScript.SelPageMax - 1) {
				SelPage++;
			}
			
			RunStep = 5000;
			
			return;
		}
		
	
	}
}
