/*
 * Full-screen grid for choosing a scene from CoreSceneManager.sceneStructure. Start clones the
 * title and button templates into their parents, then hides the templates. In the loops, y walks
 * columns (GetLength(1)) and x walks rows (GetLength(0)), so each button receives (column, row).
 * The cell holding the current scene uses the active template, and its position is stored for the
 * highlight. Update keeps the title row aligned with the grid's horizontal scroll and places the
 * highlight. After a click, the highlight eases toward the chosen cell, and when it arrives the
 * scene is loaded and the infobox closed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CoreUISceneSelectionInfoboxContent : CoreUIInfoboxContent {

    public GridLayoutGroup buttonGridGroup;
    public GameObject textInstance;
    public GameObject buttonInstance;
    public GameObject activeButtonInstance;
    public RectTransform highLight;
    public HorizontalLayoutGroup textGridLayoutGroup;

    private RectTransform buttonGridRectTransform;

    /// <summary>
    /// -1 in both means no cell holds the current scene.
    /// </summary>
    private int actualPositionX = -1;
    private int actualPositionY = -1;
    private bool moveToGoal;
    private int goalPositionX;
    private int goalPositionY;
    private CoreSceneLink goalSceneLink;

    private TimeSupplier highlightMovementTimer = new TimeSupplier(0.5f, false, 0.0f);

    public void Start() {
        Init();
        infobox.gameObject.name = "SceneSelectionInfobox";
        infobox.SetOptions(false, false, false, true, false, false, true, false);
        infobox.SetRelativePosition(0.0f, 0.0f, 1.0f, 1.0f);
        infobox.titleTextSetter.SetTermText("core_scene_selection");

        CoreSceneLink[,] sceneStructure = CoreSceneManager.sceneStructure;

        if(sceneStructure != null) {

            int fieldWidth = sceneStructure.GetLength(0);
            int fieldHeight = sceneStructure.GetLength(1);

            // Set to the column count, GetLength(1).
            buttonGridGroup.constraintCount = fieldHeight;

            //create titles
            for(int y = 0; y < fieldHeight; y++) {
                // Column titles come from the first row's scene in each column.
                CoreSceneLink topScene = sceneStructure[0, y];
                GameObject text = Instantiate(textInstance);
                text.transform.SetParent(textInstance.transform.parent, false);
                CoreUITextSetter coreUITextSetter = text.GetComponentInChildren<CoreUITextSetter>();
				// An empty top cell gets an empty title.
				if(topScene == null) {
                    coreUITextSetter.useLanguageTerm = false;
                    coreUITextSetter.text = string.Empty;
				}else if(topScene is CoreSceneTermLink) {
					coreUITextSetter.SetTermText((topScene as CoreSceneTermLink).termID);
				}else {
					coreUITextSetter.SetNormalText(topScene.title);
				}

				for(int x = 0; x < fieldWidth; x++) {
					CoreSceneLink coreSceneLink = sceneStructure[x, y];
					GameObject newButton;
                    if(coreSceneLink != null && coreSceneLink == CoreSceneManager.currentScene) {
                        newButton = Instantiate(activeButtonInstance);
						// y is the column and x the row, so the stored X/Y are column/row.
						actualPositionX = y;
						actualPositionY = x;
					}else {
						newButton = Instantiate(buttonInstance);
					}
					newButton.transform.SetParent(buttonInstance.transform.parent, false);
					CoreUISceneSelectionButton coreUISceneSelectionButton = newButton.GetComponentInChildren<CoreUISceneSelectionButton>();
					coreUISceneSelectionButton.SetStructurePosition(y, x);
				}
			}
        }

        // Templates are hidden after cloning so only the clones are shown.
        textInstance.SetActive(false);
        buttonInstance.SetActive(false);
        activeButtonInstance.SetActive(false);

        buttonGridRectTransform = buttonGridGroup.GetComponent<RectTransform>();

        // Last sibling so the highlight draws above the buttons.
        highLight.SetAsLastSibling();

        // No current scene in the grid: the highlight is hidden, and ButtonClick loads directly
        // without animating.
        if(actualPositionX == -1 && actualPositionY == -1) {
            highLight.gameObject.SetActive(false);
		}
    }

    public void Update() {
        // Matches the title row's padding to the grid's horizontal offset so the titles scroll
        // with it; toggling enabled forces the layout to recalculate.
        if(textGridLayoutGroup.padding.left != (int)buttonGridRectTransform.anchoredPosition.x) {
            textGridLayoutGroup.padding.left = (int)buttonGridRectTransform.anchoredPosition.x;
            textGridLayoutGroup.padding.right = -(int)buttonGridRectTransform.anchoredPosition.x;
            textGridLayoutGroup.enabled = false;
            textGridLayoutGroup.enabled = true;
        }

        // Each cell step is 8 layout sizes, plus half a layout size inward. Example with
        // layoutSize 10, column 2, row 1: (165, -85).
        Vector2 anchoredPos = new Vector2(actualPositionX * CoreUILayout.layoutSize * 8.0f + CoreUILayout.layoutSize * 0.5f, actualPositionY * CoreUILayout.layoutSize * -8.0f + CoreUILayout.layoutSize * -0.5f);

        if(moveToGoal) {

            // Quartic in-out easing of the timer's percent drives the move.
            float percent = Transition.Calc((int)TransitionType.QUART, (int)TransitionEase.IN_OUT, highlightMovementTimer.percent);

            Vector2 goalAnchoredPos = new Vector2(goalPositionX * CoreUILayout.layoutSize * 8.0f + CoreUILayout.layoutSize * 0.5f, goalPositionY * CoreUILayout.layoutSize * -8.0f + CoreUILayout.layoutSize * -0.5f);
            highLight.anchoredPosition = MathSupplier.LerpWithOverflow(anchoredPos, goalAnchoredPos, percent);

            // The isClosing check stops later frames at percent 1 from loading the scene again.
            if(percent == 1.0f && !infobox.isClosing) {
                CoreSceneManager.LoadScene(goalSceneLink);
                infobox.Close();
            }
        }else {
            highLight.anchoredPosition = anchoredPos;
        }
    }

	public void ButtonClick (UnityEngine.Object button) {
		GameObject buttonObject = button as GameObject;

		if(buttonObject != null) {
            CoreUISceneSelectionButton coreUISceneSelectionButton = buttonObject.GetComponent<CoreUISceneSelectionButton>(); 

			if(coreUISceneSelectionButton != null) {
                goalSceneLink = coreUISceneSelectionButton.coreSceneLink;

                // Without a highlighted current cell there is nothing to animate from, so the
                // scene loads at once.
                if(actualPositionX == -1 && actualPositionY == -1) {
                    CoreSceneManager.LoadScene(goalSceneLink);
                    infobox.Close();
                }else {
				    goalPositionX = coreUISceneSelectionButton.positionX;
				    goalPositionY = coreUISceneSelectionButton.positionY;
				    moveToGoal = true;
                }
			}
		}
	}

	public void HighLighterClick() {
		if(!moveToGoal) {
            // Clicking the highlight reloads the current scene unless a move is already underway.
            CoreSceneManager.LoadScene(CoreSceneManager.currentScene);
			infobox.Close();			
		}
	}
}
