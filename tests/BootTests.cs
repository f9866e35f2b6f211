/*
 * Checks the scene's boot and the Core helpers it relies on. Some tests read the printed output of
 * a PlayerRun, some boot the scene with InProcess.Start, and the rest call static helpers such as
 * XMLSupplier, StringSupplier, Debugger and ClassSupplier without any scene. Tests that change
 * process-wide state, such as the culture, the console writer, time scale or orientation, put it
 * back afterwards so that later tests in the same process start from the same point.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The start, CoreBase's boot and the Core helpers, as the player joins them.</summary>
public class BootTests{

	[Fact]
	public void PlayerLoadsTheSceneShowsItAndGoesOnAfterErrors(){
		// Unknown commands and missing objects print an error, and the script goes on. Each
		// command is echoed after "> ", and the run ends with quit.
		string output = new PlayerRun().Run("frames 3", "show", "bogus", "show Nowhere", "frames 1");
		Assert.Contains("\nCoreBase\n", output);
		Assert.Contains("CoreBase/Modules/CoreCamera\n", output);
		Assert.Contains("error: unknown command bogus", output);
		Assert.Contains("error: no object Nowhere", output);
		Assert.Contains("> frames 1", output);
		Assert.Contains("> quit", output);
	}

	[Fact]
	public void SoundSettingIsSavedAndReadOnTheNextStart(){
		PlayerRun player = new PlayerRun();
		// The first run reads the default and then sets it. The second run of the same PlayerRun
		// must read the saved value.
		Assert.Contains("CoreBasePrefs.get_soundMuted = False", player.Run("call CoreBasePrefs.get_soundMuted", "call CoreBasePrefs.set_soundMuted true"));
		Assert.Contains("CoreBasePrefs.get_soundMuted = True", player.Run("call CoreBasePrefs.get_soundMuted"));
	}

	[Fact]
	public void BootRecordsTheAppAndItsModulesAndDispatchesScreenChanges(){
		InProcess.Start();
		Assert.Equal("MyBloodPressure", CoreBase.applicationName);
		Assert.Equal("1.0", CoreBase.applicationVersion);
		Assert.True(CoreModuleManager.ModuleInstalled("CoreBase"));
		Assert.True(CoreModuleManager.ModuleInstalled("CoreCamera"));
		Assert.True(CoreModuleManager.ModuleInstalled("CoreUI"));
		// the first frames take in the screen that the last test in this process left
		Program.Frames(2);
		int changes = 0;
		CoreEventSystem.AddEventListener(CoreScreenEvent.RESOLUTION_CHANGE, () => changes++);
		Program.Frames(2);
		Assert.Equal(0, changes);
		Screen.orientation = ScreenOrientation.Landscape;
		Program.Frames(2);
		Assert.Equal(1, changes);
		// Portrait is restored for later tests that expect it.
		Screen.orientation = ScreenOrientation.Portrait;
	}

	[Fact]
	public void EventListenersOfBothFormsAreCalledAndRemovedAlsoDuringADispatch(){
		int plain = 0, nested = 0;
		CoreEvent received = null;
		Action once = null;
		// it also adds a listener and dispatches its event while the outer dispatch runs
		once = () => {plain++; CoreEventSystem.RemoveEventListener("test_event", once); CoreEventSystem.AddEventListener("nested_event", () => nested++); CoreEventSystem.DispatchEvent("nested_event");};
		Action<CoreEvent> withEvent = e => received = e;
		CoreEventSystem.AddEventListener("test_event", once);
		CoreEventSystem.AddEventListener("test_event", withEvent);
		CoreEvent sent = new CoreEvent("test_event");
		// Both forms of dispatch are sent. The once listener removes itself during the first one,
		// so plain and nested each end at 1.
		CoreEventSystem.DispatchEvent(sent);
		CoreEventSystem.DispatchEvent("test_event");
		Assert.Equal(1, plain);
		Assert.Equal(1, nested);
		Assert.Equal("test_event", received.eventType);
		Assert.True(CoreEventSystem.HasEventListener("test_event", withEvent));
		CoreEventSystem.RemoveEventListener("test_event", withEvent);
		Assert.False(CoreEventSystem.HasEventListener("test_event", withEvent));
		received = null;
		// A listener is only called for its own event type.
		CoreEventSystem.DispatchEvent("other_event");
		Assert.Null(received);
	}

	[Fact]
	public void PauseFastForwardAndTimeScaleSetTheEngineTimeScale(){
		// Pause wins over fast forward, and with timeScale 0.5 fast forward still gives 2.
		// Clearing both and setting timeScale back restores 1.
		CoreBasePrefs.timeScale = 0.5f;
		Assert.Equal(0.5f, Time.timeScale);
		CoreBasePrefs.fastForward = true;
		Assert.Equal(2f, Time.timeScale);
		CoreBasePrefs.applicationPaused = true;
		Assert.Equal(0f, Time.timeScale);
		CoreBasePrefs.applicationPaused = false;
		CoreBasePrefs.fastForward = false;
		CoreBasePrefs.timeScale = 1f;
		Assert.Equal(1f, Time.timeScale);
	}

	/// <summary>
	/// Public fields, so the XML serializer writes and reads both members.
	/// </summary>
	public class Sample{
		public string name;
		public int[] values;
	}

	[Fact]
	public void XmlRoundTripsAndBadXmlGivesNull(){
		string xml = XMLSupplier.SerializeObject(new Sample{name = "a", values = new[]{1, 2}});
		Sample back = XMLSupplier.DeserializeObject<Sample>(xml);
		Assert.Equal('<', xml[0]);
		Assert.Equal("a", back.name);
		Assert.Equal(new[]{1, 2}, back.values);
		// Cut-off XML yields null instead of an exception.
		Assert.Null(XMLSupplier.DeserializeObject<Sample>("<Sample><name>", false));
	}

	[Fact]
	public void EmailValidationNamesTheReasonAndTheOffendingCharacter(){
		Assert.True(StringSupplier.ValidateEmailAddress("anna.b@example.org"));
		// The out parameters name the reason and, for a bad character, that character.
		Assert.False(StringSupplier.ValidateEmailAddress("", out StringSupplier.EmailValidationResult empty, out char none));
		Assert.Equal(StringSupplier.EmailValidationResult.EMPTY, empty);
		Assert.False(StringSupplier.ValidateEmailAddress("anna.example.org", out StringSupplier.EmailValidationResult noAt, out none));
		Assert.Equal(StringSupplier.EmailValidationResult.NO_AT_SYMBOL, noAt);
		Assert.False(StringSupplier.ValidateEmailAddress("an na@example.org", out StringSupplier.EmailValidationResult bad, out char c));
		Assert.Equal(' ', c);
	}

	[Fact]
	public void StringConversionsOfArraysColoursAndVectors(){
		Assert.Equal(new[]{3, 4, 5}, StringSupplier.StringToIntArray(StringSupplier.ArrayToString(new[]{3, 4, 5})));
		Assert.Equal(new[]{1.5f, -2f}, StringSupplier.StringToFloatArray(StringSupplier.ArrayToString(new[]{1.5f, -2f})));
		Color c = new Color(0.2f, 0.4f, 0.6f, 1f);
		Assert.Equal(c, StringSupplier.StringToColor(StringSupplier.ColorToString(c)));
		Assert.Equal(new Vector3(1, 2, 3), StringSupplier.StringToVector3(StringSupplier.Vector3ToString(new Vector3(1, 2, 3))));
		Assert.Equal(new Vector2(1, 2), StringSupplier.StringToVector2(StringSupplier.Vector2ToString(new Vector2(1, 2))));
		// a device whose numbers have a decimal comma
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		// de-DE writes decimals with a comma, so the round trips must not depend on the current
		// culture.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try{
			Assert.Equal(new Vector3(1.5f, -2.25f, 3), StringSupplier.StringToVector3(StringSupplier.Vector3ToString(new Vector3(1.5f, -2.25f, 3))));
			Assert.Equal(new Vector2(0.5f, 2), StringSupplier.StringToVector2(StringSupplier.Vector2ToString(new Vector2(0.5f, 2))));
			Assert.Equal(new[]{1.5f, -2f}, StringSupplier.StringToFloatArray(StringSupplier.ArrayToString(new[]{1.5f, -2f})));
		}
		finally{
			// Restored in finally, so a failing assert does not leave other tests under de-DE.
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void DebuggerWritesFromTheConsoleLevelUp(){
		StringWriter console = new StringWriter();
		TextWriter old = Console.Out;
		Console.SetOut(console);
		try{
			// At MEDIUM the console gets the high warning with a "warning: " prefix but not the
			// low error.
			Debugger.consoleDebugLevel = Debugger.DebugLevel.MEDIUM;
			Debugger.LogError("low error");
			Debugger.LogWarningHigh("high warning");
			Debugger.consoleDebugLevel = Debugger.DebugLevel.LOW;
		}
		finally{
			// The console writer goes back even if logging throws, and the level was set back to
			// LOW just before.
			Console.SetOut(old);
		}
		Assert.DoesNotContain("low error", console.ToString());
		Assert.Contains("warning: high warning", console.ToString());
	}

	[Fact]
	public void ClassSupplierFindsClassesFieldsAndFunctions(){
		Type data = ClassSupplier.GetClass("CoreBaseData");
		Assert.Equal("MyBloodPressure", ClassSupplier.GetStaticFieldOfClass(data, "applicationName"));
		// A missing field gives back the fallback passed in, and a missing class gives null.
		Assert.Equal("fallback", ClassSupplier.GetStaticFieldOfClass(data, "noSuchField", "fallback"));
		Assert.Null(ClassSupplier.GetClass("NoSuchClass"));
		Assert.NotNull(ClassSupplier.GetStaticFunction("CoreUI", "StaticInit"));
		Assert.NotNull(ClassSupplier.GetStaticFunction("CoreLanguage", "StaticInit"));
	}
}
