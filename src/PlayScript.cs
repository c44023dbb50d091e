/*
 * Runs one play session of a pairing game whose pieces are picked by clicking or tapping the 3D
 * board. Start reads the screen scale, UI objects, best time and starting camera distance. Each
 * Update drains the button command held in SelMenuFunction, counts down timers and advances a
 * RunStep state machine. That machine has the "Scripts" object build a new or resumed board
 * through SendMessage, spins the camera in, enables input, and after MakeCube.FinalFlag records
 * the time and shows the final panel. Zoom works by changing
 * ProtectCameraFromWallClip.closestDistance1, and PlayerPrefs keeps best times, clear counts and a
 * resumable snapshot.
 */
using UnityEngine;
using UnityStandardAssets.Cameras;
using UnityStandardAssets.CrossPlatformInput;


public class PlayScript : MonoBehaviour
{
	 /// <summary>
	 /// Reassigned to GUI.skin on every OnGUI call.
	 /// </summary>
	 public GUISkin skin;

	 /// <summary>
	 /// Start picks one of the two bar textures by width/height ratio.
	 /// </summary>
	 public Texture2D myGUI_BottomBar1080;
	 public Texture2D myGUI_BottomBar768;

	GameObject CubeManager;

	/// <summary>
	/// Maximum length of the pick ray cast in Checkray.
	/// </summary>
	float  _fDistance = 2000f;
	/// <summary>
	/// OnGUI polls keyboard, ray, mouse and touch only once this has counted down to zero or below.
	/// </summary>
	float  BusyTime = 0.5f;
	/// <summary>
	/// Button debounce: each accepted press sets 0.75 or 1.75 seconds, and Checkray also ignores
	/// clicks while it is positive.
	/// </summary>
	float  KeyBusyTime = 0.5f;
	float  RateWH;
	/// <summary>
	/// Scale against a 1920x1080 reference, used for font sizes; a 1280-pixel-wide screen gives
	/// 0.667.
	/// </summary>
	float  ScaleRateX;
	float  ScaleRateY;
	/// <summary>
	/// Command code queued by the button handlers and consumed once in Update: 91 replay, 90 exit,
	/// 4 hint, 5 reshuffle, 70/71 zoom out/in; each case resets it to 0.
	/// </summary>
	int SelMenuFunction;
	bool QuitMode;
	float GuiMessageStartX,GuiMessageStartY;
	bool  InternetExistFlag;
	/// <summary>
	/// 0 while playing, 1 once the finish is detected and the record written, 2 after the final
	/// dialog is shown; lock, hint and reshuffle buttons do nothing above 0.
	/// </summary>
	int  GameOverType = 0;
	/// <summary>
	/// OnGUI keeps this equal to Time.time until StartRunFlag turns true, so elapsed time counts
	/// from that moment.
	/// </summary>
	float StartRunTime;
	bool StartRunFlag;
 
	float CurrentRunTime;
	string FinalTimeFormatted;
	GUIStyle MessageFont;
	GUIStyle smallFont;
	GUIStyle AlertFont;
 
	string RecordTimeFormatted;
	/// <summary>
	/// Best time read from PlayerPrefs; 0 when no key exists, and it is only displayed from 5
	/// seconds up.
	/// </summary>
	float RecordTime;
	
	UnityEngine.UI.Text ObjTextMessage;
	UnityEngine.UI.Text ObjTextLevel;
	UnityEngine.UI.Text ObjTextTiles;
	UnityEngine.UI.Text ObjTextTime;
	UnityEngine.UI.Text ObjTextBest;
	UnityEngine.UI.Text ObjTextFinal;

	GameObject ObjButtonLock0;
	GameObject ObjButtonLock1;

    /// <summary>
    /// When true, Checkray rejects picks on "M" objects whose shape id differs from
    /// MakeCube.TouchLocShape.
    /// </summary>
    public static bool  LockStatusFlag;
	/// <summary>
	/// Request slot for other classes: 1 unlocks, 2 locks; the next Update applies it and resets it
	/// to 0.
	/// </summary>
	public static int  ReqSetLockStatus = 0;

	
	Quaternion quatAng;
	float  MaxScore=0;
	int FinalMessCount=0;
	/// <summary>
	/// While positive, each Update moves closestDistance1 by 0.1125, bounded at 8 and 50.
	/// </summary>
	float SetZoomInTime;
	float SetZoomOutTime;
	
	/// <summary>
	/// Zero-based level index; SelLevel1 is the one-based number shown to the player.
	/// </summary>
	int SelLevel0;
	int SelLevel1;
	int SelThemes0;
	int SelThemes1;
	int SelModernMode;

	/// <summary>
	/// Slot count-1 holds the button image for that many remaining uses; only one is active at a
	/// time.
	/// </summary>
	GameObject[] ObjButtonHint1 = new GameObject[6];
	GameObject[] ObjButtonReshuffle1 = new GameObject[4];

	int ReshuffleCounto = -1;
	int HintCounto = -1;

