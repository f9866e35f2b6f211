/*
 * Sets the Text font size to relativeFontSize times the screen DPI, or times 96 when DPI reads 0;
 * 0.25 at 96 DPI gives 24. Update reapplies it when relativeFontSize changes, in the editor too.
 */
using UnityEngine;
using UnityEngine.UI;

//Lösung für responsives Text skalieren
[ExecuteInEditMode]
public class SimpleTextSetter : MonoBehaviour 
{
	private Text text;
	private float dpi;
	private int fontSize;
	private float relativeFontSizeTemp;

	public float relativeFontSize;
	
	void Start () 
	{
		this.text = GetComponent<Text>();
		this.dpi = Screen.dpi;

		if( this.dpi == 0)
		{
			this.dpi = 96f;
		}

		this.fontSize = ( int )( this.relativeFontSize * this.dpi );
		this.text.fontSize = this.fontSize;
		this.relativeFontSizeTemp = this.relativeFontSize;
	}
	
	void Update () 
	{
		if( relativeFontSize != relativeFontSizeTemp )
		{
			this.fontSize = ( int )( this.relativeFontSize * this.dpi );
			this.text.fontSize = this.fontSize;
			this.relativeFontSizeTemp = this.relativeFontSize;
		}
	}
}
