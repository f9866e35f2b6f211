// Stand-in for the MegaFiers mesh-modifier plug-in: the modifier components that the app's
// scripts set, keeping the values set and deforming nothing (there is no renderer). The plug-in's
// enums and MegaModContext are in src/MegaEnums.cs.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The modifier stack of a mesh; MegaModContext refers to it.
/// </summary>
public class MegaModifiers : MonoBehaviour
{
}

/// <summary>
/// A bounding box; MegaModContext refers to it.
/// </summary>
public class MegaBox3
{
}

/// <summary>
/// Blends morph targets; each channel keeps the percent set.
/// </summary>
public class MegaMorph : MonoBehaviour
{
	public List<float> percents = new List<float>();

	public void SetPercent(int channel, float percent)
	{
		while (percents.Count <= channel)
			percents.Add(0);
		percents[channel] = percent;
	}
}

public class MegaSqueeze : MonoBehaviour
{
	public float amount;
	public float radialamount;
}

public class MegaNoise : MonoBehaviour
{
	public Vector3 Strength;
}

public class MegaPush : MonoBehaviour
{
	public float amount;
}

public class MegaBubbleWarp : MonoBehaviour
{
	public float radius;
}
