/*
 * Declares the layout values, screen rectangles, textures, toggle flags, shop fields and warning
 * texts for the aquarium and drawing interface. The static fields hold one value shared by every
 * instance and can be read from other classes without a reference. The instance fields start with
 * the values shown, and those without an initializer start at their type's default.
 */
using System;
using UnityEngine;

public class GUIArmatureAquarium : MonoBehaviour {
	
	/// <summary>
	/// Layout values are plain float literals. xColors has no initializer, so it starts at 0.
	/// </summary>
	private float x = 0.02f;
	private float y = 0.1f;
	private float width = 0.07f;
	private float height = 0.07f;

	private float yColors = 0.06f;
	private float xColors;
	private float widthColors = 0.065f;
	private float heightColors = 0.065f;
	private float verticalSpacing = 1.2f;
	private float verticalSpacingColors = 0.94f;
	private float widthGlasses = 0.095f;
	private float heightGlasses = 0.095f;
	private float horizontalSpacingGlasses = 1.1f;
	/// <summary>
	/// backgroundTextureSize and backgroundTextureRect are static and shared, while
	/// backgroundTexture is public and so is serialized by Unity and can be assigned in the
	/// inspector.
	/// </summary>
	public static int backgroundTextureSize;
	public static Rect backgroundTextureRect;
	public Texture2D backgroundTexture;
	private float sizeGlassesInShop = 0.15f;
		
	private float drawingBackGroundWidth;
	private float drawingBackGroundHeight;
	/// <summary>
	/// Both public textures can be assigned in the inspector, while sdrawingBackGroundTexture is a
	/// private static field with one value for the whole class.
	/// </summary>
	public Texture2D drawingBackGroundTexture;
	public Texture2D drawingBGNoPaletteTexture;
	public static Rect drawingBackGroundTextureRect;
	private static Texture2D sdrawingBackGroundTexture;
	
	private Rect undoRect;
	private Rect redoRect;
	private Rect fishOutlineRect;
	private Rect brushRect;
	private Rect floodFillRect;
	private Rect rubberRect;
	private Rect saveRect;
	private Rect optionsRect;
	private Rect trashRect;
	private Rect shopRect;
	private Rect shareRect;
	private Rect fishGlassPlusMinusRect;
	private Rect fishGlassEmptyRect;
	private Rect fishGlassesRect;
	private Rect fishGlassesLeftRect;
	private Rect fishGlassesRightRect;
	private Rect fishGlassesLeftRectDetect;
	private Rect fishGlassesRightRectDetect;
	private Rect painterFacebookRect;
	private float tempBias;
	private float tempGlassesX;
	private bool inputBlocked;
	private bool inputBlockedUpdate;
	
	public static Rect leftRect;
	public static Rect rightRect;
	
	private Rect sizeRect;
	/// <summary>
	/// penState starts true, while floodFillState, shopState and shareState start false.
	/// </summary>
	private bool penState = true;
	private Rect switcherRect;
	private Texture switcherTexture;
	/// <summary>
	/// Twelve colour states and twelve colours, matching the twelve entries of
	/// colorRectLeftRightBias.
	/// </summary>
	private bool[] colorState = new bool[12];
	private Color[] color = new Color[12];
	
	private float[] colorRectLeftRightBias = new float[] {0.3f, 0.2f, -0.15f, -0.3f, -0.2f, -0.05f, 0.1f, 0.15f, 0.2f, 0.1f, -0.15f, 0f};
	/// <summary>
	/// This bias list has thirteen entries, one more than the colour arrays.
	/// </summary>
	private float[] fishGlassRectUpDownBias = new float[] {0f, 0.4f, -0.15f, 0.2f, -0.25f, -0.15f, 0.1f, -0.3f, 0.1f, -0.2f, 0f, 0.15f, 0f};
	
	private GUISkin mySkin;
	
	private bool floodFillState;
	/// <summary>
	/// rubberState is static, so every instance and any other class see the same value.
	/// </summary>
	public static bool rubberState;
	private bool isFishGlassesVisible = true;
	private bool shopState;
	private bool shareState;
	
	private Rect colorRect;
	
	/// <summary>
	/// The warning texts are fixed English strings held in instance fields.
	/// </summary>
	private string WARN_FISH_COUNT = "You Have Reached the Maximum Number of Fish!";
	private string WARN_OBJECT_COUNT = "Only One of These Allowed per Fish Tank";
	private string WARN_FISH_DELETE = "Do You Want to Delete This Fish from Your Fish Tank?";
	private string WARN_OBJECT_DELETE = "Do You Want to Delete This Object from Your Fish Tank?";
	private string WARN_DRAWING_DELETE = "Do You Want to Delete This Drawing?";
	private string WARN_CHOOSE_TEMPLATE1 = "New Pattern";
	private string WARN_CHOOSE_TEMPLATE2 = "Do You Want to Delete this Drawing?";

	public static int shopPage;
	/// <summary>
	/// The page count is fixed at 5, while the current shopPage is static and shared.
	/// </summary>
	private int shopPages = 5;
	private float dpi;
	private Rect shopTitleRect;
	private Rect shopLeftRect;
	private Rect shopRightRect;
	private Rect shopDescriptionRect1;
	private Rect shopDescriptionRect2;
	private Rect shopRestoreRect;
	private Rect shopPriceRect;
	private Rect shopCloseRect;
	private Rect shopNaviRect;
	private bool readyToBuy;
	
	public static string priceTag;
	
	private Texture2D shopColorPicker;
	private Texture2D shopNoBanner;
	private Rect shopColorPickerRect;
	private Rect shopfreestyleDrawingRect;
	private Rect shopNoBannerRect;
	
	public static int actualPackage;
	private Rect trashConfirmRect;
	private GUIControl.State alertViewState;
	
	/// <summary>
	/// fishOutlineState and visible start true, while isAdReceived starts false by default.
	/// </summary>
	public static bool fishOutlineState = true;
	public static bool visible = true;
	public static bool isAdReceived;
	
	private Rect messageRect1;
	private Rect messageRect2;
	
	private int i;
	
	private int screenWidth;
	private int screenHeight;
}
