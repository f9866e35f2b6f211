/*
 * Drives the app through text commands (clicks, picker answers, typed text and frame waits) and
 * checks the readings saved for each user, the chart, the user list and the translated dialog
 * texts. Helpers build these command strings from the two dialog paths and advance one frame after
 * each command. They read results back from the scene, the data files under the persistent data
 * path and the chart texture. Most tests start the app in process first. One uses two player runs
 * sharing a data path to check what a restart reads back.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Readings by hand (DataEntryControl into BluetoothManager) and the users (UserMenuControl), as the player's scene joins them.</summary>
public class UserTests{

	private const string Dialog = "DataEntry/addMeasurementDialog/";
	private const string Panel = "UserMenu/userPanel/";

	/// <summary>
	/// Each command is followed by one extra frame, so the scene has updated before the next
	/// command runs; "frames N" commands add waits on top of that.
	/// </summary>
	private static void Run(params string[] commands){
		foreach(string command in commands){
			Program.Run(command);
			Program.Frames(1);
			}
		}

	private static string Text(string path){
		return Program.Find(path).GetComponent<Text>().text;
		}

	private static string DataFile(string name){
		return Path.Combine(Application.persistentDataPath, name);
		}

	/// <summary>The readings in a user's file, placeholder of 2000-01-01 left out.</summary>
	private static string[] Readings(string file){
		// Readings keep the file's order, so an expected array also checks the order the app
		// writes. For example, a reading of 130/70 with pulse 70 taken at 9:05 becomes "<date>
		// 09:05 130/70 70".
		return BloodPressureMeasurementContainer.Load(DataFile(file)).bloodPressureMeasurements.Where(m => m.timeStamp.Year > 2000)
			.Select(m => m.timeStamp.ToString("yyyy-MM-dd HH:mm") + " " + m.systolic + "/" + m.diastolic + " " + m.pulseRate).ToArray();
		}

	/// <summary>The app started with the chart open and the reading dialog opened from it.</summary>
	private static void OpenEntry(){
		InProcess.Start();
		// The 40-frame wait lies between opening the chart and clicking its add button.
		Run("frames 5", "click MPB_Control/diagrammButton", "frames 40", "click Diagram/diagramContainer/addMeasurement");
		}

	/// <summary>Picks a date and a time and takes the reading with OK.</summary>
	private static void Enter(string date, string time, params string[] picks){
		// Opening the dialog through DataEntryControl lets Enter work from any screen, including
		// the user panel used by the user tests.
		Run("call DataEntry DataEntryControl OpenAddMeasurementDialog", "click " + Dialog + "dateButton", "pick " + date, "click " + Dialog + "timeButton", "pick " + time);
		// Zip stops at the shorter list, so with fewer picks the remaining value buttons keep
		// their values; with no picks only date and time are set.
		foreach((string button, string pick) in new[]{"systolicButton", "diastolicButton", "heartRateButton"}.Zip(picks)){
			Run("click " + Dialog + button, "pick " + pick);
			}
		Run("click " + Dialog + "ok", "frames 3");
		}

	private static void OpenUsers(){
		InProcess.Start();
		Run("frames 5", "click MPB_Control/settingsButton", "click Settings/settingsPanel/userButton");
		}

	private static void AddUser(string name){
		Run("click " + Panel + "addUser", "type " + Panel + "userDialog/name " + name, "click " + Panel + "userDialog/ok");
		}

	/// <summary>The list as it shows: each user's name with its state.</summary>
	private static string[] List(){
		// Each entry reads "name:state", and the state is empty for users who are not active, e.g.
		// "Anna:".
		return Program.Find(Panel + "users").GetComponentsInChildren<UserUI>().Select(u => u.textComponent.text + ":" + u.stateComponent.text).ToArray();
		}

	/// <summary>Clicks the N-th user of the list, as a person taps it.</summary>
	private static void ClickUser(int n){
		// n counts from 1: ClickUser(1) selects Standard in the tests below.
		Run("click " + Panel + "users/userPrefab(Clone)#" + n + "/buttonComponent", "frames 5");
		}

	private static int Red(){
		// Counts only pixels exactly equal to the red value-box colour; a higher count shows that
		// the new reading was drawn.
		return BloodPressurePainter.diagramTexture.GetPixels().Count(c => c == MPB_Control.valuebox_red);
		}

	[Fact]
	public void AReadingByHandLandsInTheActiveUsersFileInDateOrderAndOnTheChart(){
		OpenEntry();
		int red = Red();
		string yesterday = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"), earlier = DateTime.Today.AddDays(-3).ToString("yyyy-MM-dd");
		// The expected values show picks counting up from 90, 60 and 40: picks 40, 10 and 30 give
		// 130/70 with pulse 70, and picks of 0 give 90/60 with pulse 40.
		Enter(yesterday, "9:05", "40", "10", "30");
		Assert.False(Program.Find(Dialog + "ok").activeInHierarchy);
		Assert.True(Red() > red);
		// This reading is entered second but dated earlier, so it must come first in the file.
		Enter(earlier, "18:30", "0", "0", "0");
		Assert.Equal(new[]{earlier + " 18:30 90/60 40", yesterday + " 09:05 130/70 70"}, Readings("measurements.xml"));
		}

	[Fact]
	public void CancelSavesNothingAndAPickerAnsweredWithNothingLeavesTheValue(){
		OpenEntry();
		// After the empty answer the test still expects the systolic label to read 120, and cancel
		// discards the date pick.
		Run("click " + Dialog + "systolicButton", "pick ", "pick 3", "click " + Dialog + "dateButton", "pick 2020-01-01", "click " + Dialog + "cancel");
		Assert.Equal("120", Text(Dialog + "systolicButton/systolicValueText"));
		Assert.False(Program.Find(Dialog + "ok").activeInHierarchy);
		Assert.Empty(Readings("measurements.xml"));
		}

	[Theory]
	[InlineData("241", "80", false)]
	[InlineData("120", "49", false)]
	[InlineData("240", "50", true)]
	public void AReadingOutOfRangeIsDroppedAndTheDialogStillCloses(string systolic, string diastolic, bool kept){
		OpenEntry();
		// Writing the labels directly skips the pickers, so the limits are tested exactly: 241
		// systolic and 49 diastolic are dropped, while 240/50 is kept.
		DataEntryControl.instance.systolicValueText.text = systolic;
		DataEntryControl.instance.diastolicValueText.text = diastolic;
		Run("click " + Dialog + "ok");
		Assert.False(Program.Find(Dialog + "ok").activeInHierarchy);
		Assert.Equal(kept ? 1 : 0, Readings("measurements.xml").Length);
		}

	[Fact]
	public void TheDateLabelNamesTheMonthInTheActualLanguageAndTheTimeIsZeroPadded(){
		OpenEntry();
		Run("click " + Dialog + "dateButton", "pick 2025-03-04", "click " + Dialog + "timeButton", "pick 9:05");
		// German is the starting language here; the month name is written out and the hour is
		// padded to two digits.
		Assert.Equal(("4 März 2025", "09:05"), (Text(Dialog + "dateButton/dateValueText"), Text(Dialog + "timeButton/timeValueText")));
		// The language button switches to English while the entry dialog is still open, and the
		// next date pick uses the English month name.
		Run("click MPB_Control/settingsButton", "click Settings/settingsPanel/languageButton", "click " + Dialog + "dateButton", "pick 2025-12-24");
		Assert.Equal("24 December 2025", Text(Dialog + "dateButton/dateValueText"));
		}

	[Fact]
	public void UsersAreAddedRenamedSwitchedAndReadBackOnTheNextStart(){
		PlayerRun player = new PlayerRun();
		// This makes three users: Standard, Anna, and Carl renamed to Berta while active. The last
		// click picks the first list entry, so Standard ends up active.
		string first = player.Run("frames 5", "click MPB_Control/settingsButton", "click Settings/settingsPanel/userButton", "frames 2", "show " + Panel + "users",
			"click " + Panel + "addUser", "type " + Panel + "userDialog/name Anna", "click " + Panel + "userDialog/ok",
			"click " + Panel + "addUser", "type " + Panel + "userDialog/name Carl", "click " + Panel + "userDialog/ok",
			"click " + Panel + "changeUser", "type " + Panel + "changeUserDialog/changeName Berta", "click " + Panel + "changeUserDialog/changeUserOk",
			"click " + Panel + "users/userPrefab(Clone)/buttonComponent");
		Assert.Contains("textComponent: text \"Standard\"\n" + Panel + "users/userPrefab(Clone)/stateComponent: text \"aktiv\"", first);
		Assert.Contains("Name=\"Standard\"", File.ReadAllText(Path.Combine(player.dataPath, "users.xml")));
		string next = player.Run("frames 5", "click MPB_Control/settingsButton", "click Settings/settingsPanel/userButton", "frames 2", "show " + Panel + "users");
		// Lines containing "Component: text" come in name/state pairs, and the quoted value is
		// taken from each one.
		Assert.Equal(new[]{"Standard", "aktiv", "Anna", "", "Berta", ""}, next.Split('\n').Where(l => l.Contains("Component: text")).Select(l => l.Split('"')[1]));
		// The third user keeps the file measurements-3.xml after the rename.
		Assert.True(File.Exists(Path.Combine(player.dataPath, "measurements-3.xml")));
		}

	[Fact]
	public void AnAddedUserIsActiveWithAnEmptyFileAndClickingAUserLoadsTheirReadings(){
		OpenUsers();
		// This reading goes to Standard, the active user before Anna is added.
		Enter("2025-03-04", "9:05");
		AddUser("Anna");
		Assert.Equal(new[]{"Standard:", "Anna:aktiv"}, List());
		Assert.Empty(Readings("measurements-2.xml"));
		// The painter's single entry for Anna is not one that Readings counts; back on Standard it
		// holds two, one more than Standard's single reading.
		Assert.Single(BloodPressurePainter.measurements);
		ClickUser(1);
		Assert.Equal(new[]{"Standard:aktiv", "Anna:"}, List());
		Assert.Equal(2, BloodPressurePainter.measurements.Count);
		Enter("2025-03-05", "9:05");
		// Skip(1) drops the first reading, so Standard's file now holds exactly two.
		Assert.Single(Readings("measurements.xml").Skip(1));
		Assert.Empty(Readings("measurements-2.xml"));
		ClickUser(2);
		Assert.Equal(new[]{"Standard:", "Anna:aktiv"}, List());
		Assert.Single(BloodPressurePainter.measurements);
		}

	[Fact]
	public void RenameAndDeleteTheActiveUserButNeverUserOne(){
		OpenUsers();
		AddUser("Anna");
		Run("click " + Panel + "changeUser", "type " + Panel + "changeUserDialog/changeName Berta", "click " + Panel + "changeUserDialog/changeUserOk");
		Assert.Equal(new[]{"Standard:", "Berta:aktiv"}, List());
		Assert.Contains("Name=\"Berta\"", File.ReadAllText(DataFile("users.xml")));
		Run("click " + Panel + "deleteUser");
		Assert.Equal("Berta ?", Text(Panel + "deleteUserDialog/deleteUserNameText"));
		// The 160-frame wait gives the delete time to finish before the list is read.
		Run("click " + Panel + "deleteUserDialog/deleteUserOk", "frames 160");
		Assert.Equal(new[]{"Standard:aktiv"}, List());
		Assert.DoesNotContain("Berta", File.ReadAllText(DataFile("users.xml")));
		// After the active user is deleted, user 1 becomes active again.
		Assert.Contains("ActiveUser=\"1\"", File.ReadAllText(DataFile("users.xml")));
		// Deleting while user 1 is active changes nothing and leaves the dialog open.
		Run("click " + Panel + "deleteUser", "click " + Panel + "deleteUserDialog/deleteUserOk");
		Assert.Equal(new[]{"Standard:aktiv"}, List());
		Assert.True(Program.Find(Panel + "deleteUserDialog").activeSelf);
		}

	[Fact]
	public void TheDialogsAndTheActiveMarkFollowALanguageSwitch(){
		OpenUsers();
		AddUser("Anna");
		// The language is switched before ClickUser, so the active mark is written in the new
		// language.
		Run("click Settings/settingsPanel/languageButton");
		ClickUser(1);
		Assert.Equal(new[]{"Standard:active", "Anna:"}, List());
		Assert.Equal(("Change user name", "Cancel", "Delete user"), (Text(Panel + "changeUserDialog/changeUserTitleText"),
			Text(Panel + "userDialog/cancel/cancelText"), Text(Panel + "deleteUserDialog/deleteUserTitleText")));
		Assert.Equal(("Date", "Time", "Cancel"), (Text(Dialog + "dateButton/dateText"), Text(Dialog + "timeButton/timeText"), Text(Dialog + "cancel/cancelText")));
		}
	}
