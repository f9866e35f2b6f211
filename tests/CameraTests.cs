/*
 * Checks the camera module that boot creates, driving it with the Program mouse, key and scroll
 * commands and measuring turns as the angle between two rotations. Transition helpers add a
 * CoreCameraTransitionInstance at Views/T and play, remove or apply it against the camera's zoom.
 * Further groups cover the background, fade, light and camera setters and their resets,
 * screenshots and cropping, CoreInput rules bound to a listener, and NaturalMotion. Static
 * switches that these tests change, such as lockAll, CoreCamera.instance, the culture and the
 * default texture, are put back in finally blocks.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The camera module as boot creates it.</summary>
public class CameraTests{

	/// <summary>Drags the pointer right by the given pixels and returns how many degrees the camera turned.</summary>
	private static double Drag(int pixels){
		// Press, move and release happen at once, and the 90 frames let the orbit ease out fully
		// before the turn is measured.
		Quaternion before = CoreCamera.instance.transform.rotation;
		Program.Run("mouse 500 500 down");
		Program.Run("mouse " + (500 + pixels) + " 500");
		Program.Run("mouse " + (500 + pixels) + " 500 up");
		Program.Frames(90);
		return Turned(before);
	}

	private static double Turned(Quaternion a){
		Quaternion b = CoreCamera.instance.transform.rotation;
		// The angle between two unit quaternions is 2·acos(|dot|). The absolute value treats q and
		// −q as the same rotation, and Min(1) keeps rounding above 1 from making acos NaN. Equal
		// rotations give a dot of 1, which is 0 degrees.
		return 2 * System.Math.Acos(System.Math.Min(1, System.Math.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w))) * 180 / System.Math.PI;
	}

	[Fact]
	public void MouseDragOrbitsByItsLengthArrowKeysTurnTheWheelZoomsAndLockAllStopsInput(){
		InProcess.Start();
		Program.Frames(2);
		double turn = Drag(20);
		Assert.InRange(turn, 1, 90);
		// Twice the drag turns about twice as far, so the orbit grows linearly with drag length.
		Assert.InRange(Drag(40) / turn, 1.95, 2.05);
		Quaternion before = CoreCamera.instance.transform.rotation;
		Program.Run("key RightArrow");
		Program.Frames(90);
		Assert.InRange(Turned(before), 1, 10);
		float zoom = CoreCamera.instance.GetValues().zoom;
		Program.Run("scroll 1");
		Program.Frames(30);
		Assert.NotEqual(zoom, CoreCamera.instance.GetValues().zoom);
		Program.Frames(90);
		CoreCameraInputManager.lockAll = true;
		// The lock is lifted in finally, so a failed assert does not leave camera input dead for
		// later tests.
		try{
			Assert.Equal(0, Drag(20));
		}
		finally{
			CoreCameraInputManager.lockAll = false;
		}
	}

	[Fact]
	public void InputSentUnderLockAllIsDroppedAndEasingOutNeverTurnsBack(){
		InProcess.Start();
		Program.Frames(2);
		CoreCameraInputManager input = CoreCamera.instance.cameraInputManager;
		// OVERRIDE makes the rotate input come from OverrideRotateHorizontal and not from the
		// pointer.
		input.rotateType = CoreCameraInputManager.InputType.OVERRIDE;
		CoreCameraInputManager.lockAll = true;
		for(int i = 0; i < 30; i++){
			input.OverrideRotateHorizontal(1);
			Program.Frames(1);
			}
		CoreCameraInputManager.lockAll = false;
		input.OverrideRotateHorizontal(1);
		Program.Frames(1);
		// The 30 calls made under the lock left nothing behind, and one call afterwards gives
		// exactly 1.
		Assert.Equal(1, input.rotateDelta.x);
		// a speed of 40 at 30 frames a second eases out within one frame
		input.rotateEaseOutSpeed = 40;
		Program.Frames(1);
		Assert.Equal(0, input.rotateDelta.x);
		}

	// ---- transitions ----

	/// <summary>A transition instance added to the scene, its goal 20 zoom steps away, eased QUAD IN over one second.</summary>
	private static CoreCameraTransition Transition(){
		InProcess.Start();
		Program.Frames(2);
		// Starts from the camera zoom of 10, which the removal test reads back.
		Program.Run("add Views/T CoreCameraTransitionInstance");
		CoreCameraTransition t = Program.Find("Views/T").GetComponent<CoreCameraTransitionInstance>().coreCameraTransition;
		t.goalValues.zoom = 30;
		t.transition.type = (int)TransitionType.QUAD;
		t.transition.ease = (int)TransitionEase.IN;
		return t;
		}

	[Fact]
	public void TransitionPlaysEasedToItsGoalBlendsColourAndCallsBack(){
		CoreCameraTransition t = Transition();
		// Two blends at the same midpoint, one fading in and one out, so the blend is at full red
		// halfway through.
		t.colorBlends = new[]{new CoreCameraTransitionColorBlend{position = 0.5f, blendIn = true, color = Color.red}, new CoreCameraTransitionColorBlend{position = 0.5f, color = Color.red}};
		bool finished = false;
		t.callBackActionWhenFinished = () => finished = true;
		Image blend = CoreCamera.instance.colorBlend.blendingImage;
		Assert.False(blend.enabled);
		Program.Run("call Views/T CoreCameraTransitionInstance Play");
		Program.Frames(15);
		// Halfway through at 30 frames a second, QUAD IN gives 0.5² = 0.25, and 10 + 20 × 0.25 =
		// 15.
		Assert.Equal(15, CoreCamera.instance.GetValues().zoom, 0.01f);
		Assert.True(blend.enabled);
		Assert.Equal(new Color(1, 0, 0, 1), blend.color);
		Program.Frames(15);
		Assert.True(finished);
		// At the end the zoom sits on its goal, the finished callback has run and the blend image
		// is off again.
		Assert.Equal(30, CoreCamera.instance.GetValues().zoom);
		Assert.False(blend.enabled);
		}

	[Fact]
	public void RemoveGoesBackFromMidwayAndApplyJumpsToTheGoal(){
		Transition();
		Program.Run("call Views/T CoreCameraTransitionInstance Play");
		Program.Frames(10);
		Assert.NotEqual(10, CoreCamera.instance.GetValues().zoom);
		Program.Run("call Views/T CoreCameraTransitionInstance Remove");
		// Remove puts the zoom back to its start value and clears the current transition.
		Assert.Equal(10, CoreCamera.instance.GetValues().zoom);
		Assert.Null(CoreCamera.instance.currentTransition);
		Program.Run("call Views/T CoreCameraTransitionInstance Apply");
		Assert.Equal(30, CoreCamera.instance.GetValues().zoom);
		Program.Frames(5);
		// Apply jumps straight to the goal, and the value holds over later frames.
		Assert.Equal(30, CoreCamera.instance.GetValues().zoom);
		}

	[Fact]
	public void InstanceEnabledBeforeTheCameraIsSetUpStillPlaysItsNextWhenFinished(){
		CoreCameraTransition t = Transition();
		GameObject go = new GameObject("U");
		go.SetActive(false);
		CoreCameraTransitionInstance u = go.AddComponent<CoreCameraTransitionInstance>();
		u.playWhenFinished = Program.Find("Views/T").GetComponent<CoreCameraTransitionInstance>();
		CoreCamera camera = CoreCamera.instance;
		// U is enabled while no camera exists. The camera is restored in finally either way.
		CoreCamera.instance = null;
		try{
			go.SetActive(true);
			}
		finally{
			CoreCamera.instance = camera;
			}
		u.Play();
		// U plays and finishes, then hands over to T, which must be playing by frame 31.
		Program.Frames(31);
		Assert.True(t.isPlaying);
		}

	[Fact]
	public void TransitionStarterPlaysTheTransitionOfItsNumberKey(){
		CoreCameraTransition t = Transition();
		Program.Run("add Views/S TransitionStarter");
		Program.Run("set Views/S TransitionStarter t1 Views/T");
		Assert.False(t.isPlaying);
		// The key starts the transition at once, without any frame passing.
		Program.Run("key 1");
		Assert.True(t.isPlaying);
		}

	[Fact]
	public void CreateCodeCommentsOutWholeLinesAndWritesPointDecimalsInAnyCulture(){
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try{
			// Under de-DE the generated code must still write "2.5f".
			string code = new CoreCameraValues{zoom = 2.5f}.CreateCode();
			Assert.Contains("\nnewValues.zoom = 2.5f;", code);
			// Values left out are commented at the start of their line, never in the middle of a
			// statement.
			Assert.Contains("\n//newValues.rotation = new Quaternion(", code);
			Assert.DoesNotContain("newValues.//", code);
			}
		finally{
			CultureInfo.CurrentCulture = culture;
			}
		}

	// ---- setters ----

	[Fact]
	public void BackgroundStartsWithTheDefaultsSetBeforeIt(){
		Texture custom = new Texture2D(4, 2);
		// The default is set before boot, so the background starts with it.
		CoreCameraBackground.defaultTexture = custom;
		try{
			InProcess.Start();
			Assert.Same(custom, CoreCameraBackground.texture);
			// auto aspect is on by default: the ratio is the texture's
			Assert.Equal(2, CoreCameraBackground.instance.aspectRatioFitter.aspectRatio);
			}
		finally{
			CoreCameraBackground.defaultTexture = null;
			}
		}

	[Fact]
	public void SettersSetTheBackgroundFadeLightAndCamera(){
		InProcess.Start();
		foreach(string line in new[]{
			"call MPB_Control/backgroundFader CoreCameraBackgroundFader set_enabled false", "add Views/B CoreCameraBackgroundSetter", "set Views/B CoreCameraBackgroundSetter color 1,0,0", "set Views/B CoreCameraBackgroundSetter fillMode STRETCH",
			"add Views/F CoreCameraBackgroundFader", "set Views/F CoreCameraBackgroundFader color 0,0,1", "set Views/F CoreCameraBackgroundFader fadePercent 0.5",
			"add Views/L CoreCameraLightSetter", "set Views/L CoreCameraLightSetter overrideIntensity true", "set Views/L CoreCameraLightSetter intensity 2",
			"set Views/L CoreCameraLightSetter overrideRotation true", "set Views/L CoreCameraLightSetter rotation 10,20,0",
			"add Views/C CoreCameraSetter", "set Views/C CoreCameraSetter fieldOfView 30", "set Views/C CoreCameraSetter farClipPlane 200", "set Views/C CoreCameraSetter cullingMask 5",
			"frames 2"}){
			Program.Run(line);
			}
		CoreCameraBackground background = CoreCameraBackground.instance;
		Assert.Equal(Color.red, background.rawImage.color);
		// STRETCH takes the screen's ratio, 1080 / 1920, and not the texture's.
		Assert.Equal(1080f / 1920, background.aspectRatioFitter.aspectRatio, 0.001f);
		Assert.True(background.fadeRawImage.gameObject.activeSelf);
		Assert.Equal(new Color(0, 0, 1, 0.5f), background.fadeRawImage.color);
		Light light = CoreCameraLight.instance.GetComponent<Light>();
		Assert.Equal(2, light.intensity);
		Assert.True(new Vector3(10, 20, 0) == CoreCameraLight.instance.transform.localEulerAngles);
		Camera camera = CoreCamera.instance.GetComponent<Camera>();
		Assert.Equal((30f, 200f, 5), (camera.fieldOfView, camera.farClipPlane, camera.cullingMask));
		// Disabling each setter must put back what it overrode.
		foreach(string setter in new[]{"B CoreCameraBackgroundSetter", "F CoreCameraBackgroundFader", "L CoreCameraLightSetter"}){
			Program.Run("call Views/" + setter + " set_enabled false");
			}
		Program.Frames(1);
		// The fill mode falls back to ENVELOPE, the light to intensity 0.5 at 50, 330, 0, and the
		// fade is hidden.
		Assert.Equal(Color.white, background.rawImage.color);
		Assert.Equal(CoreCameraBackground.FillMode.ENVELOPE, CoreCameraBackground.fillMode);
		Assert.False(background.fadeRawImage.gameObject.activeSelf);
		Assert.Equal(0.5f, light.intensity);
		Assert.True(new Vector3(50, 330, 0) == CoreCameraLight.instance.transform.localEulerAngles);
		}

	// ---- screenshot ----

	[Fact]
	public void ScreenshotHasTheAskedSizeAndCropsToWhatIsDrawn(){
		InProcess.Start();
		Program.Frames(1);
		Texture2D shot = CoreCameraBridge.CreateScreenshot(64, 32, false, false);
		Assert.Equal((64, 32), (shot.width, shot.height));
		// The background is still active after the shot.
		Assert.True(CoreCameraBackground.instance.gameObject.activeSelf);
		// nothing is drawn without a renderer: nothing is left after cropping
		Assert.Null(CoreCameraBridge.CreateScreenshot(64, 32, true, true));
		Assert.True(CoreCameraBackground.instance.gameObject.activeSelf);
		Texture2D drawn = new Texture2D(8, 8);
		for(int i = 0; i < 6; i++){
			// i % 3 picks the column and i / 3 the row, filling the 3 × 2 block at x 2 to 4 and y
			// 1 to 2, which the crop must cut out exactly.
			drawn.SetPixel(2 + i % 3, 1 + i / 3, new Color(0, i / 6f, 0, 1));
			}
		Texture2D cropped = TextureSupplier.CropEmptySpace(drawn);
		Assert.Equal((3, 2), (cropped.width, cropped.height));
		Assert.Equal(drawn.GetPixels(2, 1, 3, 2), cropped.GetPixels());
		}

	// ---- input and motion ----

	/// <summary>A CoreInput with the given rules (the last gives the value, times 2), bound as a scene binds it; the values it fires with.</summary>
	private static List<float> Fired(params CoreInputRule[] rules){
		InProcess.Start();
		CoreInput input = new GameObject("Input").AddComponent<CoreInput>();
		input.rules = rules;
		// The last rule gives the value, which is doubled by the multiplier before the listener
		// receives it.
		input.ruleValueIndex = rules.Length - 1;
		input.valueMultiplier = 2;
		input.callFunction = new CoreInput.MyFloatEvent();
		List<float> fired = new List<float>();
		input.callFunction.AddListener(fired.Add);
		return fired;
		}

	[Fact]
	public void CoreInputFiresWithTheRuleValueOnlyWhenAllRulesHold(){
		List<float> fired = Fired(
			new CoreInputRule{ruleType = CoreInputRule.RuleType.Keyboard, useKeyCode = true, keyCode = KeyCode.LeftShift, keyboardRule = CoreInputRule.KeyboardRules.Hold},
			new CoreInputRule{ruleType = CoreInputRule.RuleType.Mouse, mouseRule = CoreInputRule.MouseRules.ScrollWheel});
		Program.Run("scroll 0.5");
		Program.Run("key LeftShift");
		// Neither a scroll nor a shift tap alone fires.
		Assert.Empty(fired);
		Input.Press("leftshift", true);
		Program.Run("scroll 0.5");
		Input.Press("leftshift", false);
		// Scrolling while shift is held fires once, with the doubled value.
		Assert.Equal(new[]{100f}, fired);
		// an axis at rest holds only where zero values are accepted
		fired = Fired(new CoreInputRule{ruleType = CoreInputRule.RuleType.Axis, axisName = "Horizontal"});
		Program.Run("key d");
		Program.Frames(2);
		// Holding d moves the Horizontal axis to 1, which fires with 2.
		Assert.Equal(new[]{2f}, fired);
		}

	[Theory]
	[InlineData(20, 20, true)]
	[InlineData(60, 20, false)]
	public void MouseRuleInARegionHoldsOnlyInsideIt(float x, float y, bool inside){
		List<float> fired = Fired(new CoreInputRule{ruleType = CoreInputRule.RuleType.Mouse, mouseRule = CoreInputRule.MouseRules.Press, useRegion = true, usePixelRegion = true});
		Program.Run("mouse " + x + " " + y + " down");
		Program.Run("mouse " + x + " " + y + " up");
		// The default pixel region holds 20, 20 but not 60, 20, so a press fires once or not at
		// all.
		Assert.Equal(inside ? 1 : 0, fired.Count);
		}

	[Fact]
	public void NaturalMotionMovesItsObjectSmoothlyWithinItsRadius(){
		InProcess.Start();
		Program.Run("add Views/N NaturalMotion");
		Transform t = Program.Find("Views/N").transform;
		Vector3 last = t.localPosition;
		float moved = 0;
		for(int i = 0; i < 90; i++){
			Program.Frames(1);
			float step = Vector3.Distance(last, t.localPosition);
			// No frame may jump 0.2 or more, and each axis stays within ±1.
			Assert.True(step < 0.2f, "a jump of " + step);
			moved += step;
			last = t.localPosition;
			Assert.True(Mathf.Abs(last.x) <= 1 && Mathf.Abs(last.y) <= 1 && Mathf.Abs(last.z) <= 1);
			}
		// The object has moved in total and has also turned.
		Assert.True(moved > 0.1f);
		Assert.NotEqual(Vector3.zero, t.localEulerAngles);
		// moving a target instead, within the radius too
		Program.Run("set Views/N NaturalMotion applyToSelf false");
		Program.Run("set Views/N NaturalMotion targetTransform Views/N");
		// The object is its own target here, and a zero radius pins it to the origin within five
		// frames.
		Program.Run("set Views/N NaturalMotion radius 0,0,0");
		Program.Frames(5);
		Assert.Equal(Vector3.zero, t.localPosition);
		}
	}
