/*
 * Builds and runs a pair-matching puzzle of tile cubes stacked into 3D shapes. Level text is split
 * into 12-field segment records, each shape record's symbol string is rasterized into
 * OneSegmentLoc, SetLevel0 deals tile type codes in pairs, and PreCreateCube creates one cube per
 * '#' under a per-segment parent while recording its index and type in the world grids
 * childCubeObjIdx and childCubeObjType. Each cube's name encodes segment, cube index, type and
 * grid x, y, z, and GetTouchedIndexXY parses it back into the TouchLoc fields that the selection
 * code then reads. One segment is active at a time: ChangeShapeProc reveals its tile materials and
 * snapshots its children, and CheckAllEnPair uses that snapshot to find a matchable pair for hints
 * or to trigger reshuffles. Start must run before Start0 (new game) or StartContinue (rebuild from
 * the static RemarkCubeExistVal string), and Update drives removal, shake and hint timers plus a
 * short RunStep sequence that picks the first active segment.
 */
using UnityEngine;
using System;
using System.IO;

public class MakeCube : MonoBehaviour
{
	/// <summary>
	/// Capacity of childCubeObjects; cube indices come from childCubeObjCount, so every index must
	/// stay below this, and RemarkCubeExistVal has the same length because it is indexed by the
	/// same cube index.
	/// </summary>
	private int DefChildCubeObjectsObjMax = 2570;
	private GameObject [] childCubeObjects;
	private Material [] AllTypeObjMaterial;
	/// <summary>
	/// Cube indices start at 1, so index 0 is never a real cube; removal slots and the selectable
	/// scan treat values &lt;= 0 as "no cube".
	/// </summary>
	private int childCubeObjCount = 1;
	/// <summary>
	/// World grid cell -&gt; cube index, -1 when empty (set by InitCubeValue and again when a pair
	/// is removed).
	/// </summary>
	private int [,,] childCubeObjIdx;
	/// <summary>
	/// World grid cell -&gt; tile type code; CheckOneCanbeSelect treats any value &gt; 0 as an
	/// occupied cell, and removed cells are set to -1.
	/// </summary>
	private int [,,] childCubeObjType;
	/// <summary>
	/// Shared rotation for Instantiate calls; each user sets it before instantiating and puts it
	/// back to zero, which CreateExp0/CreateExp1 rely on since they do not set it.
	/// </summary>
	private Quaternion quatAng;
	
	/// <summary>
	/// Snapshot of the active segment's children filled by GetUsedingObject: cube index and grid x,
	/// y, z per slot. The arrays hold 300 entries, so a segment may have at most 300 children.
	/// </summary>
	private int [] UsedingchildCubeIdx=new int[300];
	private int [] UsedingchildCubeType=new int[300];
	private int [] UsedingchildCubeLocX=new int[300];
	private int [] UsedingchildCubeLocY=new int[300];
	private int [] UsedingchildCubeLocZ=new int[300];
	private int UsedingchildCubeMax;
	/// <summary>
	/// Per snapshot slot: 1 when MaskCanbeSelectProc found the cube free to pick, -1 otherwise.
	/// </summary>
	private int [] UsedingOBjCanbeSelectIdx=new int[300];

	/// <summary>
	/// One row per level record (up to 40). Columns 0-11 come straight from the level data (2 is
	/// the shape or decoration number, 3-5 the placement, 6-11 rotation or scale); CopyLevelBuffer0
	/// adds 16 = row width, 17 = layer count, 18 = rows per layer.
	/// </summary>
	private int [,] SegmentInfo;
	/// <summary>
	/// Rasterized current shape in local cells; a cell holds the character code '#' where a cube
	/// goes.
	/// </summary>
	private int [,,] OneSegmentLoc;
	/// <summary>
	/// Parent object per shape record, indexed by record number; entries for decoration records
	/// stay null.
	/// </summary>
	private GameObject [] MjMastObj=new GameObject[50];
	private Material childCubeObjSpaceMaterial;
	private Material childCubeObjOpacityMaterial;
	private GameObject childCubeMask0;
	private GameObject childCubeMask1;
	private GameObject childCubeHint0;
	private GameObject childCubeHint1;

	private GameObject CamManager;
	private int MjMastObjAmount;

	/// <summary>
	/// World distance between neighbouring cells; with 0.8, cell 0 and cell 12 lie 9.6 units apart.
	/// </summary>
	private float MasterStepX=0.8f;
	private float MasterStepY=0.8f;
	private float MasterStepZ=0.8f;

	/// <summary>
	/// Local box a single shape is centred in: shape columns map to X, layers to Y and rows to Z,
	/// and CaleLocPointX/Z centre positions on half of DefMaxX and DefMaxZ.
	/// </summary>
	private int DefMaxX =12;  
	private int DefMaxY =16;  //커지면 안됨
	private int DefMaxZ =12;  

	/// <summary>
	/// Extent of the world grid; PreCreateCube subtracts 50 from SegmentInfo columns 3 and 5 when
	/// indexing it and uses column 4 as is.
	/// </summary>
	private int DefMaxAX =120;  
	private int DefMaxAY =40;  
	private int DefMaxAZ =120; 
	/// <summary>
	/// Removal slots for cubes that shrink before being destroyed; StartupRemovedCube and
	/// PreRemovedCubeProc use only the first 10 entries, and a value &lt;= 0 marks a free slot.
	/// </summary>
	private int [] childPreRemovedCubeIdx;
	private float [] childPreRemovedCubeTime;

	private string [] ShapeBuffersTemps;
	private string LevelBuffersTemps;
	private Vector3 ViewObjectPos;
	private GameObject ViewCamManager;
	private GameObject ViewObject;
	private GameObject ViewObject1;
	private GameObject DecoraGroupObject;
	private GameObject [] DecoraObjectObj=new GameObject[50];
	/// <summary>
	/// Decoration resource names indexed by SegmentInfo column 2; entry 0 is empty, and
	/// CreateDecoraObject accepts only 1 to 17.
	/// </summary>
	private string [] DecoraDefbuf={string.Empty,"Banyan"
		,"JapaneseMaple"
			,"ScotsPineTypeA"
			,"ScotsPineTypeB"
			,"Sycamore"
			,"Palm"
			,"Palm1"
			,"Willow"
			,"Alder"

			,"fern"
			,"Mimosa"
			,"BushA1"
			,"BushA2"

			,"BushA4"
			,"BushA5"
			,"Bush7"
			,"Bush9"};
	private int DecoraObjectMax=0;
	Vector3 MjMastObjScale;
	GameObject MastTargetObj;

	private GameObject CubeManager;

	public Camera _camPlayer;
	/// <summary>
	/// Pair found by CheckAllEnPair: Sel1/Sel2 are cube indices that SetHint highlights, and HitX1
	/// &lt; 0 means no pair was found.
	/// </summary>
	private int enPairAmount;
	private int enPairSel1;
	private int enPairSel2;
	private int enPairHitX1=-1;
	private int enPairHitY1=-1;
	private int enPairHitZ1=-1;
	private int enPairHitX2=-1;
	private int enPairHitY2=-1;
	private int enPairHitZ2=-1;
	/// <summary>
	/// Ten parallel slots for the wobble shown when a blocked cube is clicked; ShakeCubeExist marks
	/// busy slots and CheckShakeCube advances them each frame.
	/// </summary>
	private float [] ShakeCubeOneTime=new float[10];
	private bool [] ShakeCubeExist=new bool[10];
	private int [] ShakeCubeStep=new int[10];
	private int [] ShakeCubeCount=new int[10];
	private int [] ShakeCubeIdx=new int[10];
	private Vector3 [] ShakeCubePos=new Vector3[10];
	private Vector3 [] ShakeCubeOrgPos=new Vector3[10];
	private Vector3 [] ShakeCubeShiftPos=new Vector3[10];

	/// <summary>
	/// Set by Update 0.5 s after the last pair is cleared (FinalDelayTime).
	/// </summary>
	public static bool FinalFlag;

	private float FinalDelayTime;
	private float RepTime;
	private float BusyTime;
	private int RunStep;
	private float RunTime; 
	private int TouchType0;
	private int TouchType1;
	/// <summary>
	/// Active segment index; GetTouchedIndexXY and GetShapeId reset it to -1 before parsing, so any
	/// name parse can change it.
	/// </summary>
	public static int TouchLocShape;
	/// <summary>
	/// Previously active segment, used to dim it when another becomes active; -1 means none.
	/// </summary>
	public static int TouchLocShapeo=-2;
	private int TouchLocIdx;
	private int TouchLocVal;
	private int TouchLocXR;
	private int TouchLocYR;
	private int TouchLocZR;
	private int TouchLocX0;
	private int TouchLocY0;
	private int TouchLocZ0;
	private int TouchLocX1;
	private int TouchLocY1;
	private int TouchLocZ1;
	private int SeledCount;
	private string SeledName0;
	private string SeledName1;
	private Vector3 SeledPos0;
	private Vector3 SeledPos1;
	private GameObject SeledExp0;
	private GameObject SeledExp1;
	private GameObject SeledExpFinal;
	private int SelThemes;
	private Vector3 TrackPos0;
	private Vector3 TrackPos1;
	private int TrackPosCount;
	private float DrawLineTime;
	private float MaskCanbeSelectTime;
	private float ShowHintTime;
	/// <summary>
	/// Saved board state, one char per cube index: '0' + type code for a live cube, '0' for a
	/// removed or empty one. StartContinue rebuilds cubes from it, so the cube order must match the
	/// order in which it was written.
	/// </summary>
	public static char [] RemarkCubeExistVal = new char[2570];
	public static int RecordLastCheck=-1;
	public static int RecordLastLevel=-1;
	public static int CardDefAmount=0;
	public static int CardAmount=0;
	public static int CardSeledAmount=0;
	private string FileLevelTabDef;
	private string FileShapeTabDef;
	private string [] FileShapeTabDefs;
	/// <summary>
	/// Tile types for the shape being built, filled and shuffled by SetLevel0 and consumed in cube
	/// order by PreCreateCube.
	/// </summary>
	private int [] TabDefBuf=new int[500];
	/// <summary>
	/// Tile type codes; the first 34 pair up by position with TabDefName and double as indices into
	/// AllTypeObjMaterial (size 60, highest code 55).
	/// </summary>
	private int [] TabDefInit={
		1,2,3,4,5,6,7,8,9 //9
			,17,18,19,20,21,22,23,24,25 //18
			,33,34,35,36,37,38,39,40,41  //27
			,49,50,51,52,53,54,55
			,0
	};

