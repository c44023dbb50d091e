/*
 * Shows a one-off message. Another script sets the static String and StartFlag, and Update copies
 * the text into the "LevelMess" TextMesh. It then slides this object down 5 units and back up
 * before halting at step 1003.
 */
using UnityEngine;

public class PlayHintLevelMess : MonoBehaviour {

	GameObject LevelMessObject;

	GameObject LevelMessText1 ;
	TextMesh LevelMessTextMesh1;
	
	GameObject LevelMessText2 ;
	TextMesh LevelMessTextMesh2;

	public static bool StartFlag;
	public static string String ;
	int RunStep ;
	float RunTime ;

	Vector3 NewPos ;

	// Use this for initialization
	void Start ()
	{
		LevelMessText1 = GameObject.Find("LevelMess");
		LevelMessTextMesh1 = LevelMessText1.GetComponent (typeof(TextMesh)) as TextMesh ;
	}

	// Update is called once per frame
	void Update ()
	{
		if(StartFlag)
		{	RunStep = 1000;
			StartFlag = false ;
		}

		if(RunTime >= 0.0f) RunTime-=Time.deltaTime;

		switch(RunStep)
		{	case 1000:
						LevelMessTextMesh1.text = String;
						transform.position = new Vector3(-100,-92,210);
						NewPos = new Vector3(-100,-97,210);
						RunTime = 1.75f;
						RunStep++;
						break;
			case 1001:	float step = 4.5f * Time.deltaTime;
						transform.position = Vector3.MoveTowards(transform.position , NewPos, step);
						// The 5-unit drop takes about 1.1 s at 4.5 units per second, so the object
						// holds at the bottom until the 1.75 s timer ends.
						if(RunTime > 0.0f) break;
						NewPos = new Vector3(-100,-92,210);
						RunTime = 1.0f;
						RunStep++;
						break;
			case 1002:	step = 7.0f * Time.deltaTime;
						transform.position = Vector3.MoveTowards(transform.position , NewPos, step);
						if(RunTime > 0.0f) break;
						RunTime = 1.0f;
						RunStep++;
						break;

		}


	}
}
