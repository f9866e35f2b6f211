using UnityEngine;
using UnityEngine.UI;

public class LayoutWidthSetter : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        LayoutElement myLayoutElement = this.GetComponent<LayoutElement>();
        myLayoutElement.preferredWidth = 0.075f * Screen.height;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
