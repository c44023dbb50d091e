/*
 * Drives single game components through the scripted player from PlayerTest (Run, Find, Show,
 * Player.Log) and checks what they leave in the scene, the log or static fields. Some tests let
 * the start scene run and load MainGame first. Others build bare objects with new GameObject and
 * call the component directly. Components are steered through static fields: StartScript's ad
 * flags, PlayHintLevelMess.String and StartFlag, and SpecialEffectsScript.Instance.
 */
using System.Linq;
using EngineHost;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

// StartScript's ad requests, CameraProc's steps, SpecialEffectsScript, PlayHintLevelMess and the small helpers.
public class ComponentTests : PlayerTest
{
	[Fact]
	public void AdRequestsRunOneAtATimeInTheirOrder()
	{
		Run("wait 1");
		// Only log lines written after this point are compared, so output from the start scene's
		// first second cannot shift the expected sequence.
		int from = Player.Log.Count;
		// All four requests are raised in the same frame. The expected log fixes the order they
		// are served in, whatever the order of assignment: show, interstitial reload (destroyed,
		// requested), banner reload (destroyed, requested), then banner close.
		StartScript.BannerViewCloseFlag = StartScript.BannerViewReloadFlag = StartScript.InterstitialReloadFlag = StartScript.InterstitialShowFlag = true;
		Run("wait 1");
		StartScript.InterstitialShowFlag = true;
		Run("wait 0.1");
		// This third show, only 0.1 s after the second, is expected to find no ready interstitial
		// and to log "not ready yet" instead.
		StartScript.InterstitialShowFlag = true;
		Run("wait 0.1");
		// Only lines starting with "Ads:" or "Interstitial" are kept, so other log output from the
		// same frames does not disturb the comparison.
		Assert.Equal(new[] { "Ads: InterstitialAd shown", "Ads: InterstitialAd destroyed", "Ads: InterstitialAd requested",
			"Ads: BannerView destroyed", "Ads: BannerView requested", "Ads: BannerView destroyed",
			"Ads: InterstitialAd shown", "Interstitial is not ready yet." },
			Player.Log.Skip(from).Where(l => l.StartsWith("Ads:") || l.StartsWith("Interstitial")));
	}

	// Sends a step many times, each after the last has ended; the camera moves (in its own axes) only up to the step's limit.
	[Theory]
	[InlineData("CamMoveX 1", 35, -0.2f, 0f, 0f)]
	[InlineData("CamMoveY -1", 40, 0f, 0.35f, 0f)]
	[InlineData("CamZoom 5", 15, 0f, 0f, 1f)]
	[InlineData("CamZoom -5", 33, 0f, 0f, -2.3333f)]
	[InlineData("CamZoom1 2", 3, 0f, 0f, 0.8f)]
	public void CameraStepsMoveItUpToTheirLimits(string step, int sends, float x, float y, float z)
	{
		Run("wait 1", "load MainGame", "wait 0.5");
		Transform cam = Find("View Camera").transform;
		Vector3 start = cam.position;
		for (int i = 0; i < sends; i++) Run("send \"View Camera\" " + step, "wait 0.2");
		// Rotating the world displacement by the inverse camera rotation expresses it in the
		// camera's own axes: x sideways, y up, z forward. For example, 15 sends of CamZoom 5 end 1
		// unit forward.
		Vector3 moved = Quaternion.Inverse(cam.rotation) * (cam.position - start);
		Assert.Equal(x, moved.x, 0.002);
		Assert.Equal(y, moved.y, 0.002);
		Assert.Equal(z, moved.z, 0.002);
	}

	// A turn lasts 0.15 s at 10 degrees a second per unit; a second send while it runs is ignored.
	[Theory]
	[InlineData("CamRotX 1", 0f, 1.6667f)]
	[InlineData("CamRotY -1", -1.6667f, 0f)]
	public void CameraTurnsAboutItsTarget(string step, float pitch, float yaw)
	{
		Run("wait 1", "load MainGame", "wait 0.5");
		Transform cam = Find("View Camera").transform, target = Find("MastTargetObj").transform;
		Vector3 angles = cam.eulerAngles;
		float distance = Vector3.Distance(cam.position, target.position);
		// Both sends arrive before the first turn ends, so the expected change is that of a single
		// turn.
		Run("send \"View Camera\" " + step, "send \"View Camera\" " + step, "wait 0.5");
		// CamRotX changes the yaw (eulerAngles.y) and CamRotY the pitch (eulerAngles.x).
		Assert.Equal(angles.x + pitch, cam.eulerAngles.x, 0.01);
		Assert.Equal(angles.y + yaw, cam.eulerAngles.y, 0.01);
		// An unchanged distance to MastTargetObj shows that the camera orbits the target rather
		// than turning in place.
		Assert.Equal(distance, Vector3.Distance(cam.position, target.position), 0.001);
	}

