/*
 * Each frame, in edit mode too, sizes this rect to what RectSupplier.FittingInsideWithoutRatioLost
 * returns for 16 by 9 and the parent's rect.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class TALVIRIX_DiagramContainer : MonoBehaviour
{
    public RectTransform rectTransform;
    public RectTransform parentRectTransform;

    // Update is called once per frame
    void Update()
    {
        Rect candidate = RectSupplier.FittingInsideWithoutRatioLost(16f, 9f, this.parentRectTransform.rect);

        this.rectTransform.sizeDelta = new Vector2(candidate.width, candidate.height);
    }
}
