using UnityEngine;
using UnityEngine.UI;

public class SimpleLayoutDPISetter : MonoBehaviour 
{
	static float dpi = 133;

	// Use this for initialization
	void Start () 
	{
		LayoutElement l = GetComponent<LayoutElement>();

		if( Screen.dpi > 0 )
		{
			l.preferredWidth = l.preferredWidth * Screen.dpi / dpi;
			l.preferredHeight = l.preferredHeight * Screen.dpi / dpi;
		}
	}
}
