/*
 * Builds a block model from level tables and lays it out as cubes in front of a target. Awake
 * allocates the cube arrays, and Start places this object relative to target, reads the theme and
 * finds the parent object from the digit in its own name. CreateLevel then runs CopyLevelBuffer0,
 * which parses one level's codes into childCubeObjLoc and the DefMax sizes, and then CreateCube,
 * which instantiates one cube per filled cell under that parent. RemoveCube destroys the cubes
 * spawned so far.
 */
using UnityEngine;
using System;


public class QuickShowProc : MonoBehaviour
{

    public Transform target;
    public GUISkin skin;

    Quaternion quatAng;

    GameObject []childCubeObj;
    int [,,]childCubeObjLoc;


    GameObject	MjMastObj;
    GameObject  CameraObj;

    int        DefMaxX;
    int        DefMaxY;
    int        DefMaxZ;

    int		   CardDefAmount;

    float	   MasterStepX=0.8f;
    float	   MasterStepY=0.8f;
    float	   MasterStepZ=0.8f;

    float MoveTime;

    float RepTime;
    float BusyTime;
    GameObject	CubeManager;


    

    Vector3		TarPos;


    float GuiLabelStartX;
    float GuiLabelStartY;
    float ScaleRateW;
    float ScaleRateH;

    GUIStyle smallFont;

    Vector3 screenPos;
    float RecordTime;
    string FinalTimeFormatted;
    Vector3 targetPosition;
    TimeSpan ConvTime;

	int		Level1;

    int     SelThemes;

    bool    RotFlag;

    int  Sid;    


    private void Awake()
    {
        // Up to 500 spawned cubes can be tracked, and every grid index, including the 1-based
        // counters of CopyLevelBuffer0, must stay below 20.
        childCubeObj = new GameObject[500];
        childCubeObjLoc = new int[20,20,20];

    }   
   void Start()
    {
        // Scale factors relative to a 1920x1080 layout; at 960 pixels wide ScaleRateW is 0.5, so
        // the font size becomes 31.
        ScaleRateW = (float)Screen.width / 1920;
        ScaleRateH = (float)Screen.height / 1080;

        smallFont = new GUIStyle();
        smallFont.normal.textColor = new Color(0.5f, 1.0f, 1.0f,0.65f);
        smallFont.fontSize = (int)(62 * ScaleRateW);
		Vector3 vpos;

        string strs=this.gameObject.name;
        // Sid is the second character of the object name read as a digit, e.g. a second character
        // '2' gives 2, which selects MjMastObj2 as the parent of the cubes.
        Sid=strs[1]-48;
       Debug.Log("name "+this.gameObject.name+" "+Sid);
		MjMastObj=GameObject.Find("MjMastObj"+Sid);

        SelThemes = MenuScript.SelThemes;

        // Places this object 10 units back along z and 7.5 units above target.
        vpos = target.transform.position;
        vpos.z -= 10;
        vpos.y += 7.5f;

        this.gameObject.transform.position = vpos;


    }
    void CreateLevel(int val)
    {
		// A negative level only sets Level1 to -1 and builds nothing; otherwise Level1 is
		// one-based, e.g. val 0 gives 1.
		if(val<0)
		{
			Level1=-1;
			return;
		}
		Debug.Log("CreateLevel "+val);
		
		Level1 = val+1;
		// The buffer must be filled first, because CreateCube reads childCubeObjLoc and the DefMax
		// sizes that it sets.
		CopyLevelBuffer0(SelThemes,val);
		CreateCube(0);


    }
    void Update()
    {


        if (RotFlag == true)
        {
        }

    }

    void OnGUI()
    {

    }

