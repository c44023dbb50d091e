/*
 * Moves the camera around a target in short timed bursts. Each Cam method sets a speed and a
 * countdown, and most refuse a new request while their countdown is still running. Update applies
 * each active motion every frame, scaled by Time.deltaTime, until its countdown reaches zero or
 * below. Orbiting pivots on the target's position, while zoom and panning translate along the
 * camera's own axes.
 */
using UnityEngine;

public class CameraProc : MonoBehaviour
{
	/// <summary>
	/// Orbit pivot; it must be assigned before either rotation countdown runs, because Update reads
	/// its position.
	/// </summary>
	public Transform target;
    float TargetXSpeed;
    float TargetYSpeed;
    float CamZoomTime;
    float CamRotXTime;
    float CamRotYTime;
    int DragRLCount;
    int DragUDCount;
    float CamMoveXTime;
    float CamMoveXSpeed;
    float CamMoveYTime;
    float CamMoveYSpeed;
    int CamZoomIOCount;
    float CamZoomIOSpeed;
    float CamZoomVal;
    /// <summary>
    /// Pan step counters: each accepted step adds or subtracts one, capped at ±30 for X and ±35 for
    /// Y. A zero value counts as a negative step.
    /// </summary>
    int CamMoveXCount,CamMoveYCount;
    // Use this for initialization
    void Awake()
	{

	}
	void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    	if(CamRotXTime > 0)
    	{
    		CamRotXTime -= Time.deltaTime;
			if (TargetXSpeed > 0)
			{
				transform.RotateAround(target.transform.position,Vector3.up,Time.deltaTime * TargetXSpeed);
			}
			else
			{
				transform.RotateAround(target.transform.position,Vector3.up, Time.deltaTime * TargetXSpeed);

			}
    	}
		if (CamRotYTime > 0)
		{
			CamRotYTime -= Time.deltaTime;
			// Vertical orbit turns about the camera's current right axis, so it tilts relative to
			// the view rather than the world.
			transform.RotateAround(target.transform.position, transform.right, Time.deltaTime * TargetYSpeed);
		}
		if (CamZoomTime > 0)
		{
			CamZoomTime -= Time.deltaTime;
			this.transform.Translate(Vector3.forward * Time.deltaTime*CamZoomIOSpeed, Space.Self);
		}
		if (CamMoveXTime > 0)
		{
			CamMoveXTime -= Time.deltaTime;
			// The axes are negated, so a positive speed moves the camera left here, and down for
			// Y.
			this.transform.Translate(-Vector3.right * Time.deltaTime * CamMoveXSpeed, Space.Self);
		}
		if (CamMoveYTime > 0)
		{
			CamMoveYTime -= Time.deltaTime;
			this.transform.Translate(-Vector3.up * Time.deltaTime * CamMoveYSpeed, Space.Self);
		}
    }

    void CamMoveX(float val)
    {
		if (CamMoveXTime > 0)
		{
			return;
		}
		
		if (val > 0)
		{
			if (CamMoveXCount >= 30)
			{
				return;
			}
			CamMoveXCount += 1;
		}
		else
		{
			if (CamMoveXCount <= -30)
			{
				return;
			}
			CamMoveXCount -= 1;
		}

		// For example, val 5 gives speed 2. The 0.01 s countdown usually ends after one frame, so
		// one step moves about 2 × deltaTime.
		CamMoveXSpeed = val * 0.4f;
		CamMoveXTime = 0.01f;
    }
    void CamMoveY(float val)
    {
		if (CamMoveYTime > 0)
		{
			return;
		}

		if (val > 0)
		{
			if (CamMoveYCount >= 35)
			{
				return;
			}
			CamMoveYCount += 1;
		}
		else
		{
			if (CamMoveYCount <= -35)
			{
				return;
			}
			CamMoveYCount -= 1;
		}

		CamMoveYSpeed = val * 0.6f;
		CamMoveYTime = 0.01f;
    }
    void CamZoom(float val)
    {
 		if (CamZoomTime > 0)
		{
			return;
		}
		if (val > 0)
		{
			// The limit is checked before adding, so CamZoomVal can pass 30 by up to 3, or pass
			// -70 by up to 2.5 on the negative side.
			if ( CamZoomVal >=30f)
			{
				return;
			}
		
			if(val > 5)
			{
				val = 5;
			}
			CamZoomIOSpeed = 0.6f * val;
			CamZoomVal+= CamZoomIOSpeed;
		}
		else
		{
			if (CamZoomVal <= -70f)
			{
				return;
			}
			if (val < -5)
			{
				val = -5;
			}
			CamZoomIOSpeed = 0.5f* val;
			CamZoomVal += CamZoomIOSpeed;
		}
		CamZoomTime = 0.02f;
	}
	/// <summary>
	/// There is no busy check, clamp or limit here, so it overwrites any running zoom with a 0.12 s
	/// burst.
	/// </summary>
	void CamZoom1(float val)
	{
		CamZoomIOSpeed = 1f * val;
		CamZoomVal += CamZoomIOSpeed;
		CamZoomTime = 0.12f;
	}

	void CamRotX(float val)
	{
		if (CamRotXTime > 0)
		{
			return;
		}

		if (val > 0)
		{
			// Val 1 gives 10 degrees per second for about 0.15 s, roughly 1.5 degrees per call.
			TargetXSpeed = val * 10;
			CamRotXTime = 0.15f;
		}
		else
		{
			TargetXSpeed = val * 10;
			CamRotXTime = 0.15f;
		}
	}
	void CamRotY(float val)
	{
		Debug.Log("YYY "+val);
		if (CamRotYTime > 0)
		{
			return;
		}

		if (val > 0)
		{
			TargetYSpeed = val * 10;
			CamRotYTime = 0.15f;
		}
		else
		{
			TargetYSpeed = val * 10;
			CamRotYTime = 0.15f;
		}
	}
}
