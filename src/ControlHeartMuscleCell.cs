using UnityEngine;

/// <summary>
/// Animiert die Herzmuskelzelle: animTime (0..1, ein Herzschlag) zieht sie zusammen,
/// micronutrientSupply (1 = volle Versorgung, weniger bei hohem Druck) zeigt die Unterversorgung.
/// </summary>
public class ControlHeartMuscleCell : MonoBehaviour
{
	public float animTime;
	public float micronutrientSupply = 1f;
	public MegaMorph morph;

	private void Update()
	{
		morph.SetPercent(0, Mathf.Sin(animTime * Mathf.PI) * 100f);		//Kontraktion
		morph.SetPercent(1, Mathf.Clamp01(1f - micronutrientSupply) * 100f);			//Unterversorgung
	}
}
