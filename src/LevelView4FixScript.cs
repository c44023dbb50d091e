/*
 * Runs a level-select scene for themes 0 to 3 that picks levels through public calls instead of
 * raycasts. Update runs the RunStep machine: step 1000 loads records and spawns the theme's title
 * prefab. SelectItem stores the chosen level in MenuScript and sets step 9000, which loads
 * MainGame, while OnButtomHome sets 9900, which loads Menu. BusyTime makes both entry points
 * ignore calls for one second after each accepted call.
 */
using UnityEngine;
using System;

public class LevelView4FixScript : MonoBehaviour
{
		private GameObject MenuNameObj;

		/// <summary>
		/// Per-theme level counts, indexed by SelThemes and only logged here.
		/// </summary>
		static public int[] MaxLevel = { 20, 30, 40, 40 };

	
		public static int RunStep = 0;
		public static float[] RecordTime = new float[250];
		public static int[] RecordCount = new int[250];
		private float StepCount;
		private bool InternetExistFlag;
		private int SelPage;
		private int SelThemes;
		private float BusyTime;

	void Awake ()
	{
		MenuScript.SelLevel[0] = 0;
		MenuScript.SelLevel[1] = 0;
		MenuScript.SelLevel[2] = 0;
		// Copied in Awake so SelectItem can write the same page back.
		SelPage = MenuScript.SelPage;
		SelThemes = MenuScript.SelThemes;
	}
	
	void Start ()
	{
		
		
		InternetExistFlag = MenuScript.InternetExistFlag;
				
		ReadRecord (MenuScript.SelThemes);					//第幾大關
		
		Debug.Log ("Clicked!" + MaxLevel [MenuScript.SelThemes] + " " + SelThemes);
		
		StepCount = 0.1f;
		
		RunStep = 1000;
		}
	
	void Update ()
	{
		if (BusyTime >= 0) {
			BusyTime -= Time.deltaTime;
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
			break;
		

			
			case 9000:
				// SelectItem sets StepCount to -0.3, so this passes on the next frame.
				if( StepCount > 0) break;
				RunStep = 9999;
				Application.LoadLevel ("MainGame");
			break;
			
			case 9900:					//回到Menu
				RunStep = 9999;
				Application.LoadLevel ("Menu");
				RunStep = 9999;
			break;

		}
		
		if( Input.GetKeyDown(KeyCode.Escape)) { 	//回到Menu
			Application.LoadLevel ("Menu");
		}
	
	}
	
					//回滾時間 分數紀錄
	private void ReadRecord(int ret)
	{
		string tk;
		// Uses the same keys and clamping as the level-select scene.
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
	/// Same rule: times under 5 seconds are ignored, faster times replace the stored one, and the
	/// count rises up to 999999.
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
		string filepath = string.Empty;
		float ww = Screen.width / 2.0f;
		float hh = 5f;
				
		//以下移動
		hh -= 500.0f;
				
		if (MenuNameObj != null) {
			UnityEngine.Object.Destroy (MenuNameObj);
		}
		
		Vector3 tmp = new Vector3 (0, -494.8f, -2.7f);
		// A theme outside 0 to 3 leaves filepath empty.
		switch( rep)
		{
			case 0:
				filepath = "Level/LevelView4Fix/lv_1";
				break;
			case 1:
				filepath = "Level/LevelView4Fix/lv_2";
				break;
			case 2:
				filepath = "Level/LevelView4Fix/lv_3";
				break;
			case 3:
				filepath = "Level/LevelView4Fix/lv_4";
				break;
		}
		var pb = Resources.Load(filepath);
		MenuNameObj = UnityEngine.Object.Instantiate (pb, tmp, Quaternion.identity) as GameObject;
	}
	
	public void OnButtomHome()
	{
		// BusyTime starts at 0, so the first call goes through.
		if( BusyTime > 0)	return;
		BusyTime = 1.0f;
		RunStep = 9900;
	}
	
	public void SelectItem(int rei)
	{
		if( BusyTime > 0)	return;
		BusyTime = 1.0f;
		Debug.Log ("SelectItem " + rei);
		// rei is the level index within the theme, starting at 0.
		MenuScript.SelLevelB = MenuScript.SelLevel [SelThemes] = rei;		//0 ~ n
		MenuScript.SelPage = SelPage;
		StepCount = -0.3f;
		RunStep = 9000;
	}
	
	void OnGUI()
	{
	}
}
