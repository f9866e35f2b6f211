/*
 * Unit tests that call the static helpers for geometry, quaternions, colours, percentages,
 * transforms, timing, loop guarding, double clicks and dragging, and compare each result with a
 * value worked out by hand. The timer, double-click and drag tests first call InProcess.Start, so
 * that Program.Frames and Program.Run can advance time and feed mouse input. The other tests call
 * the helpers directly. Results that come from trigonometry or rescaling go through Near, and
 * exact results use Assert.Equal.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The Core helpers, as their callers use them (issue 2).</summary>
public class HelperTests{

	/// <summary>
	/// Fails, with both numbers in the message, when they differ by 0.001 or more, so float
	/// rounding cannot break a check whose value is known only approximately.
	/// </summary>
	private static void Near(float expected, float actual){
		Assert.True(Mathf.Abs(expected - actual) < 0.001f, "expected " + expected + ", got " + actual);
	}

	[Fact]
	public void GeometryKeepsCameraAnglesInRangeAndFindsTheTouchCircle(){
		// Each component is wrapped into 0 to 360: -90 becomes 270, 370 becomes 10 and 720 becomes
		// 0.
		Assert.Equal(new Vector3(270, 10, 0), GeometrySupplier.EulerMod360(new Vector3(-90, 370, 720)));
		Assert.Equal(20f, GeometrySupplier.ClampAngle(5, 20, 80));
		// A range whose minimum 300 exceeds its maximum 10 wraps through 0, so 350 lies inside it
		// and stays. Below, 100 is nearer to 10 than to 300 and goes to 10, and 200 is nearer to
		// 300 and goes to 300.
		Assert.Equal(350f, GeometrySupplier.ClampAngle(350, 300, 10));
		Assert.Equal(10f, GeometrySupplier.ClampAngle(100, 300, 10));
		Assert.Equal(300f, GeometrySupplier.ClampAngle(200, 300, 10));
		// 350 is shifted by a whole turn to the value nearest 0, which is -10.
		Assert.Equal(-10f, GeometrySupplier.ModToNearestAngle(350, 0));
		// The circle through (3,0), (1,2) and (-1,0) has centre (1,0) and radius 2, returned as x,
		// y and radius in z.
		Vector3 circle = GeometrySupplier.CircleByPoints(new Vector2(3, 0), new Vector2(1, 2), new Vector2(-1, 0));
		Near(1, circle.x);
		Near(0, circle.y);
		Near(2, circle.z);
		// Equal steps in x and y from the origin point at 45 degrees.
		Near(45, GeometrySupplier.GetAngleBetweenPoints(Vector2.zero, new Vector2(0.5f, 0.5f)));
	}

	[Fact]
	public void QuaternionsMultiplyAndAimAlsoStraightBack(){
		CQuat turned = CQuat.identity;
		turned.FromEuler(0, 90, 0);
		// The test expects FromEuler with a y of 90 to equal a -90 degree turn about up, component
		// by component, sign included.
		CQuat expected = new CQuat(-90, Vector3.up);
		Assert.Equal(new[]{expected.x, expected.y, expected.z, expected.w}, new[]{turned.x, turned.y, turned.z, turned.w});
		CQuat back = CQuat.identity;
		// Aiming exactly backwards is the case where forward and the target direction are
		// opposite, and the rotated forward must still end within 0.001 of back.
		back.AimZAxis(Vector3.zero, Vector3.back);
		Vector3 aimed = back.ToQuaternion() * Vector3.forward;
		Assert.True(Vector3.Distance(Vector3.back, aimed) < 0.001f, "aimed at " + aimed);
	}

	[Fact]
	public void ColoursGoToHsvAndBackAndTakeAGivenLuminosity(){
		Color orange = ColorSupplier.HSVToRGB(30, 1, 1);
		// Hue 30 at full saturation and value lies halfway from red to yellow, so green is exactly
		// 0.5.
		Assert.Equal(new Color(1, 0.5f, 0, 1), orange);
		ColorSupplier.RGBToHSV(orange, out float h, out float s, out float v);
		Assert.Equal(new[]{30f, 1f, 1f}, new[]{h, s, v});
		// Red is rescaled to luminosity 0.5 and measured again within Near's tolerance.
		Near(0.5f, ColorSupplier.GetLuminosity(ColorSupplier.ChangeColorLuminosity(Color.red, 0.5f)));
	}

	[Fact]
	public void PercentsOutsideTheRangeAreFlaggedAndLerpOvershoots(){
		// (15 - 10) / (30 - 10) = 0.25.
		Assert.Equal(0.25f, MathSupplier.GetPercentBetween(15, 10, 30));
		// 40 is outside 10..30, so the default result is the -1 flag; with true as the fourth
		// argument the test expects 1, the top of the range.
		Assert.Equal(-1f, MathSupplier.GetPercentBetween(40, 10, 30));
		Assert.Equal(1f, MathSupplier.GetPercentBetween(40, 10, 30, true));
		// A t of 1.5 goes past the end: 0.9 + (1 - 0.9) * 1.5 = 1.05 on each axis.
		Assert.Equal(new Vector3(1.05f, 1.05f, 1.05f), MathSupplier.LerpWithOverflow(Vector3.one * 0.9f, Vector3.one, 1.5f));
	}

	[Fact]
	public void GetOrCreateChildMakesAChildOnceAndGetChildsListsThemInOrder(){
		GameObject root = new GameObject("Root");
		GameObject modules = TransformSupplier.GetOrCreateChild("Modules", root);
		// A second call with the same name must return the existing child, not make another.
		Assert.Same(modules, TransformSupplier.GetOrCreateChild("Modules", root));
		// The Transform overload returns a Transform, so children can be made under a child.
		Transform camera = TransformSupplier.GetOrCreateChild("CoreCamera", modules.transform);
		Transform language = TransformSupplier.GetOrCreateChild("CoreLanguage", modules.transform);
		Assert.Same(root.transform, modules.transform.parent);
		// GetChilds lists the children in the order they were created.
		Assert.Equal(new[]{camera, language}, modules.transform.GetChilds());
		Object.Destroy(root);
	}

	[Fact]
	public void TimerCountsRealTimeOverFramesAndOnlyTheScaledOneStopsWhenPaused(){
		InProcess.Start();
		// Pausing before the timers exist lets the scaled timer start out paused.
		CoreBasePrefs.applicationPaused = true;
		Program.Frames(1);
		TimeSupplier plain = new TimeSupplier(1f);
		TimeSupplier scaled = new TimeSupplier(1f, true);
		// The start values are kept so that later checks measure what the frames added, not
		// absolute values.
		float plainStart = plain.percent, scaledStart = scaled.percent;
		try{
			// 15 frames add 0.5 to a 1 s timer, so each frame counts 1/30 s of real time; the
			// scaled timer must not move while paused.
			Program.Frames(15);
			Near(plainStart + 0.5f, plain.percent);
			Near(scaledStart, scaled.percent);
		}
		finally{
			// Unpausing in finally keeps a failed check from leaving the shared pause flag set for
			// later tests.
			CoreBasePrefs.applicationPaused = false;
		}
		Program.Frames(30);
		// The plain timer would reach 1.5 after 30 more frames, but it stops at exactly 1 and
		// ends; the scaled one, having missed the paused half, just reaches about 1.
		Assert.Equal(1f, plain.percent);
		Assert.False(plain.isRunning);
		Near(1, scaled.percent);
		// Reset makes the ended timer run again.
		plain.Reset();
		Assert.True(plain.isRunning);
	}

	[Fact]
	public void LoopGuardAllowsMaxCountRoundsUntilReset(){
		LoopSupplier guard = new LoopSupplier(3);
		int rounds = 0;
		// Each call counts a round, so the body runs once per allowed round and the loop ends
		// after 3.
		while(guard.IsBelowMaxCount()){
			rounds++;
		}
		Assert.Equal(3, rounds);
		guard.Reset();
		Assert.True(guard.IsBelowMaxCount());
	}

	/// <summary>
	/// On each frame the left button goes down, records whether the supplier sees a double click,
	/// and only then calls supplier.Update for that frame.
	/// </summary>
	private class DoubleClicker : MonoBehaviour{
		public readonly DoubleClickSupplier supplier = new DoubleClickSupplier();
		public readonly List<bool> clicks = new List<bool>();
		void Update(){
			if(Input.GetMouseButtonDown(0)){
				clicks.Add(supplier.WasDoubleClick());
			}
			supplier.Update();
		}
	}

	[Fact]
	public void ASecondClickWithinTheDelayIsADoubleClick(){
		InProcess.Start();
		DoubleClicker clicker = new GameObject("DoubleClicker").AddComponent<DoubleClicker>();
		Program.Frames(1);
		// Clicks go in pairs of down and up, with no gap, a 3-frame gap and a 12-frame gap between
		// them; only the second click is expected to count as a double click.
		foreach(string command in new[]{"mouse 10 10 down", "mouse 10 10 up", "mouse 10 10 down", "mouse 10 10 up", "frames 3",
				"mouse 10 10 down", "mouse 10 10 up", "frames 12", "mouse 10 10 down", "mouse 10 10 up"}){
			Program.Run(command);
		}
		Assert.Equal(new[]{false, true, false, false}, clicker.clicks);
		Object.Destroy(clicker.gameObject);
	}

	[Fact]
	public void DraggingFollowsThePointerFromWhereTheDragStarted(){
		InProcess.Start();
		DraggingSupplier drag = new DraggingSupplier();
		Program.Run("mouse 100 200");
		// The drag starts at (10, 20) while the pointer is at (100, 200), so moving the pointer by
		// (30, 60) must move the drag position to (40, 80).
		drag.StartDrag(new Vector2(10, 20));
		Program.Run("mouse 130 260");
		Assert.True(drag.isDragging);
		Assert.Equal(new Vector2(40, 80), drag.draggingPosition);
		drag.StopDrag();
		Assert.False(drag.isDragging);
	}
}