	/// <summary>
	/// Countdown the RunStep states wait on before acting.
	/// </summary>
	float StepCount;
	/// <summary>
	/// Current state; Start sets 1000, the first state reached.
	/// </summary>
	int RunStep;
///////////////////////////////////
//----------------------------------------------------------------------
	public Camera _camPlayer;
	Ray _ray;
	RaycastHit _rayhit;
	/// <summary>
	/// Cooldown after a click or button press during which Checkray ignores new clicks.
	/// </summary>
	float  CheckRayTime = 0;
	/// <summary>
	/// Set to 0.25 by a click; while positive, CheckMouse skips scroll and drag handling.
	/// </summary>
	float  CheckTouchTime = 0;
	/// <summary>
	/// Blocks all touch handling for 3 seconds after Start, until state 1011 sets it to -1.
	/// </summary>
	float  CheckTouchTime1 = 3.0f;
	/// <summary>
	/// Checkray compares its y with Input.mousePosition, so picks count only below this screen
	/// height.
	/// </summary>
	Vector3 PanelLimitPos = new Vector3(0f, 0f, 0f);
//----------------------------------------------------------------------
	public static int EnPairCount = 0;
	public static int ReshuffleCount = 0;
	public static int HintCount = 0;
//----------------------------------------------------------------------
	Touch ScrTouch0;
	Touch ScrTouch1;
	/// <summary>
	/// Finger distance at the last applied zoom step, used as the pinch baseline.
	/// </summary>
	float  ScrTouchDistanceo;
	Touch ScrTouchDistance;

	Vector3 initialTouch0Position; // screen coordinates. 
	Vector3 initialTouch1Position; // screen coordinates. 
	Vector3 initialCameraPosition;
	Vector3 initialMidPointScreen;
	
	/// <summary>
	/// True once a pinch baseline has been captured; cleared whenever finger count is not two.
	/// </summary>
	bool ScrZoom;
	bool ScrMove;
	bool ScrRot;
	
	bool OneTouchFlag=false;
	float cvalx,cvaly;
	float RotXStepVal;
	
	//----------------------------------------------------------------------
	bool   MouseDownFlag;
	/// <summary>
	/// Grows while exactly one finger is down; reset by two or zero touches.
	/// </summary>
	float  RotRepeatTime=0;
	//----------------------------------------------------------------------
	bool   GetACardFlag = false;
	GameObject FinalDialogObject;

	TextMesh FinalMessagetext;
	/// <summary>
	/// Drawn in red by OnGUI every call; cleared in Start.
	/// </summary>
	static public string ErrorMessage = string.Empty;

