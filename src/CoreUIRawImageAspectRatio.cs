/*
 * Runs in edit mode and play mode, sizing a LayoutElement from the RawImage's texture in every
 * LateUpdate so the layout keeps the texture's aspect ratio. Start finds or adds the LayoutElement
 * and finds the RawImage and RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;


[ExecuteInEditMode]
public class CoreUIRawImageAspectRatio : MonoBehaviour
{

    public enum Direction { HORIZONTAL_BY_VERTICAL, VERTICAL_BY_HORIZONTAL };

    public Direction direction;

    public LayoutElement layoutElement;

    public RectTransform rectTransform;

    public RawImage rawImage;



    public void Start()
    {
        if(layoutElement==null)
        {
            layoutElement = gameObject.GetComponent<LayoutElement>();
        }

        if (layoutElement == null)
        {
            layoutElement = gameObject.AddComponent<LayoutElement>();
        }

        if(rawImage==null)
        {
            rawImage=gameObject.GetComponent<RawImage>();
        }

        rectTransform = gameObject.GetComponent<RectTransform>();

    }


    public void LateUpdate()
    {
        if(rawImage!=null)
        {
            Texture texture=rawImage.texture;

            if(texture!=null)
            {
                if(direction==Direction.VERTICAL_BY_HORIZONTAL)
                {
                    layoutElement.preferredWidth = texture.width;
                    // The height is the texture's height divided by its width, times the current
                    // rect width; the 1f forces float division. For example, a 200x100 texture in
                    // a 300-wide rect gives 150. Only VERTICAL_BY_HORIZONTAL is handled, so the
                    // other direction leaves the layout unchanged.
                    layoutElement.preferredHeight = 1f*texture.height/texture.width * rectTransform.rect.width;

                }

            }
        }
    }
}
