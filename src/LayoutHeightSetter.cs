using UnityEngine;
using UnityEngine.UI;

public class LayoutHeightSetter : MonoBehaviour
{

    public float relativeHeight = 0.075f;

    // Use this for initialization
    void Start ()
    {
        LayoutElement myLayoutElement = this.GetComponent<LayoutElement>();
        myLayoutElement.preferredHeight = relativeHeight * Screen.height;
    }
	
	// Update is called once per frame
	void Update ()
    {
    }
}
