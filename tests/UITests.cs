using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The UI module (issue 5), as boot creates it.</summary>
public class UITests{

	private const string boxes = "CoreBase/Modules/CoreUI/CoreUIMainContainer/CoreUIInfoboxManager/";

	[Fact]
	public void BootBuildsTheUIRootAndWithTheFlagsOnTheMainInfoboxNavigatorAndWelcomeBox(){
		InProcess.Start();
		Program.Frames(2);
		Assert.True(CoreModuleManager.ModuleInstalled("CoreUI"));
		Assert.NotNull(CoreUIMainContainer.instance);
		Assert.NotNull(CoreUIMarkerManager.instance);
		Assert.NotNull(CoreUIInfoboxManager.instance);
		Assert.Null(Find(boxes + "MainInfobox"));
		Assert.Equal(Mathf.Sqrt(Screen.width / 280f * Screen.height / 280f), CoreUI.instance.canvas.scaleFactor, 3);
		CoreUIData.createMainInfobox = CoreUIData.createNavigator = CoreUIData.showWelcomeScreen = true;
		try{
			InProcess.Start();
			Program.Frames(20);
		}
		finally{
			CoreUIData.createMainInfobox = CoreUIData.createNavigator = CoreUIData.showWelcomeScreen = false;
		}
		Assert.NotNull(Find(boxes + "MainInfobox/panel/CoreUIMainInfoboxPanelContent(Clone)/settingsButton"));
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
		Assert.Equal(Vector2.zero, box.rectTransform.anchorMin);
		Program.Run("click " + boxes + "WelcomeInfoBox/titleBar/deMaximizeButton");
		Program.Frames(20);
		Assert.False(box.maximized);
		Assert.Equal(new Vector2(0.1f, 0.1f), box.rectTransform.anchorMin);

		Vector3[] corners = new Vector3[4];
		box.titleBar.GetWorldCorners(corners);
		Vector3 grip = (corners[0] + corners[2]) / 2;
		Program.Run(FormattableString.Invariant($"mouse {grip.x} {grip.y} down"));
		Program.Run(FormattableString.Invariant($"mouse {grip.x + 50} {grip.y}"));
		Program.Run(FormattableString.Invariant($"mouse {grip.x + 50} {grip.y} up"));
		Assert.True(box.rectTransform.anchorMin.x > 0.1f);
		Assert.Equal(0.1f, box.rectTransform.anchorMin.y, 3);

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
		Assert.False(Find(boxes + "MainInfobox/panel").activeSelf);
		Program.Run("click " + boxes + "MainInfobox/titleBar/deMinimizeButton");
		Program.Frames(20);
		Assert.False(box.minimized);
		Program.Run("click " + boxes + "MainInfobox/panel/CoreUIMainInfoboxPanelContent(Clone)/settingsButton");
		Program.Frames(20);
		Assert.True(CoreUIMainInfoboxContent.instance.showingOptions);
		Assert.Equal(CoreUIOptionsMenu.root.GetChilds().Length, CoreUIMainInfoboxContent.instance.GetComponentsInChildren<CoreUIOptionsButton>().Length);
	}

	[Fact]
	public void OptionsMenuShowsTheModuleVersionsAndTheAboutLinkAndGoesBack(){
		InProcess.Start();
		CoreUIInfoboxManager.CreateMainInfobox();
		Program.Frames(20);
		CoreUIMainInfoboxContent.instance.ShowOptionsContent();
		Program.Frames(2);
		Option("system").ButtonClick();
		Program.Frames(2);
		Option("version_info").ButtonClick();
		Program.Frames(2);
		CoreUIVersionsInfoboxContent versions = CoreUIMainInfoboxContent.instance.GetComponentInChildren<CoreUIVersionsInfoboxContent>();
		Assert.Contains(versions.GetComponentsInChildren<Text>(), t => t.text == "\tCoreUI");
		Assert.Contains(versions.GetComponentsInChildren<Text>(), t => t.text == CoreUI.moduleVersion);
		Option(null).ButtonClick();
		Program.Frames(2);
		Option(null).ButtonClick();
		Program.Frames(2);
		Assert.Same(CoreUIOptionsMenu.root, CoreUIOptionsMenu.currentOptionsEntry);
		Option("about").ButtonClick();
		Program.Frames(2);
		CoreUILinkButton link = CoreUIMainInfoboxContent.instance.GetComponentInChildren<CoreUILinkButton>();
		Assert.Equal("http://project.example/", link.textSetter.textField.text);
		System.IO.StringWriter console = new System.IO.StringWriter();
		System.IO.TextWriter old = Console.Out;
		Console.SetOut(console);
		try{
			Program.Run("click " + Program.Path(link.transform));
		}
		finally{
			Console.SetOut(old);
		}
		Assert.Contains("OpenURL: http://project.example/", console.ToString());
	}

	/// <summary>The options menu's button for the entry (the back button for null).</summary>
	private static CoreUIOptionsButton Option(string id){
		return Array.Find(CoreUIMainInfoboxContent.instance.GetComponentsInChildren<CoreUIOptionsButton>(), b => id == null ? b.optionsEntry == null : b.optionsEntry != null && b.optionsEntry.uniqueId == id);
	}

	[Fact]
	public void TheQuitBoxsYesEndsThePlayer(){
		string output = new PlayerRun().Run("frames 2", "call CoreUIInfoboxManager.CreateQuitInfobox", "frames 20",
			"click " + boxes + "QuitInfobox/panel/CoreUITextButton(Clone)", "frames 1", "show");
		Assert.Contains("clicked " + boxes + "QuitInfobox/panel/CoreUITextButton(Clone)", output);
		Assert.DoesNotContain("> show", output);
	}

	private static GameObject Find(string path){
		try{
			return Program.Find(path);
		}
		catch(ArgumentException){
			return null;
		}
	}
}