	/// <summary>
	/// Seconds left for the on-screen message; during the last second it fades.
	/// </summary>
	float  ShowMessageTime;
	//----------------------------------------------------------------------
	GameObject SeledExpFinal;
	/// <summary>
	/// Set elsewhere; the next Update shows message 1 for 5 seconds and clears it.
	/// </summary>
	public static bool UnablePairFlag;
	/// <summary>
	/// Time carried over from a resumed game, added to the live run time in ShowUI.
	/// </summary>
	float RecordLastTime = 0;
	GUIStyle gsBottomBar = new GUIStyle();
	string Language;

///////////////////////////////////
	void Start()
	{
		//---------------------------------------------------
		CubeManager = GameObject.Find("Scripts");
		
		// Portrait screens give values below 1, for example 1080x1920 gives 0.5625.
		RateWH = (float)Screen.width/Screen.height;
		ScaleRateX = Screen.width/1920f;
		ScaleRateY = Screen.height/1080f;
		
		Language = StartScript.Language;
		
		//---------------------------------------------------
		InitFinalDialog();
		//---------------------------------------------------
		InitGuiPanel();
		
		// 0.65 separates tall phones from wider screens: 0.5625 takes the 1080 bar, 768x1024
		// (0.75) takes the 768 bar.
		if(RateWH >= 0.65f){
			 gsBottomBar.normal.background = myGUI_BottomBar768;
		}
		else {
			 gsBottomBar.normal.background = myGUI_BottomBar1080;
		}
	
		//---------------------------------------------------
		smallFont = new GUIStyle();
		smallFont.normal.textColor = new Color(1f,1f,1f,0.85f);
		// A 1280-wide screen gives 52*0.667, so font size 34.
		smallFont.fontSize = (int)(52f*ScaleRateX);
		//---------------------------------------------------
		AlertFont = new GUIStyle();
		AlertFont.normal.textColor = new Color(1f,0f,0f,0.85f);
		AlertFont.fontSize = (int)(120f*ScaleRateX);
	 
		StartScript.BannerViewCloseFlag = true;

		SelThemes0 = MenuScript.SelThemes;
		SelThemes1 = MenuScript.SelThemes +1;
		SelLevel0 = MenuScript.SelLevelB;
		SelLevel1 = SelLevel0 +1;

		Debug.Log("Play  Start "+SelLevel0);
		//---------------------------------------------------
		InternetExistFlag = MenuScript.InternetExistFlag;
		// Starting camera distance per theme: 17 for theme 0, 18 for theme 1, 19 for any other.
		float val = 19;
		switch(SelThemes0)
		{
			case 0: val = 17; break;
			case 1: val = 18; break;
		}
		ProtectCameraFromWallClip.closestDistance1 = val;
		
		// Loads the best time for the theme and level chosen in the menu.
		ReadRecord(SelThemes0,SelLevel0);
		//---------------------------------------------------
		ErrorMessage = string.Empty;
		 
		QuitMode = false;
		GameOverType = 0;
		CheckTouchTime1 = 3.0f;
		
		// State 1000 waits this short delay before building the UI.
		StepCount = 0.015f;
		RunStep = 1000;
	}
////---------------------------------------------------------------------
	void Update()
	{
		// Runs before any early return so messages keep fading on every frame.
		UpdateShowMessage(Time.deltaTime);
		
		if (ReqSetLockStatus ==1) { 
			SetButtonLockStatus(false);
			ReqSetLockStatus = 0;
		}
		else if (ReqSetLockStatus ==2) { 
			SetButtonLockStatus(true);
			ReqSetLockStatus = 0;
		}
		//---------------------------------------------------
		if(GameOverType == 0 && StartRunFlag) {
			if(MakeCube.FinalFlag){
				GameOverType = 1;
				RunStep = 10000;
				return;
			}
		}
		//---------------------------------------------------
		if(KeyBusyTime >=0.0) KeyBusyTime -= Time.deltaTime;
		if(BusyTime >=0.0) BusyTime -= Time.deltaTime;

		// Over 0.5 seconds at 60 frames per second this adds about 30*0.1125 = 3.4 units, so the
		// amount depends on frame rate.
		if(SetZoomOutTime > 0) {
			SetZoomOutTime -= Time.deltaTime;
			if(ProtectCameraFromWallClip.closestDistance1 < 50f) {
				ProtectCameraFromWallClip.closestDistance1 += 0.225f*0.5f;
			}
		}
		if(SetZoomInTime > 0) {
			SetZoomInTime -= Time.deltaTime;
			if(ProtectCameraFromWallClip.closestDistance1 > 8f) {
				ProtectCameraFromWallClip.closestDistance1 -= 0.225f*0.5f;
			}
		}
		//--------------------------------------------------
		if (SelMenuFunction > 0)
		{
			switch (SelMenuFunction)
			{
			//.............................................
			case 91:
				SelMenuFunction = 0;
				KeyBusyTime = 0.5f;
				QuitMode = true;
				
				// Clearing the saved marker keeps the reloaded scene from resuming the old board.
				ClearProgress();
				Debug.Log("Play Again");
				Application.LoadLevel("MainGame");
				
				break;

			//.............................................
			case 90:
				SelMenuFunction = 0;
				KeyBusyTime = 0.5f;
				QuitMode = true;
				StartScript.BannerViewReloadFlag = true;
				
				// Leaving mid-game with cards left saves a snapshot and returns to the menu;
				// otherwise the snapshot is cleared and the level list is loaded.
				if(GameOverType == 0 && MakeCube.CardDefAmount > 0) {
					WriteProgress();
					Application.LoadLevel("Menu");
					return;
				}
				
				ClearProgress();
				MenuScript.SelContinue = false;
				Application.LoadLevel("LevelChallenge");
				
				break;

			//.............................................
			case 4:
				SelMenuFunction = 0;
				
				// Zero means none left; the count drops before SetHint is sent so the button shows
				// the remaining uses.
				if(HintCount ==0) {
					break;
				}
				
				if(HintCount>0) HintCount--;
				SetButtonHintStatus(HintCount);
				
				CubeManager.SendMessage("SetHint", 0,SendMessageOptions.DontRequireReceiver);
				
				break;
			//.............................................
			case 5:
				SelMenuFunction = 0;
				if(ReshuffleCount ==0) {
					break;
				}
					
				// Same pattern as hints: decrement, update the button, then ask the board to
				// reshuffle.
				if(ReshuffleCount>0) ReshuffleCount--;
				SetButtonReshuffleStatus(ReshuffleCount);
				
				CubeManager.SendMessage("SetReshuffle", 0,SendMessageOptions.DontRequireReceiver);
				
				break;
				
			//.............................................
			case 70:
				SelMenuFunction = 0;
				SetZoomOutTime = 0.5f;
				
				break;
			
			//.............................................
			case 71:
				SelMenuFunction = 0;
				SetZoomInTime = 0.5f;
				
				break;
			 
			}
		}
		//---------------------------------------------------
		if(StepCount >= 0.0) StepCount -= Time.deltaTime;


		// Normal path: 1000, then 1001 for a new board or 1002 for a resumed one, 1010 spin-in,
		// 1011 enable input, then 1012, which has no case and idles; the finish path is 10000,
		// 10001, then 10002, which also idles.
		switch (RunStep)
		{
		//-------------------------------------
		case 0:
			BusyTime = -1.0f;
			StartRunFlag = false;
			RunStep++;
			FreeLookCam.RotXVal-=45.0f;
			break;
		//-------------------------------------
		case 1:
			RunStep++;
			break;
		//-------------------------------------
		case 1000:
			if(StepCount>0f) break;
			
			ShowUI_OneTime();
			
			// On a resume, a successful ReadProgress keeps the saved hint and reshuffle counts,
			// while a failed one leaves RandomFlag true so the defaults below apply; either way
			// the level becomes MakeCube.RecordLastLevel and state 1002 follows.
			bool RandomFlag = true;
			if(MenuScript.SelContinue == false)
			{
				RecordLastTime = 0f;
				RandomFlag = true;
				StepCount = 0.3f;
				RunStep = 1001;
			}
			else {
				if(ReadProgress() == false) MenuScript.SelContinue = false;
				else {
					RandomFlag = false;
				}
				SelLevel0 = MakeCube.RecordLastLevel;
				SelLevel1 = SelLevel0 +1;

				StepCount = 0.3f;
				RunStep = 1002;
			}
			if(RandomFlag) {
				HintCount = 5;
				ReshuffleCount = 3;
				// Levels 0-9 get 5 hints and 3 reshuffles, 10-49 get 3 and 2, 50 and up get 2 and
				// 1; for example SelLevel0 = 12 gives 3 hints.
				if(SelLevel0>49){
					HintCount = 2;
					ReshuffleCount = 1;
				}
				else if(SelLevel0>9){
					HintCount = 3;
					ReshuffleCount = 2;
				}
			}
			SetButtonHintStatus(HintCount);
			SetButtonReshuffleStatus(ReshuffleCount);

			// Cleared so a later scene load starts fresh unless the menu sets it again.
			MenuScript.SelContinue = false;
			
			break;
		//-------------------------------------
		case 1001:
			if(StepCount>0f) break;

			CubeManager.SendMessage("Start0", SelLevel0,SendMessageOptions.DontRequireReceiver);
			
			// Spin-in starts at RotXVal 0.9, then state 1010 adds a step that shrinks by 0.001 per
			// frame; over 1.1 seconds at 60 frames per second it falls from 0.3 to about 0.234.
			RotXStepVal = 0.3f;
			FreeLookCam.RotXVal = RotXStepVal*3f;
			GameOverType = 0;
			StepCount = 1.1f;
			RunStep = 1010;
			break;
		//-------------------------------------
		case 1002:
			if(StepCount>0f) break;

			CubeManager.SendMessage("StartContinue", SelLevel0,SendMessageOptions.DontRequireReceiver);
			
			RotXStepVal = 0.3f;
			FreeLookCam.RotXVal = RotXStepVal*3f;
			GameOverType = 0;
			StepCount = 1.1f;
			RunStep = 1010;
			break;
		//-------------------------------------
		case 1010:
			FreeLookCam.RotXVal += RotXStepVal;
			RotXStepVal -= 0.001f;
			
			if(StepCount>0f) break;
			
			// Setting 0 stops the camera rotation once the spin-in ends.
			FreeLookCam.RotXVal = 0;
			
			StepCount = 0.3f;
			RunStep++;
			break;
		//-------------------------------------
		case 1011:
			if(StepCount>0f) break;
			
			// Input opens here: a 0.1-second grace, touch allowed at once, and StartRunFlag true
			// so OnGUI stops resetting StartRunTime and the clock starts.
			BusyTime = 0.1f;
			CheckTouchTime1 = -1.0f;
			StepCount = 1.0f;
			
			StartRunFlag = true;
			StepCount = -1.0f;
			RunStep++;
			break;
		//-------------------------------------
		case 10000:
			GameOverType = 1;
			// CurrentRunTime is already frozen, because ShowUI updates it only while GameOverType
			// is 0.
			WriteRecord(SelThemes0, SelLevel0, CurrentRunTime);
	 
			StepCount = 0.5f;
			RunStep++;
			break;
		//-------------------------------------
		case 10001:
			// The final dialog appears 0.5 seconds after the record is written, showing the frozen
			// time.
			if(StepCount>0f) break;
			GameOverType = 2;
			ShowFinalDialog();
			StepCount = 1f;
			
			StartRunFlag = true;
			 
			StepCount = -1.0f;
			RunStep++;
			//-------------------------------------
			break;
		//-------------------------------------
		}
	}
 
//=======================================================
//=== TOUCH
//=======================================================
	void CheckTouch()
	{
		if(CheckTouchTime>=0.0) CheckTouchTime -= Time.deltaTime;
		
		// Touch is ignored entirely until this startup delay has run out.
		if(CheckTouchTime1 >=0.0){
			CheckTouchTime1 -= Time.deltaTime;
			return;
		}
		
		if(Input.touchCount == 1)
		{
			// One finger clears the pinch state so the next pinch captures a fresh baseline.
			ScrTouch0 = Input.GetTouch(0);
			ScrZoom = false;
			ScrMove = false;
			RotRepeatTime += Time.deltaTime;
		}

 
		else if(Input.touchCount == 2)
		{
			ScrRot = false;
			RotRepeatTime = 0;
			ScrTouch0 = Input.GetTouch(0);
			ScrTouch1 = Input.GetTouch(1);
 
			// The first pinch frame only records the baseline; later frames compare against it.
			if (ScrZoom==false)
			{
				initialTouch0Position = ScrTouch0.position;
				initialTouch1Position = ScrTouch1.position;
				initialCameraPosition = Camera.main.transform.position;
				initialMidPointScreen = (ScrTouch0.position+ScrTouch1.position)/2;
				ScrTouchDistanceo = Vector3.Distance(initialTouch0Position, initialTouch1Position);
				ScrZoom = true;
				
			}
			else
			{
				float  touchDistance = Vector3.Distance(ScrTouch0.position, ScrTouch1.position);
				float  zoomDelta = touchDistance-ScrTouchDistanceo;
				float  ctog = 1.85f; 
				// Moves under 1.85 pixels are ignored; spreading fingers lowers closestDistance1
				// (zoom in) while it is above 8, pinching raises it while below 100; for example
				// spreading 40 pixels lowers it by 1.4, and the baseline then moves to the current
				// positions.
				if(Mathf.Abs(zoomDelta) > ctog){
					float val = ProtectCameraFromWallClip.closestDistance1;

					if (zoomDelta > 0 && val > 8f) {
						ProtectCameraFromWallClip.closestDistance1 -= zoomDelta * 0.035f;
					}
					if (zoomDelta < 0  && val < 100.0f) {
						ProtectCameraFromWallClip.closestDistance1 -= zoomDelta * 0.035f;
					}
					
					ScrTouchDistanceo = touchDistance;
					
					initialTouch0Position = ScrTouch0.position;
					initialTouch1Position = ScrTouch1.position;
					initialMidPointScreen = (ScrTouch0.position+ScrTouch1.position)/2;
					ScrMove = false;
				}
			}
		}
		else
		{
			// Zero, or three or more, touches reset all gesture state.
			RotRepeatTime = 0;
			ScrRot = false;
			ScrZoom = false;
			ScrMove = false;
			OneTouchFlag = false;
		}
	}
 
//=======================================================
//=== MOUSE
//=======================================================
	void CheckMouse() {
		// Releasing after a board click blocks picks for 0.25 seconds and restores the 0.75
		// threshold, so the next drag needs a larger move to start rotating.
		if(Input.GetMouseButtonUp(0)) {
			if(MouseDownFlag == true){
				GetACardFlag = false;
				CheckRayTime = 0.25f;
				
				MoveEnableVal = 0.75f;
			}
			MouseDownFlag = false;
			
		}
		// CheckTouch also counts this timer down, so both calls shorten it.
		if (CheckTouchTime >= 0.0)
		{
			CheckTouchTime -= Time.deltaTime;
			return;
		}
		//---------------------------------------------------------
		if (Input.GetAxis("Mouse ScrollWheel") > 0f ) // forward
		{
			// Each call scales the distance by 0.99 or 1.01, bounded at 5 and 150.
			if(ProtectCameraFromWallClip.closestDistance1 > 5f){
				ProtectCameraFromWallClip.closestDistance1 *= 0.99f;
			}
		}
		if (Input.GetAxis("Mouse ScrollWheel") < 0f) // backwards
		{
			if(ProtectCameraFromWallClip.closestDistance1 < 150f){
				ProtectCameraFromWallClip.closestDistance1 *= 1.01f;
			}
		}
		//---------------------------------------------------------
		if(MouseDownFlag == true){
			
			float  mouseX = CrossPlatformInputManager.GetAxis("Mouse X");
			float  mouseY = CrossPlatformInputManager.GetAxis("Mouse Y");
			
			float  amouseX = Mathf.Abs(mouseX);
			float  amouseY = Mathf.Abs(mouseY);

			if(amouseX >MoveEnableVal && amouseX <7.5f) { 
				FreeLookCam.RotXVal = mouseX*1.25f;
				MoveEnableVal = 0.1f;
			}
			if(amouseY >MoveEnableVal && amouseY <7.5f) { 
				FreeLookCam.RotYVal = mouseY*1.25f;
				MoveEnableVal = 0.1f;
			}
		}
		else {
			FreeLookCam.RotXVal = 0;
			FreeLookCam.RotYVal = 0;
		}
	}
	
//=======================================================
//=== CHECKRAY
//=======================================================
	float MoveEnableVal = 0.75f;
	
