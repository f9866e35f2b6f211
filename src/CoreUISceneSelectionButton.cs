/*
 * One cell in the scene-selection grid. SetStructurePosition looks up the scene link at row
 * positionY and column positionX of CoreSceneManager.sceneStructure. It enables connector lines
 * toward neighbours that exist and shows a thumbnail or a placeholder. For an empty cell it hides
 * the button and draws pass-through lines when the nearest scene to the left or above links across
 * it. Pointer enter and exit toggle the magnifier, which never appears on mobile.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CoreUISceneSelectionButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

    public Image linkLeft;
    public Image linkRight;
    public Image linkTop;
    public Image linkBottom;

    public GameObject button;
    public Image thumb;
    public Image noThumb;

    public Image magnifier;

    [HideInInspector]
    public CoreSceneLink coreSceneLink;
    [HideInInspector]
    public int positionX;
    [HideInInspector]
    public int positionY;


	public void OnPointerEnter(PointerEventData e) {
		if(magnifier != null && !CoreBase.isMobile) {
			magnifier.enabled = true;
		}
	}

	public void OnPointerExit(PointerEventData e) {
		if(magnifier != null) {
			magnifier.enabled = false;
		}
	}

    public void SetStructurePosition(int positionX, int positionY) {
        this.positionX = positionX;
        this.positionY = positionY;
		// The structure is indexed [row, column].
		coreSceneLink = CoreSceneManager.sceneStructure[positionY, positionX];

        linkLeft.enabled = false;
        linkRight.enabled = false;
        linkTop.enabled = false;
        linkBottom.enabled = false;

        if(coreSceneLink != null) {
            linkLeft.enabled = coreSceneLink.leftNeighbour != null;
            linkRight.enabled = coreSceneLink.rightNeighbour != null;
            linkTop.enabled = coreSceneLink.topNeighbour != null;
            linkBottom.enabled = coreSceneLink.bottomNeighbour != null;

            // For the home scene no thumbnail is loaded and the placeholder is hidden.
            if(coreSceneLink != CoreSceneManager.homeScene) {
                Texture2D thumbTexture = coreSceneLink.GetThumbnail();
                if(thumbTexture == null) {
                    thumb.enabled = false;
                    noThumb.enabled = true;
                }else {
					// The sprite spans the whole texture, with its pivot at the bottom-left
					// corner.
					thumb.sprite = Sprite.Create(thumbTexture, new Rect(0.0f, 0.0f, thumbTexture.width, thumbTexture.height), Vector2.zero);
                    noThumb.enabled = false;
                }
            }else {
                noThumb.enabled = false;
            }
        }else {
            button.SetActive(false);

            // Scans left to the nearest occupied cell and stops there; if that scene has a right
            // neighbour, its link passes through this cell. Example: row [A, empty, B] with
            // A.rightNeighbour set lights both horizontal lines in the middle cell.
            for(int i = positionX - 1; i > -1; i--) {
                CoreSceneLink leftScene = CoreSceneManager.sceneStructure[positionY, i];
                if(leftScene != null) {
                    if(leftScene.rightNeighbour != null) {
                        linkLeft.enabled = true;
                        linkRight.enabled = true;
                    }
                    break;
                }
            }

            // Same scan upward, for vertical links passing through this cell.
            for(int i = positionY - 1; i > -1; i--) {
                CoreSceneLink topScene = CoreSceneManager.sceneStructure[i, positionX];
                if(topScene != null) {
				if(topScene.bottomNeighbour != null) {
                        linkTop.enabled = true;
                        linkBottom.enabled = true;
                    }
                    break;
                }
            }
        }
    }
}
