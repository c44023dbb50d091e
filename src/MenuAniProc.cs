/*
 * Builds a decorative stack of randomly chosen prefabs around a target and swings this object's
 * transform back and forth around it. Awake places the object and aims it at the target. Start
 * parses one text layout from LevelTable0 into the childCubeObjLoc grid through CopyLevelBuffer,
 * and CreateCube then instantiates one prefab per marked cell, centred on the target. Update
 * alternates ten-second turns in each direction at 7 degrees per second.
 */
using UnityEngine;
using System;

public class MenuAniProc : MonoBehaviour {

	public Transform target;
	Quaternion quatAng;
	GameObject[] childCubeObj;
	/// <summary>
	/// Indexed [column,row,layer]; column 0 and row 0 stay empty because parsing starts at 1 and
	/// CreateCube loops from 1.
	/// </summary>
	int[,,] childCubeObjLoc;

	int DefMaxX;
	int DefMaxY;
	int DefMaxZ;
	int CardDefAmount;
	float CamRotRTime;
	float CamRotLTime;

	private float MasterStepX = 0.27f ;
	private float MasterStepY = 0.37f ;
	private float MasterStepZ = 0.2f ;
	Vector3 TarPos ;
	float DevScale;
	float DevVScale;

	private Vector3 targetPosition;

	/// <summary>
	/// 34 resource names; CreateCube draws from all of them with Random.Range(0,34), whose upper
	/// bound is exclusive.
	/// </summary>
	public static string[] TabDefName = 
		{
			"Mjbox_w1",
			"Mjbox_w2",
			"Mjbox_w3",
			"Mjbox_w4",
			"Mjbox_w5",
			"Mjbox_w6",
			"Mjbox_w7",
			"Mjbox_w8",
			"Mjbox_w9",
			"Mjbox_c1",
			"Mjbox_c2",
			"Mjbox_c3",
			"Mjbox_c4",
			"Mjbox_c5",
			"Mjbox_c6",
			"Mjbox_c7",
			"Mjbox_c8",
			"Mjbox_c9",
			"Mjbox_t1",
			"Mjbox_t2",
			"Mjbox_t3",
			"Mjbox_t4",
			"Mjbox_t5",
			"Mjbox_t6",
			"Mjbox_t7",
			"Mjbox_t8",
			"Mjbox_t9",
			"Mjbox_ee",
			"Mjbox_ss",
			"Mjbox_ww",
			"Mjbox_nn",
			"Mjbox_cc",
			"Mjbox_ff",
			"Mjbox_bb"
		};

	// Use this for initialization
	void Awake() {
		childCubeObj = new GameObject[500];
		childCubeObjLoc = new int[30,30,10];

		TarPos = target.transform.position ;
		Vector3 np = TarPos;
		np.z -= 3.5f;
		np.y -= 3.5f;
		transform.position = np;
		transform.LookAt(target.transform);
		TarPos = target.transform.position ;
	}

	// Use this for initialization
	void Start () {
		CreateLevel(1);

		transform.RotateAround(TarPos , -Vector3.forward , 45) ;
		// The 45-degree offset is set first, then the right-turn leg runs before any left-turn
		// leg.
		CamRotRTime = 10.0f;
	}
	
	void CreateLevel(int val)
	{	CopyLevelBuffer(val);

		CreateCube(0);
	}

	// Update is called once per frame
	void Update () {
		if(CamRotRTime > 0.0f)
		{
			CamRotRTime -= Time.deltaTime;
			// On the frame this timer expires, both blocks run, so the two rotations cancel and
			// the left-turn leg really starts on the next frame.
			if(CamRotRTime <= 0.0f) CamRotLTime = 10.0f;
			transform.RotateAround(TarPos , Vector3.forward , Time.deltaTime*7);
		}

		if(CamRotLTime > 0.0f)
		{
			CamRotLTime -= Time.deltaTime;
			if(CamRotLTime <= 0.0f) CamRotRTime = 10.0f;
			transform.RotateAround(TarPos , -Vector3.forward , Time.deltaTime*7);
		}
	}