	/// <summary>
	/// Prefab names under Resources/MjCube, in the same order as TabDefInit.
	/// </summary>
	private string [] TabDefName={
		"MjCubeBox_w1","MjCubeBox_w2","MjCubeBox_w3","MjCubeBox_w4","MjCubeBox_w5"
			,"MjCubeBox_w6","MjCubeBox_w7","MjCubeBox_w8","MjCubeBox_w9","MjCubeBox_c1"
			,"MjCubeBox_c2","MjCubeBox_c3","MjCubeBox_c4","MjCubeBox_c5","MjCubeBox_c6"
			,"MjCubeBox_c7","MjCubeBox_c8","MjCubeBox_c9","MjCubeBox_t1","MjCubeBox_t2"
			,"MjCubeBox_t3","MjCubeBox_t4","MjCubeBox_t5","MjCubeBox_t6","MjCubeBox_t7"
			,"MjCubeBox_t8","MjCubeBox_t9","MjCubeBox_ee","MjCubeBox_ss","MjCubeBox_ww"
			,"MjCubeBox_nn","MjCubeBox_cc","MjCubeBox_ff","MjCubeBox_bb"
	};

	/// <summary>
	/// Parses an unsigned decimal by subtracting '0' from every char with no checks: "123" gives 1,
	/// 12, 123; an empty string gives 0.
	/// </summary>
	private int Str2Int(String i)
	{
		int j,k=0;
		for (j=0; j < i.Length ; j ++ )
		{
			k *= 10;
			k += i[j]-'0';
		}
		return k;
	}

	/// <summary>
	/// Reads the two text files from the working directory; GetLevelBufferInfo calls this only when
	/// rel is -1.
	/// </summary>
	private void LoadData()
	{
		LoadLevelData();
		LoadShapeData();
	}
	/// <summary>
	/// Concatenates lines with quote, space, plus, tab and CR trimmed from both ends, stopping
	/// after a line that starts with 'z' or '9'; that line is included, so the '9' end code reaches
	/// the parser.
	/// </summary>
	private void LoadLevelData()
	{
		FileInfo fileInfo=new FileInfo("mj_level.txt");
		StreamReader file = fileInfo.OpenText();

		char[] searchCh = {'"',' ','+','\r','\t','\''};

		// Starts null; appending to null gives just the appended text, so a file with no usable
		// lines leaves it null.
		FileLevelTabDef=null;
		while(true)
		{
			string str=file.ReadLine();
			if(str==null)
				break;
			if(str.Length>0)
			{
				string str1;
				str1=str.Trim(searchCh);
 				if(str1.Length==0)
					continue;
				FileLevelTabDef+=str1;
				if(str1[0]=='z')
					break;
				if(str1[0]=='9')
					break;
			}
		}
		file.Close();
	}
	/// <summary>
	/// Concatenates trimmed lines and splits them into one shape string per 'z'. The trim set also
	/// removes digits, 'A'-'D', ',' and '=' from the ends of each line only, so symbols in the
	/// middle stay.
	/// </summary>
	private void LoadShapeData()
	{
		FileInfo fileInfo=new FileInfo("mj_shape.txt");
		StreamReader file = fileInfo.OpenText();

		char[] searchCh = {'"',' ','\'',',','+','\r','\t',
			'0','1','2','3','4','5','6','7','8','9','A','B','C','D','='};

		FileShapeTabDef=null;
		while(true)
		{
			string str=file.ReadLine();
			if(str==null)
				break;
			if(str.Length>0)
			{
				string str1;
				str1=str.Trim(searchCh);
 				if(str1.Length==0)
					continue;
				FileShapeTabDef+=str1;
			}
		}
		file.Close();
		Debug.Log("FileShapeTabDef = "+FileShapeTabDef);
		// The 'z' is put back on every piece because CopyLevelBuffer0 stops scanning at 'z'; e.g.
		// "#-#z#z" splits into "#-#", "#", "" and becomes "#-#z", "#z", "z".
		FileShapeTabDefs=FileShapeTabDef.Split('z');
		for(int j=0;j<FileShapeTabDefs.Length;j++)
		{
			FileShapeTabDefs[j]+= 'z';
		}
		Debug.Log("FileShapeTabDefs Length = "+FileShapeTabDefs.Length);
	}


	/// <summary>
	/// Removes every occurrence (not just leading or trailing) of the listed chars and keeps commas
	/// and digits, so comma-separated level fields survive. It builds the result one char at a
	/// time.
	/// </summary>
	private string MyTrimA(String str)
	{
		char[] convertChar = {'\'','"',' ','+','\r','\n','\t','='};
		string returnStr = string.Empty;
		int sizeSource = convertChar.Length;
		int len = str.Length;
		int index;
		for (index=0;index<len;index++){
			bool jExist=false;
			for(int sIndex =0;sIndex < sizeSource;sIndex++){
				if(str[index] == convertChar[sIndex]){
					jExist=true;
					break;
				}
			}
			if(jExist)
				continue;
			returnStr += str[index];
		}
		return returnStr;
	}
	/// <summary>
	/// Same as MyTrimA but also removes commas and digits, leaving only shape symbols and the 'z'
	/// separators.
	/// </summary>
	private string MyTrimB(String str)
	{
		char[] convertChar = {'\'','"',' ','+','\r','\n','\t',',','=',
			'0','1','2','3','4','5','6','7','8','9'
		};
		string returnStr = string.Empty;
		int sizeSource = convertChar.Length;
		int len = str.Length;
		int index;
		for (index=0;index<len;index++){
			bool jExist=false;
			for(int sIndex =0;sIndex < sizeSource;sIndex++){
				if(str[index] == convertChar[sIndex]){
					jExist=true;
					break;
				}
			}
			if(jExist)
				continue;
			returnStr += str[index];
		}
		return returnStr;
	}
	/// <summary>
	/// Loads the level text from Resources by the name that TableName.NameLevelbuf gives for rel; a
	/// missing asset leaves lvbuffers null and the next line throws.
	/// </summary>
	void GetLevelBuffers(int rel)
	{
		LevelBuffersTemps=string.Empty;

		String RawId="LevelTab/MjCastle_level/"+TableName.NameLevelbuf[rel];
		
		TextAsset lvbuffers = Resources.Load(RawId) as TextAsset;
             LevelBuffersTemps = (MyTrimA(lvbuffers.text));
	}
	/// <summary>
	/// Loads the matching shape text and splits it per 'z', appending 'z' to each piece just as
	/// LoadShapeData does.
	/// </summary>
	void GetShapeBuffers(int rel)
	{
		String RawId="LevelTab/MjCastle_shape/"+TableName.NameShapebuf[rel];
		TextAsset lvbuffers = Resources.Load(RawId) as TextAsset;
             string s2 = (MyTrimB(lvbuffers.text));
             ShapeBuffersTemps = (s2.Split('z'));
		for(int j=0;j<ShapeBuffersTemps.Length;j++)
		{
			ShapeBuffersTemps[j]+= "z";
		}

	}
	/// <summary>
	/// Builds every record of a level and returns field 3 of the level data as the first active
	/// segment. Fields 0-7 are a header; records of 12 fields start at field 8 and run until a
	/// field starting with '9'. With fewer than 24 fields it builds nothing and returns 0.
	/// </summary>
	private int GetLevelBufferInfo(int rel,bool ReloadType)
	{
		int index;
		int jj,ka;
		string TabBuf;
		string [] TabSeg;

		if(rel==-1)
		{
			LoadData();
		}
		// Clears all 40 rows so columns 16-18 from an earlier build do not leak into this one.
		for(jj=0;jj<40;jj++)
		{
			for (index =0;index< 32;index++){
				SegmentInfo[jj,index]=0;
			}
		}

		if(rel==-1)
		{
			TabBuf=FileLevelTabDef;
		}
		else
		{
		 	GetLevelBuffers(rel);
			GetShapeBuffers(rel);
			TabBuf=LevelBuffersTemps;
		}
		TabSeg=TabBuf.Split(',');
		
		int tsq;
		tsq=TabSeg.Length;
		if(tsq<24)
			return 0;
		// Segment records start at field 8.
		int jk=8;
		int firstidx=Str2Int(TabSeg[3]);
		Debug.Log("firstidx "+firstidx);

		for(index=0;index<40;index++)
		{
			if (TabSeg[jk][0]=='9') 
				break; //9=end code.
			// A record whose first field starts with '8' is a decoration; it is stored like a
			// shape row but only places a scenery object.
			if (TabSeg[jk][0]=='8') 
			{
				for(ka=0;ka<12;ka++)
				{
					SegmentInfo[index,ka]=Str2Int(TabSeg[jk]);
					jk++;
				}
				CreateDecoraObject(index);
			}
			else
			{
				for(ka=0;ka<12;ka++)
				{
					SegmentInfo[index,ka]=Str2Int(TabSeg[jk]);
					jk++;
				}

				// Shape record: rasterize shape number SegmentInfo[index,2], deal that many tile
				// types, create the parent, then the cubes (which read the dealt types), then
				// apply the rotation to the parent.
				ka=CopyLevelBuffer0(rel,index,SegmentInfo[index,1],SegmentInfo[index,2]);
				SetLevel0(ka);

				CreateMjMastObj(index);
				ka=PreCreateCube(index,ReloadType);
				CardAmount+=ka;
				SetMjMastObjRotate(index);
			}
		}
		// Counts every record, decorations included, so MjMastObj may hold null entries below this
		// number.
		MjMastObjAmount=index;
		return firstidx;
	}

