/*
 * Runs the whole blood-pressure app from one MonoBehaviour that other classes reach through the
 * static instance. Button clicks, marker events and the Bluetooth calls all go through SetState.
 * SetState switches visible objects, cameras, the culling mask and button states, stores the new
 * TALVIRIXState, then calls RefreshTexts to set the infobox term and start that state's camera
 * transition. Each frame, Update calls CalculateTransition. It eases transTime between the
 * measurement layout (0) and the information layout (1) and blends newly set measurements over one
 * second. It then derives the shown numbers, colors, risk text and camera rects from a 0–1
 * pressure percent. The first SetState runs in the first Update, not in Start.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Diese Klasse steuert die Anwendung
/// </summary>
public class MPB_Control : MonoBehaviour
{
	/// <summary>
	/// Gibt an welche Ansicht dargestellt werden soll
	/// </summary>
	public enum TALVIRIXState
	{
		Messung, //Anzeige Messung
		Info, //Anzeige Info mit Modellen
		Diagramm, //Anzeige Diagramm
		DetailHerz, //Anzeige Herz vollbild
		DetailArterie, //Anzeige Schnitt kompakt vollbild
		DetailGlatteMuskelzelle, //Anzeige Detailansicht Schnitt
		DetailEndothelzelle,
		DetailHerzmuskelzelle
	}

	/// <summary>
	/// Written only by SetState; RefreshTexts, CalculateTransition and the click handlers branch on
	/// it.
	/// </summary>
	public TALVIRIXState currentState;					//Aktuelle anzuzeigende Ansicht
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null before this component wakes and after
	/// it is destroyed.
	/// </summary>
	public static MPB_Control instance;
	public Button messungsButton;					//Button für Anzeige Messung	
	public Button infoButton;						//Button für Anzeige Info
	public Button playButton;						//Button für Play Messung
	public Button stopButton;						//Button für Stop Messung
	public Button textButton;						//Button für Info einklappen
	public Button diagrammButton;					//Button für Diagramm
	public Button settingsButton;					//Button für Einstellungen
	public GameObject contentPanel;
	public GameObject contentPanelValues;
	/// <summary>
	/// Byte channel values are divided by 255 to give the 0–1 range Color expects;
	/// GetBloodPressureColor blends these three colors, and SetState uses the green one for the
	/// play button.
	/// </summary>
	public static Color valuebox_green = new Color(0x2C / (float)0xFF, 0x95 / (float)0xFF, 0x52 / (float)0xFF);
	public static Color valuebox_yellow = Color.yellow;
	public static Color valuebox_red = new Color(0xCA / (float)0xFF, 0x1E / (float)0xFF, 0x1C / (float)0xFF);
	public Image normalZustand;
	public CoreCameraBackgroundFader backgroundFader;
	public Camera herzCam;							//Kamera für Herz
	public Camera schnittCam;						//Kamera für Schnitt (schnittcam ist Weltkamera)
	public RectTransform sysTransform;
	public RectTransform diaTransform;
	public CanvasGroup bpmTextCanvasGroup;
	public CanvasGroup sliderCanvasGroup;
	public Image herzIcon;							//Pulsarrow
	public TALVIRIX_ObjectRotate heartRotator;
	public TALVIRIX_ObjectRotate arterieRotator;
	public CoreUIInfobox infobox;
	public Slider pressureSlider;
	public Slider heartRateSlider;
	public CoreUITextSetter heartRateDescTextSetter;
	public CoreUITextSetter heartRateTextSetter;
	public CoreUITextSetter diastolicValueTextSetter;
	public CoreUITextSetter systolicValueTextSetter;
	public CoreUITextSetter pulseRateTextSetter;
	public CoreUITextSetter sliderLowTextSetter;
	public CoreUITextSetter sliderHighTextSetter;
	public CoreUITextSetter statusTextSetter;
	public ControlBluthochdruck controlBluthochdruck;
	public Image sliderKnob;

	public CoreUITextSetter stateTextSetter;
	public SettingsMenu settingsMenu;

	//Transitionen wenn der State geändert wird
	public CoreCameraTransitionInstance transitionBaseView;  
	public CoreCameraTransitionInstance transitionHeartDetail;
	public CoreCameraTransitionInstance transitionArterieDetail;
	public CoreCameraTransitionInstance transitionMuscleCell;
	public CoreCameraTransitionInstance transitionEndothelCell;
	public CoreCameraTransitionInstance transitionHeartMuscleCell;

	//Kamera Schnitt 
	public GameObject heartObject;					// CameraWorld
	public GameObject arterieObject;				// CameraWorld
	public GameObject arterieObjectSchnitt;			// CameraSchnitt 
	public ControlBluthochdruckSchnitt schnittControl;
	public CoreUIObject backButton;
	public CoreUIObject soundButton;
	public GameObject soundOnImage;
	public GameObject soundOffImage;
	public ControlHeartMuscleCell controlMuscleCell;
	public GameObject topPanelBG;
	public GameObject myBloodPressureTitle;

	/// <summary>
	/// Risk class 0 to 5 from GetStateByPercent, recomputed every frame; because
	/// lastBloodPressureState starts at -1, the first frame always sets the state text.
	/// </summary>
	public int bloodPressureState = 1;
	private int lastBloodPressureState = -1;

	//----------------- Variablendeklaration ---------------------------------------	
	private Vector3 arterieTransStartEulerAngles;
	/// <summary>
	/// True from a successful PlayButtonClick until StopButtonClick or MeasurementFinished; while
	/// set, SetState hides the play button and locks the info and diagram buttons.
	/// </summary>
	private bool isMeasuring = false;
	/// <summary>
	/// 0 is the measurement layout and 1 the information layout; it moves one unit per unscaled
	/// second toward its target, so a full switch takes one second, and it is eased before use.
	/// </summary>
	private float transTime;						//Steuert die Animation zwischen den 2 states
	/// <summary>
	/// Moves toward 0 while dockingOffTransition is set by the cell detail states and toward 1
	/// otherwise; the eased value goes to schnittControl.dockedPercent.
	/// </summary>
	private float dockingTransPercent = 1f;
	private bool dockingOffTransition = false;
	private bool isConnected = false;
	/// <summary>
	/// Each camera has a viewport center and size for transPercent 0 (suffix 0) and 1 (suffix 1);
	/// CalculateTransition lerps between them and turns the center into a rect corner.
	/// </summary>
	private Vector2	arterieCamRelPos0 = new Vector2( 0.5f, 0.5f );		//Camerapos Schnitt
	private Vector2	arterieCamRelSize0 = new Vector2( 1, 0.8f );			//Camerasize Schnitt
	private Vector2	arterieCamRelPos1 = new Vector2( 0.25f, 0.36f );		
	private Vector2	arterieCamRelSize1 = new Vector2( 0.5f, 0.5f );
	private Vector2	herzCamRelPos0 = new Vector2( 0.25f, 0.81f );		//Camerapos Herz
	private Vector2	herzCamRelSize0 = new Vector2( 0.5f, 0.35f );	//Camerasize Herz
	private Vector2	herzCamRelPos1 = new Vector2( 0.25f, 0.67f );
	private Vector2	herzCamRelSize1 = new Vector2( 0.5f, 0.45f );
	private Color normalButtonColor;
	private bool initialized = false;
	/// <summary>
	/// Start point of the one-second blend toward newMeasurement; CalculateTransition replaces it
	/// with newMeasurement once newMeasurementTransTime reaches 1.
	/// </summary>
	private BloodPressureMeasurement currentMeasurement = new BloodPressureMeasurement() { systolic = 120, diastolic = 80, pulseRate = 0f } ;			//anzuzeigende Messung
	private BloodPressureMeasurement newMeasurement = new BloodPressureMeasurement() { systolic = 120, diastolic = 80, pulseRate = 0f } ;          		//neue Messung
	private BloodPressureMeasurement measurementScreenValues = new BloodPressureMeasurement();
	/// <summary>
	/// Values for the information layout; each frame they are rebuilt from the pressure slider,
	/// unless showMeasurementResultsInInformationSection is set.
	/// </summary>
	private BloodPressureMeasurement infoScreenValues = new BloodPressureMeasurement();
	/// <summary>
	/// Progress 0 to 1 of the blend from currentMeasurement to newMeasurement;
	/// SetNewMeasurementData resets it.
	/// </summary>
	private float newMeasurementTransTime;
	/// <summary>
	/// Slider fraction at 120/80 mmHg. Percents below it map to 100–120 systolic and 60–80
	/// diastolic, and percents above it to 120–200 and 80–120.
	/// </summary>
	public float optimalPercent = 0.2f;
	public bool showCameraRects = false;			//Debug camera
	private bool heartRateSetManually = false;		//Puls von flackernd zu ruhig ändern
	private bool showMeasurementResultsInInformationSection;		//Ergebnisse der letzten Messung übernehmen?

	//OnButtonClicked - Messung
	public void MessungsButtonClick()
	{
		infobox.minimized = true;
		// The rotation is stored after GeometrySupplier.ModToNearestEuler; while transTime is
		// below 1, CalculateTransition lerps the artery from zero toward this value by
		// transPercent.
		this.arterieTransStartEulerAngles = GeometrySupplier.ModToNearestEuler( this.arterieObject.transform.eulerAngles, Vector3.zero );  //effektiv werden hier die Eulerswerte begradigt und dann umgewandelt
		SetState( TALVIRIXState.Messung );//Anzeige Messung
	}

	/// <summary>
	/// Reloads the localized texts. For currentState it then sets the infobox term and applies or
	/// plays that state's transition. SetState calls it only after storing the new state.
	/// </summary>
	public void RefreshTexts()
	{
		//Sprach Texte beim Aufrufen setzen
		heartRateDescTextSetter.SetTermText("talvirix_texts", "heart_rate");         //hier wird aus der Language.xml und aus der talvirix_texts.xml die Textinhalte für diesen State (hier Herz) gezogen
        sliderHighTextSetter.SetTermText("talvirix_texts", "slider_high");
        sliderLowTextSetter.SetTermText("talvirix_texts", "slider_low");
        statusTextSetter.ReloadTerm();

		//switch Case durchgeht welche Bedingung erfüllt wird. Je nachdem werden die Callback Targets aufgerufen für die 
		//Transitionen sprich das was beim Aufrufen der Methode passieren soll!
		switch( currentState )
		{
			case TALVIRIXState.DetailHerz:
				CoreUIMainInfoboxContent.languageTerm = CoreLanguage.GetLanguageTerm("talvirix_heart_detail");
				// From here on, CalculateTransition blends OscilloControl.heartRate toward the
				// heart-rate slider as transPercent rises.
				this.heartRateSetManually = true;
                heartRotator.Reset();
				transitionHeartDetail.Apply();
				break;

			case TALVIRIXState.DetailArterie:
				CoreUIMainInfoboxContent.languageTerm = CoreLanguage.GetLanguageTerm("talvirix_artery_detail");
				// Entering the artery detail resets docking to fully docked at once and re-enables
				// both cell morphs, which the two cell states hide one at a time.
				this.dockingOffTransition = false;
				this.dockingTransPercent = 1;
				this.schnittControl.dockedPercent = 1;
				this.schnittControl.singleMuskelZelleMorph.gameObject.SetActive( true );
				this.schnittControl.singleEndothelZelleMorph.gameObject.SetActive( true );
                arterieRotator.Reset();
				transitionArterieDetail.Apply();
				break;

			case TALVIRIXState.Messung: //Standardanzeige
				CoreUIMainInfoboxContent.languageTerm = CoreLanguage.GetLanguageTerm("talvirix_measurement");
                // Inside this case currentState is Messung, so transTime becomes 0 and the
                // measurement layout is set directly.
                transTime = currentState == TALVIRIXState.Info ? 1f : 0f;
                transitionBaseView.Apply();
                myBloodPressureTitle.SetActive(true);
                break;

			case TALVIRIXState.Info:
                CoreUIMainInfoboxContent.languageTerm = CoreLanguage.GetLanguageTerm("talvirix_information");
                // Inside this case currentState is Info, so transTime becomes 1, the information
                // end of the layout blend.
                transTime = currentState == TALVIRIXState.Messung ? 0f : 1f;
                transitionBaseView.Apply();
                myBloodPressureTitle.SetActive(true);
                break;

			case TALVIRIXState.Diagramm:
                CoreUIMainInfoboxContent.languageTerm = CoreLanguage.GetLanguageTerm("talvirix_diagram");
                myBloodPressureTitle.SetActive(false);
                break;

			case TALVIRIXState.DetailGlatteMuskelzelle:
				CoreUIMainInfoboxContent.languageTerm = CoreLanguage.GetLanguageTerm("talvirix_smooth_muscle_cell");
				// Starts undocking, because CalculateTransition now moves dockingTransPercent
				// toward 0; only the muscle cell morph stays visible.
				this.dockingOffTransition = true;
				this.schnittControl.singleEndothelZelleMorph.gameObject.SetActive( false );
				this.transitionMuscleCell.Play();
				break;

			case TALVIRIXState.DetailEndothelzelle:
				CoreUIMainInfoboxContent.languageTerm = CoreLanguage.GetLanguageTerm("talvirix_endothelium");
				this.dockingOffTransition = true;
				this.schnittControl.singleMuskelZelleMorph.gameObject.SetActive( false );
				this.transitionEndothelCell.Play();
				break;
			case TALVIRIXState.DetailHerzmuskelzelle:
				CoreUIMainInfoboxContent.languageTerm = CoreLanguage.GetLanguageTerm("talvirix_cardiomyocyte");
				transitionHeartMuscleCell.Apply();
				OscilloControl.heartRate = 60;
				break;
		}
	}

	//Bestimmt anhand des parameters welche Texte, Objekte, 3D Ansichten aufgerufen werden
	private void SetState( TALVIRIXState state )
	{
		// Drops any callback left by BackToDetailButtonClick, so a pending switch back to
		// DetailArterie cannot fire after another state has been chosen.
		this.transitionArterieDetail.coreCameraTransition.callBackActionWhenFinished = null;
		this.infobox.minimized = true;

		// Leaving the diagram closes it if it is still open; entering it opens it unless it is
		// already open.
		if( currentState == TALVIRIXState.Diagramm && state != TALVIRIXState.Diagramm ) //Änderung des Zustands im Diagramm
		{
			if( DiagramControl.instance.isOpen ) //Das Diagram öffnet sich automatisch zum schließen aus dem Infomode
			{
				DiagramControl.instance.CloseDiagram();
			}
		}
		else if( currentState != TALVIRIXState.Diagramm && state == TALVIRIXState.Diagramm && !DiagramControl.instance.isOpen ) //von Info zu Diagramm (Pfadeleiter)
		{
			DiagramControl.instance.OpenDiagram();
		}
		
		//Get States
		this.arterieObjectSchnitt.SetActive( state == TALVIRIXState.DetailArterie || state == TALVIRIXState.DetailEndothelzelle || state == TALVIRIXState.DetailGlatteMuskelzelle );
		this.arterieObject.SetActive( state == TALVIRIXState.Info || state == TALVIRIXState.Messung );
		this.heartObject.SetActive( state == TALVIRIXState.Info || state == TALVIRIXState.Messung || state == TALVIRIXState.DetailHerz );
		// Reads activeInHierarchy of the object set just above, so this line must stay after it.
		// It is true for the detail views, which get the back button and the top panel.
		var schnittComponentsActive = ( this.arterieObjectSchnitt.activeInHierarchy || state == TALVIRIXState.DetailHerz || state == TALVIRIXState.DetailHerzmuskelzelle );
		var fullscreenInfoScreen 	= ( state == TALVIRIXState.Info || state == TALVIRIXState.Messung );

		this.schnittControl.restGO.SetActive( state == TALVIRIXState.DetailArterie ); 
		CoreMarker.displayType = ( state == TALVIRIXState.DetailHerz || state == TALVIRIXState.DetailArterie ) ? CoreMarkerDisplayType.kWorldspaceFad : CoreMarkerDisplayType.kWorldspaceTag; //Anzeigetyp der Marker in der 3Dansicht / Herz Schnitt
		this.infobox.relativeMaxPosition 	= new Vector2( 1, schnittComponentsActive ? 0.5f : 0.908f ); //Infoboxanzeige

		//Show / hide
		this.contentPanel.SetActive( state != TALVIRIXState.Diagramm );
		this.contentPanelValues.SetActive( fullscreenInfoScreen );
		this.heartRateSlider.gameObject.SetActive( state == TALVIRIXState.DetailHerz );
		this.pressureSlider.gameObject.SetActive( state != TALVIRIXState.DetailHerz );
		controlMuscleCell.gameObject.SetActive(state == TALVIRIXState.DetailHerzmuskelzelle);
		backButton.hidden = !schnittComponentsActive;
		topPanelBG.SetActive(schnittComponentsActive);

		// The two side-by-side cameras and their rotators run only in Info and Messung; detail
		// views render through CoreCamera.instance.
		this.herzCam.enabled   				= fullscreenInfoScreen;
		this.schnittCam.enabled 			= fullscreenInfoScreen;
		this.heartRotator.gameObject.SetActive( fullscreenInfoScreen );
		this.arterieRotator.gameObject.SetActive( fullscreenInfoScreen );

		// The main camera gets one culling mask for DetailHerz, one for DetailArterie, and a
		// default for every other state.
		int cullingMask = -3932161;
		if (state == TALVIRIXState.DetailHerz)
			cullingMask = -1835009;
		if(state == TALVIRIXState.DetailArterie)
			cullingMask = -2883585;
		CoreCamera.instance.GetComponent<Camera>().cullingMask = cullingMask;

		// Must be stored before RefreshTexts, which switches on currentState.
		currentState = state;
		RefreshTexts(); //aktualisiert die Anzeige/ Texte

		//Buttons enablen / disablen
		this.messungsButton.interactable 	= currentState != TALVIRIXState.Messung;
		this.messungsButton.gameObject.SetActive( state != TALVIRIXState.Messung && this.isMeasuring == false );
		this.playButton.gameObject.SetActive( state == TALVIRIXState.Messung && this.isMeasuring == false );
		this.stopButton.gameObject.SetActive( this.isMeasuring == true );
		this.playButton.interactable		= this.isConnected;
		this.infoButton.interactable 		= state != TALVIRIXState.Info && this.isMeasuring == false;
		this.diagrammButton.interactable	= state != TALVIRIXState.Diagramm && this.isMeasuring == false;
		var buttonColors 					= this.playButton.colors;
		buttonColors.normalColor 			= isConnected && state == TALVIRIXState.Messung ? MPB_Control.valuebox_green : normalButtonColor;
		this.playButton.colors 				= buttonColors;
	}

	//checkt in welchen State gewechselt wird und öffnet diesen
	public void InfoButtonClick()
	{
		SetState( TALVIRIXState.Info );
	}

	public void PlayButtonClick()
	{
		// A measurement starts only from Messung while connected and idle; otherwise the call just
		// switches to Messung.
		if( currentState == TALVIRIXState.Messung && this.isConnected == true && this.isMeasuring == false )
		{
			this.isMeasuring = true;
			BluetoothManager.instance.StartMeasurement();
		}

		SetState( TALVIRIXState.Messung );
	}

	public void StopButtonClick()
	{
 		if( this.isConnected == true && this.isMeasuring == true )
		{
			this.isMeasuring = false;
			BluetoothManager.instance.StopMeasurement();
			// Passing a zero measurement with transition makes the shown values fall to 0 over one
			// second. Re-applying the current state then refreshes the buttons for isMeasuring
			// false.
			var zeroMeasurement = new BloodPressureMeasurement() { systolic = 0f, diastolic = 0f, pulseRate = 0f };
			SetNewMeasurementData( zeroMeasurement, true );
			SetState( this.currentState );
		}
	}

	public void MeasurementFinished()
	{
		// Only systolic and diastolic are copied. The slider is moved to the same percent, so both
		// layouts show this result.
		infoScreenValues.systolic = currentMeasurement.systolic;
		infoScreenValues.diastolic = currentMeasurement.diastolic;
		pressureSlider.value = GetPercentByMeasurement(currentMeasurement);

		// Stops CalculateTransition from overwriting infoScreenValues from the slider. The flag is
		// set after the slider moves, and PressureSliderValueChange clears it, so if that method
		// is bound to the slider's change event, this order keeps the flag set.
		showMeasurementResultsInInformationSection = true;
		this.isMeasuring = false;
		this.SetState( TALVIRIXState.Messung);
	}

	public void TextButtonClick()
	{
		infobox.minimized = !infobox.minimized;//Box ausklappen
	}

	public void DiagrammButtonClick()
	{
		SetState(TALVIRIXState.Diagramm);
	}

	public void SettingsButtonClick()
	{
		settingsMenu.gameObject.SetActive(!settingsMenu.gameObject.activeSelf);
	}

	public void HeartToFullScreenClick()
	{
		// Full-screen heart and section views open only from the information view.
		if( this.currentState == TALVIRIXState.Info )
			this.SetState( TALVIRIXState.DetailHerz );
	}

	public void SchnittToFullScreenClick()
	{
		if( this.currentState == TALVIRIXState.Info )
			this.SetState( TALVIRIXState.DetailArterie );
	}

	public void SetConnection( bool connect )
	{
		// Re-applying the same state updates whether Play can be pressed and its color.
		this.isConnected = connect;
		this.SetState( this.currentState );
	}

	//Start
	private void Awake()
	{
		instance = this;
	}

	private void OnDestroy()
	{
		instance = null;
	}

	private void Start()
	{
		// Cached here because the first SetState, in the first Update, restores this color when
		// Play is not shown green.
		normalButtonColor = playButton.colors.normalColor;
		// Starts at the information end of the layout blend.
		transTime = 1;
		CoreEventSystem.AddEventListener("MuskelzelleMarkerClick", MuskelzelleMarkerClick);
		CoreEventSystem.AddEventListener("EndothelzelleMarkerClick", EndothelzelleMarkerClick);
		CoreEventSystem.AddEventListener("HerzmuskelzelleMarkerClick", HerzmuskelzelleMarkerClick);
		// PlayerPrefs.GetInt returns 0 for a missing key, so sound starts off until "Sound" is
		// stored as 1.
		HeartAnimatorBase.globalPlaySounds = PlayerPrefs.GetInt("Sound") == 1;
	}

	//bei Klick auf die Belemente
	private void MuskelzelleMarkerClick(CoreEvent c)
	{
		SetState(TALVIRIXState.DetailGlatteMuskelzelle);
	}

	private void EndothelzelleMarkerClick(CoreEvent c)
	{
		SetState(TALVIRIXState.DetailEndothelzelle);
	}

	private void HerzmuskelzelleMarkerClick(CoreEvent c)
	{
		SetState(TALVIRIXState.DetailHerzmuskelzelle);
	}

	public void BackToDetailButtonClick()
	{
		switch (currentState)
		{
			case TALVIRIXState.DetailGlatteMuskelzelle:
			case TALVIRIXState.DetailEndothelzelle:
				// From a cell view, plays the artery transition and switches to DetailArterie
				// through BackToArterieDetailCallBack only when it finishes. States not listed
				// ignore the button.
				transitionArterieDetail.Play();
				transitionArterieDetail.coreCameraTransition.callBackActionWhenFinished = BackToArterieDetailCallBack;
				break;
			case TALVIRIXState.DetailHerzmuskelzelle:
				SetState(TALVIRIXState.DetailHerz);
				break;
			case TALVIRIXState.DetailHerz:
			case TALVIRIXState.DetailArterie:
				SetState(TALVIRIXState.Info);
				break;
		}
	}

	public void SoundButtonClick()
	{
		HeartAnimatorBase.globalPlaySounds = !HeartAnimatorBase.globalPlaySounds;
	}

	//wechselt auf Schnittdetail
	private void BackToArterieDetailCallBack()
	{
		this.SetState(TALVIRIXState.DetailArterie);
	}
	
	/// <summary>
	/// Maps 0 to red, 0.5 to yellow, and 0.85 or more to green, blending linearly between them; for
	/// example 0.25 is halfway from red to yellow and 0.675 halfway from yellow to green.
	/// </summary>
	public static Color GetBloodPressureColor(float sliderValue)
	{
		Color c;

		if (sliderValue < 0.5f)
		{
			c = Color.Lerp(valuebox_red, valuebox_yellow, sliderValue / 0.5f);
		}
		else if (sliderValue < 0.85f)
		{
			c = Color.Lerp(valuebox_yellow, valuebox_green, (sliderValue - 0.5f) / 0.35f);
		}
		else
		{
			c = valuebox_green;
		}

		return c;
	}


	/// <summary>
	/// Per-frame driver: it advances the docking, layout and measurement timers, then derives every
	/// animated value from the eased transPercent (0 is measurement, 1 is information).
	/// </summary>
	private void CalculateTransition()
	{
		//Camera Coordinates

		//läuft Schleifenartig durch die 0-1 state aus dem Dockingstate
		this.dockingTransPercent = Mathf.MoveTowards( this.dockingTransPercent, ( this.dockingOffTransition ) ? 0f : 1f, Time.unscaledDeltaTime ); 
		this.schnittControl.dockedPercent = Transition.Calc( (int)TransitionType.QUAD, (int)TransitionEase.IN_OUT, dockingTransPercent );
		var c = CoreCamera.instance;
		c.fullscreen = false;
		// The main camera covers the area above the infobox's top anchor, less a tenth of the
		// screen height, and 0.908 of the screen width.
		c.screenRect = new Rect( 0, 
			Screen.height*infobox.rectTransform.anchorMax.y, //Höhe des Hintergrunds
			Screen.width * 0.908f, 
			Screen.height - Screen.height * ( infobox.rectTransform.anchorMax.y + 0.1f ) );

		

		// Messung pulls transTime toward 0 and every other state pulls it toward 1, so detail
		// views keep the information layout.
		if( this.currentState == TALVIRIXState.Messung ) //Transition für die Layoutänderung
		{
			if( this.transTime > 0f )
				this.transTime = Mathf.MoveTowards( this.transTime, 0f, Time.unscaledDeltaTime );
		}
		else if( this.transTime < 1f )
			this.transTime = Mathf.MoveTowards( this.transTime, 1f, Time.unscaledDeltaTime );

		var transPercent = Transition.EaseInOutQuart( this.transTime );
		
		//checkt ob eine neue Transition zu einer Messung übernommen wird
		if( this.newMeasurementTransTime < 1 )
			this.newMeasurementTransTime	= Mathf.MoveTowards( this.newMeasurementTransTime, 1f, Time.unscaledDeltaTime );
		else 
			this.currentMeasurement	= newMeasurement;

		var newMeasurementTransPercent 	= Transition.EaseOutQuad( this.newMeasurementTransTime );
		measurementScreenValues.diastolic 	= Mathf.Lerp( this.currentMeasurement.diastolic, this.newMeasurement.diastolic, newMeasurementTransPercent );
		measurementScreenValues.systolic 	= Mathf.Lerp( this.currentMeasurement.systolic, this.newMeasurement.systolic, newMeasurementTransPercent );
		measurementScreenValues.pulseRate 	= Mathf.Lerp( this.currentMeasurement.pulseRate, this.newMeasurement.pulseRate, newMeasurementTransPercent );

		var measurementResultPercent 		= GetPercentByMeasurement( measurementScreenValues ); //errechnet den Prozentwert aus der Messung
		var sliderPercent 					= pressureSlider.value;
		// Pressure percent for the models: the measured percent at transPercent 0 and the slider
		// percent at 1.
		var transitionPercent 				= Mathf.Lerp( measurementResultPercent, sliderPercent, transPercent ); //lässt den Graphen zwischen den Zuständen wechseln

		if ( this.showMeasurementResultsInInformationSection == false )
			this.infoScreenValues		= GetMeasurementByPercent( sliderPercent );

		//Ziffern im Diagramm
		this.diastolicValueTextSetter.text 	= Mathf.RoundToInt( Mathf.Lerp( this.measurementScreenValues.diastolic, this.infoScreenValues.diastolic, transPercent ) ).ToString();
		this.systolicValueTextSetter.text 	= Mathf.RoundToInt( Mathf.Lerp( this.measurementScreenValues.systolic, this.infoScreenValues.systolic, transPercent ) ).ToString();
		this.pulseRateTextSetter.text 		= Mathf.RoundToInt( this.measurementScreenValues.pulseRate ).ToString(); 

		//wird im DetailHerz State aufgerufen für den Pulse Rate (Slider unten)
		if( this.heartRateSlider.gameObject.activeInHierarchy == true )
			this.heartRateTextSetter.text = ( int )this.heartRateSlider.value + string.Empty;

		OscilloControl.heartRate 			= this.heartRateSetManually ? Mathf.Lerp( this.measurementScreenValues.pulseRate, this.heartRateSlider.value, transPercent ) : this.measurementScreenValues.pulseRate;
		this.schnittControl.value 			= this.pressureSlider.value; 
		this.controlBluthochdruck.value 	= transitionPercent; 
		// The knob color rescales the slider above optimalPercent onto 1 to 0 before
		// GetBloodPressureColor. With optimalPercent 0.2, a slider at 0.2 gives 1 (green), 0.6
		// gives 0.5 (yellow) and 1 gives 0 (red).
		this.sliderKnob.color 				= MPB_Control.GetBloodPressureColor(1f - Mathf.Clamp01((pressureSlider.value - optimalPercent) / (1f - optimalPercent)));
		this.herzIcon.color 				= Color.Lerp( MPB_Control.GetBloodPressureColor(1f - Mathf.Clamp01((measurementResultPercent - optimalPercent) / (1f - optimalPercent))), this.sliderKnob.color, transPercent );

		this.bloodPressureState 			= this.GetStateByPercent( transitionPercent );
		// The localized state text is set only when the risk class changes, not every frame.
		if( this.bloodPressureState != this.lastBloodPressureState )
		{
			var term = string.Empty;
			switch( this.bloodPressureState )
			{
				case 0:
					term = "state_optimal";
					break;
				case 1:
					term = "state_normal";
					break;
				case 2:
					term = "state_heightened";
					break;
				case 3:
					term = "state_hypertension1";
					break;
				case 4:
					term = "state_hypertension2";
					break;
				case 5:
					term = "state_hypertension3";
					break;
			}
			this.stateTextSetter.languageTermParagraphID = term;
		}

		this.lastBloodPressureState = this.bloodPressureState;

		if( this.transTime < 1 )
			this.arterieObject.transform.eulerAngles = Vector3.Lerp( Vector3.zero, this.arterieTransStartEulerAngles, transPercent );

		//Slider Transitionen
		heartRotator.rectTransform.anchorMin 	= Vector2.Lerp(new Vector2(0, 0), new Vector2(0, 0.5f), transPercent);
		heartRotator.rectTransform.anchorMax 	= Vector2.Lerp(new Vector2(1, 1), new Vector2(0.75f, 1f), transPercent);
		this.bpmTextCanvasGroup.alpha 			= 1 - transPercent;
		this.sliderCanvasGroup.alpha 			= transPercent;
		this.sliderCanvasGroup.interactable 	= transPercent == 1;
		this.normalZustand.color 				= new Color(1, 1, 1, 1 - transPercent);

		this.backgroundFader.fadePercent 		= transPercent; //CoreCameraBackgroundFader

		//Rechts Links im Messungsmodul 
		this.sysTransform.anchorMax 			= this.sysTransform.anchorMin = Vector2.Lerp( new Vector2( 0.25f, 0.22f ), new Vector2( 0.63f, 0.64f ), transPercent );
		this.diaTransform.anchorMax 			= this.diaTransform.anchorMin = Vector2.Lerp( new Vector2( 0.75f, 0.22f ), new Vector2( 0.63f, 0.36f ), transPercent );

		//Camera
		var viewHeight 			= Screen.height * 9f / 16f;
		var relativeRatioWidth = 1 - viewHeight / Screen.width;

		// A zero screen width makes the division infinite or NaN; in that case the rects keep
		// their last values.
		if ( !float.IsNaN( relativeRatioWidth ) && !float.IsInfinity( relativeRatioWidth ) )
		{
			var mix = 1f - relativeRatioWidth;
			var pos = Vector2.Lerp( this.arterieCamRelPos0, this.arterieCamRelPos1, transPercent );
			var size = Vector2.Lerp( this.arterieCamRelSize0, this.arterieCamRelSize1, transPercent );
			var relStartInsetWidth = relativeRatioWidth * 0.5f;

			this.schnittCam.rect = new Rect(  pos.x * mix + relStartInsetWidth - size.x * 0.5f * mix, pos.y - size.y * 0.5f, size.x * mix, size.y );

			pos = Vector2.Lerp( this.herzCamRelPos0, this.herzCamRelPos1, transPercent );
			size = Vector2.Lerp( this.herzCamRelSize0, this.herzCamRelSize1, transPercent );

			this.herzCam.rect = new Rect(  pos.x * mix + relStartInsetWidth - size.x * 0.5f * mix, pos.y - size.y * 0.5f, size.x * mix, size.y );
		}
		
		
		this.herzCam.transform.position = Vector3.forward * Mathf.Lerp( -17.8f,  -21f, transPercent ); //Position der Herzcamera
	}

	/// <summary>
	/// The next blend starts from the values shown now, so a measurement arriving mid-blend
	/// continues smoothly. With transition false, the next frame shows the new values at once. The
	/// pulse is applied immediately in both cases.
	/// </summary>
	public void SetNewMeasurementData( BloodPressureMeasurement newMeasurement, bool transition )
	{
		currentMeasurement 				= measurementScreenValues;
		this.newMeasurement 			= newMeasurement;
		this.newMeasurementTransTime 	= ( transition ) ? 0f : 1f;

		OscilloControl.heartRate 		= newMeasurement.pulseRate;
		this.heartRateSlider.value 		= newMeasurement.pulseRate;
	}

	public void SetPulseRate( float newPulseRate )
	{
		// Only the target's pulse changes; the shown pulse follows through the running blend, or
		// on the next frame if no blend is running.
		this.newMeasurement.pulseRate 	= newPulseRate;
			
		OscilloControl.heartRate 		= newPulseRate;
		this.heartRateSlider.value 		= this.newMeasurement.pulseRate;
	}

	/// <summary>
	/// Each value maps piecewise onto 0–1, and the higher of the two wins. With optimalPercent 0.2,
	/// 160/90 gives systolic 40/80×0.8+0.2 = 0.6 and diastolic 10/40×0.8+0.2 = 0.4, so the result
	/// is 0.6; 120/80 gives 0.2, and values under 100/60 give 0.
	/// </summary>
	private float GetPercentByMeasurement( BloodPressureMeasurement measurement)
	{
		var systPercent = 0f;
		var diastPercent = 0f;

		//Systolic
		if (measurement.systolic < 120)
		{
			systPercent = Mathf.Clamp01((measurement.systolic - 100) / (120 - 100)) * optimalPercent;
		}
		else
		{
			systPercent = Mathf.Clamp01((measurement.systolic - 120) / (200 - 120)) * (1 - optimalPercent) + optimalPercent;
		}

		//Diastolic
		if (measurement.diastolic < 80)
		{
			diastPercent = Mathf.Clamp01( ( measurement.diastolic - 60 ) / ( 80 - 60 ) ) * optimalPercent;
		}
		else
		{
			diastPercent = Mathf.Clamp01( ( measurement.diastolic - 80 ) / ( 120 - 80 ) ) * ( 1 - optimalPercent ) + optimalPercent;
		}

		//maximum ist zutreffend
		return Mathf.Max(systPercent, diastPercent);
	}

	/// <summary>
	/// Inverse of GetPercentByMeasurement for the slider. With optimalPercent 0.2, a percent of 0.6
	/// gives 160/100 and 0.1 gives 110/70; pulseRate keeps its default.
	/// </summary>
	private BloodPressureMeasurement GetMeasurementByPercent(float percent)
	{
		var systolic = 0f;
		var diastolic = 0f;

		if( percent < optimalPercent)
		{
			systolic = Mathf.Lerp( 100f, 120f, percent / optimalPercent );
			diastolic = Mathf.Lerp( 60f, 80f, percent / optimalPercent );
		}
		else
		{
			systolic = Mathf.Lerp( 120f, 200f, ( percent - optimalPercent ) / ( 1f - optimalPercent ) );
			diastolic = Mathf.Lerp( 80f, 120f, ( percent - optimalPercent ) / ( 1f - optimalPercent ) );
		}

		return new BloodPressureMeasurement(){ systolic = systolic, diastolic = diastolic };
	}

	/// <summary>
	/// With optimalPercent 0.2, the bounds are 0.2, 0.3, 0.4, 0.6 and 0.8; for example 0.5 lies in
	/// [0.4, 0.6) and returns 3.
	/// </summary>
	private int GetStateByPercent(float percent)
	{

		if( percent < optimalPercent)
		{
			return 0;
		}
		else if( percent < ( ( 1f - optimalPercent ) * 0.125f + optimalPercent ))
		{
			return 1;
		}
		else if( percent < ( ( 1f - optimalPercent ) * 0.25f + optimalPercent ) )
		{
			return 2;
		}
		else if( percent < ( ( 1f - optimalPercent ) * 0.5f + optimalPercent ) )
		{
			return 3;
		}
		else if( percent < ( ( 1f - optimalPercent ) * 0.75f + optimalPercent ) )
		{
			return 4;
		}
		return 5;
	}

	public void PressureSliderValueChange(float percent)
	{
		// Any slider move makes the information layout follow the slider again instead of the last
		// result.
		this.showMeasurementResultsInInformationSection = false;

	}

	//Update + Callbacks ---------------------------------------------------------
	private void Update()
	{
		// Deferred to the first frame, after Start has cached normalButtonColor. SetConnection
		// then re-applies Info with the play button disabled.
		if( this.initialized == false )
		{
			this.initialized = true;
			this.SetState( TALVIRIXState.Info );
			this.SetConnection( false );
		}

		//transformiert Kamera und übergibt alle dabei zu ändernden Werte
		this.CalculateTransition();

		soundButton.hidden = true;
		soundOnImage.SetActive(HeartAnimatorBase.globalPlaySounds);
		soundOffImage.SetActive(!HeartAnimatorBase.globalPlaySounds);
		controlMuscleCell.animTime = OscilloControl.animPercent;
		// Maps the slider from 0.2–1 onto 1–0 without clamping, so a slider at 0.6 gives 0.5 and a
		// slider at 0 gives 1.25.
		controlMuscleCell.micronutrientSupply = 1f - (pressureSlider.value - 0.2f) / 0.8f;


	}

	public void OnGUI()
	{
		if (this.showCameraRects == true)
		{
			Rect pixelRect = herzCam.pixelRect;
			// Camera pixelRect counts y from the bottom while GUI counts from the top, so y is
			// flipped to draw the debug box over the camera's area.
			GUI.Box( new Rect( pixelRect.x,  Screen.height - pixelRect.y - pixelRect.height, pixelRect.width, pixelRect.height ), string.Empty );
			pixelRect = schnittCam.pixelRect;
			GUI.Box( new Rect( pixelRect.x,  Screen.height - pixelRect.y - pixelRect.height, pixelRect.width, pixelRect.height ), string.Empty );
		}
	}
}
