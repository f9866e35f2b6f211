/*
 * Tests of scene navigation through CoreSceneManager. A small grid of links is installed in
 * CoreSceneData and the app is started again, then LoadScene, the loading scene, thumbnail saving,
 * the navigator and the scene selection box are driven through frames. The constructor saves
 * CoreSceneData's public fields and Dispose writes them back, clears the manager's private start
 * flags and unregisters the term link, so one test's grid does not reach the next. Heart and
 * Vessels are registered with Engine as scenes that create only a CoreBase and a StateController,
 * whose static list records the states it is told.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The scene module (issue 6): CoreSceneManager, the loading scene, CoreSceneController and thumbnails.</summary>
public class SceneTests : IDisposable{

	/// <summary>A scene's controller, as the app's scenes would have: it records the states it is told.</summary>
	private class StateController : CoreSceneController{
		/// <summary>
		/// Static, so the test can read it after the scene that made the controller is gone;
		/// StartWithGrid clears it.
		/// </summary>
		public static readonly List<string> states = new List<string>();
		public override void SetState(string stateName, bool setImmediate){
			states.Add(stateName);
		}
	}

	/// <summary>
	/// Values of CoreSceneData's public fields at construction, written back in Dispose.
	/// </summary>
	private readonly Dictionary<FieldInfo, object> appData = new Dictionary<FieldInfo, object>();
	private CoreSceneLink home, heart, heartCut, vessels;

	public SceneTests(){
		// GetValue(null) reads static fields, and xUnit makes a new instance for each test, so
		// each test saves its own snapshot.
		foreach(FieldInfo f in typeof(CoreSceneData).GetFields()){
			appData[f] = f.GetValue(null);
		}
	}

	public void Dispose(){
		foreach(KeyValuePair<FieldInfo, object> pair in appData){
			pair.Key.SetValue(null, pair.Value);
		}
		// Reinitializing after the restore makes the next start read the app's own data rather
		// than this test's grid.
		Reinitialize();
		// Unregisters the term link made by StartWithGrid; the as cast gives null in tests that
		// made none.
		CoreLanguageTermUser.RemoveLanguageTermUser(vessels as CoreSceneTermLink);
	}

	/// <summary>Lets the next StaticInit read CoreSceneData again, as a new start of the app would.</summary>
	private static void Reinitialize(){
		// Clears both private static flags by name through reflection.
		foreach(string name in new[]{"initialized", "_currentSceneEstimated"}){
			typeof(CoreSceneManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		}
		CoreSceneManager.sceneToLoad = null;
	}

	/// <summary>Starts the app with a grid of the app's scene (home), Heart with a second state and Vessels (a term link) below it.</summary>
	private void StartWithGrid(bool loadingScene = false, bool loadingSceneForStates = false){
		// Row 0 holds home, heart and heart's cut state, and row 1 holds vessels below heart.
		home = new CoreSceneLink(Scenes.appScene, "Home");
		heart = new CoreSceneLink("Heart", "Heart");
		heartCut = new CoreSceneLink("Heart", "Heart cut", "cut");
		vessels = new CoreSceneTermLink("Vessels", "talvirix_information");
		// null marks empty cells, which leave the neighbours on that side unset.
		CoreSceneData.sceneStructure = new CoreSceneLink[,]{{home, heart, heartCut}, {null, vessels, null}};
		CoreSceneData.homeScene = CoreSceneData.startScene = home;
		CoreSceneData.useLoadingScene = loadingScene;
		CoreSceneData.useLoadingSceneWhenSwitchingStates = loadingSceneForStates;
		// Reinitialize comes before InProcess.Start, so the start reads this grid.
		Reinitialize();
		InProcess.Start();
		foreach(string scene in new[]{"Heart", "Vessels"}){
			// Registered after the start, so only later loads of Heart and Vessels use these
			// builders.
			Engine.scenes[scene] = () => {
				new GameObject("CoreBase").AddComponent<CoreBase>();
				new GameObject("Controller").AddComponent<StateController>();
			};
		}
		StateController.states.Clear();
	}

	[Fact]
	public void BootWithTheAppsDataIsInTheUnknownSceneLoadsNothingMoreAndRuns(){
		InProcess.Start();
		CoreBase coreBase = CoreBase.instance;
		int loads = 0;
		// The app scene's builder is wrapped to count calls; a count of zero shows that boot loads
		// it no second time.
		Action app = Engine.scenes[Scenes.appScene];
		Engine.scenes[Scenes.appScene] = () => {loads++; app();};
		Program.Frames(30);
		// With the app's own data, boot is in the unknown scene.
		Assert.Same(CoreSceneManager.unknownScene, CoreSceneManager.currentScene);
		Assert.Equal(CoreSceneManager.SceneType.UNKNOWN_SCENE, CoreSceneManager.currentSceneType);
		Assert.True(CoreModuleManager.ModuleInstalled(CoreSceneManager.moduleName));
		Assert.Equal(0, loads);
		Assert.Equal(Scenes.appScene, Application.loadedLevelName);
		Assert.Same(coreBase, CoreBase.instance);
		Assert.True(coreBase.isActiveAndEnabled);
	}

	[Fact]
	public void GridLinksNeighboursAndFindsLinksBySceneAndState(){
		StartWithGrid();
		Assert.Same(home, CoreSceneManager.currentScene);
		Assert.Equal(CoreSceneManager.SceneType.NORMAL_SCENE, CoreSceneManager.currentSceneType);
		Assert.Same(heart, home.rightNeighbour);
		Assert.Same(home, heart.leftNeighbour);
		Assert.Same(heartCut, heart.rightNeighbour);
		Assert.Same(vessels, heart.bottomNeighbour);
		Assert.Same(heart, vessels.topNeighbour);
		Assert.Null(vessels.leftNeighbour);
		Assert.Null(heartCut.bottomNeighbour);
		// Column 1, row 1.
		Assert.Equal((1, 1), (vessels.positionX, vessels.positionY));
		Assert.Same(heart, CoreSceneManager.GetSceneLinkBySceneName("Heart"));
		Assert.Same(heartCut, CoreSceneManager.GetSceneLinkBySceneName("Heart", "cut"));
		// A state that no link has gives null, not the link without a state.
		Assert.Null(CoreSceneManager.GetSceneLinkBySceneName("Heart", "open"));
		Assert.Null(CoreSceneManager.GetSceneLinkBySceneName("Nowhere"));
	}

	[Fact]
	public void LoadSceneLoadsTheLinkDirectlyAndAnotherStateOfTheSceneOnlySetsTheState(){
		StartWithGrid();
		// Without the loading scene, a single frame reaches Heart and clears sceneToLoad.
		CoreSceneManager.LoadScene(heart);
		Program.Frames(1);
		Assert.Equal("Heart", Application.loadedLevelName);
		Assert.Same(heart, CoreSceneManager.currentScene);
		Assert.Null(CoreSceneManager.sceneToLoad);
		CoreBase coreBase = CoreBase.instance;
		// Same scene with another state: CoreBase stays the same object and the controller is told
		// cut exactly once.
		CoreSceneManager.LoadScene(heartCut);
		Program.Frames(1);
		Assert.Same(coreBase, CoreBase.instance);
		Assert.Same(heartCut, CoreSceneManager.currentScene);
		Assert.Equal("cut", CoreSceneController.currentState);
		Assert.Equal(new[]{"cut"}, StateController.states);
		CoreSceneManager.LoadScene(vessels);
		Program.Frames(1);
		Assert.Equal("Vessels", Application.loadedLevelName);
		Assert.Same(vessels, CoreSceneManager.currentScene);
		// The Vessels link has no state, so currentState becomes null.
		Assert.Null(CoreSceneController.currentState);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void LoadSceneGoesThroughTheLoadingSceneAndForAStateOnlyWhenSetSo(bool loadingSceneForStates){
		// Heart is reached through the loading scene, one frame in each.
		StartWithGrid(true, loadingSceneForStates);
		CoreSceneManager.LoadScene(heart);
		Program.Frames(1);
		Assert.Equal(CoreSceneData.loadingSceneName, Application.loadedLevelName);
		Assert.Equal(CoreSceneManager.SceneType.LOADING_SCENE, CoreSceneManager.currentSceneType);
		Program.Frames(1);
		Assert.Equal("Heart", Application.loadedLevelName);
		Assert.Same(heart, CoreSceneManager.currentScene);
		// The test expects the loading progress to read 0.9 once Heart is reached.
		Assert.Equal(0.9f, CoreLoadingScene.loadingProgress);
		CoreSceneManager.LoadScene(heartCut);
		Program.Frames(1);
		// Within one scene, the loading scene shows only when the flag for states is set.
		Assert.Equal(loadingSceneForStates ? CoreSceneData.loadingSceneName : "Heart", Application.loadedLevelName);
		Program.Frames(1);
		Assert.Same(heartCut, CoreSceneManager.currentScene);
		Assert.Equal("cut", CoreSceneController.currentState);
	}

	[Fact]
	public void TheLoadingSceneWithoutATargetLoadsTheStartScene(){
		StartWithGrid(true);
		// The start scene is changed after StartWithGrid, so Reinitialize is needed again for it
		// to be read.
		CoreSceneData.startScene = vessels;
		Reinitialize();
		// Reinitialize left sceneToLoad null, so the loading scene goes on to the start scene.
		Engine.LoadScene(CoreSceneData.loadingSceneName);
		Program.Frames(2);
		Assert.Equal("Vessels", Application.loadedLevelName);
		Assert.Same(vessels, CoreSceneManager.currentScene);
	}
	[Fact]
	public void AfterAChangeAThumbnailOfTheSetSizeIsKeptInPlayerPrefsAndReadBackByANewLink(){
		// Thumbnail flags are set before StartWithGrid so the start reads them; Dispose puts them
		// back.
		CoreSceneData.autoCreateThumbnails = CoreSceneData.saveThumbnailsToPlayerPrefs = true;
		CoreSceneData.thumbnailCropEmptySpace = false;
		CoreSceneData.thumbnailWidth = 64;
		CoreSceneData.thumbnailHeight = 32;
		StartWithGrid();
		Program.Frames(3);
		// The creator is gone once home's thumbnail has been made.
		Assert.Null(CoreSceneThumbnailCreator.instance);
		Assert.Equal((64, 32), (home.GetThumbnail().width, home.GetThumbnail().height));
		CoreSceneManager.LoadScene(heart);
		Program.Frames(3);
		CoreSceneManager.LoadScene(heartCut);
		Program.Frames(3);
		// Leaving Heart for its cut state is the change after which Heart's thumbnail is expected
		// in PlayerPrefs.
		Assert.True(PlayerPrefs.HasKey("thumbnailData_Heart_"));
		// A new link object, not one from the grid, must find the saved thumbnail at the set size
		// and with clamped wrapping.
		Texture2D read = new CoreSceneLink("Heart", "Heart cut", "cut").GetThumbnail();
		Assert.Equal((64, 32, TextureWrapMode.Clamp), (read.width, read.height, read.wrapMode));
		// cropped: the stand-in draws nothing, so the crop finds no pixels and no thumbnail is kept
		CoreSceneData.thumbnailCropEmptySpace = true;
		// The second start keeps the earlier thumbnail flags; only cropping differs.
		StartWithGrid();
		Program.Frames(3);
		Assert.Null(home.GetThumbnail());
	}

	[Fact]
	public void TheNavigatorAndTheSceneSelectionBoxShowTheGridAndLoadTheChosenScene(){
		// Set before the start, so boot makes the navigator; it is cleared in finally.
		CoreUIData.createNavigator = true;
		try{
			StartWithGrid();
			// the navigator takes clicks once it has opened
			Program.Frames(20);
			Assert.Equal("Home", CoreUINavigator.instance.textSetter.textField.text);
			// Home is at the left edge of the grid, so the left button is disabled.
			Assert.False(CoreUINavigator.instance.switchLeftButton.interactable);
			Program.Run("click CoreBase/Modules/CoreUI/CoreUIMainContainer/CoreUINavigator/switchRightButton");
			Program.Frames(2);
			Assert.Same(heart, CoreSceneManager.currentScene);
			Assert.Equal("Heart", CoreUINavigator.instance.textSetter.textField.text);
			Assert.True(CoreUINavigator.instance.switchLeftButton.interactable);
			CoreUISceneSelectionInfoboxContent selection = CoreUIInfoboxManager.CreateSceneSelectionInfobox();
			Program.Frames(2);
			CoreUISceneSelectionButton[] buttons = selection.GetComponentsInChildren<CoreUISceneSelectionButton>();
			// Six buttons for the 2 by 3 grid, so the empty cells are counted too.
			Assert.Equal(6, buttons.Length);
			CoreUISceneSelectionButton toVessels = Array.Find(buttons, b => b.coreSceneLink == vessels);
			// The top link mark of the Vessels button shows heart above it.
			Assert.True(toVessels.linkTop.enabled);
			toVessels.button.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
			Program.Frames(30);
			Assert.Equal("Vessels", Application.loadedLevelName);
			// The title comes from the term, in German, the language the app starts in.
			Assert.Equal("Blutdruck", CoreUINavigator.instance.textSetter.textField.text);
		}
		finally{
			CoreUIData.createNavigator = false;
		}
	}

	[Fact]
	public void ATermLinkTakesItsTitleFromItsTermAndFollowsALanguageSwitch(){
		InProcess.Start();
		CoreSceneTermLink link = new CoreSceneTermLink("Heart", "talvirix_information");
		try{
			// The app starts in German, so the title is German until the switch.
			Assert.Equal("Blutdruck", link.term.title);
			CoreLanguage.SetActualLanguage("english");
			Assert.Equal("Blood pressure", link.term.title);
		}
		finally{
			CoreLanguageTermUser.RemoveLanguageTermUser(link);
			CoreLanguage.SetActualLanguage("english");
		}
	}
}
