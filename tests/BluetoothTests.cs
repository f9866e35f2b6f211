/*
 * Runs BluetoothManager against the device scripts in the text files beside this source, named
 * through BLE_DEVICES before the scene starts. xUnit builds a new instance for each test and calls
 * Dispose afterwards, which clears the variable so that later tests boot without devices. The
 * first group follows joining, searching, live values, stopping and saving through the scene. The
 * last group checks how a notification's bytes become a BloodPressureMeasurement, and which
 * devices are left out of the search list. Saved reloads a user's measurement file from
 * persistentDataPath so that stored readings can be counted and compared.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Bluetooth (issue 8): BluetoothManager and the stand-in bridge playing the devices of tests/ble-*.txt.</summary>
public class BluetoothTests : IDisposable{

	/// <summary>
	/// The first row cloned from devicePrefab into the settings' device list.
	/// </summary>
	private const string listed = "Settings/settingsPanel/devices/devicePrefab(Clone)";

	/// <summary>Starts the scene in-process with the devices of the file beside this one.</summary>
	private static void Start(string devices, int frames = 20){
		// The variable is set before InProcess.Start, so it is already in place when the scene
		// boots.
		Environment.SetEnvironmentVariable("BLE_DEVICES", Devices(devices));
		InProcess.Start();
		Program.Frames(frames);
	}

	/// <summary>
	/// CallerFilePath fills in this source file's path at compile time, so the device files resolve
	/// beside it whatever the working directory is.
	/// </summary>
	private static string Devices(string name, [CallerFilePath] string here = ""){
		return Path.Combine(Path.GetDirectoryName(here), name);
	}

	/// <summary>Other tests start without devices.</summary>
	public void Dispose(){
		Environment.SetEnvironmentVariable("BLE_DEVICES", null);
	}

	private static string Text(string path){
		return Program.Find(path).GetComponent<Text>().text;
	}

	private static void Click(string path, int frames){
		Program.Run("click " + path);
		Program.Frames(frames);
	}

	private static (string, string, string) Shown(){
		return (Text("MPB_Control/systolicValueTextSetter"), Text("MPB_Control/diastolicValueTextSetter"), Text("MPB_Control/pulseRateTextSetter"));
	}

	private static BloodPressureMeasurement[] Saved(string file){
		// Reads the file as saved on disk, not the app's in-memory list.
		return BloodPressureMeasurementContainer.Load(Path.Combine(Application.persistentDataPath, file)).bloodPressureMeasurements.ToArray();
	}

	/// <summary>Opens the settings, searches and lets the list fill.</summary>
	private static void Search(){
		// One frame opens the panel, and three after the scan let the found devices fill the list.
		Click("MPB_Control/settingsButton", 1);
		Click("Settings/settingsPanel/scanButton", 3);
	}

	// the jobs

	[Fact]
	public void ACuffInRangeIsJoinedByItselfAndItsIdSaved(){
		// The cuff in this file is joined at start with no click, and its id is stored under
		// DeviceID.
		Start("ble-devices.txt");
		Assert.True(MPB_Control.instance.playButton.interactable);
		Assert.Equal("00:1A:7D:DA:71:01", PlayerPrefs.GetString("DeviceID"));
	}

	[Fact]
	public void TheListedCuffChosenOnceIsJoinedByItselfOnTheNextStart(){
		Start("ble-qardio.txt");
		Search();
		// Choosing the listed cuff joins it and stores its id.
		Click(listed + "/buttonComponent", 10);
		PlayerRun next = new PlayerRun();
		// Copying the prefs into the new player's data folder makes that run start with the chosen
		// cuff's id.
		File.Copy(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"), Path.Combine(next.dataPath, "PlayerPrefs.txt"));
		string[] shown = next.Run("frames 20", "click MPB_Control/messungsButton", "show MPB_Control/playButton").Split('\n');
		// Lines are trimmed and compared whole, so a play button still marked "(not interactable)"
		// does not match.
		Assert.Contains("MPB_Control/playButton: button", shown.Select(l => l.TrimEnd()));
	}

	[Fact]
	public void PlayStartsTheCuffWhoseLiveValuesMoveTheShownOnesAndWhoseReadingGoesToTheActiveUsersFile(){
		Start("ble-devices.txt");
		// User 2 becomes active, so readings go to measurements-2.xml while measurements.xml keeps
		// its single entry.
		Program.Run("call BluetoothManager BluetoothManager SetUser 2");
		// a later reading by hand: the chart's repaint puts the cuff's before it
		BluetoothManager.instance.AddMeasurement(new BloodPressureMeasurement{systolic = 130, diastolic = 85, timeStamp = new DateTime(2030, 1, 1)});
		Click("MPB_Control/messungsButton", 40);
		string before = Text("MPB_Control/systolicValueTextSetter");
		// After 15 frames the cuff's live values have started, and 10 frames later they must have
		// moved again.
		Click("MPB_Control/playButton", 15);
		string live = Text("MPB_Control/systolicValueTextSetter");
		Program.Frames(10);
		Assert.NotEqual(before, live);
		Assert.NotEqual(live, Text("MPB_Control/systolicValueTextSetter"));
		Assert.True(MPB_Control.instance.stopButton.gameObject.activeSelf);
		Assert.Equal(2, Saved("measurements-2.xml").Length);

		// Within 60 more frames the final reading arrives, the shown values become the reading and
		// play comes back.
		Program.Frames(60);
		Assert.Equal(("120", "80", "65"), Shown());
		Assert.True(MPB_Control.instance.playButton.gameObject.activeSelf);
		BloodPressureMeasurement reading = Saved("measurements-2.xml").Single(m => m.timeStamp.Year == 2026);
		Assert.Equal((120f, 80f, 65f, new DateTime(2026, 5, 14, 9, 30, 0)), (reading.systolic, reading.diastolic, reading.pulseRate, reading.timeStamp));
		// The painter's list is in time order, so the cuff's reading sits between the older entry
		// and the hand-made later one.
		Assert.Equal(new[]{2000, 2026, 2030}, BloodPressurePainter.measurements.Select(m => m.timeStamp.Year));
		Assert.Single(Saved("measurements.xml"));
	}

	[Fact]
	public void StopSendsTheStopCommandSoNoReadingComesAndResetsTheValues(){
		Start("ble-devices.txt");
		Click("MPB_Control/messungsButton", 40);
		Click("MPB_Control/playButton", 15);
		// The 90 frames are more than the 60 in which a reading came in the test above, so no
		// saved reading means the stop took effect.
		Click("MPB_Control/stopButton", 90);
		Assert.Equal(("0", "0"), (Text("MPB_Control/systolicValueTextSetter"), Text("MPB_Control/diastolicValueTextSetter")));
		Assert.True(MPB_Control.instance.playButton.gameObject.activeSelf);
		Assert.Single(Saved("measurements.xml"));
	}

	[Theory]
	[InlineData("ble-devices.txt")]		// BLE HRM, 2A37
	[InlineData("ble-qardio.txt")]		// MIO GLOBAL-VELO, the long form of 2A37
	public void AStrapsNotificationsSetThePulseAndAZeroIsIgnored(string devices){
		// Fifty frames let the strap connect and send, and the pulse text, OscilloControl and the
		// slider all take the value.
		Start(devices, 50);
		Assert.Equal(("72", 72f, 72f), (Text("MPB_Control/pulseRateTextSetter"), OscilloControl.heartRate, MPB_Control.instance.heartRateSlider.value));
		Program.Frames(30);
		// A zero from the strap comes in these frames, and the shown pulse keeps 72.
		Assert.Equal("72", Text("MPB_Control/pulseRateTextSetter"));
		Program.Frames(30);
		Assert.Equal(("75", 75f), (Text("MPB_Control/pulseRateTextSetter"), OscilloControl.heartRate));
	}

	[Fact]
	public void TheSearchListsTheQardioCuffWhichConnectsAndDisconnectsByClicksInTheActualLanguage(){
		Start("ble-qardio.txt");
		Search();
		Button scan = Program.Find("Settings/settingsPanel/scanButton").GetComponent<Button>();
		// The scan button stays off while the search runs and is enabled again once it has ended,
		// within 150 frames.
		Assert.False(scan.interactable);
		Assert.Single(Program.Find("Settings/settingsPanel/devices").GetComponentsInChildren<Device>());
		Assert.Equal(("QardioARM 1:03", "Nicht verbunden"), (Text(listed + "/textComponent"), Text(listed + "/stateComponent")));
		Program.Frames(150);
		Assert.True(scan.interactable);

		// No frames pass, so the transitional "connecting" text can be read before the link comes
		// up.
		Click(listed + "/buttonComponent", 0);
		Assert.Equal("Verbinde...", Text(listed + "/stateComponent"));
		Program.Frames(10);
		Assert.Equal("Verbunden", Text(listed + "/stateComponent"));
		Assert.True(MPB_Control.instance.playButton.interactable);
		Assert.Equal("00:1A:7D:DA:71:03", PlayerPrefs.GetString("DeviceID"));
		// The state texts follow a language switch at once, without a reconnect.
		Click("Settings/settingsPanel/languageButton", 1);
		Assert.Equal("Connected", Text(listed + "/stateComponent"));
		Click(listed + "/buttonComponent", 0);
		Assert.Equal("Disconnecting...", Text(listed + "/stateComponent"));
		Program.Frames(3);
		Assert.Equal("Not connected", Text(listed + "/stateComponent"));
		Assert.False(MPB_Control.instance.playButton.interactable);
		// A disconnect by click stores "0" as the id, unlike the lost link in the next test.
		Assert.Equal("0", PlayerPrefs.GetString("DeviceID"));
	}

	[Fact]
	public void ALostLinkShowsNotFoundAndNotConnectedButKeepsTheSavedCuff(){
		Start("ble-qardio.txt");
		Search();
		Click(listed + "/buttonComponent", 10);
		Assert.True(MPB_Control.instance.playButton.interactable);
		// The device script drops the link within these frames. The row shows "not found" and play
		// turns off, but the stored id stays.
		Program.Frames(120);
		Assert.Equal("Nicht gefunden", Text(listed + "/stateComponent"));
		Assert.False(MPB_Control.instance.playButton.interactable);
		Assert.Equal("00:1A:7D:DA:71:03", PlayerPrefs.GetString("DeviceID"));
	}

	[Fact]
	public void TestClassRoundTripsThreeReadingsThroughTestXml(){
		InProcess.Start();
		// Adding TestClass to a new object is enough for it to write test.xml with three readings.
		Program.Run("add Tester TestClass");
		Program.Frames(2);
		Assert.Equal(new[]{80f, 90f, 100f}, Saved("test.xml").Select(m => m.diastolic));
	}

	// the rules they rest on

	[Theory]
	[InlineData("00 78 00 50 00 5D 00", 120f, 80f, 0f, null)]												// no time stamp, no pulse: taken now
	[InlineData("06 78 00 50 00 5D 00 EA 07 05 0E 09 1E 00 41 00", 120f, 80f, 65f, "2026-05-14 09:30:00")]	// time stamp and pulse
	[InlineData("04 B0 F4 20 F3 00 00 41 00", 120f, 80f, 65f, null)]										// pulse right after the pressures; exponent -1
	[InlineData("00 FF 07 50 00 00 00", float.NaN, 80f, 0f, null)]											// a value the cuff could not take
	public void ANotificationIsReadAsFlagsPressuresTimeStampAndPulse(string hex, float systolic, float diastolic, float pulse, string time){
		// Spaces are stripped before Convert.FromHexString, which needs an even count of hex
		// digits. The tuple comparison uses float.Equals, for which NaN equals NaN, so the NaN row
		// can pass.
		BloodPressureMeasurement bpm = new BloodPressureMeasurement(Convert.FromHexString(hex.Replace(" ", "")));
		Assert.Equal((systolic, diastolic, pulse), (bpm.systolic, bpm.diastolic, bpm.pulseRate));
		if(time == null){
			// Without a time stamp the reading takes the clock at parse time, so it is checked
			// against the last minute.
			Assert.InRange(bpm.timeStamp, DateTime.Now.AddMinutes(-1), DateTime.Now);
			}
		else{
			Assert.Equal(DateTime.Parse(time), bpm.timeStamp);
			}
	}

	[Fact]
	public void NoDeviceIsListedOnceACuffIsJoinedNorTheStrap(){
		// This file's cuff is joined at start, and a search then lists neither that cuff nor the
		// strap.
		Start("ble-devices.txt");
		Search();
		Assert.Empty(Program.Find("Settings/settingsPanel/devices").GetComponentsInChildren<Device>());
	}
}