	/// <summary>
	/// Rasterizes one shape string into OneSegmentLoc and returns the number of '#' cells. In the
	/// symbols, '.', '#' and '@' are cells, '-' ends a row, '/' ends a layer and 'z' ends the
	/// shape. The string must contain 'z'; the scan reads chars until it finds one.
	/// </summary>
	int CopyLevelBuffer0(int rel,int reb,int rep,int sid)
	{
		string ShapeBuffersTemp;
		int ka,ksmax;
		int cpcnt=0,blcnt=0;
		int s1;
		int slimx=0;
		int xmax=0,zmax=0;
		int cpAx,cpAy,cpAz;
		int ilevel;

		int [,,] TempLoc=new int [30,30,30];
		for( cpAz=0;cpAz<30;cpAz++)
		for( cpAy=0;cpAy<30;cpAy++)
		for( cpAx=0;cpAx<30;cpAx++)
		{
				TempLoc[cpAx,cpAy,cpAz]=0;
				OneSegmentLoc[cpAx,cpAy,cpAz]=0;
		}

		if(rel<0)
		{
			if(sid >= FileShapeTabDefs.Length)
			{
				PlayScript.ErrorMessage+="\nOut of Range";
				return 0;
			}
			ShapeBuffersTemp=(FileShapeTabDefs[sid]);
		}
		else
		{
			ShapeBuffersTemp=(ShapeBuffersTemps[sid]);
		}

		// Loop bound; finding 'z' sets ka to 9999 to leave the loop.
		ksmax=5000;

		ilevel=0;
		s1=0;
		cpAx=0;
		cpAy=0;
		cpAz=0;
		slimx=0;
		zmax=0;
		xmax=0;

		// First pass: slimx becomes the number of cells before the first '-' (the row width) and
		// zmax the number of '/' before 'z'.
		for(ka=ilevel;ka<ksmax;ka++)
		{
			s1=ShapeBuffersTemp[ka];
			switch(s1)
			{
			case '-':
				if(slimx==0)
					slimx=cpAx;
				break;
			case '/':
				cpAz++;
				break;
			case 'z' :
				zmax=cpAz;
				ka=9999;
				break;
			case '.' : 
			case '#': 
			case '@':
				cpAx++;
				break;
			default : 
				break; 
			}
		}

		s1=0;
		cpAx=0;
		cpAy=0;
		cpAz=0;
		blcnt=0;
		// Second pass places cubes: TempLoc[column, layer, row]. Worked example "##-##/##-##/z":
		// slimx = 2, xmax = 2 rows, zmax = 2 layers, and 8 '#' cells land at columns 0-1.
		for(ka=ilevel;ka<(ksmax);ka++)
		{
			s1=ShapeBuffersTemp[ka];
			switch(s1)
			{
			case '-':
				cpAy++;
				cpAx=0;
				break;
			case '/':
				cpAy++;
				cpAz++;
				if(xmax<cpAy)
					xmax=cpAy;

				cpAx=0;
				cpAy=0;
				break;
			case 'z' :
				zmax=cpAz;
				ka=9999;
				break;
			case '#':
				// Columns are mirrored: with slimx 2, the first '#' of a row goes to column 1 and
				// the second to column 0.
				TempLoc[slimx-cpAx-1,cpAz,cpAy]=s1;
				blcnt++;
				cpAx++;
				break;
			case '@':
				// '@' cells are stored and counted in blcnt but never become cubes, because cpcnt
				// and PreCreateCube look only at '#'.
				TempLoc[DefMaxX-cpAx,cpAz,cpAy]=s1;
				blcnt++;
				cpAx++;
				break;
			default : 
				cpAx++;
				break; 
			}
		}
		SegmentInfo[reb,16]=slimx;
		SegmentInfo[reb,18]=xmax;
		SegmentInfo[reb,17]=zmax;

		// Centring offsets in the 12-cell box: for width 2, (12+1-2)/2 = 5, so columns 0-1 land on
		// 5-6; rows are centred the same way along Z.
		int Startoffs= (DefMaxX+1-slimx)/2;
 		int SendViewOffZ= (DefMaxZ+1-xmax)/2;
		// Size problems are only appended to PlayScript.ErrorMessage; the build continues.
		if(slimx>DefMaxX)
			PlayScript.ErrorMessage+="\nShape X too large "+reb+" "+slimx;

		if(xmax>DefMaxZ)
			PlayScript.ErrorMessage+="\nShape Y too large "+reb+" "+xmax;

		if(zmax>DefMaxY)
			PlayScript.ErrorMessage+="\nShape Z too large "+reb+" "+zmax;

		cpcnt=0;
		// Copies rows into Z, layers into Y and columns into X of OneSegmentLoc, applying both
		// offsets.
		for( cpAz=0;cpAz<DefMaxZ;cpAz++)
		for( cpAy=0;cpAy<DefMaxY;cpAy++)
		for( cpAx=0;cpAx<DefMaxX;cpAx++)
		{
				OneSegmentLoc[cpAx+Startoffs,cpAy,cpAz+SendViewOffZ]=TempLoc[cpAx,cpAy,cpAz];
				if(TempLoc[cpAx,cpAy,cpAz]=='#')
					cpcnt++;
		}
		// Tiles are dealt in pairs, so an odd cube count is reported.
		if(cpcnt%2 != 0)
			PlayScript.ErrorMessage=PlayScript.ErrorMessage+"\nCount is Odd number  "+cpcnt;
		return cpcnt;
	}

	/// <summary>
	/// Starts the shrink-and-destroy of cube rei in the first free removal slot, or destroys it at
	/// once when all 10 are busy. The cube is renamed so it no longer parses as "MJ:..." and is
	/// skipped by ChangeCubeMaterial and ignored on click.
	/// </summary>
	private void StartupRemovedCube(int rei)
	{
		int i;
		for(i=0;i<10;i++)
		{
			if(childPreRemovedCubeIdx[i]<=0)
				break;
		}
		if(i>9)
		{
			Destroy(childCubeObjects[rei]);
			return;
		}

		Vector3 MasterAngleAA=new Vector3(0,0,0);
		childPreRemovedCubeIdx[i]=rei;
		Vector3 tempPos=childCubeObjects[childPreRemovedCubeIdx[i]].transform.position;
		Vector3	tempPosTo;

		childCubeObjects[childPreRemovedCubeIdx[i]].name="Deaded"+rei;
		tempPosTo=tempPos;
		if(MasterAngleAA.y>=315 || MasterAngleAA.y<45)
			tempPosTo.z=tempPos.z -MasterStepZ*4;
		else if(MasterAngleAA.y>=45 && MasterAngleAA.y<135)
			tempPosTo.x=tempPos.x -MasterStepZ*4;
		else if(MasterAngleAA.y>=135 && MasterAngleAA.y<225)
			tempPosTo.z=tempPos.z +MasterStepZ*4;
		else 
			tempPosTo.x=tempPos.x +MasterStepZ*4;

		childPreRemovedCubeTime[i]=0.5f;
	}
	/// <summary>
	/// Each frame shrinks each pending cube by 0.003 per axis (per frame, not per second) until its
	/// 0.5 s timer ends, then destroys it, writes '0' into the saved state and frees the slot with
	/// -1.
	/// </summary>
	private void PreRemovedCubeProc()
	{
		int k;
		int idxa;
		for(k=0;k<10;k++)
		{
			idxa=childPreRemovedCubeIdx[k];
			Vector3	tempPos;
			if(idxa<=0)
				continue;
			if(childPreRemovedCubeTime[k]>0)
			{
				childPreRemovedCubeTime[k]-=Time.deltaTime;
				tempPos=childCubeObjects[idxa].transform.localScale;
				tempPos-=new Vector3(0.003f,0.003f,0.003f);
					if(tempPos.x<=0)
						tempPos=new Vector3(0,0,0);
				childCubeObjects[idxa].transform.localScale = tempPos;
				if(childPreRemovedCubeTime[k]<=0)
				{
					Destroy(childCubeObjects[childPreRemovedCubeIdx[k]]);
					RemarkCubeExist(childPreRemovedCubeIdx[k],-1);
					childPreRemovedCubeIdx[k]=-1;
				}
			}
		}
	}
	/// <summary>
	/// Local X of a cell column centred on the box: (rex - 6) * 0.8, so column 0 gives -4.8 and
	/// column 6 gives 0; rez and check are not read.
	/// </summary>
	private float CaleLocPointX(int rex,int rez,int check)
	{
		float tempX= ( rex  -DefMaxX/2.0f )*	MasterStepX;
		return tempX;
	}

	/// <summary>
	/// Layer height without centring: layer 3 gives 2.4.
	/// </summary>
	private float CaleLocPointY(int rey)
	{
		float tempZ;

		tempZ=rey;
		tempZ=rey*MasterStepY;
		return tempZ;
	}

	/// <summary>
	/// Local Z centred like X: row 0 gives -4.8.
	/// </summary>
	private float CaleLocPointZ(int rez)
	{
		float tempZ=rez;
		return (tempZ -DefMaxZ/2.0f)*MasterStepZ;
	}

	/// <summary>
	/// Creates the parent for record rei at its grid offsets, raised half a step so it sits at the
	/// centre height of the first layer.
	/// </summary>
	private void CreateMjMastObj(int rei)
	{
		UnityEngine.Object thePrefab =null;

		float locx=CaleLocPointX(SegmentInfo[rei,3],SegmentInfo[rei,5],0);
		float locy=CaleLocPointY(SegmentInfo[rei,4]);
		float locz=CaleLocPointZ(SegmentInfo[rei,5]);
		locy+=MasterStepY*0.5f;
		Vector3 tempPos=new Vector3(locx,locy,locz);

		thePrefab = Resources.Load("Playing/MjMastObj");

		quatAng.eulerAngles = new Vector3(0, 0, 0);
		MjMastObj[rei]=Instantiate(thePrefab, tempPos, quatAng) as GameObject;
		quatAng.eulerAngles = new Vector3(0, 0, 0);
		MjMastObj[rei].name="PMjMast:"+rei;
	}

	/// <summary>
	/// Columns 6-8 are Euler angles in degrees; cubes are children, so they turn with the parent.
	/// </summary>
	private void SetMjMastObjRotate(int rei)
	{
		MjMastObj[rei].transform.eulerAngles = new Vector3(SegmentInfo[rei,6],SegmentInfo[rei,7],SegmentInfo[rei,8]);
	}

	/// <summary>
	/// Creates each of the 34 tile prefabs briefly, only to read its shared material, which is
	/// stored under the tile's type code.
	/// </summary>
	private void CreateAllCubeMaterial()
	{
		UnityEngine.Object thePrefab =null;

		for(int j=0;j<34;j++)
		{
			thePrefab = Resources.Load("MjCube/"+TabDefName[j]);
			quatAng.eulerAngles = new Vector3(270, 0, 0);
			GameObject imsi = Instantiate(thePrefab, new Vector3(0,0,0), quatAng) as GameObject;
			quatAng.eulerAngles = new Vector3(0, 0, 0);
			AllTypeObjMaterial[TabDefInit[j]]=imsi.GetComponent<Renderer>().sharedMaterial;
			Destroy(imsi);
		}

	}

