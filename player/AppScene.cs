// The app's own objects in its scene, built in code as the scene file would hold them: each
// controller on a canvas of its own, the children that its fields reference (Scenes.Fill), and what
// the scene says beyond that: shared references, the buttons' and sliders' listeners, term ids, the
// chart's colours. Art that the project lacks (backgrounds, icons) is left blank.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class AppScene{

	public static void Build(){
		BluetoothManager bluetooth = new GameObject("BluetoothManager").AddComponent<BluetoothManager>();
		MPB_Control control = Canvas<MPB_Control>("MPB_Control");
		SettingsMenu settings = Canvas<SettingsMenu>("Settings");
		UserMenuControl users = Canvas<UserMenuControl>("UserMenu");
		DataEntryControl entry = Canvas<DataEntryControl>("DataEntry");
		DiagramControl diagram = Canvas<DiagramControl>("Diagram");

		// the models and their cameras
		control.herzCam = new GameObject("HerzCam").AddComponent<Camera>();
		control.schnittCam = new GameObject("SchnittCam").AddComponent<Camera>();
		control.heartObject = new GameObject("Heart");
		control.arterieObject = new GameObject("Arterie");
		control.controlBluthochdruck = Scenes.Fill(control.arterieObject.AddComponent<ControlBluthochdruck>());
		control.schnittControl = Scenes.Fill(new GameObject("ArterieSchnitt").AddComponent<ControlBluthochdruckSchnitt>());
		control.arterieObjectSchnitt = control.schnittControl.gameObject;
		control.controlMuscleCell = Scenes.Fill(new GameObject("HeartMuscleCell").AddComponent<ControlHeartMuscleCell>());
		settings.heartComplete = Scenes.Child<Transform>(control.heartObject.transform, "HeartComplete").gameObject;
		settings.heartCut = Scenes.Child<Transform>(control.heartObject.transform, "HeartCut").gameObject;
		new GameObject("OscilloControl").AddComponent<OscilloControl>().animators = new[]{control.heartObject.AddComponent<HeartAnimatorBase>()};
		Marker(control.schnittControl.singleMuskelZelleMorph, "talvirix_smooth_muscle_cell", "MuskelzelleMarkerClick");
		Marker(control.schnittControl.singleEndothelZelleMorph, "talvirix_endothelium", "EndothelzelleMarkerClick");
		Marker(settings.heartComplete.transform, "talvirix_cardiomyocyte", "HerzmuskelzelleMarkerClick");

		// MPB_Control: the views, the values, the infobox
		control.settingsMenu = settings;
		control.infobox = Object.Instantiate(Engine.prefabs["CoreUIInfobox"]).GetComponent<CoreUIInfobox>();
		control.infobox.name = "Infobox";
		Scenes.Child<CanvasGroup>(control.infobox.content, "TALVIRIXInfoboxContent").gameObject.AddComponent<TALVIRIXInfoboxContent>();
		control.backButton = Scenes.Child<CanvasGroup>(control, "backButton").gameObject.AddComponent<CoreUIObject>();
		control.soundButton = Scenes.Child<CanvasGroup>(control, "soundButton").gameObject.AddComponent<CoreUIObject>();
		// one state text: RefreshTexts reloads it as statusTextSetter, SetState sets its paragraph as stateTextSetter
		control.statusTextSetter = control.stateTextSetter = Scenes.Setter(Scenes.Child<Text>(control, "stateTextSetter"));
		Scenes.Fill(control);
		float zoom = 11;
		foreach(CoreCameraTransitionInstance view in new[]{control.transitionBaseView, control.transitionHeartDetail, control.transitionArterieDetail,
			control.transitionMuscleCell, control.transitionEndothelCell, control.transitionHeartMuscleCell}){
			view.coreCameraTransition.goalValues = new CoreCameraValues{zoom = zoom -= 1};
			UIPrefabs.Set(view, "gotValues", true);
			}
		control.heartRotator.target = control.heartObject.transform;
		control.arterieRotator.target = control.arterieObject.transform;
		control.heartRateSlider.minValue = 40;
		control.heartRateSlider.maxValue = 180;
		Term(control.stateTextSetter, "state_normal");
		On(control.messungsButton, control.MessungsButtonClick);
		On(control.infoButton, control.InfoButtonClick);
		On(control.playButton, control.PlayButtonClick);
		On(control.stopButton, control.StopButtonClick);
		On(control.textButton, control.TextButtonClick);
		On(control.diagrammButton, control.DiagrammButtonClick);
		On(control.settingsButton, settings.SettingsButtonClicked);
		On(control.backButton.gameObject.AddComponent<Button>(), control.BackToDetailButtonClick);
		On(control.soundButton.gameObject.AddComponent<Button>(), control.SoundButtonClick);
		On(Scenes.Child<Button>(control, "heartToFullScreen"), control.HeartToFullScreenClick);
		On(Scenes.Child<Button>(control, "schnittToFullScreen"), control.SchnittToFullScreenClick);
		control.pressureSlider.onValueChanged.AddListener(control.PressureSliderValueChange);

		// settings: the buttons with their label (Text1) and value (Text2), the device list, the user panel
		settings.pluginComponent = bluetooth;
		settings.userPanel = Scenes.Child<Transform>(users, "userPanel").gameObject;
		settings.settingsPanel = Scenes.Child<RectTransform>(settings, "settingsPanel").gameObject;
		settings.devicePrefab = Scenes.Fill(Scenes.Child<Device>(Scenes.Child<VerticalLayoutGroup>(settings.settingsPanel.transform, "devices"), "devicePrefab"));
		Scenes.Fill(settings);
		On(settings.devicePrefab.buttonComponent, settings.devicePrefab.OnButtonClicked);
		settings.devicePrefab.gameObject.SetActive(false);
		foreach(Button b in new[]{settings.soundButton, settings.backgroundButton, settings.modelButton, settings.languageButton, settings.userButton, settings.scanButton}){
			b.transform.SetParent(settings.settingsPanel.transform, false);
			}
		foreach(Button b in new[]{settings.soundButton, settings.backgroundButton, settings.modelButton, settings.languageButton, settings.userButton}){
			Setter(Scenes.Child<Text>(b, "Text1"));
			Text value = Scenes.Child<Text>(b, "Text2");
			// SettingsMenu writes the background's value straight into its Text, so that one has no setter to blank it
			if(b != settings.backgroundButton){
				Setter(value);
				}
			}
		Setter(settings.titleText, settings.devicesText, settings.searchText);
		On(settings.soundButton, settings.SoundButtonClicked);
		On(settings.backgroundButton, settings.BackgroundButtonClicked);
		On(settings.modelButton, settings.ModelButtonClicked);
		On(settings.languageButton, settings.LanguageButtonClicked);
		On(settings.userButton, settings.UserButtonClicked);
		On(settings.scanButton, settings.ScanButtonClicked);
		On(Scenes.Child<Button>(settings.settingsPanel.transform, "close"), settings.CloseClick);
		settings.backgroundBlue = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
		settings.backgroundBlue.name = "backgroundBlue";
		settings.backgroundRed = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
		settings.backgroundRed.name = "backgroundRed";

		// users: the list with its UserUI template, and the add, rename and delete dialogs
		Transform panel = settings.userPanel.transform;
		users.userPrefab = Scenes.Fill(Scenes.Child<UserUI>(Scenes.Child<VerticalLayoutGroup>(panel, "users"), "userPrefab"));
		On(users.userPrefab.buttonComponent, users.userPrefab.OnButtonClicked);
		Scenes.Fill(users);
		Nest(users.userDialog, users.name, users.enterUserText, users.okText, users.cancelText);
		Nest(users.changeUserDialog, users.changeUserTitleText, users.changeName, users.changeUserOkText, users.changeUserCancelText);
		Nest(users.deleteUserDialog, users.deleteUserTitleText, users.deleteUserNameText, users.deleteUserOkText, users.deleteUserCancelText);
		Nest(panel.gameObject, users.titleText, users.userText, users.userDialog.transform, users.changeUserDialog.transform, users.deleteUserDialog.transform);
		Setter(users.titleText, users.userText, users.enterUserText, users.okText, users.cancelText, users.changeUserTitleText, users.changeUserOkText,
			users.changeUserCancelText, users.deleteUserTitleText, users.deleteUserOkText, users.deleteUserCancelText);
		On(Scenes.Child<Button>(panel, "addUser"), users.OpenAddUserDialog);
		On(Scenes.Child<Button>(panel, "changeUser"), users.OpenChangeUserDialog);
		On(Scenes.Child<Button>(panel, "deleteUser"), users.OpenDeleteUserDialog);
		On(Scenes.Child<Button>(panel, "close"), settings.CloseUserClicked);
		On(OkCancel(users.okText, users.cancelText, users.CloseAddUserDialog), users.ButtonOkPressed);
		On(OkCancel(users.changeUserOkText, users.changeUserCancelText, users.CloseChangeUserDialog), users.ButtonChangeOkPressed);
		On(OkCancel(users.deleteUserOkText, users.deleteUserCancelText, users.CloseDeleteUserDialog), users.ButtonDeleteOkPressed);
		foreach(GameObject go in new[]{panel.gameObject, users.userDialog, users.changeUserDialog, users.deleteUserDialog}){
			go.SetActive(false);
			}

		// a reading by hand: each value a button that opens its picker, with its label and value
		Scenes.Fill(entry);
		Transform dialog = entry.addMeasurementDialog.transform;
		foreach((Button button, Text label, Text value, string term, UnityAction pick) in new (Button, Text, Text, string, UnityAction)[]{
			(entry.dateButton, entry.dateText, entry.dateValueText, "date", entry.PickDate),
			(entry.timeButton, entry.timeText, entry.timeValueText, "time", entry.PickTime),
			(entry.systolicButton, entry.systolicText, entry.systolicValueText, "systolic", entry.PickSystolicValue),
			(entry.diastolicButton, entry.diastolicText, entry.diastolicValueText, "diastolic", entry.PickDiastolicValue),
			(entry.heartRateButton, entry.heartRateText, entry.heartRateValueText, "heart_rate", entry.PickHeartRateValue)}){
			Nest(dialog.gameObject, button);
			Nest(button.gameObject, label, value);
			Term(Setter(label), term);
			On(button, pick);
			}
		entry.systolicValueText.text = "120";
		entry.diastolicValueText.text = "80";
		entry.heartRateValueText.text = "65";
		Nest(dialog.gameObject, entry.titleText, entry.day, entry.month, entry.year, entry.hour, entry.minute, entry.okText, entry.cancelText);
		Term(Setter(entry.titleText), "add_measurement");
		Term(Setter(entry.okText), "ok");
		Term(Setter(entry.cancelText), "cancel");
		On(OkCancel(entry.okText, entry.cancelText, entry.CloseAddMeasurementDialog), entry.ButtonOkPressed);
		dialog.gameObject.SetActive(false);

		// the chart: painted on the diagram's object, shown in its container with the span, time of day and page buttons
		Scenes.Fill(diagram);
		diagram.gameObject.AddComponent<AntialiasedLines>();
		diagram.gameObject.AddComponent<Diagram>();
		BloodPressurePainter painter = diagram.gameObject.AddComponent<BloodPressurePainter>();
		Transform container = diagram.diagramContainer.transform;
		painter.parentPanel = Scenes.Child<Image>(container, "panel");
		painter.diagramImage = Scenes.Child<Image>(painter.parentPanel, "diagramImage");
		TALVIRIX_DiagramContainer fit = painter.diagramImage.gameObject.AddComponent<TALVIRIX_DiagramContainer>();
		fit.rectTransform = painter.diagramImage.rectTransform;
		fit.parentRectTransform = painter.parentPanel.rectTransform;
		painter.matrixColor = new Color(0.8f, 0.8f, 0.8f);
		painter.matrixColorBold = new Color(0.5f, 0.5f, 0.5f);
		painter.matrixColorGreen = MPB_Control.valuebox_green;
		painter.systolicColor = MPB_Control.valuebox_red;
		painter.diastolicColor = new Color(0.1f, 0.3f, 0.8f);
		painter.pulseRateColor = new Color(0.6f, 0.6f, 0.6f);
		foreach((Button button, Text text, string term, UnityAction set) in new (Button, Text, string, UnityAction)[]{
			(diagram.timeSpan1, diagram.timeSpan1Text, "3days", diagram.SetTimeSpan1), (diagram.timeSpan7, diagram.timeSpan7Text, "1week", diagram.SetTimeSpan7),
			(diagram.timeSpan28, diagram.timeSpan28Text, "4weeks", diagram.SetTimeSpan28), (diagram.timeSpan84, diagram.timeSpan84Text, "12weeks", diagram.SetTimeSpan84),
			(diagram.timeSpan365, diagram.timeSpan365Text, "1year", diagram.SetTimeSpan365),
			(Scenes.Child<Button>(diagram, "timeChooserMorgens"), diagram.timeChooserMorgensText, "morning", diagram.SetTimeChooserMorgens),
			(Scenes.Child<Button>(diagram, "timeChooserMittags"), diagram.timeChooserMittagsText, "noon", diagram.SetTimeChooserMittags),
			(Scenes.Child<Button>(diagram, "timeChooserAbends"), diagram.timeChooserAbendsText, "evening", diagram.SetTimeChooserAbends),
			(Scenes.Child<Button>(diagram, "timeChooser24h"), diagram.timeChooser24hText, "24h", diagram.SetTimeChooser24h)}){
			Nest(container.gameObject, button);
			Nest(button.gameObject, Setter(text));
			Term(text, term);
			On(button, set);
			}
		Nest(container.gameObject, diagram.arrow, diagram.arrowImage);
		On(Scenes.Child<Button>(container, "goLeft"), diagram.GoLeft);
		On(Scenes.Child<Button>(container, "goRight"), diagram.GoRight);
		On(Scenes.Child<Button>(container, "addMeasurement"), entry.OpenAddMeasurementDialog);
		// one label a Sunday, every other one over more than 30 days: a year needs 27
		diagram.xAxisButtons = new Button[27];
		diagram.xAxisTexts = new Text[27];
		Transform axis = Scenes.Child<RectTransform>(container, "xAxis");
		for(int i = 0; i < diagram.xAxisButtons.Length; i++){
			diagram.xAxisButtons[i] = Scenes.Child<Button>(axis, "xAxisButton" + i);
			diagram.xAxisTexts[i] = Scenes.Child<Text>(diagram.xAxisButtons[i], "text");
			// dark labels; DiagramControl hides the unused ones in the buttons' (clear) pressed colour
			diagram.xAxisTexts[i].color = Color.gray;
			diagram.xAxisButtons[i].colors.pressedColor = Color.clear;
			}
		diagram.diagramContainer.SetActive(false);
		}

	/// <summary>A root object with a canvas (the screen) and the given controller.</summary>
	private static T Canvas<T>(string name) where T : Component{
		GameObject go = new GameObject(name, true);
		go.AddComponent<Canvas>();
		return go.AddComponent<T>();
		}

	/// <summary>A cell marker on the model that opens its view through the event it dispatches.</summary>
	private static void Marker(Component parent, string term, string eventName){
		CoreMarker marker = Scenes.Child<CoreMarker>(parent, "marker");
		marker.useTerm = true;
		marker.termID = term;
		marker.isEventDispatcher = true;
		marker.eventToDispatch = eventName;
		}

	private static void On(Button button, UnityAction action){
		button.onClick.AddListener(action);
		}

	/// <summary>The OK and Cancel buttons of a dialog around their labels; Cancel closes it, OK is returned.</summary>
	private static Button OkCancel(Text ok, Text cancel, UnityAction close){
		foreach(Text text in new[]{ok, cancel}){
			Button button = Scenes.Child<Button>(text.transform.parent, text.name.Replace("Text", ""));
			text.transform.SetParent(button.transform, false);
			}
		On(cancel.GetComponentInParent<Button>(), close);
		return ok.GetComponentInParent<Button>();
		}

	/// <summary>Moves the objects under the given one, as the scene file nests them.</summary>
	private static void Nest(GameObject parent, params Component[] children){
		foreach(Component child in children){
			child.transform.SetParent(parent.transform, false);
			}
		}

	/// <summary>Gives texts the CoreUITextSetter that the code sets their terms through.</summary>
	private static Text Setter(params Text[] texts){
		foreach(Text text in texts){
			Scenes.Setter(text);
			}
		return texts[0];
		}

	/// <summary>A paragraph of talvirix_texts on the text's setter, as the scene file sets it.</summary>
	private static void Term(Component text, string paragraph){
		UIPrefabs.Term(text.GetComponent<CoreUITextSetter>(), "talvirix_texts", paragraph);
		}
	}