	[Fact]
	public void ExplosionPlacesACopyOfTheEffectThatEndsWithItsLifetime()
	{
		ParticleSystem fire = new GameObject("Fire", typeof(ParticleSystem), typeof(Renderer)).GetComponent<ParticleSystem>();
		fire.startLifetime = 0.5f;
		GameObject effects = new GameObject("Effects");
		// The object stays inactive until fireEffect is assigned, so the script's activation code
		// already sees the effect. The asserts that follow show that it registered itself as
		// Instance and moved the effect's renderer to the Galaxy layer at order -50.
		effects.SetActive(false);
		effects.AddComponent<SpecialEffectsScript>().fireEffect = fire;
		effects.SetActive(true);
		Assert.Same(effects.GetComponent<SpecialEffectsScript>(), SpecialEffectsScript.Instance);
		Assert.Equal("Galaxy", fire.GetComponent<Renderer>().sortingLayerName);
		Assert.Equal(-50, fire.GetComponent<Renderer>().sortingOrder);
		SpecialEffectsScript.Instance.Explosion(new Vector3(1, 2, 3));
		// The copy is placed at the explosion point, so its y is 2.
		Assert.Equal(2, Find("Fire(Clone)").transform.position.y);
		// The copy is still there at 0.4 s and gone by 0.6 s, which brackets the 0.5 s
		// startLifetime set above.
		Run("wait 0.4");
		Assert.NotNull(Find("Fire(Clone)"));
		Run("wait 0.2");
		Assert.Null(Find("Fire(Clone)"));
	}

	[Fact]
	public void LevelMessageShowsItsStringAndSlidesDownThenBack()
	{
		Run("wait 1", "load MainGame", "wait 0.5");
		// The script reads these static fields, so setting StartFlag after String makes the
		// message show "Level 7".
		PlayHintLevelMess.String = "Level 7";
		PlayHintLevelMess.StartFlag = true;
		Run("wait 1.5");
		Assert.Contains("3dtext LevelMess \"Level 7\"", Show());
		// The message is at y -97 after 1.5 s and back at -92 after 3 s.
		Assert.Equal(-97, Find("LevelMess").transform.position.y, 0.001);
		Run("wait 1.5");
		Assert.Equal(-92, Find("LevelMess").transform.position.y, 0.001);
	}

	[Theory]
	[InlineData(0, 0, 10, true)]
	[InlineData(0, 0, -10, false)]
	[InlineData(100, 0, 10, false)]
	public void IsVisibleFromTellsWhetherTheRendererIsInTheCamerasView(float x, float y, float z, bool visible)
	{
		// The camera sits at the origin with its default facing. A box at z 10 is in view, one at
		// z -10 is behind it, and one at x 100 is off to the side.
		Camera eye = new GameObject("Eye", typeof(Camera)).GetComponent<Camera>();
		Renderer box = new GameObject("Box", typeof(Renderer)).GetComponent<Renderer>();
		box.transform.position = new Vector3(x, y, z);
		Assert.Equal(visible, box.IsVisibleFrom(eye));
	}

	/// <summary>
	/// Counts FinishPurchase calls, so the test can require exactly one.
	/// </summary>
	class Result : IInAppPurchaseResult
	{
		public int finished;
		public void FinishPurchase() { finished++; }
	}

	[Fact]
	public void PurchaseHandlerAcceptsOnlyTheTestSkuAndFinishesTheResult()
	{
		GoogleMobileAdsDemoHandler handler = new GoogleMobileAdsDemoHandler();
		Assert.True(handler.IsValidPurchase("android.test.purchased"));
		Assert.False(handler.IsValidPurchase("android.test.canceled"));
		Result result = new Result();
		handler.OnInAppPurchaseFinished(result);
		Assert.Equal(1, result.finished);
	}
}