	/// <summary>
	/// Takes material slot 1 of two prefabs; childCubeObjSpaceMaterial is the blank face put on
	/// every new cube and on inactive segments.
	/// </summary>
	private void CreateSpaceCube()
	{
		UnityEngine.Object thePrefab =null;

		thePrefab = Resources.Load("MjCube/MjCubeBox_xx");
		quatAng.eulerAngles = new Vector3(270, 0, 0);
		GameObject imsi = Instantiate(thePrefab, new Vector3(0,0,0), quatAng) as GameObject;
		quatAng.eulerAngles = new Vector3(0, 0, 0);
		childCubeObjSpaceMaterial=imsi.GetComponent<Renderer>().sharedMaterials[1];
		Destroy(imsi);
		thePrefab = Resources.Load("MjCube/MjCubeBox_xx_30");
		quatAng.eulerAngles = new Vector3(270, 0, 0);
		imsi = Instantiate(thePrefab, new Vector3(0,0,0), quatAng) as GameObject;
		quatAng.eulerAngles = new Vector3(0, 0, 0);
		childCubeObjOpacityMaterial=imsi.GetComponent<Renderer>().sharedMaterials[1];
		Destroy(imsi);
	}

	/// <summary>
	/// Marks all 120*40*120 world cells empty so PreCreateCube's overlap check starts clean.
	/// </summary>
	private void InitCubeValue()
	{
		int i,j,k;
		for(k=0;k<DefMaxAZ;k++)
			for(j=0;j<DefMaxAY;j++)
				for(i=0;i<DefMaxAX;i++)
				{
					childCubeObjIdx[i,j,k]=-1;
				}
	}

	/// <summary>
	/// Creates one cube per '#' cell of OneSegmentLoc, visiting z, then y, then x. Cube indices
	/// follow this order, which is why a saved state only restores correctly for the same level.
	/// Returns the number of cubes created.
	/// </summary>
	private int PreCreateCube(int rei,bool ReLoadType)
	{
		int i,j,k;
		int order,orderM;
		int owner;
		float locx,locy,locz;
		UnityEngine.Object thePrefab =null;
		Vector3 tempPos;
		int cot=0;
		int m=0;
		for(k=0;k<DefMaxZ;k++)
			for(j=0;j<DefMaxY;j++)
				for(i=0;i<DefMaxX;i++)
				{
					order=-1;
					if(OneSegmentLoc[i,j,k] =='#')
						order=0;

					if(order<0)
						continue;

					// World grid cell = local cell + record offset: local column 5 with column 3
					// at 56 gives grid x 11.
					orderM=i+SegmentInfo[rei,3]-50;
					owner=j+SegmentInfo[rei,4];
					Int32 indexk=k+SegmentInfo[rei,5]-50;
					// An occupied cell is only reported; the new cube still overwrites the grid
					// entry.
					if(childCubeObjIdx[orderM,owner,indexk] >= 0)
						PlayScript.ErrorMessage+="Overlay "+rei;

					if(ReLoadType==false)
					{
						// New game: take the next dealt type and record it in the saved state
						// under this cube's index.
						order=TabDefBuf[m];
						RemarkCubeExist(childCubeObjCount,order);
						m++;
					}
					else
					{
						// Continue: read the saved char; '0' means this cube was removed, so its
						// cell is cleared but its index is still used up, keeping later cubes on
						// the same indices as when saved.
						order=RemarkCubeExistVal[childCubeObjCount];
						if(order==48)
						{
							childCubeObjIdx[orderM,owner,indexk] = -1; 
							childCubeObjType[orderM,owner,indexk] = -1; 
							childCubeObjCount++;
							continue;
						}
						order-=48;
					}

					string Cname=string.Empty;
					for(int jj=0;jj<34;jj++)
					{
						if(TabDefInit[jj]==order)
						{
							Cname=TabDefName[jj];
							break;
						}
					}
					locx=CaleLocPointX(i,k,0);
					locy=CaleLocPointY(j);
					locz=CaleLocPointZ(k);
					tempPos=new Vector3(locx,locy,locz);
					thePrefab = Resources.Load("MjCube/"+Cname);
					quatAng.eulerAngles = new Vector3(270, 0, 0);
					// Created at the origin, then parented and given a local position, so it ends
					// up in the segment's rotated frame.
					childCubeObjects[childCubeObjCount]=Instantiate(thePrefab, new Vector3(0,0,0), quatAng) as GameObject;
					quatAng.eulerAngles = new Vector3(0, 0, 0);
					// This name layout is what GetTouchedIndexXY parses; the parts must stay in
					// this order.
					childCubeObjects[childCubeObjCount].name = "MJ:"+rei+":"+childCubeObjCount+":"+order+":"
						+orderM+":"+owner+":"+indexk;
					// Cubes start blank; ChangeCubeMaterial shows the tile face only when their
					// segment becomes active.
					childCubeObjects[childCubeObjCount].GetComponent<Renderer>().sharedMaterial=childCubeObjSpaceMaterial;
					childCubeObjects[childCubeObjCount].transform.parent=MjMastObj[rei].transform;
					childCubeObjects[childCubeObjCount].transform.localPosition=tempPos;
					childCubeObjIdx[orderM,owner,indexk] = childCubeObjCount;
					childCubeObjType[orderM,owner,indexk] =order;

					childCubeObjCount++;
					cot++;
				}

		return cot;
	}
	/// <summary>
	/// Sets the materials of every live cube of segment rei and returns how many there are. type
	/// &gt;= 1 blanks both slots; otherwise slot 0 gets the tile material of the cube's grid type.
	/// sharedMaterials hands back an array copy, so it is edited and then assigned back.
	/// </summary>
	private int ChangeCubeMaterial(int rei,int type)
	{
		int cot=0;
		foreach (Transform child in MjMastObj[rei].transform)
		{
			// Only names of the form "MJ:..." have ':' at index 2; cubes renamed for removal are
			// skipped and not counted.
			if(child.name[2]!=':')
				continue;
			if(type>=1)
			{
				Material [] a=child.gameObject.GetComponent<Renderer>().sharedMaterials;
				a[0]=childCubeObjSpaceMaterial;
				a[1]=childCubeObjSpaceMaterial;
				child.gameObject.GetComponent<Renderer>().sharedMaterials=a;

			}
			else
			{
				// Parsing sets TouchLocXR/YR/ZR, and also TouchLocShape, to this cube's segment.
				int OBjIdx=GetTouchedIndexXY(child.name,true);
				int OBjIt =childCubeObjType[TouchLocXR,TouchLocYR,TouchLocZR];
				Material [] b=child.gameObject.GetComponent<Renderer>().sharedMaterials;
				b[0]=AllTypeObjMaterial[OBjIt];
				b[1]=childCubeObjSpaceMaterial;
				child.gameObject.GetComponent<Renderer>().sharedMaterials=b;
			}
			cot++;
		}
		return cot;
	}
	
	/// <summary>
	/// Creates the two selection highlight objects hidden; ShowMaskCube0/1 later move them onto the
	/// selected cube.
	/// </summary>
	private void CreateMaskCube()
	{
		UnityEngine.Object thePrefab =null;
		float locx;
		float locy;
		float locz;
		Vector3 tempPos;

		locx=CaleLocPointX(0,0,0);
		locy=CaleLocPointY(0);
		locz=CaleLocPointZ(0);
		tempPos=new Vector3(locx,locy,locz);
		
		thePrefab = Resources.Load("MjCube/MjCubeBox__hint");
		quatAng.eulerAngles = new Vector3(270, 0, 0);
		childCubeMask0 =Instantiate(thePrefab, tempPos, quatAng) as GameObject;
		quatAng.eulerAngles = new Vector3(0, 0, 0);
		childCubeMask0.name="MJMask0";
		childCubeMask0.SetActive(false);

		locx=CaleLocPointX(0,0,0);
		locy=CaleLocPointY(0);
		locz=CaleLocPointZ(0);
		tempPos=new Vector3(locx,locy,locz);
		
		quatAng.eulerAngles = new Vector3(0, 0, 0);
		childCubeMask1=Instantiate(thePrefab, tempPos, quatAng) as GameObject;
		quatAng.eulerAngles = new Vector3(0, 0, 0);
		childCubeMask1.name="MJMask1";
		childCubeMask1.SetActive(false);
	}

	/// <summary>
	/// Marks every saved slot empty; only a new game clears it, so StartContinue can reuse the
	/// stored state.
	/// </summary>
	private void RemarkCubeExistInit()
	{
		int i;
		int tempMax=RemarkCubeExistVal.Length;
		for(i=0;i<tempMax;i++)
		{
			RemarkCubeExistVal[i]='0';
		}
	}
	
	/// <summary>
	/// Stores type 17 as char 65 ('0' + 17); a negative rev stores '0'. Every dealt type code is
	/// non-zero, so '0' always means no cube.
	/// </summary>
	private void RemarkCubeExist(int idx,int rev)
	{
		char tempChar;
		
		if (rev>=0)
		{
			tempChar =(char)(rev+48);
			RemarkCubeExistVal[idx]=tempChar;
		}
		else
		{
			RemarkCubeExistVal[idx]='0';
		}
	}

	/// <summary>
	/// Copies the active segment's rotation so the highlight lines up with the rotated cubes;
	/// TouchLocShape must be a valid index.
	/// </summary>
	private void ShowMaskCube0(Vector3 pos)
	{
		childCubeMask0.transform.localRotation=MjMastObj[TouchLocShape].transform.localRotation;
		childCubeMask0.transform.position=pos;
		childCubeMask0.SetActive(true);
	}

	private void ShowMaskCube1(Vector3 pos)
	{
		childCubeMask1.transform.position=pos;
		childCubeMask1.SetActive(true);
	}

	private void HideMaskCube0(int rei)
	{
		childCubeMask0.SetActive(false);
	}

	private void HideMaskCube1(int rei)
	{
		childCubeMask1.SetActive(false);
	}

