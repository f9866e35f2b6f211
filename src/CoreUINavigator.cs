/*
 * Shows the current scene's name in the navigator bar and moves to neighbouring scenes. It listens
 * for the scene state change event; each change refreshes the text and the left and right buttons
 * and opens the scene's term in the infobox. Each frame the image is kept square at the height of
 * the name.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoreUINavigator : CoreUIObject 
{
  public RectTransform sceneName;
  public RectTransform navigatorImageRectTransform;
  public LayoutElement navigatorImageLayoutElement;
  public CoreUITextSetter textSetter;

  public Button switchLeftButton, switchRightButton;

	public static CoreUINavigator instance;

	public void Awake()
  {
    CoreEventSystem.AddEventListener("CoreSceneEvent_sceneStateChange", SceneStateChange);

		instance = this;
  }

	protected override void OnDestroy()
	{
    CoreEventSystem.RemoveEventListener("CoreSceneEvent_sceneStateChange", SceneStateChange, true);

		instance = null;

		base.OnDestroy();
	}

	protected override void Start () 
  {
		base.Start();

    UpdateContent();
	}

  /// <summary>
  /// Runs on each scene state change and reuses the click handler, so the new scene's term shows
  /// without a tap.
  /// </summary>
  private void SceneStateChange()
  {
    UpdateContent();
    
    NavigatorTextClick();
  }

    /// <summary>
    /// Term-link scenes show their language term and other scenes their title; each arrow is
    /// interactable only when that neighbour exists.
    /// </summary>
    public void UpdateContent()
    {
      if(CoreSceneManager.currentScene != null)
      {
        if(CoreSceneManager.currentScene is CoreSceneTermLink)
        {
          textSetter.SetTermText((CoreSceneManager.currentScene as CoreSceneTermLink).termID);
        }
        else
        {
          textSetter.SetNormalText(CoreSceneManager.currentScene.title);
        }
      }

      switchLeftButton.interactable = CoreSceneManager.currentScene.leftNeighbour != null;
      switchRightButton.interactable = CoreSceneManager.currentScene.rightNeighbour != null;
    }

  protected override void Update () 
  {
		base.Update();

    float navigatorSize = sceneName.sizeDelta.y;
    navigatorImageLayoutElement.preferredWidth = navigatorSize;
    navigatorImageLayoutElement.preferredHeight = navigatorSize;
  }

  /// <summary>
  /// Only term-link scenes set an infobox term; other scenes leave the current term as it is.
  /// </summary>
  public void NavigatorTextClick()
  {
    if(CoreSceneManager.currentScene is CoreSceneTermLink)
    {
      CoreUIMainInfoboxContent.languageTerm = CoreLanguage.GetLanguageTerm((CoreSceneManager.currentScene as CoreSceneTermLink).termID);
    }
  }

  public void SwitchLeft()
  {
		// The navigation selection is cleared before any load, even when there is no left
		// neighbour.
		CoreUISupplier.RemoveNavigationSelection();

    if(CoreSceneManager.currentScene.leftNeighbour != null)
    {
      CoreSceneManager.LoadScene(CoreSceneManager.currentScene.leftNeighbour);
    }
  }

  public void SwitchRight()
  {
		CoreUISupplier.RemoveNavigationSelection();
    if(CoreSceneManager.currentScene.rightNeighbour != null)
    {
      CoreSceneManager.LoadScene(CoreSceneManager.currentScene.rightNeighbour);
    }
  }

	public void SwitchUp()
	{
	}

	public void SwitchDown()
	{
	}
}
