/*
 * Adds a link button under this object when it starts.
 */
using UnityEngine;

public class CoreUIAboutInfoboxContent : MonoBehaviour {
	
	public void Start() {
		CoreUILayout.CreateLinkButton ("http://project.example/", "http://project.example/", transform as RectTransform);
	}
}