	void Awake()
	{
	}
	/// <summary>
	/// Allocates every array and finds scene objects by name; it has to run before Start0 or
	/// StartContinue, which fill these arrays. A scene without "View Camera" throws here.
	/// </summary>
	void Start()
	{
		 
		Debug.Log("Make Start     0");
		childCubeObjects=new GameObject[DefChildCubeObjectsObjMax];
		AllTypeObjMaterial=new Material[60];
		childCubeObjIdx=new int[DefMaxAX,DefMaxAY,DefMaxAZ];
		childCubeObjType=new int[DefMaxAX,DefMaxAY,DefMaxAZ];
		SegmentInfo=new int[40,32];
		OneSegmentLoc=new int[30,30,30];
		Debug.Log("Make Start     1");

		childPreRemovedCubeIdx=new int[22];
		childPreRemovedCubeTime=new float[22];
		CamManager=GameObject.Find("Main Camera");
		MastTargetObj=GameObject.Find("MastTargetObj");


		ViewCamManager=GameObject.Find("View Camera");
		ViewObjectPos=ViewCamManager.transform.position;
		ViewObjectPos.z+=1.5f;

		FinalDelayTime=-1;
		FinalFlag=false;

		SeledCount=0;
		Debug.Log("Make Start     2");

	}


	/// <summary>
	/// New game. Materials and the blank material are loaded and the grid is cleared before
	/// GetLevelBufferInfo, because PreCreateCube uses them. The returned segment becomes active and
	/// RunStep 1000 starts Update's activation sequence.
	/// </summary>
	void Start0(int rel)
	{
		Debug.Log("Start0...");
		FinalFlag=false;
		SelThemes=0;
		CreateAllCubeMaterial();
		RemarkCubeExistInit();
		InitCubeValue();
		CreateSpaceCube();
		InitDecoraObject();
		CardDefAmount=0;
		CardAmount=0;
		TouchLocShapeo=-1;

		TouchLocShape=GetLevelBufferInfo(rel,false);
		CreateMaskCube();
		CardDefAmount=CardAmount;
		RunStep = 1000;
	}
	/// <summary>
	/// Same as Start0 but keeps RemarkCubeExistVal and builds with ReloadType true, so cubes are
	/// restored from the saved state; the types SetLevel0 deals are ignored on this path.
	/// </summary>
	void StartContinue(int rel)
	{
		Debug.Log("StartContinue...");
		FinalFlag=false;
		SelThemes=0;
		CreateAllCubeMaterial();
		InitCubeValue();
		CreateSpaceCube();
		InitDecoraObject();
		CardDefAmount=0;
		CardAmount=0;
		TouchLocShapeo=-1;
		TouchLocShape=GetLevelBufferInfo(rel,true);
		CreateMaskCube();
		CardDefAmount=CardAmount;
		RunStep = 1000;
	}

	/// <summary>
	/// Per-frame driver. It runs removal and shake animations, then several timers that each act
	/// once when they pass zero, then the RunStep sequence.
	/// </summary>
	void Update()
	{
		PreRemovedCubeProc();
		CheckShakeCube(Time.deltaTime);
		if(FinalDelayTime>0)
		{
			FinalDelayTime-=Time.deltaTime;
			if(FinalDelayTime<=0)
			{
				FinalFlag=true;
			}
		}
		// The hint objects are destroyed once the timer drops below zero; other code cuts the
		// timer to 0.1 or 0.3 s to end a hint early.
		if(ShowHintTime>0)
		{
			ShowHintTime-=Time.deltaTime;
			if(ShowHintTime<0)
			{
				if(childCubeHint0!=null)
					Destroy(childCubeHint0);
				if(childCubeHint1!=null)
					Destroy(childCubeHint1);
			}
		}
		// While BusyTime > 0, SeledObject, SetHint and SetReshuffle ignore input.
		if(BusyTime>=0)
		{
			BusyTime-=Time.deltaTime;
		}
		if(RepTime>0)
		{
			RepTime-=Time.deltaTime;
			if(RepTime<=0)
			{
				// Reshuffle until a pair appears, at most 20 times; if none is found while the
				// active segment still has cubes, PlayScript.UnablePairFlag is raised.
				int enpc=0;
				for(int jj=0;jj<20;jj++)
				{
					RandomStartup();
					enpc=CheckAllEnPair();
					if(enpc>0)
						break;
				}
				Debug.Log("MaskCanbeSelect????"+enpc);
				PlayScript.EnPairCount=enpc;
				if(enpc==0 && CardSeledAmount>0)
				{
					PlayScript.UnablePairFlag=true;
				}
			}
		}
		// Delayed pair check after a segment change or a match. Without a pair, it cuts the hint
		// short, schedules a reshuffle in 1 s and locks input for 1.5 s.
		if(MaskCanbeSelectTime>0)
		{
			MaskCanbeSelectTime-=Time.deltaTime;
			if(MaskCanbeSelectTime<=0)
			{
				int enpc;
				enpc=CheckAllEnPair();
				Debug.Log("MaskCanbeSelectAAA"+enpc);

				if(enpc>0)
				{
					PlayScript.EnPairCount=enpc;
					BusyTime=0.5f;
				}
				else
				{
					if(ShowHintTime > 0.1f)
						ShowHintTime=0.1f;
					RepTime=1f;
					BusyTime=1.5f;
				}
			}
		}
		if(RunTime>0)
		{
			RunTime -= Time.deltaTime;
		}
		// Activation sequence: 1000 waits for RunTime, 1001 waits 0.1 s, 1002 passes at once, and
		// 1003 activates a segment and moves to 1004, which no case handles, so it runs once.
		switch(RunStep)
		{
		case 1000:
			if(RunTime>0)
				break;
			RunStep++;
			RunTime=0.1f;
			break;
		case 1001:
			if(RunTime>0)
				break;
			RunStep++;
			RunTime=0.15f;
			break;
		case 1002:
			RunStep++;
			break;
		case 1003:  //case 3 shape select
			RunStep++;
			TouchLocShape=GetShapeExist();
			Debug.Log("MjMastObjAmount "+MjMastObjAmount+" "+TouchLocShape);

			// Only indices below MjMastObjAmount - 1 are accepted: with 3 records, index 2 is
			// reported as not found.
			if(TouchLocShape+1 >= MjMastObjAmount)
			{
				PlayScript.ErrorMessage+="\n Shape not fount";
			}
			else
			{
				ChangeShapeProc();
				TouchLocShapeo=TouchLocShape;
				Vector3 tempPos=MjMastObj[TouchLocShape].transform.position;
				tempPos.y-=(DefMaxZ-SegmentInfo[TouchLocShape,17])*MasterStepY *0.5f;
				MastTargetObj.transform.position=tempPos;
				
				// No pair on the first activation schedules a reshuffle 0.3 s later.
				int enpc=CheckAllEnPair();
				if(enpc==0)
				{
					RepTime=0.3f;
				}
			}
			break;
		}

	}

	/// <summary>
	/// Fills TabDefBuf with amount tile types so that each type appears an even number of times,
	/// then shuffles it. The 34 codes are shuffled first, so which types are used varies. amount
	/// above 272 returns without filling.
	/// </summary>
	void SetLevel0(int amount)
	{
		int i;
		int [] TempData =new int[42];
		for(i=0;i<34;i++)
		{
			TempData[i]=TabDefInit[i];
		}

		for(i=0;i<300;i++)  //굴림
		{
			int a=UnityEngine.Random.Range(0,34);
			int b=UnityEngine.Random.Range(0,34);
			int tmp=TempData[a];
			TempData[a]=TempData[b];
			TempData[b]=tmp;
		}

		i=0;
		int HamountPair,HamountPairB;
		// Up to 60 cubes: amount/2 types, twice each; 40 cubes give 20 pairs.
		if(amount<=60)
		{
			HamountPair=amount/2;
			for(int ik=0;ik<HamountPair;ik++)
			{
				TabDefBuf[i++]=TempData[ik];
				TabDefBuf[i++]=TempData[ik];
			}
		}
		else if(amount<=136)
		{
			// Up to 136: amount/4 types four times each, plus one pair when amount is not a
			// multiple of 4; 70 gives 17*4 = 68 plus one pair = 70.
			HamountPair=amount/4;
			HamountPairB=amount-HamountPair;
			HamountPairB/=2;
			int ik;
			for(ik=0;ik<HamountPair;ik++)
			{
				TabDefBuf[i++]=TempData[ik];
				TabDefBuf[i++]=TempData[ik];
				TabDefBuf[i++]=TempData[ik];
				TabDefBuf[i++]=TempData[ik];
			}

			if(amount%4 !=0)
			{
				TabDefBuf[i++]=TempData[ik];
				TabDefBuf[i++]=TempData[ik];
			}

		}
		else if(amount<=204)
		{
			// Up to 204: all 34 types four times (136), then (amount-136+1)/2 more pairs; 150
			// gives 136 + 7*2 = 150.
			HamountPairB=amount-136+1;
			HamountPairB/=2;
			for(int ik=0;ik<34;ik++)
			{
				TabDefBuf[i++]=TempData[ik];
				TabDefBuf[i++]=TempData[ik];
				TabDefBuf[i++]=TempData[ik];
				TabDefBuf[i++]=TempData[ik];
			}
			for(int ik=0;ik<HamountPairB;ik++)
			{
				TabDefBuf[i++]=TempData[ik];
				TabDefBuf[i++]=TempData[ik];
			}
		}
		else if(amount<=272)
		{
			// Up to 272: all 34 types six times (204), then extra pairs the same way; 210 gives
			// 204 + 3*2 = 210.
			HamountPairB=amount-204+1;
			HamountPairB/=2;
			for(int ik=0;ik<34;ik++)
			{
				TabDefBuf[i++]=TempData[ik];
				TabDefBuf[i++]=TempData[ik];
				TabDefBuf[i++]=TempData[ik];
				TabDefBuf[i++]=TempData[ik];
				TabDefBuf[i++]=TempData[ik];
				TabDefBuf[i++]=TempData[ik];
			}
			for(int ik=0;ik<HamountPairB;ik++)
			{
				TabDefBuf[i++]=TempData[ik];
				TabDefBuf[i++]=TempData[ik];
			}


		}
		else {
			return;
		}


		// Random.Range with ints excludes the upper bound, so swaps stay within the first amount
		// entries that PreCreateCube reads.
		for(i=0;i<500;i++)  //굴림

		{
			int a=UnityEngine.Random.Range(0,amount);
			int b=UnityEngine.Random.Range(0,amount);
			int tmp=TabDefBuf[a];
			TabDefBuf[a]=TabDefBuf[b];
			TabDefBuf[b]=tmp;
		}
	}