	void Checkray()
	{
		// Picks are ignored before play starts, during button debounce and during the click
		// cooldown.
		if(StartRunFlag == false) return;
		if(KeyBusyTime >0.0) return;

		if(CheckRayTime>=0.0){
			CheckRayTime -= Time.deltaTime;
			return;
		}
		

		if(Input.GetMouseButtonDown(0))
		{
			GetACardFlag = false;
			// A click also starts a drag for CheckMouse and sets both cooldowns so the same press
			// is not handled twice.
			MouseDownFlag = true;
			
			CheckRayTime = 0.25f;
			CheckTouchTime = 0.25f;
 
			_ray = _camPlayer.ScreenPointToRay(Input.mousePosition);
			Debug.Log("Checkray="+Input.mousePosition);

			if(Physics.Raycast(_ray.origin,_ray.direction, out _rayhit, _fDistance))
			{
				GetACardFlag = true;
				
				string str = _rayhit.collider.gameObject.name;
				Debug.Log("str="+str+"  "+Input.mousePosition+" "+PanelLimitPos);
				//---------------------------
				if(Input.mousePosition.y <PanelLimitPos.y) {
				
				
					// Object names starting with 'M' carry a shape id; with the lock on, a
					// different shape shows message 3 for 5 seconds and the pick is dropped.
					switch(str[0])
					{
					case 'M':
					 
						int shapeId = GetShapeId(str);
						
						if(LockStatusFlag==true && MakeCube.TouchLocShape != shapeId) {
							ShowMessageStart(3,1.0f,5f);
							return;
						}
						break;

					//---------------------
					default:
						break;
					}
			
					// A long message left over is cut to 0.01 seconds so the next Update clears
					// it.
					if(ShowMessageTime > 0.5f) ShowMessageTime = 0.01f;
		 
					// The full object name is forwarded so the board can identify the pick.
					CubeManager.SendMessage("SeledObject", str,SendMessageOptions.DontRequireReceiver);
				}
			}
			return;
		}
	}
//-----------------------------------------------------------------------------
	void CheckKeyboard()
	{
		// Bounds are checked before the 0.35 step, so the value can end slightly past them, for
		// example 29.9 becomes 30.25.
		if(Input.GetKeyDown(KeyCode.PageUp)){
			if(ProtectCameraFromWallClip.closestDistance1 > 8f) ProtectCameraFromWallClip.closestDistance1 -= 0.35f;
		}
		if(Input.GetKeyDown(KeyCode.PageDown)){
			if(ProtectCameraFromWallClip.closestDistance1 < 30f) ProtectCameraFromWallClip.closestDistance1 += 0.35f;
		}

	}

//----------------------------------------------------
	int GetShapeId(string str)
	{
		// Names need at least seven ':'-separated fields, otherwise -1; for example
		// "M:12:a:b:c:d:e" gives 12 from the second field.
		string[] st = str.Split(':');
		
		int vallen = st.Length;
		if( vallen < 7 ) return (-1);
		int val = Str2Int(st[1]);
		
		return val;
	}
	int Str2Int(string i) 
	{
		// Each character adds its code minus 48 after multiplying the total by 10, so "12" gives
		// 1*10+2; only ASCII digits produce a plain number.
		int j = 0;
		for(int k=0; k< i.Length; k++) 
		{
			j = 10*j + (i[k] - 48);
		}
		return j;
	}
//=======================================================
//InitGuiPanel
//=======================================================
 
