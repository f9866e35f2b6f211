using UnityEngine;

public class HeartRateLabelPositioner : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        RectTransform myTransform = this.GetComponent<RectTransform>();
        float deviceAspect = (float)Screen.height / Screen.width;
        float posX = ((deviceAspect - 1.333f) * 2.25f) * 40f ;
        myTransform.anchoredPosition = new Vector3(posX, -5f, 0f);

    }

    // Update is called once per frame
    void Update()
    {

    }
}