	private void CreateViewObject(int idx,int flag)
	{
	}

	/// <summary>
	/// Reshuffles tile types among the live cubes of the active segment: it collects their indices
	/// and types in snapshot order, shuffles the types, then walks the same order again and writes
	/// each new type into the grid, the saved state and material slot 0.
	/// </summary>
	private void RandomStartup()
	{
		int [] cubeIdx=new int[500];
		int [] cubeType=new int[500];
		int [] cubeX=new int[500];
		int [] cubeY=new int[500];
		int [] cubeZ=new int[500];
		int rec;
		int count=0;
		int i;
		int x;
		int y;
		int z;
		for(i=0;i<UsedingchildCubeMax;i++)
		{
			if(UsedingchildCubeIdx[i]<0)
				continue;
			x=UsedingchildCubeLocX[i];
			y=UsedingchildCubeLocY[i];
			z=UsedingchildCubeLocZ[i];
			rec=childCubeObjIdx[x,y,z];
			if(rec<=0)
				continue;
			cubeIdx[count]=childCubeObjIdx[x,y,z];
			cubeType[count]=childCubeObjType[x,y,z];
			cubeX[count]=x;
			cubeY[count]=y;
			cubeZ[count]=z;
			count++;
		}

		for(i=0;i<300;i++)  //굴림

		{
			int a=UnityEngine.Random.Range(0,count);
			int b=UnityEngine.Random.Range(0,count);
			int tmp;

			tmp=cubeType[a];
			cubeType[a]=cubeType[b];
			cubeType[b]=tmp;

			tmp=cubeX[a];
			cubeX[a]=cubeType[b];
			cubeX[b]=tmp;

			tmp=cubeY[a];
			cubeY[a]=cubeType[b];
			cubeY[b]=tmp;

			tmp=cubeZ[a];
			cubeZ[a]=cubeType[b];
			cubeZ[b]=tmp;
		}
		// The second walk uses the same filters as the first, so count lines up with the entries
		// collected above.
		count=0;
		for(i=0;i<UsedingchildCubeMax;i++)
		{
			if(UsedingchildCubeIdx[i]<0)
				continue;
			x=UsedingchildCubeLocX[i];
			y=UsedingchildCubeLocY[i];
			z=UsedingchildCubeLocZ[i];
			rec=childCubeObjIdx[x,y,z];

			if(rec<=0)
				continue;
				childCubeObjType[x,y,z]=cubeType[count];
			RemarkCubeExistVal[cubeIdx[count]]=(char)(48+cubeType[count]);
			childCubeObjects[childCubeObjIdx[x,y,z]].GetComponent<Renderer>().sharedMaterial=AllTypeObjMaterial[childCubeObjType[x,y,z]];
			count++;
		}


	}
	/// <summary>
	/// Places a marker on each cube of the pair last found by CheckAllEnPair and clears the current
	/// selection. Nothing happens while busy, when no pair is recorded or when no segment is
	/// active; rei is not read.
	/// </summary>
	private void SetHint(int rei)
	{
		if(BusyTime >0)
			return;
		if(enPairHitX1 <0)
			return;
		if(TouchLocShape<0)
			return;

		if(childCubeHint0!=null)
			Destroy(childCubeHint0);
		Vector3 ScorePos =childCubeObjects[enPairSel1].transform.position;
		Debug.Log("SetHint "+ScorePos);
		UnityEngine.Object thePrefab = Resources.Load("MjCube/MjCubeBox__mask");
		quatAng.eulerAngles = new Vector3(270, 0, 0);
		childCubeHint0=Instantiate(thePrefab, ScorePos, quatAng) as GameObject;
		quatAng.eulerAngles = new Vector3(0, 0, 0);
		childCubeHint0.transform.localRotation=MjMastObj[TouchLocShape].transform.localRotation;
		childCubeHint0.transform.localPosition=ScorePos;
		
		if(childCubeHint1!=null)
			Destroy(childCubeHint1);
		ScorePos =childCubeObjects[enPairSel2].transform.position;
		quatAng.eulerAngles = new Vector3(270, 0, 0);
		childCubeHint1=Instantiate(thePrefab, ScorePos, quatAng) as GameObject;
		quatAng.eulerAngles = new Vector3(0, 0, 0);

		childCubeHint1.transform.localRotation=MjMastObj[TouchLocShape].transform.localRotation;
		childCubeHint1.transform.localPosition=ScorePos;
		HideMaskCube0(0);
		HideMaskCube1(0);
		SeledCount=0;
		// The markers last 10.5 s unless a click or a failed pair check shortens ShowHintTime.
		ShowHintTime=10.5f;
		BusyTime=0.35f;
		CreateViewObject(-1,-1);

	}



	/// <summary>
	/// Clears the selection and hints and asks Update to reshuffle after 0.5 s, locking input for
	/// 1.2 s; rei is not read.
	/// </summary>
	private void SetReshuffle(int rei)
	{ 
		if(BusyTime >0)
			return;

		RepTime=0.5f;
		Debug.Log("SetReshuffle");
		BusyTime=1.2f;
		HideMaskCube0(0);
		HideMaskCube1(0);
		SeledCount=0;
		if(childCubeHint0!=null)
  	   		Destroy(childCubeHint0);
		if(childCubeHint1!=null)
  	   		Destroy(childCubeHint1);

		CreateViewObject(-1,-1);
	}

	/// <summary>
	/// Returns how many pairs can be taken right now and records one of them in the enPair fields.
	/// First it matches free cubes of equal type; only if there are none does it look for same-type
	/// cubes next to each other along X or Z, which SeledObject also lets a player pair.
	/// </summary>
	int CheckAllEnPair()
	{
		int k,j;
		enPairHitX1=-1;
		enPairHitY1=-1;
		enPairHitZ1=-1;
		enPairHitX2=-1;
		enPairHitY2=-1;
		enPairHitZ2=-1;
		int locox,locoy,locoz;
		int cuba;
		int singlefound=0;
		int tempshapecanremove=0;

		MaskCanbeSelectProc();

		for(k=0;k<UsedingchildCubeMax;k++)
		{
			if(UsedingOBjCanbeSelectIdx[k]<0)
				continue;
			singlefound++;
		}

		
		// Each free cube that has another free cube of its type adds 1 and stops at its first
		// match, so the total is halved: types A, A, B give 2, which becomes 1 pair.
		for(k=0;k<UsedingchildCubeMax;k++)
		{
			if(UsedingOBjCanbeSelectIdx[k]<0)
				continue;
			locox=UsedingchildCubeLocX[k];
			locoy=UsedingchildCubeLocY[k];
			locoz=UsedingchildCubeLocZ[k];
			if(childCubeObjIdx[locox,locoy,locoz] <0)
				continue;
			// Until the first match, Sel2 follows the current cube, so the recorded pair is the
			// first cube with a match and its first partner.
			if(tempshapecanremove==0)
			{
				enPairHitX2=locox;
				enPairHitY2=locoy;
				enPairHitZ2=locoz;
				enPairSel2=childCubeObjIdx[locox,locoy,locoz];
			}
			cuba=childCubeObjType[locox,locoy,locoz];
			for(j=0;j<UsedingchildCubeMax;j++)
			{
				if(UsedingOBjCanbeSelectIdx[j]<0)
					continue;
				
				if(k==j)
					continue;
				
				locox=UsedingchildCubeLocX[j];
				locoy=UsedingchildCubeLocY[j];
				locoz=UsedingchildCubeLocZ[j];
				if(childCubeObjIdx[locox,locoy,locoz] <0)
					continue;
				if(cuba== childCubeObjType[locox,locoy,locoz])
				{

					if(tempshapecanremove==0)
					{
						enPairSel1=childCubeObjIdx[locox,locoy,locoz];
						enPairHitX1=locox;
						enPairHitY1=locoy;
						enPairHitZ1=locoz;
					}
					tempshapecanremove++;
					j=9999;
				}
			}
		}
		tempshapecanremove/=2;

		if(tempshapecanremove>0)
		{
			return tempshapecanremove;
		}

		MaskCanbeSelectProc();

		int cot=0;
		for(k=0;k<UsedingchildCubeMax;k++)
		{
			if(UsedingOBjCanbeSelectIdx[k]<0)
				continue;
			cot++;
		}
		// Neighbour fallback: a free cube next to a same-type cube on the same row (x±1 or z±1)
		// counts; this total is not halved.
		for(k=0;k<UsedingchildCubeMax;k++)
		{
			if(UsedingOBjCanbeSelectIdx[k]<0)
				continue;
			locox=UsedingchildCubeLocX[k];
			locoy=UsedingchildCubeLocY[k];
			locoz=UsedingchildCubeLocZ[k];

			if(childCubeObjIdx[locox,locoy,locoz] <0)
				continue;


			for(j=0;j<UsedingchildCubeMax;j++)
			{
				if(UsedingOBjCanbeSelectIdx[k]<0)
					continue;
				if(k==j)
					continue;
				if(locox-1 == UsedingchildCubeLocX[j] && locoy== UsedingchildCubeLocY[j]
				   && locoz == UsedingchildCubeLocZ[j] && childCubeObjType[locox,locoy,locoz]==childCubeObjType[locox-1,locoy,locoz])
				{
   					if(tempshapecanremove==0)
					{
						enPairHitX2=locox;
						enPairHitY2=locoy;
						enPairHitZ2=locoz;
						enPairSel2 =childCubeObjIdx[locox,locoy,locoz];
						enPairSel1=childCubeObjIdx[locox-1,locoy,locoz];
						enPairHitX1=locox-1;
						enPairHitY1=locoy;
						enPairHitZ1=locoz;
					}
					tempshapecanremove++;
				}
				
				if(locox+1== UsedingchildCubeLocX[j] && locoy== UsedingchildCubeLocY[j] 
				   && locoz == UsedingchildCubeLocZ[j] && childCubeObjType[locox,locoy,locoz]==childCubeObjType[locox+1,locoy,locoz])
				{
					if(tempshapecanremove==0)
					{
						enPairHitX2=locox;
						enPairHitY2=locoy;
						enPairHitZ2=locoz;
						enPairSel2 =childCubeObjIdx[locox,locoy,locoz];
						enPairSel1=childCubeObjIdx[locox+1,locoy,locoz];
						enPairHitX1=locox+1;
						enPairHitY1=locoy;
						enPairHitZ1=locoz;
					}
					tempshapecanremove++;
				}
				if(locox== UsedingchildCubeLocX[j] && locoy== UsedingchildCubeLocY[j] 
				   && locoz-1== UsedingchildCubeLocZ[j] &&childCubeObjType[locox,locoy,locoz]==childCubeObjType[locox,locoy,locoz-1])
				{
					if(tempshapecanremove==0)
					{
						enPairHitX2=locox;
						enPairHitY2=locoy;
						enPairHitZ2=locoz;
						enPairSel2 =childCubeObjIdx[locox,locoy,locoz];
						enPairSel1=childCubeObjIdx[locox,locoy,locoz-1];
						enPairHitX1=locox;
						enPairHitY1=locoy;
						enPairHitZ1=locoz-1;
					}
					tempshapecanremove++;
				}
				if(locox== UsedingchildCubeLocX[j] && locoy== UsedingchildCubeLocY[j] 
				   && locoz+1== UsedingchildCubeLocZ[j] &&childCubeObjType[locox,locoy,locoz]==childCubeObjType[locox,locoy,locoz+1])
				{
					if(tempshapecanremove==0)
					{
						enPairHitX2=locox;
						enPairHitY2=locoy;
						enPairHitZ2=locoz;
						enPairSel2 =childCubeObjIdx[locox,locoy,locoz];
						enPairSel1=childCubeObjIdx[locox,locoy,locoz+1];
						enPairHitX1=locox;
						enPairHitY1=locoy;
						enPairHitZ1=locoz+1;
					}
					tempshapecanremove++;
				}

			}
		}
		return tempshapecanremove;

	}

