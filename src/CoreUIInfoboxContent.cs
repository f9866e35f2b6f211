using UnityEngine;

/// <summary>
/// Absrtact infobox content. This script must be written at each object, which content is displayed at an infobox.
/// The infobox functions Minimize(), Maximize(), Close() and Destroy() call functions with the same name at all infobox content scripts.
/// </summary>
public class CoreUIInfoboxContent : MonoBehaviour {
	[HideInInspector]
	public CoreUIInfobox infobox;

	public void Init () {
		infobox = GetComponentInParent<CoreUIInfobox> ();
	}

	public virtual void Close () {
		
	}
	public virtual void Destroy () {
		
	}
	public virtual void Maximize () {

	}
	public virtual void Minimize () {
		
	}
}