	void InitGuiPanel()
	{
		ObjTextMessage = GameObject.Find("Canvas/UiPanel/TextMessage").GetComponent<UnityEngine.UI.Text>();
	
		 
		ObjButtonLock0 = GameObject.Find("ButtonLock0");
		ObjButtonLock1 = GameObject.Find("ButtonLock1");
		// Starting unlocked also resets the static LockStatusFlag left from an earlier scene.
		SetButtonLockStatus(false);
		
		ObjButtonHint1[0] = GameObject.Find("ButtonHint1");
		ObjButtonHint1[1] = GameObject.Find("ButtonHint2");
		ObjButtonHint1[2] = GameObject.Find("ButtonHint3");
		ObjButtonHint1[3] = GameObject.Find("ButtonHint4");
		ObjButtonHint1[4] = GameObject.Find("ButtonHint5");
 
		ObjButtonReshuffle1[0] = GameObject.Find("ButtonReshuffle1");
		ObjButtonReshuffle1[1] = GameObject.Find("ButtonReshuffle2");
		ObjButtonReshuffle1[2] = GameObject.Find("ButtonReshuffle3");
 
		 
 
		ObjTextLevel = GameObject.Find("TextLevel").GetComponent<UnityEngine.UI.Text>();
		ObjTextTiles = GameObject.Find("TextTiles").GetComponent<UnityEngine.UI.Text>();
		ObjTextTime = GameObject.Find("TextTime").GetComponent<UnityEngine.UI.Text>();
		ObjTextBest = GameObject.Find("TextBest").GetComponent<UnityEngine.UI.Text>();
		
		// A very large y is the starting limit; the PanelLimit object's position then overwrites
		// it.
		PanelLimitPos.y = 999999.0f;
		GameObject obj = GameObject.Find("PanelLimit").gameObject;
		if(obj != null) {
			Debug.Log("InitGuiPanel "+obj.transform.position);
			PanelLimitPos = obj.transform.position;
		}
		//---------------------------------------------------------
		//---------------------------------------------------------
		ObjTextMessage.text = string.Empty;
		ObjTextLevel.text = string.Empty;
		ObjTextTiles.text = string.Empty;
		ObjTextTime.text = string.Empty;
		ObjTextBest.text = string.Empty;
	}
//------------------------------------
	void SetButtonLockStatus(bool flag)
	{
		// Exactly one of the two lock images is active, and the static flag is kept in step with
		// it.
		if(flag == false){
			ObjButtonLock0.SetActive(true);
			ObjButtonLock1.SetActive(false);
		}
		else{
			ObjButtonLock0.SetActive(false);
			ObjButtonLock1.SetActive(true);
		}
		LockStatusFlag = flag;
	}
//------------------------------------
	void SetButtonHintStatus(int res)
	{
		// All images are hidden, then the one for the remaining count is shown; 3 hints shows
		// ButtonHint3, and 0 shows none.
		ObjButtonHint1[0].SetActive(false);
		ObjButtonHint1[1].SetActive(false);
		ObjButtonHint1[2].SetActive(false);
		ObjButtonHint1[3].SetActive(false);
		ObjButtonHint1[4].SetActive(false);
		if(res == 0) return;
		ObjButtonHint1[res-1].SetActive(true);
	}