	void CopyLevelBuffer(int rel)
	{
		int i,j;
		int s;

		for(s=0;s<9;s++)
		{	for(j=0;j<30;j++)
			{	for(i=0;i<30;i++)
				{	childCubeObjLoc[i,j,s] = 0;
				}
			}
		}

		int ReadChar = 0 ;
		int k = 0 ;
		int dxmax=0;
		int dymax=0;
		int dzmax=0;
		int adcheck;

		i = 1;
		j = 1;
		s = 0;
		adcheck = 0;

		// Grammar: '-' ends a row, '+' ends a layer, and 'z' ends the layout by pushing k past the
		// loop bound. '#' and '@' mark a cell, and any other character just skips a column. At
		// most 1000 characters are read.
		for(k=0;k<1000;k++)
		{
			ReadChar = LevelTable0.TabDef[rel][k];
			switch(ReadChar)
			{
			case '-':	j++;
						dxmax = i-1;
						i=1;
						break;
			case '+':	s++;
						dymax = j ;
						i=1 ;
						j=1;
						break;
			case 'z':	dzmax = s ;
						k=99999;
						break;
			case '#':	childCubeObjLoc[i,j,s] = ReadChar;
						adcheck++;
						i++;
						break;
			case '@':	childCubeObjLoc[i,j,s] = ReadChar;
						adcheck++;
						i++;
						break;
			default:	i++;
						break;
			}
		}

		CardDefAmount = adcheck;
		// The +1 lets the i < DefMaxX loops in CreateCube reach the last column, since columns
		// start at 1. The sizes come from the last row and layer terminators seen.
		DefMaxX = dxmax+1;
		DefMaxY = dymax+1;
		DefMaxZ = dzmax;

	}

	float CaleLocPointX(int rex,int rez, int check)
	{
		float retvalue;

		rex--;
		// Example: DefMaxX 5 means columns 1 to 4. Column 1 gives (0-2+0.5)*0.27 = -0.405 and
		// column 4 gives +0.405, so the row is centred on zero. For '@' cells check is 1, and the
		// cell shifts left by half a step.
		if((DefMaxX & 1) == 0)
		{	retvalue = ((rex-DefMaxX/2)+1.0f)*MasterStepX;
		}
		else
		{	retvalue = ((rex-DefMaxX/2)+0.5f)*MasterStepX;
		}

		if(check != 0 ) retvalue -= 0.5f*MasterStepX;
		return retvalue;
	}

	float CaleLocPointY(int rey)
	{	float retvalue;

		rey--;
		retvalue = ((rey-DefMaxY/2)+0.7f)*MasterStepY;
		return retvalue;
	}

	float CaleLocPointZ(int rez)
{	float retvalue=0;

		rez--;
		// Layer 0 (k = 0) sits at +0.2, and each later layer is 0.2 further along -z.
		retvalue = -rez*MasterStepZ;
		return retvalue;
}

	void CreateCube(int val)
	{	int i,j,k;

		float PosX,PosY,PosZ;
		Vector3 qq;
		UnityEngine.Object obj=null;
		int idx;

		idx = 0 ;
		for(k=0;k<DefMaxZ ; k++)
		{	for(j=1 ; j<DefMaxY ; j++)
			{	for(i=1 ; i<DefMaxX ; i++)
				{	int ment = -1;
					// Rows are read as DefMaxY-j, so the first text row gets the largest j and the
					// highest Y.
					if(childCubeObjLoc[i,DefMaxY-j,k] == '#') ment = 0;
					if(childCubeObjLoc[i,DefMaxY-j,k] == '@') ment = 1;
					if(ment < 0) continue;
					PosX = CaleLocPointX(i,k,ment);
					PosY = CaleLocPointY(j);
					PosZ = CaleLocPointZ(k);

					int defn = UnityEngine.Random.Range(0,34);
					qq = new Vector3(PosX,PosY,PosZ);
					obj = Resources.Load("MjBox/"+TabDefName[defn]);
					qq += TarPos ;
					quatAng.eulerAngles = new Vector3(0.0f,0.0f, 0.0f);

					childCubeObj[idx] = Instantiate(obj,qq,quatAng) as GameObject;
					quatAng.eulerAngles = new Vector3(0.0f,0.0f, 0.0f);

					idx++;
					// Stops once every marked cell counted by CopyLevelBuffer has a prefab.
					if(idx>=CardDefAmount) return;
				}
			}
		}
	}
}