	/// <summary>
	/// Rebuilds the selectable flags for the snapshot and returns how many are free. Slots of cubes
	/// removed since the snapshot may still be flagged, so callers also check childCubeObjIdx.
	/// </summary>
	int MaskCanbeSelectProc()
	{
		int k;
		int locox,locoy,locoz;
		int cuba;
		int tempshapecanremove=0;
		
		for(k=0;k<300;k++)
		{
			UsedingOBjCanbeSelectIdx[k]=-1;
		}
		for(k=0;k<UsedingchildCubeMax;k++)
		{
			if(UsedingchildCubeIdx[k]<=0)
				continue;
			locox=UsedingchildCubeLocX[k];
			locoy=UsedingchildCubeLocY[k];
			locoz=UsedingchildCubeLocZ[k];
			
			cuba=CheckOneCanbeSelect(locox,locoy,locoz,0);
			
			if(cuba==0)
			{
				UsedingOBjCanbeSelectIdx[k]=1;
				tempshapecanremove++;
			}
		}
		return tempshapecanremove;
		
	}


	/// <summary>
	/// True when the same type sits directly next to this cell along Z or X; reading at ±1 means
	/// the cell must not lie on the grid border.
	/// </summary>
	private bool CheckSameNeri(int selx,int sely,int selz)
	{
		if(childCubeObjType[selx,sely,selz-1] >0)
		{
			if(childCubeObjType[selx,sely,selz-1]==childCubeObjType[selx,sely,selz])
			{
				return true;
			}
		}

		if(childCubeObjType[selx,sely,selz+1] >0)
		{
			if(childCubeObjType[selx,sely,selz+1]==childCubeObjType[selx,sely,selz])
			{	
				return true;
			}
		}

			if(childCubeObjType[selx-1,sely,selz] >0)
			{
				if(childCubeObjType[selx-1,sely,selz]==childCubeObjType[selx,sely,selz])
				{

					return true;
				}
			}
		
			if(childCubeObjType[selx+1,sely,selz] >0)
			{
				if(childCubeObjType[selx+1,sely,selz]==childCubeObjType[selx,sely,selz])
				{
					return true;
				}
			}
		return false;

	}