	void SetButtonReshuffleStatus(int res)
	{
		ObjButtonReshuffle1[0].SetActive(false);
		ObjButtonReshuffle1[1].SetActive(false);
		ObjButtonReshuffle1[2].SetActive(false);
		if(res == 0) return;
		ObjButtonReshuffle1[res-1].SetActive(true);
	}
	

//------------------------------------
	void SetHintGuiPanel()
	{}
//------------------------------------
	void SetReshuffleGuiPanel()
	{}
 
	void ShowMessageStart(int idx, float size, float ret)
	{
		string str = string.Empty;

		// Only ids 1 and 3 have text; any other id returns without changing the message.
		switch (idx)
		{
		case 1:
			if(Language=="Chinese") str = "此區域無可選擇的牌\n請先選擇其它區域";
			else str = "No available now.\nChoose other area.";
			break;
		case 3:
			if(Language=="Chinese") str = "己鎖定，如要選其它區請先解鎖";
			else str = "Locked!!\nUnlock it,\nand then you can choose other area.";
			break;
			
		default:
			return;
		}
		
		ObjTextMessage.text = str;
		// The message is scaled to 0.9 times size, made fully opaque and kept for ret seconds.
		ObjTextMessage.transform.localScale = new Vector3(size*0.9f, size*0.9f, size*0.9f);
		
		Color c = ObjTextMessage.color;
		c.a = 1f;
		ObjTextMessage.color = c;

		ShowMessageTime = ret;
	}
//---------------------------------------------------------------------
	void UpdateShowMessage(float dtime)
	{
		if(UnablePairFlag) {
			UnablePairFlag = false;

			ShowMessageStart(1, 1, 5f);
		}
		
		if(ShowMessageTime  > 0) {
			ShowMessageTime -= dtime;
			
			// In the last second alpha drops 0.03 per Update, reaching zero after about 34 frames;
			// the text is cleared when time runs out.
			if(ShowMessageTime < 1.0f) {
				Color c = ObjTextMessage.color;
				c.a -= 0.03f;
				if(c.a  <0.0) c.a = 0.0f;
				ObjTextMessage.color = c;
			}
			
			if(ShowMessageTime  <= 0) {
				ObjTextMessage.text = string.Empty;
			}
		}
		//---------------------------------------------------------
	}
 

