/*
 * Loads numbered template images from Resources into a shared render texture and tracks the
 * current level and package. Awake sets the counts and builds a 1×1 transparent white blank
 * texture. Start creates the render texture and loads the first template. The level and package
 * methods clamp their values, and the methods that change the level also reload the template and
 * set CamScript.originChanged.
 */
using UnityEngine;

public class DrawingTemplateHolder : MonoBehaviour {

	private static Texture2D originTexture;
	private static Texture2D blankTexture;
	public static RenderTexture resizedTexture;
	public static int level;
	private static int nLevels;

	public static int packageLevel;
	public static int nPackageLevels;
	public static RenderTexture actualTexture;
	public RenderTexture actualTexturep;

	// Use this for initialization
	void Awake () {
		blankTexture = new Texture2D(1, 1, TextureFormat.RGBA32, false);
		blankTexture.SetPixel(0, 0, new Color(1, 1, 1, 0));
		blankTexture.Apply();
		nLevels = 10;
		level = 1;
		nPackageLevels = 3;
		packageLevel = 0;	
	}
	
	void Start() {
		resizedTexture = new RenderTexture(CamScript.drawingTextureSize, CamScript.drawingTextureSize, 0, RenderTextureFormat.ARGB32);
		CamScript.CreateOutlineTexture ();
		LoadTemplates (packageLevel);

		actualTexture = resizedTexture;
		actualTexturep = actualTexture;
	}

	void LateUpdate () {

		// Any other texture assigned to actualTexture is replaced again in the next LateUpdate.
		actualTexture = resizedTexture;

	}

	public static void LoadTemplates(int package) {
	  

	  
		if (level == 0) {
			RenderTargetCopier.CopyTexturesNoBlending (blankTexture, resizedTexture);
		} else {
		
		  // Levels 1 to 7 load a fish, so level 3 in package 1 loads "Fisch 10". Levels 8 and 9
		  // load an object, so level 9 in package 2 loads "Objekt 6".
		  if (level < nLevels - 2) {
				originTexture = Resources.Load<Texture2D> ("Vorlagen/Fisch " + (level + 7 * package));
		  }
		  else {
				originTexture = Resources.Load<Texture2D> ("Vorlagen/Objekt " + (level - (nLevels - 3) + 2 * package));
		  }
			RenderTargetCopier.CopyTexturesNoBlending (originTexture, resizedTexture);
		UnityEngine.Resources.UnloadAsset(originTexture);
		}
		UnityEngine.Resources.UnloadUnusedAssets();
	}

	public static void DrawTexture() {
		
				GUI.DrawTexture (CamScript.drawingAreaRect, actualTexture, ScaleMode.ScaleToFit);
		
	}
	
	/// <summary>
	/// Loads the level's template from package 0, then puts packageLevel back to its earlier value.
	/// </summary>
	public static bool SetLevelForDelete(int level) {
		int packageBack = packageLevel;
		packageLevel = 0;
		bool success = SetLevel (level);
		packageLevel = packageBack;
		return success;
	}
	
	public static bool SetLevel(int _level) {
		if(_level < 0 || _level > nLevels - 1) {
			return false;
		}
		
		level = _level;
		LoadTemplates (packageLevel);
		CamScript.originChanged = true;
		
		return true;
	}
	
	public static bool LevelBack() {
		level--;
		
		if(level < 0) {
			level = 0;
			return false;
		}

		LoadTemplates (packageLevel);
		CamScript.originChanged = true;

		return true;
	}
	
	public static bool LevelForward() {
		level++;
		
		// Stepping forward stops at level 7, so levels 8 and 9 can only be reached through
		// SetLevel.
		if(level > nLevels - 3) {
			level = nLevels - 3;
			return false;
		}

		LoadTemplates (packageLevel);
		CamScript.originChanged = true;

		return true;
	}

	/// <summary>
	/// Changing the package does not reload the template; the new package takes effect at the next
	/// load.
	/// </summary>
	public static bool PackageBack() {
		packageLevel--;
		
		if(packageLevel < 0) {
			packageLevel = 0;
			return false;
		}
		
		return true;
	}
	public static bool PackageForward() {
		packageLevel++;
		
		if(packageLevel > nPackageLevels - 1) {
			packageLevel = nPackageLevels - 1;
			return false;
		}
		
		return true;
	}


}
