/*
 * Tests of the UI module, driven through Program. Commands such as click, type, slide, add and set
 * act on objects found by their path under CoreBase, and Program.Frames lets boxes open and
 * animations finish. The tests cover the infobox manager and its boxes, the options menu reached
 * through Options and Option, layout scaling, and the mail, news and update boxes talking to
 * LocalServer. They also cover term content with language switching, markers, widgets and the quit
 * box. Static flags set by a test are set back in a finally block, and Find turns the
 * ArgumentException from Program.Find for a missing path into null.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The UI module (issue 5), as boot creates it.</summary>
public class UITests{

	/// <summary>
	/// Path of the infobox manager, under which boxes are found by object name.
	/// </summary>
	private const string boxes = "CoreBase/Modules/CoreUI/CoreUIMainContainer/CoreUIInfoboxManager/";

	/// <summary>Starts the app, then switches to English (the app's settings start it in German).</summary>
	private static void StartInEnglish(){
		InProcess.Start();
		Program.Frames(1);
		CoreLanguage.SetActualLanguage("english");
	}

	[Fact]
	public void BootBuildsTheUIRootAndWithTheFlagsOnTheMainInfoboxNavigatorAndWelcomeBox(){
		InProcess.Start();
		Program.Frames(2);
		Assert.True(CoreModuleManager.ModuleInstalled("CoreUI"));
		Assert.NotNull(CoreUIMainContainer.instance);
		Assert.NotNull(CoreUIMarkerManager.instance);
		Assert.NotNull(CoreUIInfoboxManager.instance);
		// With the default flags off, no main infobox is made.
		Assert.Null(Find(boxes + "MainInfobox"));
		// The flags are read at start, so the app is started again after they are set.
		CoreUIData.createMainInfobox = CoreUIData.createNavigator = CoreUIData.showWelcomeScreen = true;
		try{
			InProcess.Start();
			Program.Frames(20);
		}
		finally{
			CoreUIData.createMainInfobox = CoreUIData.createNavigator = CoreUIData.showWelcomeScreen = false;
		}
		Assert.NotNull(Find(boxes + "MainInfobox/panel/CoreUIMainInfoboxPanelContent(Clone)/settingsButton"));
		// The welcome box's title is in German, the start language.
		Assert.Equal("Willkommen", Find(boxes + "WelcomeInfoBox/titleBar/titleTextSetter").GetComponent<Text>().text);
		Assert.NotNull(Find("CoreBase/Modules/CoreUI/CoreUIMainContainer/CoreUINavigator"));
	}

	[Fact]
	public void AnInfoboxMaximizesMinimizesIsDraggedAndClosesByItsTextButton(){
		InProcess.Start();
		CoreUIInfoboxManager.CreateWelcomeInfobox();
		Program.Frames(20);
		CoreUIInfobox box = Find(boxes + "WelcomeInfoBox").GetComponent<CoreUIInfobox>();
		Program.Run("click " + boxes + "WelcomeInfoBox/titleBar/maximizeButton");
		Program.Frames(20);
		Assert.True(box.maximized);
		// Maximized, the anchors stretch from 0,0; back to normal, they return to 0.1.
		Assert.Equal(Vector2.zero, box.rectTransform.anchorMin);
		Program.Run("click " + boxes + "WelcomeInfoBox/titleBar/deMaximizeButton");
		Program.Frames(20);
		Assert.False(box.maximized);
		Assert.Equal(new Vector2(0.1f, 0.1f), box.rectTransform.anchorMin);

		Vector3[] corners = new Vector3[4];
		box.titleBar.GetWorldCorners(corners);
		// Midpoint of corners 0 and 2, which are opposite corners of the title bar.
		Vector3 grip = (corners[0] + corners[2]) / 2;
		Vector3 start = box.titleBar.position;
		// Invariant formatting keeps a decimal point in the command whatever the machine's
		// culture.
		Program.Run(FormattableString.Invariant($"mouse {grip.x} {grip.y} down"));
		Program.Run(FormattableString.Invariant($"mouse {grip.x + 40} {grip.y}"));
		Program.Run(FormattableString.Invariant($"mouse {grip.x + 40} {grip.y} up"));
		// A drag 40 pixels to the right moves the anchors right only: y stays 0.1 to three places,
		// and the bar follows the pointer within half a pixel.
		Assert.True(box.rectTransform.anchorMin.x > 0.1f);
		Assert.Equal(0.1f, box.rectTransform.anchorMin.y, 3);
		Assert.Equal(start.x + 40, box.titleBar.position.x, 0.5f);
		Assert.Equal(start.y, box.titleBar.position.y, 0.5f);

		// The text button in the welcome box's panel closes the box.
		Program.Run("click " + boxes + "WelcomeInfoBox/panel/CoreUITextButton(Clone)");
		Program.Frames(20);
		Assert.Null(Find(boxes + "WelcomeInfoBox"));
	}

	[Fact]
	public void TheMainInfoboxMinimizesAndItsSettingsButtonOpensTheOptionsMenu(){
		InProcess.Start();
		CoreUIInfoboxManager.CreateMainInfobox();
		Program.Frames(20);
		CoreUIInfobox box = Find(boxes + "MainInfobox").GetComponent<CoreUIInfobox>();
		Program.Run("click " + boxes + "MainInfobox/titleBar/minimizeButton");
		Program.Frames(20);
		Assert.True(box.minimized);
		// Minimizing deactivates the panel.
		Assert.False(Find(boxes + "MainInfobox/panel").activeSelf);
		Program.Run("click " + boxes + "MainInfobox/titleBar/deMinimizeButton");
		Program.Frames(20);
		Assert.False(box.minimized);
		Program.Run("click " + boxes + "MainInfobox/panel/CoreUIMainInfoboxPanelContent(Clone)/settingsButton");
		Program.Frames(20);
		Assert.True(CoreUIMainInfoboxContent.instance.showingOptions);
		// One options button for each child of the root entry shows that the menu is at the root
		// level.
		Assert.Equal(CoreUIOptionsMenu.root.GetChilds().Length, CoreUIMainInfoboxContent.instance.GetComponentsInChildren<CoreUIOptionsButton>().Length);
	}

	[Fact]
	public void OptionsMenuMutesTheSoundShowsTheModuleVersionsAndTheAboutLinkAndGoesBack(){
		InProcess.Start();
		CoreUIInfoboxManager.CreateMainInfobox();
		Program.Frames(20);
		// The starting mute state is read first, so the check holds whichever way the setting
		// starts.
		bool muted = CoreBasePrefs.soundMuted;
		Options("sound");
		Assert.NotEqual(muted, CoreBasePrefs.soundMuted);
		// The sound button's sprite follows the new state: after unmuting it is uiElements 24, and
		// after muting it is 23.
		Assert.Same(CoreUILayout.uiElements[muted ? 24 : 23], Option("sound").image.sprite);
		// Sound is clicked again, which restores the start state, before the test goes to system
		// and then version_info.
		Options("sound", "system", "version_info");
		CoreUIVersionsInfoboxContent versions = CoreUIMainInfoboxContent.instance.GetComponentInChildren<CoreUIVersionsInfoboxContent>();
		Assert.Contains(versions.GetComponentsInChildren<Text>(), t => t.text == "\tCoreUI");
		// The back button, found by null, is clicked twice to climb from the versions view through
		// system to the root.
		Option(null).ButtonClick();
		Program.Frames(2);
		Option(null).ButtonClick();
		Program.Frames(2);
		Assert.Same(CoreUIOptionsMenu.root, CoreUIOptionsMenu.currentOptionsEntry);
		Option("about").ButtonClick();
		Program.Frames(2);
		CoreUILinkButton link = CoreUIMainInfoboxContent.instance.GetComponentInChildren<CoreUILinkButton>();
		Assert.Equal("http://project.example/", link.textSetter.textField.text);
		// Console output is captured because the click reports OpenURL there; the old writer is
		// restored in finally.
		System.IO.StringWriter console = new System.IO.StringWriter();
		System.IO.TextWriter old = Console.Out;
		Console.SetOut(console);
		try{
			// Program.Path gives the link's full path for the click command.
			Program.Run("click " + Program.Path(link.transform));
		}
		finally{
			Console.SetOut(old);
		}
		Assert.Contains("OpenURL: http://project.example/", console.ToString());
	}

	[Fact]
	public void TheLayoutBoxScalesTextsAndSettersSavesOnOKTurnsBackOnCancelAndResetClearsIt(){
		InProcess.Start();
		// The layout sizes are reset before the test.
		CoreUILayout.Reset();
		CoreUIInfoboxManager.CreateMainInfobox();
		Program.Frames(20);
		Text title = Find(boxes + "MainInfobox/titleBar/titleTextSetter").GetComponent<Text>();
		int size = title.fontSize;
		string layout = boxes + "LayoutInfobox/content/CoreUISceneLayoutInfoboxContent(Clone)/";
		const string sized = "CoreBase/Modules/CoreUI/CoreUIMainContainer/Sized";
		// Commands build a LayoutElement with a CoreUILayoutSetter that points at it, under the
		// main container.
		Program.Run("add " + sized + " LayoutElement");
		Program.Run("add " + sized + " CoreUILayoutSetter");
		Program.Run("set " + sized + " CoreUILayoutSetter layoutElement " + sized);
		Program.Run("set " + sized + " CoreUILayoutSetter setPreferredHeight true");
		Program.Run("set " + sized + " CoreUILayoutSetter heightMulti 3");
		Program.Frames(1);
		LayoutElement element = Find(sized).GetComponent<LayoutElement>();
		// A height multiplier of 3 gives 30 at the starting layout size.
		Assert.Equal(30f, element.preferredHeight);
		Options("layout");
		Program.Frames(20);
		// Moving the text slider to its end doubles the font size at once, before any OK.
		Program.Run("slide " + layout + "textScrollBar 1");
		Assert.Equal(2 * size, title.fontSize);
		// The plain text button cancels: the box closes and the font size goes back.
		Program.Run("click " + boxes + "LayoutInfobox/panel/CoreUITextButton(Clone)");
		Program.Frames(40);
		Assert.Null(Find(boxes + "LayoutInfobox"));
		Assert.Equal(size, title.fontSize);

		Options("layout");
		Program.Frames(20);
		// The layout slider at 0 halves the setter's 30 to 15.
		Program.Run("slide " + layout + "layoutScrollBar 0");
		Assert.Equal(15f, element.preferredHeight);
		// The highlighted text button is OK.
		Program.Run("click " + boxes + "LayoutInfobox/panel/CoreUITextButtonHighlighted(Clone)");
		Program.Frames(20);
		Assert.Null(Find(boxes + "LayoutInfobox"));
		// OK saved both sliders: layout at 0 as set and text at 0.5, its untouched position; both
		// differ from the default of 1 passed to GetFloat, so they prove the keys exist.
		Assert.Equal(0f, PlayerPrefs.GetFloat("coreUILayouot_layoutSize", 1));
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("coreUILayouot_textSize", 1));

		// Reset under system settings removes the saved keys, restores the height of 30 and leaves
		// the menu at system.
		Options("system", "settings", "reset");
		Assert.False(PlayerPrefs.HasKey("coreUILayouot_layoutSize"));
		Assert.Equal(30f, element.preferredHeight);
		Assert.Equal("system", CoreUIOptionsMenu.currentOptionsEntry.uniqueId);
	}

	/// <summary>Shows the main infobox's options menu and clicks the entries in turn.</summary>
	private static void Options(params string[] entries){
		// Every click gets two frames before the next entry is looked up.
		CoreUIMainInfoboxContent.instance.ShowOptionsContent();
		Program.Frames(2);
		foreach(string entry in entries){
			Option(entry).ButtonClick();
			Program.Frames(2);
		}
	}

	[Fact]
	public void TheMailBoxRefusesBadCharactersAndAddressesAndSendsTheScreenshotAndTheText(){
		// Both upload paths answer ok, so sending succeeds.
		LocalServer.Answer(("/bodyxqmailer/img.php", "ok"), ("/bodyxqmailer/mail.php", "ok"));
		CoreUIMailInfoboxContent mail = OpenMail();
		string path = Program.Path(mail.transform) + "/";
		// An address without a dot in its domain shows an error and keeps Send disabled.
		Program.Run("type " + path + "fromInputField me@host");
		Assert.Equal("No '.' found in domain", mail.fromErrorContentTextSetter.textField.text);
		Assert.True(mail.fromErrorContentTextSetter.gameObject.activeInHierarchy);
		// Send is the second text button in the panel.
		CoreUITextButton send = mail.infobox.panel.GetComponentsInChildren<CoreUITextButton>()[1];
		Assert.False(send.button.interactable);
		// Disallowed characters are dropped as typed: the '<' and the '+' in the domain go, while
		// the '+' before '@' stays.
		Program.Run("type " + path + "fromInputField m<e+x@ho+st.example");
		Assert.Equal("me+x@host.example", mail.fromInputField.text);
		Program.Run("type " + path + "toInputField you@host.example");
		Assert.False(mail.fromErrorContentTextSetter.gameObject.activeInHierarchy);
		// The subject is the English title of the term set in OpenMail.
		Assert.Equal("Blood pressure", mail.subjectInputField.text);
		// The preview is a screenshot as wide as the screen.
		Assert.Equal(Screen.width, mail.preview.texture.width);
		Program.Run("type " + path + "commentInputField Look at this");
		send.button.onClick.Invoke();
		// The server answers in real time, so frames run until the OK button shows.
		FramesUntil(() => mail.okButton.gameObject.activeInHierarchy);
		Assert.Equal(Color.green, mail.sendingText.textField.color);
		Assert.Equal("OK", mail.okButton.text.text);
		// The image upload body carries JPEG data, recognised by its JFIF marker.
		Assert.Contains("JFIF", LocalServer.received["/bodyxqmailer/img.php"]);
		string sent = LocalServer.received["/bodyxqmailer/mail.php"];
		// The mail form is URL-encoded: '@' as %40, '+' as %2B, spaces as '+' and a newline as
		// %0A.
		Assert.Contains("adr=you%40host.example", sent);
		Assert.Contains("from=me%2Bx%40host.example", sent);
		Assert.Contains("add=Look+at+this", sent);
		Assert.Contains("subject=Blood+pressure", sent);
		Assert.Contains("text=%0ABlood+pressure+is+the+pressure", sent);
		// the panel takes clicks once it has opened
		Program.Frames(20);
		Program.Run("click " + path + "sendingPanel/okButton");
		Program.Frames(20);
		// OK closes the mail box.
		Assert.Null(CoreUIMainInfoboxContent.instance.infobox.transform.parent.Find("MailInfobox"));
	}

	[Fact]
	public void TheMailBoxShowsTheServersErrorAndOKLetsSendAgain(){
		// With no answers set, every path gives 404.
		LocalServer.Answer();
		CoreUIMailInfoboxContent mail = OpenMail();
		Assert.True(mail.sendingPanel.hidden);
		string path = Program.Path(mail.transform) + "/";
		Program.Run("type " + path + "fromInputField me@host.example");
		Program.Run("type " + path + "toInputField you@host.example");
		CoreUITextButton send = mail.infobox.panel.GetComponentsInChildren<CoreUITextButton>()[1];
		send.button.onClick.Invoke();
		FramesUntil(() => mail.okButton.gameObject.activeInHierarchy);
		Assert.Equal(Color.red, mail.sendingText.textField.color);
		// The HTTP status text is shown as the detail.
		Assert.Equal("404 Not Found", mail.sendingDetails.textField.text);
		Program.Frames(20);
		Program.Run("click " + path + "sendingPanel/okButton");
		Program.Frames(20);
		Assert.True(mail.sendingPanel.hidden);
		// After OK the panel hides and Send can be used again.
		Assert.True(send.button.interactable);
		// the image goes up, the mail itself is refused
		LocalServer.Answer(("/bodyxqmailer/img.php", "ok"));
		send.button.onClick.Invoke();
		FramesUntil(() => mail.okButton.gameObject.activeInHierarchy);
		Assert.Equal(Color.red, mail.sendingText.textField.color);
		Assert.Equal("404 Not Found", mail.sendingDetails.textField.text);
	}

	private static CoreUIMailInfoboxContent OpenMail(){
		StartInEnglish();
		CoreUIInfoboxManager.CreateMainInfobox();
		Program.Frames(20);
		// The term whose title and text fill the mail.
		CoreUIMainInfoboxContent.languageTerm = CoreLanguage.GetLanguageTerm("talvirix_information");
		Options("share", "mail");
		Program.Frames(20);
		return CoreUIInfoboxManager.instance.GetComponentInChildren<CoreUIMailInfoboxContent>();
	}

	/// <summary>Runs frames until the condition holds (the server answers in real time), at most 5 s.</summary>
	private static void FramesUntil(Func<bool> done){
		// Waits on wall-clock time because the server runs on its own threads, and the 5 ms sleeps
		// let it answer between frames. After 5 s it returns without failing and leaves the check
		// that follows to fail.
		System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
		while(!done() && watch.ElapsedMilliseconds < 5000){
			Program.Frames(1);
			System.Threading.Thread.Sleep(5);
		}
	}

	[Fact]
	public void NewNewsOpenTheNewsBoxWhichPagesThroughTheRelevantEntriesAndTheOptionsEntryOpensItAgain(){
		// Of the three entries, the one marked only for OtherApp is expected to be left out, which
		// gives two pages.
		LocalServer.Answer(("/data/news2.xml", "<NewsContainer>"
			+ "<News date=\"2026-12-01\" relevance=\"all\"><Paragraph text=\"Charts\" /><Paragraph text=\"Export\" /></News>"
			+ "<News date=\"2026-11-01\" relevance=\"OtherApp\"><Paragraph text=\"Other\" /></News>"
			+ "<News date=\"2026-10-01\" relevance=\"OtherApp,MyBloodPressure\"><Paragraph text=\"Cuffs\" /></News></NewsContainer>"));
		InProcess.Start();
		CoreUIInfoboxManager.CreateMainInfobox();
		// LoadNews fetches from LocalServer, and unread news opens the news box on its own, so the
		// test waits for its instance.
		CoreNewsManager.LoadNews();
		FramesUntil(() => CoreUINewsInfoboxContent.instance != null);
		Program.Frames(20);
		CoreUINewsInfoboxContent news = CoreUINewsInfoboxContent.instance;
		// The newest date is saved in PlayerPrefs.
		Assert.Equal("2026-12-01", PlayerPrefs.GetString("coreBase_newestNewsDate"));
		// The page line shows the page number over the page count, then the entry's date.
		Assert.Equal("1/2 - 2026-12-01", news.dateText.textField.text);
		Assert.Equal(new[]{"Charts", "Export"}, Array.ConvertAll(news.contentContainer.GetComponentsInChildren<Text>(), t => t.text));
		CoreUITextButton[] buttons = news.infobox.panel.GetComponentsInChildren<CoreUITextButton>();
		// On the first page the second text button, back, is disabled, and the first one pages
		// forward.
		Assert.False(buttons[1].button.interactable);
		buttons[0].button.onClick.Invoke();
		Program.Frames(1);
		Assert.Equal("2/2 - 2026-10-01", news.dateText.textField.text);
		Assert.Equal(new[]{"Cuffs"}, Array.ConvertAll(news.contentContainer.GetComponentsInChildren<Text>(), t => t.text));
		Assert.False(buttons[0].button.interactable);
		Assert.True(buttons[1].button.interactable);
		news.infobox.Close();
		Program.Frames(20);
		// Reopening from the options closes the menu and starts again at page 1.
		Options("news");
		Program.Frames(20);
		Assert.False(CoreUIMainInfoboxContent.instance.showingOptions);
		Assert.Equal("1/2 - 2026-12-01", CoreUINewsInfoboxContent.instance.dateText.textField.text);
	}

	[Theory]
	[InlineData("1.2", true)]
	[InlineData("0.9", false)]
	public void TheUpdateEntryOffersANewerVersionWithDownloadOrSaysNoUpdate(string version, bool newer){
		// Only MyBloodPressure's entry is compared with the installed 1.0; OtherApp's entry must
		// be passed over.
		LocalServer.Answer(("/data/versions.xml", "<VersionEntries><entries>"
			+ "<VersionEntry id=\"OtherApp\" version=\"3.0\" download=\"http://other.example/\" whatsNew=\"Other\" />"
			+ "<VersionEntry id=\"MyBloodPressure\" version=\"" + version + "\" download=\"http://download.example/mbp\" whatsNew=\"Charts\" />"
			+ "</entries></VersionEntries>"));
		// Standalone is set only while the app starts.
		CoreBase.isStandalone = true;
		try{
			StartInEnglish();
		}
		finally{
			CoreBase.isStandalone = false;
		}
		CoreUIInfoboxManager.CreateMainInfobox();
		Program.Frames(20);
		Options("update");
		FramesUntil(() => CoreUIUpdateInfoboxContent.instance != null);
		Program.Frames(20);
		Assert.False(CoreUIMainInfoboxContent.instance.showingOptions);
		CoreUIUpdateInfoboxContent update = CoreUIUpdateInfoboxContent.instance;
		// The older 0.9 gives the latest-version message and hides the details.
		if(!newer){
			Assert.Equal("You are using the latest version.", update.description.textField.text);
			Assert.False(update.content.gameObject.activeSelf);
			return;
		}
		Assert.Equal("1.0", update.currentVersion.textField.text);
		Assert.Equal("1.2", update.newVersion.textField.text);
		Assert.Equal("Charts", update.whatsNew.textField.text);
		System.IO.StringWriter console = new System.IO.StringWriter();
		System.IO.TextWriter old = Console.Out;
		Console.SetOut(console);
		try{
			// The highlighted button opens the download address, seen as an OpenURL line on the
			// console.
			Program.Run("click " + boxes + "UpdateInfobox/panel/CoreUITextButtonHighlighted(Clone)");
		}
		finally{
			Console.SetOut(old);
		}
		Assert.Contains("OpenURL: http://download.example/mbp", console.ToString());
	}

	[Fact]
	public void TheTermContentShowsEachParagraphTypeAndTheLanguageListSwitchesEveryLabel(){
		StartInEnglish();
		AddTestTerm();
		CoreUIInfoboxManager.CreateMainInfobox();
		Program.Frames(20);
		// Setting the term shows its content in the main infobox.
		CoreUIMainInfoboxContent.languageTerm = CoreLanguage.GetLanguageTerm("ui_test_term");
		Program.Frames(2);
		CoreUILanguageTermContent content = CoreUIMainInfoboxContent.instance.GetComponentInChildren<CoreUILanguageTermContent>();
		// The texts in order are headline, text, bullet and list entry, then the picture's
		// caption; the empty fifth paragraph adds no Text.
		Assert.Equal(new[]{"Heart", "Pumps", "\u2022", "Beats", "Muscle"}, Array.ConvertAll(content.contentContainer.GetComponentsInChildren<Text>(), t => t.text));
		// The headline is 1.5 times the text size.
		Assert.Equal(1.5f, content.contentContainer.GetChild(0).GetComponent<CoreUITextSetter>().sizeMulti);
		RawImage picture = content.GetComponentInChildren<RawImage>();
		Assert.NotNull(picture.texture);
		Assert.NotEqual(0, picture.rectTransform.rect.width);
		// The picture's height keeps the texture's aspect ratio at its laid-out width, to three
		// places.
		Assert.Equal(picture.rectTransform.rect.width * picture.texture.height / picture.texture.width, picture.GetComponent<LayoutElement>().preferredHeight, 3);
		Text title = CoreUIMainInfoboxContent.instance.infobox.titleTextSetter.textField;
		Assert.Equal("Test heart", title.text);

		Options("language");
		// [..^1] drops the last options button, so only the language buttons are compared.
		Assert.Equal(new[]{"English", "Deutsch"}, Array.ConvertAll(CoreUIMainInfoboxContent.instance.GetComponentsInChildren<CoreUIOptionsButton>(), b => b.text.text)[..^1]);
		try{
			Option("language_german").ButtonClick();
			Program.Frames(2);
			Assert.Equal("german", CoreLanguage.actualLanguage.name);
			// Choosing a language closes the menu and relabels the same Text objects in place.
			Assert.False(CoreUIMainInfoboxContent.instance.showingOptions);
			Assert.Equal(new[]{"Herz", "Pumpt", "\u2022", "Schl\u00e4gt", "Muskel"}, Array.ConvertAll(content.contentContainer.GetComponentsInChildren<Text>(), t => t.text));
			Assert.Equal("Testherz", title.text);
		}
		finally{
			CoreLanguage.SetActualLanguage("english");
		}
	}

	/// <summary>Adds a term with a paragraph of each type, in English and German, to the loaded languages (once).</summary>
	private static void AddTestTerm(){
		// The merge is done once per process: a later call finds the term and returns.
		if(CoreLanguage.languages[0].GetTerm("ui_test_term") != CoreLanguageTerm.emptyTerm){
			return;
		}
		string[][] texts = {new[]{"english", "Test heart", "Heart", "Pumps", "Beats", "Muscle"}, new[]{"german", "Testherz", "Herz", "Pumpt", "Schl\u00e4gt", "Muskel"}};
		foreach(string[] t in texts){
			CoreLanguageContainer data = XMLSupplier.DeserializeObject<CoreLanguageContainer>("<CoreLanguageContainer><Language name=\"" + t[0] + "\"><Term name=\"ui_test_term\" title=\"" + t[1] + "\"><Content name=\"default\" title=\"" + t[1] + "\" published=\"true\">"
				+ "<Paragraph ind=\"0\" type=\"HEADLINE\" text=\"" + t[2] + "\" /><Paragraph ind=\"1\" type=\"TEXT\" text=\"" + t[3] + "\" /><Paragraph ind=\"2\" type=\"LIST_ELEMENT\" text=\"" + t[4] + "\" />"
				+ "<Paragraph ind=\"3\" type=\"PICTURE\" path=\"CoreCameraBackgroundImage\" text=\"" + t[5] + "\" /><Paragraph ind=\"4\" type=\"TEXT\" text=\"\" /></Content></Term></Language></CoreLanguageContainer>", true);
			CoreLanguage language = Array.Find(CoreLanguage.languages, l => l.name == t[0]);
			// The term is merged into the loaded language, and Init is run again so the term can
			// be found.
			language.MergeWith(data.languages[0]);
			language.Init();
		}
	}

	[Fact]
	public void ASceneMarkerGetsAPinWhoseClickShowsItsTermAndDispatchesItsEventAndTheDisplayTypeHidesIt(){
		StartInEnglish();
		CoreUIInfoboxManager.CreateMainInfobox();
		// the app's views move and narrow the camera and set the markers' display type: the module alone here
		Program.Frames(40);
		// Camera control is turned off and the camera made full screen, so the marker's screen
		// point stays where it is measured.
		MPB_Control.instance.enabled = false;
		CoreCamera.instance.fullscreen = true;
		CoreMarker.displayType = CoreMarkerDisplayType.ALL;
		Program.Run("add Pin CoreMarker");
		CoreMarker marker = Find("Pin").GetComponent<CoreMarker>();
		// Five units in front of the main camera, so the marker is on screen.
		marker.transform.position = Camera.main.transform.position + Camera.main.transform.forward * 5;
		marker.useTerm = true;
		marker.termID = "talvirix_information";
		marker.isEventDispatcher = true;
		marker.eventToDispatch = "pin_clicked";
		int dispatched = 0;
		Action count = () => dispatched++;
		CoreEventSystem.AddEventListener("pin_clicked", count);
		// Finds the UI pin made for this marker; it is looked up again later because NONE removes
		// the pin and ALL makes a new one.
		Func<CoreUIMarker> Pin = () => Array.Find(CoreUIMarkerManager.instance.GetComponentsInChildren<CoreUIMarker>(), m => m.markerInstance == marker);
		try{
			Program.Frames(20);
			CoreUIMarker pin = Pin();
			Assert.Same(marker, pin.markerInstance);
			Assert.False(pin.hidden);
			Vector3 point = Camera.main.WorldToScreenPoint(marker.transform.position);
			// The pin sits within a pixel of the marker's screen point.
			Assert.Equal(point.x, pin.transform.position.x, 1f);
			Assert.Equal(point.y, pin.transform.position.y, 1f);
			Assert.Equal("Blood pressure", pin.textSetter.textField.text);
			// A click on the pin's text dispatches the event once and sets the main infobox term.
			pin.textTransform.GetComponent<Button>().onClick.Invoke();
			Program.Frames(2);
			Assert.Equal(1, dispatched);
			Assert.Equal("talvirix_information", CoreUIMainInfoboxContent.languageTerm.name);

			// DISABLED hides the pin, NONE removes it and ALL makes it again.
			CoreMarker.displayType = CoreMarkerDisplayType.DISABLED;
			Program.Frames(20);
			Assert.True(pin.hidden);
			CoreMarker.displayType = CoreMarkerDisplayType.NONE;
			Program.Frames(20);
			Assert.Null(CoreUIMarkerManager.instance.GetComponentInChildren<CoreUIMarker>());
			CoreMarker.displayType = CoreMarkerDisplayType.ALL;
			Program.Frames(20);
			Assert.False(Pin().hidden);
		}
		finally{
			CoreMarker.displayType = CoreMarkerDisplayType.ALL;
			CoreEventSystem.RemoveEventListener("pin_clicked", count);
		}
	}

	[Fact]
	public void WidgetsFollowTheDisplayTypeOfTheirTypeAndAnEventButtonSetsItsLookAndTheTerm(){
		InProcess.Start();
		CoreUIInfoboxManager.CreateMainInfobox();
		const string container = "CoreBase/Modules/CoreUI/CoreUIMainContainer/";
		// Info keeps the default widget type and shows from MediumAndFull on; Control is of type
		// Control and has a text and an event button.
		Program.Run("add " + container + "Info CoreUIWidget");
		Program.Run("set " + container + "Info CoreUIWidget _showType MediumAndFull");
		Program.Run("add " + container + "Control CoreUIWidget");
		Program.Run("set " + container + "Control CoreUIWidget _widgetType Control");
		Program.Run("add " + container + "Control Text");
		Program.Run("add " + container + "Control CoreUIEventButton");
		Program.Run("set " + container + "Control CoreUIEventButton buttonTextObject " + container + "Control");
		Program.Run("set " + container + "Control CoreUIEventButton coreUIWidget " + container + "Control");
		Program.Run("set " + container + "Control CoreUIEventButton buttonText Go");
		Program.Run("set " + container + "Control CoreUIEventButton activeForegroundColor 1,0,0");
		Program.Run("set " + container + "Control CoreUIEventButton setMainInfoBoxTerm true");
		Program.Run("set " + container + "Control CoreUIEventButton termID talvirix_information");
		Program.Frames(20);
		CoreUIWidget info = Find(container + "Info").GetComponent<CoreUIWidget>();
		CoreUIWidget control = Find(container + "Control").GetComponent<CoreUIWidget>();
		try{
			CoreUIWidget.informationDisplayType = CoreUIWidgetDisplayType.Minimal;
			Program.Frames(20);
			// Minimal is below Info's MediumAndFull, so Info hides fully, while Control, still at
			// Full, stays shown.
			Assert.Equal(1, info.hidingPercent);
			Assert.Equal(0, control.hidingPercent);
			CoreUIWidget.informationDisplayType = CoreUIWidgetDisplayType.Medium;
			CoreUIWidget.controlDisplayType = CoreUIWidgetDisplayType.Hidden;
			Program.Frames(20);
			Assert.Equal(0, info.hidingPercent);
			// Medium shows Info, and Hidden hides Control.
			Assert.Equal(1, control.hidingPercent);
			CoreUIWidget.controlDisplayType = CoreUIWidgetDisplayType.Full;
			CoreUIEventButton button = control.GetComponent<CoreUIEventButton>();
			// A hidden event button hides its widget even at Full.
			button.hidden = true;
			Program.Frames(20);
			Assert.Equal(1, control.hidingPercent);
			button.hidden = false;

			// Active sets the button text and the foreground colour from activeForegroundColor
			// 1,0,0.
			button.isActive = true;
			Text text = control.GetComponent<Text>();
			Assert.Equal("Go", text.text);
			Assert.Equal(Color.red, text.color);
			// CallEvent sets the main infobox term from termID, because setMainInfoBoxTerm is
			// true.
			Program.Run("call " + container + "Control CoreUIEventButton CallEvent");
			Assert.Equal("talvirix_information", CoreUIMainInfoboxContent.languageTerm.name);
		}
		finally{
			CoreUIWidget.informationDisplayType = CoreUIWidget.controlDisplayType = CoreUIWidgetDisplayType.Full;
		}
	}

	/// <summary>The options menu's button for the entry (the back button for null).</summary>
	private static CoreUIOptionsButton Option(string id){
		// null selects the button with no entry, the back button, and other ids match by uniqueId;
		// the result is null when none matches.
		return Array.Find(CoreUIMainInfoboxContent.instance.GetComponentsInChildren<CoreUIOptionsButton>(), b => id == null ? b.optionsEntry == null : b.optionsEntry != null && b.optionsEntry.uniqueId == id);
	}

	[Fact]
	public void TheQuitBoxsYesEndsThePlayer(){
		// A separate player: clicking the quit box's first text button ends it, so the later show
		// command is never read.
		string output = new PlayerRun().Run("frames 2", "call CoreUIInfoboxManager.CreateQuitInfobox", "frames 20",
			"click " + boxes + "QuitInfobox/panel/CoreUITextButton(Clone)", "frames 1", "show");
		Assert.Contains("clicked " + boxes + "QuitInfobox/panel/CoreUITextButton(Clone)", output);
		Assert.DoesNotContain("> show", output);
	}

	private static GameObject Find(string path){
		try{
			// Program.Find throws ArgumentException when the path is missing.
			return Program.Find(path);
		}
		catch(ArgumentException){
			return null;
		}
	}
}
