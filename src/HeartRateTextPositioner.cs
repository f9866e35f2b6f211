using UnityEngine;

public class HeartRateTextPositioner : MonoBehaviour {

	// Use this for initialization
	void Start () {
		RectTransform myTransform = this.GetComponent<RectTransform> ();
		float deviceAspect = (float)Screen.height / Screen.width;
		float posX = ((deviceAspect - 1.333f) * 2.25f) * 46f;
		myTransform.anchoredPosition = new Vector3 (posX, 0f, 0f);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
