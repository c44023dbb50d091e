// Stand-in for the engine's standard camera assets (UnityStandardAssets.Cameras, .CrossPlatformInput): a
// free-look camera rig driven by static values, and the input axes read through the engine's Input.
using UnityEngine;

namespace UnityStandardAssets.Cameras
{
	// On the rig: each frame the rig moves to the target, turns by RotXVal (yaw, degrees) and tilts its pivot
	// (its first child) by RotYVal, within limits.
	public class FreeLookCam : MonoBehaviour
	{
		public static float RotXVal;
		public static float RotYVal;
		public Transform target;
		public float tiltMin = -45f, tiltMax = 75f;
		float yaw, tilt = 30f;

		void LateUpdate()
		{
			if (target != null) transform.position = target.position;
			yaw += RotXVal;
			tilt = System.Math.Max(tiltMin, System.Math.Min(tiltMax, tilt - RotYVal));
			transform.rotation = Quaternion.Euler(new Vector3(0, yaw, 0));
			if (transform.childCount > 0) transform.GetChild(0).localRotation = Quaternion.Euler(new Vector3(tilt, 0, 0));
		}
	}

	// On the rig: keeps the camera (the pivot's child) closestDistance1 behind the pivot.
	public class ProtectCameraFromWallClip : MonoBehaviour
	{
		public static float closestDistance1 = 10f;

		void LateUpdate()
		{
			if (transform.childCount == 0 || transform.GetChild(0).childCount == 0) return;
			transform.GetChild(0).GetChild(0).localPosition = new Vector3(0, 0, -closestDistance1);
		}
	}
}

namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		public static float GetAxis(string name) { return Input.GetAxis(name); }
	}
}
