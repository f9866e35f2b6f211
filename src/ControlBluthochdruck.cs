using UnityEngine;

/// <summary>
/// Zeigt den Blutdruck am Modell: value (0 = optimal, 1 = schwerer Bluthochdruck, von MPB_Control
/// gesetzt) wird als Morph-Anteil auf das Modell übertragen.
/// </summary>
public class ControlBluthochdruck : MonoBehaviour
{
	public float value;								//0..1
	public MegaMorph morph;

	private void Update()
	{
		morph.SetPercent(0, value * 100f);
	}
}