	//------------------------------------------
	public void OnButtonLock(int res)
	{
		if (GameOverType > 0) return;
		if (KeyBusyTime > 0) return;
		// 0 locks and any other value unlocks.
		if(res == 0){
			SetButtonLockStatus(true);
		}
		else {
			SetButtonLockStatus(false);
		}
		KeyBusyTime = 0.75f;
	}

//---------
	public void OnButtonAgain()
	{
		// Set before the debounce check so the click that pressed the UI button is not also taken
		// as a board pick.
		CheckRayTime = 0.25f;

		if (KeyBusyTime > 0) return;
		SelMenuFunction = 91;

		KeyBusyTime = 0.75f;
	}
	 

	public void OnButtonExit()
	{
		// Exit has no game-over check, so it also works from the final dialog.
		if (KeyBusyTime > 0) return;
		SelMenuFunction = 90;

		KeyBusyTime = 0.75f;
	}

	public void OnButtonHint()
	{
		if (GameOverType > 0) return;
		
		Debug.Log("OnButtonHint");
		CheckRayTime = 0.25f;
		if (KeyBusyTime > 0) return;
		SelMenuFunction = 4;

		KeyBusyTime = 1.75f;
	}

	public void OnButtonReshuffle()
	{
		if (GameOverType > 0) return;
		
		Debug.Log("OnButtonReshuffle");
		CheckRayTime = 0.25f;
		if (KeyBusyTime > 0) return;
		
		SelMenuFunction = 5;

		KeyBusyTime = 1.75f;
	}


//-----------------

	void ShowUI_OneTime()
	{
		// Shows the one-based level and the best time only when one of 5 seconds or more exists.
		ObjTextLevel.text = string.Empty+SelLevel1;
		if(RecordTime >= 5.0) ObjTextBest.text = RecordTimeFormatted;
		else ObjTextBest.text = string.Empty;
	}
	
	void ShowUI()
	{
		//-----------------
		if(GameOverType==0){
			float runtime = Time.time - StartRunTime;
			// Time updates only below 6000 seconds (100 minutes); beyond that it holds its last
			// value.
			if(runtime<(10*60.0f*10.0f)) CurrentRunTime = runtime + RecordLastTime;
		}
		System.TimeSpan sectime = System.TimeSpan.FromSeconds(CurrentRunTime);
		// Hours are folded into minutes: 3725 seconds is 1 h 2 m 5 s and shows "62:05".
		FinalTimeFormatted = string.Format("{0:D2}:{1:D2}", ((sectime.Hours * 60 + sectime.Minutes)),sectime.Seconds);
		
		// Shown as selected/total(pairs).
		ObjTextTiles.text = MakeCube.CardSeledAmount+"/"+MakeCube.CardAmount+"("+EnPairCount+")";
		ObjTextTime.text = FinalTimeFormatted;
	}
//=============================================================
// ON_GUI
//=============================================================
	void OnGUI()
	{
		GUI.skin = skin;	
		// OnGUI can run more than once per frame, once per GUI event, so the polled methods and
		// their Time.deltaTime countdowns may run several times per frame.
		if(StartRunFlag == false) StartRunTime = Time.time;
		if(StartRunFlag==true){
			if(BusyTime<=0.0) {
				CheckKeyboard();
				Checkray();
				CheckMouse();
				CheckTouch();
			}
		}
		ShowUI();
		GUI.Label(new Rect(Screen.width*0.25f,100f,200,100), ErrorMessage,AlertFont);
	 
	}
 
 
//=======================================================
//=== InitFinalDialog
//=======================================================
	void InitFinalDialog()
	{
		// GameObject.Find does not return inactive objects, so the panel is found before it is
		// hidden.
		FinalDialogObject = GameObject.Find("FinalPanal"); 
		ObjTextFinal = GameObject.Find("FinalPanal/TextFinal").GetComponent<UnityEngine.UI.Text>();
		
		ObjTextFinal.text = string.Empty;
		FinalDialogObject.SetActive(false);
	}
	void ShowFinalDialog()
	{
		FinalDialogObject.SetActive(true);
		ObjTextFinal.text = FinalTimeFormatted;
	}
	
