/*
 * Scales the LayoutElement's preferred size once by Screen.dpi / 133, doubling it at 266 DPI; a
 * reported DPI of 0 leaves it unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleLayoutDPISetter : MonoBehaviour 
{
	static float dpi = 133;

	// Use this for initialization
	void Start () 
	{
		LayoutElement layoutElement = GetComponent<LayoutElement>();

		if( Screen.dpi > 0 )
		{
			layoutElement.preferredWidth = layoutElement.preferredWidth * Screen.dpi / dpi;
			layoutElement.preferredHeight = layoutElement.preferredHeight * Screen.dpi / dpi;
		}
	}
}
