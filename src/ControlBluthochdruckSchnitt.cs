using UnityEngine;

/// <summary>
/// Steuert den Schnitt durch die Arterie: value (Druckregler 0..1) verformt die einzelne glatte
/// Muskelzelle und die Endothelzelle, dockedPercent (1 = in der Wand, 0 = herausgelöst für die
/// Detailansicht) formt sie zwischen eingebettet und frei.
/// </summary>
public class ControlBluthochdruckSchnitt : MonoBehaviour
{
	public float dockedPercent = 1f;
	public float value;
	public MegaMorph singleMuskelZelleMorph;
	public MegaMorph singleEndothelZelleMorph;
	public GameObject restGO;						//Rest des Schnitts, nur in der Detailansicht Arterie

	private void Update()
	{
		singleMuskelZelleMorph.SetPercent(0, value * 100f);
		singleMuskelZelleMorph.SetPercent(1, (1f - dockedPercent) * 100f);
		singleEndothelZelleMorph.SetPercent(0, value * 100f);
		singleEndothelZelleMorph.SetPercent(1, (1f - dockedPercent) * 100f);
	}
}