	/// <summary>
	/// Reads up to 5000 codes of level rel, using counters that start at 1: codes 35 and 64 fill
	/// the cell at ux and are counted, 45 ends a row, 47 ends a layer, 122 ends the level, and any
	/// other code leaves the cell empty. Cells are stored with the layer as the second index and
	/// the row as the third, and the DefMax sizes are swapped to match.
	/// </summary>
	void CopyLevelBuffer0(int ret,int rel)
	{
        int ux,uy,uz;
		int uv1;

		int m_Y;

		int m_MaxX;
		int m_MaxY;
		int m_MaxZ;

		int mCount;

		int[,,] Tab0 = new int[20,20,20];

		Debug.Log("CopyLevelBuffer0 = "+rel);

        // Clears both grids so that cells from a previous level do not remain.
        for (uz = 0; uz<20; uz++)
        {

            for (uy = 0; uy<20; uy++)
            {

                for (ux = 0; ux<20; ux++)
                {
                    Tab0[ux, uy, uz] = 0;
                    childCubeObjLoc[ux, uy, uz] = 0;

                }
            }
        }




        m_Y = 0;

        m_MaxX = 0;
        m_MaxY = 0;
        m_MaxZ = 0;


        ux = 1;
        uy = 1;
        uz = 1;
        mCount = 0;

        for (uv1 = 0; uv1<5000; uv1++)
		{
			int lv1;


            // rel is an index across three tables: below MaxEveryLevel[0] it reads LevelTable0,
            // the next MaxEveryLevel[1] levels read LevelTable1, and the rest read LevelTable2,
            // each with the earlier counts subtracted.
            if(rel< LevelSingleScript.MaxEveryLevel[0])
			{
				lv1 = rel;
				m_Y =LevelTable0.TabDef[lv1][uv1];

			}
			else if(rel< LevelSingleScript.MaxEveryLevel[0]+LevelSingleScript.MaxEveryLevel[1])
			{
				lv1 = rel-LevelSingleScript.MaxEveryLevel[0];
				m_Y =LevelTable1.TabDef0[lv1][uv1];
			}
			else
			{
				lv1 = rel-(LevelSingleScript.MaxEveryLevel[0]+LevelSingleScript.MaxEveryLevel[1]);
				m_Y =LevelTable2.TabDef0[lv1][uv1];
			}

		
            switch (m_Y)
            {

                case 45:
                    uy++;
                    // ux is already one past the last cell, so ux - 1 is the largest x index used
                    // in this row.
                    if (m_MaxX < ux - 1)
                    {
                        m_MaxX = ux - 1;
                    }
                    ux = 1;
                    break;
                case 47:
                    uz++;
                    if (m_MaxY < uy)
                    {
                        m_MaxY = uy;
                    }
                    ux = 1;
                    uy = 1;
                    break;
                case 122:
                    m_MaxZ = uz;
                    // Setting uv1 to 9999 ends the loop after its increment.
                    uv1 = 9999;
                    break;
                case 35:

                    // The index order is x, layer, row.
                    Tab0[ux, uz, uy] = m_Y;

                    mCount++;
                    ux++;
                    break;
                case 64:

                    Tab0[ux, uz, uy] = m_Y;

                    mCount++;
                    ux++;
                    break;
                default:
                    ux++;
                    break;
            }

            

		}


		CardDefAmount=mCount;

		
		// Example: the codes 35,35,45,64,47,122 fill [1,1,1], [2,1,1] and [1,1,2], leaving m_MaxX,
		// m_MaxY and m_MaxZ at 2 and mCount at 3, so all three sizes are 3.
		DefMaxX=m_MaxX+1;
		DefMaxZ=m_MaxY+1;
		DefMaxY=m_MaxZ+1;
		
		Debug.Log(" Max00 "+DefMaxX+" "+DefMaxY+" "+DefMaxZ+" "+CardDefAmount);
			

		for(uz=0;uz<DefMaxZ;uz++)
		{
			for(uy=0;uy<DefMaxY;uy++)
			{
				for(ux=0;ux<DefMaxX;ux++)
				{
					// Copies only the used extent; each size is one past the highest counter, so
					// the 1-based cells fit inside it.
					childCubeObjLoc[ux,uy,uz]=Tab0[ux,uy,uz];
				}
			}
		}

		
	}
	/// <summary>
	/// Only rex and DefMaxX affect the result; DefMaxX/2 is integer division, so with DefMaxX 3,
	/// rex 1 gives 0 and rex 2 gives 0.8.
	/// </summary>
	float CaleLocPointX(int rex,int rez,int check)
	{
		float retx;


		retx=(rex-DefMaxX/2)*MasterStepX;


		return retx;
	}
	float CaleLocPointY(int rey)
	{
		float rety;


		// Layer 1 maps to -2, and each further layer adds 0.8.
		rey--;
		float ref_tb_y1 = rey;
		ref_tb_y1 = rey*MasterStepY;


		ref_tb_y1-=2;
		rety=ref_tb_y1;

		return rety;
	}
	float CaleLocPointZ(int rez)
	{
		float retz;

        float ref_tb_z1 = rez;
		// Uses float division, unlike X: with DefMaxZ 3, rez 1 gives (1 - 1.5) * 0.8 = -0.4.
		retz=((ref_tb_z1-(DefMaxZ/2f))*MasterStepZ);


		return retz;
	}


    void CreateCube(int val)
    {
		int ux;
		int uy;
		int uz;

		float vposY;
		float vposZ;
		float vposX;

		Vector3 vec;
		UnityEngine.Object prefab = null;

		Debug.Log(" CreateCube "+val);

        int	ux1=0;
		int req_tb_ss;
			// Walks rows, then layers, then x, so the cubes are spawned and stored in that order.
			for(uz=0;uz<DefMaxZ;uz++)
			{
				for(uy=0;uy<DefMaxY;uy++)
				{
					for(ux=0;ux<DefMaxX;ux++)
					{
						int ref_tb_color;

						ref_tb_color=-1;
						req_tb_ss=childCubeObjLoc[ux,uy,uz];
					// Both filled codes use the same prefab; the colour value only reaches
					// CaleLocPointX.
					if(req_tb_ss==35)
					{
						ref_tb_color=0;

					}
					if(req_tb_ss==64)
					{
						ref_tb_color=1;
					}


						if(ref_tb_color<0)
						{
							continue;
						}

						vposX=CaleLocPointX(ux,uz,ref_tb_color);
						vposY=CaleLocPointY(uy);
						vposZ=CaleLocPointZ(uz);



						vec = new Vector3 (vposX,vposY,vposZ);
						prefab=Resources.Load ("Level/Cube_Box");

						vec+=TarPos;


					// Each cube is spawned rotated 270 degrees about x, at its grid offset plus
					// TarPos plus the target's position; quatAng is reset afterwards.
					quatAng.eulerAngles=new Vector3 (270, 0, 0);

					childCubeObj[ux1]=(Instantiate (prefab,vec+target.transform.position,quatAng) as GameObject);

					quatAng.eulerAngles=new Vector3 (0, 0, 0);
					childCubeObj[ux1].transform.parent = MjMastObj.transform;

					
					ux1++;

						// Stops once the number of cells counted by CopyLevelBuffer0 has been
						// spawned.
						if(ux1>=CardDefAmount)
						{
							return;
						}




					}
				}
			}
	}

    void RemoveCube(int val)
    {
		int uv1;
		
		// Only the first CardDefAmount slots are visited, and the entries stay in childCubeObj
		// after Destroy.
		for(uv1=0;uv1<CardDefAmount;uv1++)
		{
			if(childCubeObj[uv1]!=null)
			{
				Destroy(childCubeObj[uv1]);

			}
		}

    } 
}
