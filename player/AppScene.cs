// The app's own objects in its scene, built in code as the scene file would hold them.
using UnityEngine;

public static class AppScene{

	public static void Build(){
		}
	}