	/// <summary>
	/// A cube is blocked when both Z neighbours are occupied (-2) or both X neighbours are (-1); Z
	/// is tested first. Vertical neighbours are not checked. A non-zero selc makes it return 0. The
	/// negative result also sets the shake axis in CreateShakeCube.
	/// </summary>
	int CheckOneCanbeSelect(int selx,int sely,int selz,int selc)
	{
		if (selc!=0)
			return 0;
		if(childCubeObjType[selx,sely,selz-1]>0
		   && childCubeObjType[selx,sely,selz+1]>0)
		{
			return -2;
		}
		if(childCubeObjType[selx-1,sely,selz]>0
		   && childCubeObjType[selx+1,sely,selz]>0)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Copies segment rep's children into the Useding arrays by parsing their names. A child
	/// renamed for removal does not parse and gets index 0, which MaskCanbeSelectProc skips.
	/// </summary>
	private void GetUsedingObject(int rep)
	{
		int childcnt=MjMastObj[rep].transform.childCount;
		for (int i = 0; i < childcnt; ++i)
		{
			UsedingchildCubeIdx[i]=GetTouchedIndexXY(MjMastObj[rep].transform.GetChild(i).name,true);
			UsedingchildCubeLocX[i]=TouchLocXR;
			UsedingchildCubeLocY[i]=TouchLocYR;
			UsedingchildCubeLocZ[i]=TouchLocZR;
			UsedingchildCubeType[i]=childCubeObjType[TouchLocXR,TouchLocYR,TouchLocZR];
		}
		UsedingchildCubeMax=childcnt;
	}

	/// <summary>
	/// Keeps the active segment while it still has children; otherwise it returns the first
	/// non-null segment with children below MjMastObjAmount - 1, or 0 if there is none.
	/// </summary>
	int GetShapeExist()
	{
		int cot;
		int cnt =MjMastObj[TouchLocShape].transform.childCount;
		if(cnt!=0)
			return TouchLocShape;
		cnt=MjMastObjAmount-1;
		for(cot =0;cot<cnt;cot++)
		{
			if(MjMastObj[cot]==null)
				continue;
			Debug.Log("GetShapeExist "+MjMastObj[cot].transform.childCount);
			int cnt2=MjMastObj[cot].transform.childCount;
			if(cnt2>0)
				return cot;
		}
		return 0;
	}

	/// <summary>
	/// Makes TouchLocShape the active segment. It moves MastTargetObj down by half the unused
	/// height, shows its tiles, blanks the previous segment, takes a new snapshot and asks Update
	/// to check pairs in 0.1 s.
	/// </summary>
	private void ChangeShapeProc()
	{
		Debug.Log("TouchLocShape "+DefMaxZ+" "+SegmentInfo[TouchLocShape,4]+" "+SegmentInfo[TouchLocShape,17]);

		Vector3 tempPos=MjMastObj[TouchLocShape].transform.position;
		// With 4 layers in column 17: (12 - 4) * 0.8 * 0.5 = 3.2 units lower.
		tempPos.y-=(DefMaxZ-SegmentInfo[TouchLocShape,17])*MasterStepY *0.5f;
		MastTargetObj.transform.position=tempPos;
		
		// The count of live cubes returned here becomes the number of cards left on the active
		// segment.
		CardSeledAmount=ChangeCubeMaterial(TouchLocShape,-1);  //밝은표시
		
		if(TouchLocShapeo>=0)
			ChangeCubeMaterial(TouchLocShapeo,1);

		GetUsedingObject(TouchLocShape);

		MaskCanbeSelectTime=0.1f;
		Debug.Log("TouchLocShape  CardSeledAmount "+CardSeledAmount);
	}
	/// <summary>
	/// Handles a click on the object named str. A cube from another segment switches the active
	/// segment. A blocked cube shakes unless it is the same type as, and next to, the cube already
	/// selected. A second cube of the same type removes the pair; a different type becomes the new
	/// first pick.
	/// </summary>
	private void SeledObject(string str)
	{
		bool flag;
		int cflag;
		int idlist;
		GameObject myGameObject;
		
		// Find runs before the busy check; str must name an existing object or the next line
		// throws.
		myGameObject = GameObject.Find(str);
		Vector3 tempPos=myGameObject.transform.position;
		if(BusyTime>0)
			return;
		
		if(str[0]!='M')
		{
			return;
		}

		GetTouchedIndexXY(str,true);
		if(TouchLocShape!=TouchLocShapeo
		   && TouchLocShape>=0)
		{
			ChangeShapeProc();
			TouchLocShapeo=TouchLocShape;
			SeledCount=0;
			HideMaskCube0(0);
			HideMaskCube1(0);
			if(ShowHintTime>0.1f)
				ShowHintTime=0.1f;

			return;
		}

		cflag=CheckOneCanbeSelect(TouchLocXR,TouchLocYR,TouchLocZR,0);
		if(cflag<0 && SeledCount==1)
		{
			// Exception for blocked cubes: same type and one cell apart along X (same y and z) or
			// along Z (same x and y). First at (10,2,7) and second at (11,2,7) is allowed.
			if(childCubeObjType[TouchLocX0,TouchLocY0,TouchLocZ0] == childCubeObjType[TouchLocXR,TouchLocYR,TouchLocZR])
			{
				if(TouchLocZ0==TouchLocZR)
				{
					if(TouchLocY0==TouchLocYR)
					{
						if(Mathf.Abs(TouchLocX0-TouchLocXR) ==1)
						{
							cflag=1;
						}
					}  
				}
				else if(TouchLocX0==TouchLocXR)
				{
					if(TouchLocY0==TouchLocYR)
					{
						if(Mathf.Abs(TouchLocZ0-TouchLocZR) ==1)
						{
							cflag=1;
						}
					}  
				}
			}
		}
		
		if(cflag<0)
		{
			CreateShakeCube(childCubeObjIdx[TouchLocXR,TouchLocYR,TouchLocZR],cflag);
			return;
		}
		CreateViewObject(childCubeObjType[TouchLocXR,TouchLocYR,TouchLocZR],cflag);
		if(ShowHintTime>0.3f)
			ShowHintTime=0.3f;
		flag=false;
		if(SeledCount==1)
		{
			if(SeledName0==str)
			{
				return;
			}
			TouchLocX1=TouchLocXR;
			TouchLocY1=TouchLocYR;
			TouchLocZ1=TouchLocZR;
			if(childCubeObjType[TouchLocX0,TouchLocY0,TouchLocZ0]!=childCubeObjType[TouchLocX1,TouchLocY1,TouchLocZ1])
			{
				flag=true;
			}
			else
			{
				CreateExp0(SeledPos0);
				CreateExp1(tempPos);
				SeledPos1=tempPos;
				SeledName1=str;
				
				SeledCount++;
				CreateViewObject(-1,-1);
				CardAmount-=2;
				CardSeledAmount-=2;
				// The active segment is empty but other segments still have cubes.
				if(CardSeledAmount==0 && CardAmount>0)
				{
				     PlayScript.ReqSetLockStatus=1;
				}
				// Cube indices are read from the grid before the cells are cleared below.
				idlist=childCubeObjIdx[TouchLocX0,TouchLocY0,TouchLocZ0];
				for(int j=0;j<300;j++)
				{
					if(idlist==UsedingOBjCanbeSelectIdx[j])
					{
						UsedingOBjCanbeSelectIdx[idlist]=-1;
					}
				}
				StartupRemovedCube(idlist);
				idlist=childCubeObjIdx[TouchLocX1,TouchLocY1,TouchLocZ1];
				for(int j=0;j<300;j++)
				{
					if(idlist==UsedingOBjCanbeSelectIdx[j])
					{
						UsedingOBjCanbeSelectIdx[idlist]=-1;
					}
				}
				StartupRemovedCube(idlist);
				
				childCubeObjIdx[TouchLocX0,TouchLocY0,TouchLocZ0]=-1;
				childCubeObjIdx[TouchLocX1,TouchLocY1,TouchLocZ1]=-1;
				childCubeObjType[TouchLocX0,TouchLocY0,TouchLocZ0]=-1;
				childCubeObjType[TouchLocX1,TouchLocY1,TouchLocZ1]=-1;
				
				
				// Last pair of the level: input locks for 2 s and FinalFlag is raised after 0.5 s.
				if(CardAmount==0)
				{
					PlayScript.EnPairCount=0;
					enPairAmount=0;
					HideMaskCube0(0);
					HideMaskCube1(0);
					SeledCount=0;
					BusyTime=2;
					FinalDelayTime=0.5f;
					return;
				}
				MaskCanbeSelectTime=0.01f;
				HideMaskCube0(0);
				HideMaskCube1(0);
				SeledCount=0;
				return;
			}
		}
		// A first pick, or a second pick of a different type, becomes the single selected cube.
		if(SeledCount==0)
		{
			flag=true;
		}
		if(flag)
		{
			TouchLocX0=TouchLocXR;
			TouchLocY0=TouchLocYR;
			TouchLocZ0=TouchLocZR;
			SeledName0=str;
			SeledPos0=tempPos;
			SeledCount=1;
			
				ShowMaskCube0(tempPos);
				HideMaskCube1(0);
		}

	}

	/// <summary>
	/// Parses a cube name "MJ:seg:index:type:x:y:z"; "MJ:2:57:17:11:3:8" gives segment 2, index 57,
	/// type 17, cell (11,3,8). TouchLocShape is reset to -1 even when flag is false. Names with
	/// fewer than 7 parts return 0 and leave the other TouchLoc fields unchanged.
	/// </summary>
	private int GetTouchedIndexXY(string str,bool flag)
	{
		TouchLocShape=-1;
		
		string[] strArr = str.Split(':');
		int count = strArr.Length;
		if(count<7)
		{
			return 0;
		}

		int shapeset=Str2Int(strArr[1]);
		int indexk=Str2Int(strArr[2]);
		int numt=Str2Int(strArr[3]);
		int Xx=Str2Int(strArr[4]);
		int Yy=Str2Int(strArr[5]);
		int Zz=Str2Int(strArr[6]);

		if(flag)
		{
			TouchLocShape=shapeset;
			TouchLocIdx=indexk;
			TouchLocVal=numt;
			TouchLocXR=Xx;
			TouchLocYR=Yy;
			TouchLocZR=Zz;
		}
		return indexk;
	}
	/// <summary>
	/// Returns only the segment part of a cube name, or 0 if it does not parse; TouchLocShape stays
	/// -1 afterwards.
	/// </summary>
	private int GetShapeId(string str)
	{
		TouchLocShape=-1;
		
		string[] strArr = str.Split(':');
		int count = strArr.Length;
		if(count<7)
		{
			return 0;
		}
		
		int shapeset=Str2Int(strArr[1]);
		return shapeset;

	}

	/// <summary>
	/// One shockwave object per selected cube; a new one replaces the previous.
	/// </summary>
	private void CreateExp0(Vector3 pos)
	{
		if(SeledExp0!=null)
		{
			Destroy(SeledExp0);
		}
		UnityEngine.Object thePrefab =null;
		thePrefab = Resources.Load("Playing/MyShockwave");
		SeledExp0=Instantiate(thePrefab, pos, quatAng) as GameObject;
	}
	private void CreateExp1(Vector3 pos)
	{
		if(SeledExp1!=null)
		{
			Destroy(SeledExp1);
		}
		UnityEngine.Object thePrefab =null;
		
		thePrefab = Resources.Load("Playing/MyShockwave");
		
		SeledExp1=Instantiate(thePrefab, pos, quatAng) as GameObject;
	}
	/// <summary>
	/// Starts a wobble for cube idx unless it is already shaking or all 10 slots are busy. arr -1
	/// shakes along X and -2 along Z, by 0.02 units.
	/// </summary>
	private void CreateShakeCube(int idx,int arr)
	{
		int i;
		for(i=0;i<10;i++)
		{
			if(ShakeCubeExist[i]==true && ShakeCubeIdx[i]==idx)
			{
				return;
			}
		}
		for(i=0;i<10;i++)
		{
			if(ShakeCubeExist[i]==false)
			{
				break;
			}
		}
		if(i>=10)
		{
			return;
		}
		ShakeCubeIdx[i]=idx;
		ShakeCubeOrgPos[i]=childCubeObjects[idx].transform.position;
		ShakeCubeStep[i]=0;
		ShakeCubeCount[i]=0;
		ShakeCubeExist[i]=true;
		if(arr==-1)
		{
			ShakeCubeShiftPos[i].x=0.02f;
			ShakeCubeShiftPos[i].y=0;
			ShakeCubeShiftPos[i].z=0;
		}
		if(arr==-2)
		{
			ShakeCubeShiftPos[i].x=0f;
			ShakeCubeShiftPos[i].y=0;
			ShakeCubeShiftPos[i].z=0.02f;
		}
	}
	/// <summary>
	/// Per slot: step 0 targets origin+shift, step 1 moves there for 0.05 s and then targets
	/// origin-shift, step 2 moves there for 0.05 s. After the fourth cycle the cube snaps back and
	/// the slot is freed. At 60 fps a move step is 1.67 units, so each target is reached in one
	/// frame.
	/// </summary>
	private void CheckShakeCube(float dtime)
	{
		int i;
		int idx;

		float tickTime=0.05f;
		float step=100f*dtime;
		for(i=0;i<10;i++)
		{
			if(ShakeCubeExist[i]==false)
				continue;
			idx=ShakeCubeIdx[i];
			switch (ShakeCubeStep[i]) 
			{
			case 0:
				ShakeCubePos[i]=ShakeCubeOrgPos[i];
				ShakeCubePos[i]+=ShakeCubeShiftPos[i];
				ShakeCubeStep[i]+=1;
				ShakeCubeOneTime[i]=tickTime;
				break;
			case 1:
				childCubeObjects[idx].transform.position=Vector3.MoveTowards(childCubeObjects[idx].transform.position,ShakeCubePos[i],step);
				ShakeCubeOneTime[i]-=dtime;
				if(ShakeCubeOneTime[i]<0)
				{
					ShakeCubePos[i]=ShakeCubeOrgPos[i];
					ShakeCubePos[i]-=ShakeCubeShiftPos[i];
					ShakeCubePos[i]-=ShakeCubeShiftPos[i];
					ShakeCubeStep[i]+=1;
					ShakeCubeOneTime[i]=tickTime;
				}
				break;
			case 2:
				childCubeObjects[idx].transform.position=Vector3.MoveTowards(childCubeObjects[idx].transform.position,ShakeCubePos[i],step);
				ShakeCubeOneTime[i]-=dtime;
				if(ShakeCubeOneTime[i]<0)
				{
					if(++ShakeCubeCount[i]>3)
					{
						childCubeObjects[idx].transform.position=ShakeCubeOrgPos[i];
						ShakeCubeExist[i]=false;
					}
					else
					{
						ShakeCubeStep[i]=0;
					}
				}

				break;
			}
		}
	}

	/// <summary>
	/// Must run before any decoration record is built, because CreateDecoraObject parents to this
	/// group.
	/// </summary>
	void InitDecoraObject()
	{
		DecoraGroupObject=GameObject.Find("DecoraGroup");
	}

	/// <summary>
	/// Places the scenery object numbered in column 2 (1 to 17, otherwise nothing) at the record's
	/// offsets. Columns 6-8 are scale in percent (100 gives 1.0) and 9-11 are Euler angles; each
	/// call uses the next of the 50 slots.
	/// </summary>
	private void CreateDecoraObject(int rei)
	{
		float locx,locy,locz;

		if(SegmentInfo[rei,2]==0 || SegmentInfo[rei,2]>17)
		{
			return;
		}
		locx=CaleLocPointX(SegmentInfo[rei,3],SegmentInfo[rei,5],0);
		locy=CaleLocPointY(SegmentInfo[rei,4]);
		locz=CaleLocPointZ(SegmentInfo[rei,5]);

		Vector3 tempPos=new Vector3(locx,locy,locz);
		
		UnityEngine.Object thePrefab =null;
		
		thePrefab = Resources.Load("Decoration/"+DecoraDefbuf[SegmentInfo[rei,2]]);
		quatAng.eulerAngles = new Vector3(0, 0, 0);
		DecoraObjectObj[DecoraObjectMax]=Instantiate(thePrefab, tempPos, quatAng) as GameObject;
		quatAng.eulerAngles = new Vector3(0, 0, 0);
		DecoraObjectObj[DecoraObjectMax].transform.parent=DecoraGroupObject.transform;
		DecoraObjectObj[DecoraObjectMax].transform.localScale
				=new Vector3(SegmentInfo[rei,6]*0.01f,SegmentInfo[rei,7]*0.01f,SegmentInfo[rei,8]*0.01f);
		DecoraObjectObj[DecoraObjectMax].transform.eulerAngles
				= new Vector3(SegmentInfo[rei,9],SegmentInfo[rei,10],SegmentInfo[rei,11]);

		DecoraObjectMax++;
	}
}