	void CreateExpFinal(string str)
	{
		Object prefab;
		Vector3 pos = new Vector3(0f, 0f, 0f);
 
		// The effect prefab is loaded from Resources and placed under the final panel, 3 units
		// toward the camera.
		prefab = Resources.Load("Playing/Eff_Heal_1_loop");
		SeledExpFinal = Instantiate(prefab, pos, quatAng) as GameObject;
		SeledExpFinal.transform.parent = FinalDialogObject.transform;
		SeledExpFinal.transform.localPosition = new Vector3(0, 0, -3);
	}

//=============================================================
	void ReadRecord(int ret, int rel)
	{
		// Key format is "RecordTime{theme}_{level}"; a missing key reads as 0, which
		// ShowUI_OneTime treats as no record.
		string recordid = "RecordTime"+ret+"_"+rel;
		RecordTime = PlayerPrefs.GetFloat(recordid);
		
		System.TimeSpan sectime = System.TimeSpan.FromSeconds(RecordTime);
		RecordTimeFormatted = string.Format("{0:D2}:{1:D2}", ((sectime.Hours * 60 + sectime.Minutes)),sectime.Seconds);
		
	}
	void WriteRecord(int ret, int rel, float val)
	{
		// Runs under 5 seconds are not stored; a stored value under 2 counts as empty, and
		// otherwise only a faster time replaces it, so 80 replaces 95 but 100 does not.
		if(val < 5.0f) return;
		
		string recordid = "RecordTime"+ret+"_"+rel;
		
		float resval = PlayerPrefs.GetFloat(recordid);
		if( resval <2.0f || val < resval){
			PlayerPrefs.SetFloat(recordid, val);
			
			System.TimeSpan sectime = System.TimeSpan.FromSeconds(val);
			RecordTimeFormatted = string.Format("{0:D2}:{1:D2}", ((sectime.Hours * 60 + sectime.Minutes)),sectime.Seconds);
		
		//----------------
		}
		
		recordid = "RecordCount"+ret+"_"+rel;
		
		// Per-level clear count, capped at 999999.
		int countval = PlayerPrefs.GetInt(recordid);
		if(countval<999999) {
			countval ++;
			PlayerPrefs.SetInt(recordid, countval);
		}

		// A cleared level of theme 0 opens the next one in the level challenge.
		if(ret == 0 && rel >= PlayerPrefs.GetInt("RunMaxLevel")) PlayerPrefs.SetInt("RunMaxLevel", rel+1);
		Debug.Log("Write b "+rel+" "+val+" "+MenuScript.RunMaxSubLevelB);
	}

//-------------------------------------------
	bool ReadProgress()
	{
		int i;
	 
		string recordid;
		string modestr = string.Empty;
		int resval;
		
		
		// Marker 99 means WriteProgress saved a snapshot; any other value means there is nothing
		// to resume.
		recordid = "RecordLastCheck";
		resval = PlayerPrefs.GetInt(recordid);
		if(resval != 99) {
			MakeCube.RecordLastLevel = -1;
			RecordLastTime = 0;
			return false; 
		}
		
		recordid = "RecordLastLevel";
		resval = PlayerPrefs.GetInt(recordid);
		// A negative saved level still restores the board characters but reports failure.
		if(resval < 0) {
			modestr = PlayerPrefs.GetString("RecordProgressVal");
			int vallen1 = modestr.Length;
			for(i=0;i<vallen1;i++){
				MakeCube.RemarkCubeExistVal[i] = modestr[i];
			}
			
			MakeCube.RecordLastLevel = -1;
			RecordLastTime = 0;
			return false; 
		}

		MakeCube.RecordLastLevel = resval;
		
		float floatlast = PlayerPrefs.GetFloat("RecordLastTime");
		// A negative saved time is clamped to 0 before it is added to the new run.
		if(floatlast<0) floatlast = 0;
		RecordLastTime = floatlast;
		//-------------------------------------------------------------
		recordid = "RecordProgressVal";
		modestr = PlayerPrefs.GetString(recordid);
		
		int vallen = modestr.Length;
		HintCount = PlayerPrefs.GetInt("RecordHintCount");
		ReshuffleCount = PlayerPrefs.GetInt("RecordReshuffleCount");
		
		// Each saved character goes back into one slot of MakeCube.RemarkCubeExistVal, matching
		// WriteProgress, which appends one element per slot.
		for(i=0;i<vallen;i++){
			MakeCube.RemarkCubeExistVal[i] = modestr[i];
		}
		
		return true;
	}

	void ClearProgress()
	{
		string recordid;
		
		//-----------------------------
		recordid = "RecordLastCheck";
		// Only the marker is reset; the other keys stay but ReadProgress ignores them without the
		// marker.
		PlayerPrefs.SetInt(recordid, 0);
	}

	void WriteProgress()
	{
		int i;
 
		string modestr = string.Empty;
		//-----------------------------
		PlayerPrefs.SetInt("RecordLastCheck", 99);
		
		//-----------------------------
		PlayerPrefs.SetInt("RecordLastLevel", SelLevel0);

		PlayerPrefs.SetFloat("RecordLastTime", CurrentRunTime);
		PlayerPrefs.SetInt("RecordHintCount", HintCount);
		PlayerPrefs.SetInt("RecordReshuffleCount", ReshuffleCount);

		int vallen = MakeCube.RemarkCubeExistVal.Length;
		
		for(i=0;i<vallen;i++){
			modestr += MakeCube.RemarkCubeExistVal[i];
		}

		PlayerPrefs.SetString("RecordProgressVal",modestr);

		Debug.Log("WriteProgress = "+SelLevel0+" "+CurrentRunTime+" "+modestr);
	}

}
