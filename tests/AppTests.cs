/*
 * Drives the app's scene through the Program helpers and checks what MPB_Control and its views
 * show. Two ways are used. A PlayerRun takes a script of commands and returns the player's printed
 * output, and settings written in one Run are read back by the next Run of the same PlayerRun.
 * InProcess.Start boots the scene in this process, and Program.Run, Frames and Find then act on it
 * directly. Click and ClickMarker wait 40 frames after each click so that view changes and their
 * transitions settle before anything is asserted.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The app's scene as the player builds it: MPB_Control's views, the info slider and the settings.</summary>
public class AppTests{

	/// <summary>
	/// GetComponent gives null when the object has no Text, and reading .text then throws, so a
	/// wrong path fails the test here.
	/// </summary>
	private static string Text(string path){
		return Program.Find(path).GetComponent<Text>().text;
	}

	/// <summary>
	/// Reads the title through the MPB_Control singleton, so it only works after InProcess.Start
	/// has booted the scene.
	/// </summary>
	private static string InfoboxTitle(){
		return MPB_Control.instance.infobox.titleTextSetter.textField.text;
	}

	/// <summary>
	/// The 40 frames let the new view and its state change finish before the caller asserts.
	/// </summary>
	private static void Click(string path){
		Program.Run("click " + path);
		Program.Frames(40);
	}

	/// <summary>Clicks the cell marker that dispatches the event, as a person taps it.</summary>
	private static void ClickMarker(string eventName){
		// Single throws unless exactly one marker under CoreBase dispatches the event, so each
		// event name must be unique. The marker is found by its event and not by its place among
		// the pins.
		CoreUIMarker marker = Program.Find("CoreBase").GetComponentsInChildren<CoreUIMarker>().Single(m => m.markerInstance.eventToDispatch == eventName);
		// Invokes the button's onClick directly, which is the same handler a tap on the marker's
		// text would reach.
		marker.textTransform.GetComponent<Button>().onClick.Invoke();
		Program.Frames(40);
	}

	[Fact]
	public void StartOpensTheInfoViewNotConnectedAndTheSettingsAreReadBackOnTheNextStart(){
		PlayerRun player = new PlayerRun();
		// The first run switches language, model, background and sound once each, so the second
		// run can only pass if all four were saved.
		string first = player.Run("frames 5", "show MPB_Control", "click MPB_Control/messungsButton", "frames 5", "show MPB_Control/playButton",
			"click MPB_Control/settingsButton", "click Settings/settingsPanel/languageButton", "click Settings/settingsPanel/modelButton",
			"click Settings/settingsPanel/backgroundButton", "click Settings/settingsPanel/soundButton", "frames 5");
		// With no device connected, the info and play buttons show as not interactable.
		Assert.Contains("MPB_Control/infoButton: button (not interactable)", first);
		Assert.Contains("MPB_Control/heartRateDescTextSetter: text \"Herzfrequenz\"", first);
		Assert.Contains("MPB_Control/playButton: button (not interactable)", first);
		// The second run starts fresh and only shows state, with one more background click at the
		// end.
		string next = player.Run("frames 5", "show MPB_Control/heartRateDescTextSetter", "show Heart", "click MPB_Control/settingsButton", "frames 3", "show Settings", "click Settings/settingsPanel/backgroundButton", "show Settings/background");
		// German was switched once in the first run, so the read-back language is English.
		Assert.Contains("MPB_Control/heartRateDescTextSetter: text \"Heart rate\"", next);
		// The model toggle was read back, so the cut heart is listed and the complete one is not.
		Assert.Contains("Heart/HeartCut", next);
		Assert.DoesNotContain("Heart/HeartComplete", next);
		Assert.Contains("Settings/settingsPanel/soundButton/Text2: text \"On\"", next);
		Assert.Contains("Settings/settingsPanel/backgroundButton/Text2: text \"Red\"", next);
		Assert.Contains("sprite backgroundRed", next);
		Assert.Contains("sprite backgroundBlue", next);
	}

	/// <summary>
	/// Each row gives a slider position and the values, state text and colour bucket expected for
	/// it, ranging from optimal to grade 3.
	/// </summary>
	[Theory]
	[InlineData(0.1f, "110", "70", "Optimal")]
	[InlineData(0.26f, "126", "83", "Normal")]
	[InlineData(0.35f, "135", "88", "Hochnormal")]
	[InlineData(0.5f, "150", "95", "Hypertonie Grad 1")]
	[InlineData(0.7f, "170", "105", "Hypertonie Grad 2")]
	[InlineData(0.9f, "190", "115", "Hypertonie Grad 3")]
	public void ThePressureSliderSetsTheValuesTheStateTheColoursAndTheSupply(float slider, string systolic, string diastolic, string state){
		InProcess.Start();
		Program.Frames(5);
		// InvariantCulture keeps the decimal point, so "0.26" reaches the command as such and not
		// as "0,26".
		Program.Run("slide MPB_Control/pressureSlider " + slider.ToString(System.Globalization.CultureInfo.InvariantCulture));
		Program.Frames(5);
		Assert.Equal((systolic, diastolic, state), (Text("MPB_Control/systolicValueTextSetter"), Text("MPB_Control/diastolicValueTextSetter"), Text("MPB_Control/stateTextSetter")));
		// The expected knob colour maps the slider to 1 − clamp01((s − 0.2) / 0.8). For s = 0.5
		// this gives 1 − 0.375 = 0.625, and for s = 0.1 the quotient −0.125 clamps to 0, which
		// gives 1.
		Color knob = MPB_Control.GetBloodPressureColor(1f - Mathf.Clamp01((slider - 0.2f) / 0.8f));
		Assert.Equal(knob.ToString(), MPB_Control.instance.sliderKnob.color.ToString());
		Assert.Equal(knob.ToString(), MPB_Control.instance.herzIcon.color.ToString());
		// Unlike the colour, the supply is not clamped. At s = 0.1 it is 1 − (−0.125) = 1.125,
		// compared to 4 decimals.
		Assert.Equal(1f - (slider - 0.2f) / 0.8f, MPB_Control.instance.controlMuscleCell.micronutrientSupply, 4);
	}

	[Fact]
	public void EachViewShowsItsTermAndBackLeadsUpTheChain(){
		InProcess.Start();
		Program.Frames(5);
		// The app starts in the info view, titled in German.
		Assert.Equal("Blutdruck", InfoboxTitle());
		Click("MPB_Control/messungsButton");
		Assert.Equal(("Messung", MPB_Control.TALVIRIXState.Messung), (InfoboxTitle(), MPB_Control.instance.currentState));
		Click("MPB_Control/diagrammButton");
		Assert.Equal("Verlauf", InfoboxTitle());
		Assert.True(DiagramControl.instance.isOpen);
		// The diagram view turns the screen to landscape, and going back to info turns it to
		// portrait again.
		Assert.Equal(ScreenOrientation.Landscape, Screen.orientation);
		Click("MPB_Control/infoButton");
		Assert.False(DiagramControl.instance.isOpen);
		Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);

		Click("MPB_Control/heartToFullScreen");
		Assert.Equal("Das Herz", InfoboxTitle());
		// The heart rate slider takes an absolute value, so 90 shows as "90".
		Program.Run("slide MPB_Control/heartRateSlider 90");
		Program.Frames(2);
		Assert.Equal("90", Text("MPB_Control/heartRateTextSetter"));
		ClickMarker("HerzmuskelzelleMarkerClick");
		Assert.Equal(("Herzmuskelzelle", MPB_Control.TALVIRIXState.DetailHerzmuskelzelle), (InfoboxTitle(), MPB_Control.instance.currentState));
		ControlHeartMuscleCell cell = MPB_Control.instance.controlMuscleCell;
		Assert.True(cell.gameObject.activeSelf);
		Program.Run("slide MPB_Control/pressureSlider 0.9");
		Program.Frames(1);
		// The cell's two morph weights follow its animation time and its supply. After slider 0.9
		// the supply is 1 − 0.7 / 0.8 = 0.125, which gives (1 − 0.125) × 100 = 87.5 for the second
		// weight and so passes the check above 80.
		Assert.Equal((Mathf.Sin(cell.animTime * Mathf.PI) * 100f, (1f - cell.micronutrientSupply) * 100f), (cell.morph.percents[0], cell.morph.percents[1]));
		Assert.True(cell.morph.percents[1] > 80);
		// Back goes up one level at a time: from the muscle cell to the heart, then to info.
		Click("MPB_Control/backButton");
		Assert.Equal(MPB_Control.TALVIRIXState.DetailHerz, MPB_Control.instance.currentState);
		Click("MPB_Control/backButton");
		Assert.Equal(MPB_Control.TALVIRIXState.Info, MPB_Control.instance.currentState);

		Click("MPB_Control/schnittToFullScreen");
		Assert.Equal("Die Arterie", InfoboxTitle());
		// the artery's second pin, clicked by its place among the pins as the player lists them
		foreach((System.Action click, string title, MPB_Control.TALVIRIXState state) in new (System.Action, string, MPB_Control.TALVIRIXState)[]{
			(() => Click("CoreBase/Modules/CoreUI/CoreUIMainContainer/CoreUIMarkerManager/CoreUIMarker#2/textTransform"), "Glatte Muskelzelle", MPB_Control.TALVIRIXState.DetailGlatteMuskelzelle),
			(() => ClickMarker("EndothelzelleMarkerClick"), "Endothel", MPB_Control.TALVIRIXState.DetailEndothelzelle)}){
			// After each artery detail, back must return to the artery with its title, not to
			// info.
			click();
			Assert.Equal((title, state), (InfoboxTitle(), MPB_Control.instance.currentState));
			Click("MPB_Control/backButton");
			Assert.Equal(("Die Arterie", MPB_Control.TALVIRIXState.DetailArterie), (InfoboxTitle(), MPB_Control.instance.currentState));
		}
		// One more back leaves the artery for info.
		Click("MPB_Control/backButton");
		Assert.Equal(MPB_Control.TALVIRIXState.Info, MPB_Control.instance.currentState);
	}

	[Fact]
	public void TheTextButtonFoldsTheInfoboxAndTheSettingsNotTheHiddenSoundButtonSwitchTheHeartSounds(){
		InProcess.Start();
		Program.Frames(40);
		// The starting state is read first, so the test only asks that the text button toggles it,
		// whichever way it starts.
		bool minimized = MPB_Control.instance.infobox.minimized;
		Click("MPB_Control/textButton");
		Assert.NotEqual(minimized, MPB_Control.instance.infobox.minimized);
		Click("MPB_Control/soundButton");
		// The sound button on MPB_Control leaves globalPlaySounds false.
		Assert.False(HeartAnimatorBase.globalPlaySounds);
		Click("MPB_Control/settingsButton");
		// The settings' sound button turns the heart sounds on and swaps the on and off images.
		Click("Settings/settingsPanel/soundButton");
		Assert.True(HeartAnimatorBase.globalPlaySounds);
		Assert.True(MPB_Control.instance.soundOnImage.activeSelf);
		Assert.False(MPB_Control.instance.soundOffImage.activeSelf);
	}

	[Fact]
	public void TheSettingsPanelOpensClosesAndTheLanguageButtonSwitchesEveryControllersTexts(){
		InProcess.Start();
		Program.Frames(5);
		// At 0.5 the state is grade 1, so its English name can be checked after the language
		// switch.
		Program.Run("slide MPB_Control/pressureSlider 0.5");
		Click("MPB_Control/settingsButton");
		Assert.True(Program.Find("Settings/settingsPanel").activeSelf);
		// While the settings are open, camera input is locked. Closing them unlocks it again.
		Assert.True(CoreCameraInputManager.lockAll);
		Click("Settings/settingsPanel/languageButton");
		Assert.Equal(("English", "Language", "Background"), (Text("Settings/settingsPanel/languageButton/Text2"), Text("Settings/settingsPanel/languageButton/Text1"), Text("Settings/settingsPanel/backgroundButton/Text1")));
		Assert.Equal(("Heart rate", "Blood pressure", "Hypertension grade 1"), (Text("MPB_Control/heartRateDescTextSetter"), InfoboxTitle(), Text("MPB_Control/stateTextSetter")));
		// The language switch must also reach the diagram, the user menu and the data entry texts,
		// not just MPB_Control.
		Assert.Equal(("4 weeks", "Evening"), (Text("Diagram/diagramContainer/timeSpan28/timeSpan28Text"), Text("Diagram/diagramContainer/timeChooserAbends/timeChooserAbendsText")));
		Assert.Equal(("Manage users", "Systolic"), (UserMenuControl.instance.titleText.text, DataEntryControl.instance.systolicText.text));
		Click("Settings/settingsPanel/close");
		Assert.False(Program.Find("Settings/settingsPanel").activeSelf);
		Assert.False(CoreCameraInputManager.lockAll);
	}
}
