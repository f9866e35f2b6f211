// The UI module's prefabs, built in code as the prefab files would hold them: each its component
// and the children that its fields reference, with the buttons' listeners as the prefab file wires
// them (persistent calls on the prefab's own components, so that a copy calls its own).
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class UIPrefabs{

	/// <summary>
	/// Builds the module's prefabs in turn. The two text buttons share one structure under two
	/// names. The privilege background is built inline as a plain Image that fills its parent.
	/// </summary>
	public static void Register(){
		Infobox();
		InfoboxContents();
		OptionsMenu();
		TermParagraphs();
		TextButton("CoreUITextButton");
		TextButton("CoreUITextButtonHighlighted");
		Marker();
		// Stretch returns the Image it was given, so its colour is set in the same statement:
		// black at half opacity over the whole parent.
		Stretch(Scenes.Prefab("CoreUIPrivilegeBackground", typeof(Image)).GetComponent<Image>()).color = new Color(0, 0, 0, 0.5f);
		Navigator();
		}

	// ---- infobox ----

	private static void Infobox(){
		// The infobox has a title bar across the top that holds the window buttons, a stretched
		// content area, a bar along the bottom, a resizer and a stretched selector.
		CoreUIInfobox infobox = Scenes.Prefab("CoreUIInfobox", typeof(CoreUIInfobox)).GetComponent<CoreUIInfobox>();
		// Anchors (0,1) to (1,1) with height 30 make a full-width bar that hangs from the top
		// edge.
		infobox.titleBar = Rect(infobox, "titleBar", new Vector2(0, 1), Vector2.one, 30);
		infobox.titleBar.gameObject.AddComponent<CoreUIDraggingSupplier>();
		infobox.titleTextSetter = TextSetter(infobox.titleBar, "titleTextSetter");
		// Close is found as the public method of CoreUIInfobox. The four buttons after it name the
		// private static methods below, which Listener finds first and binds to this infobox as
		// their argument.
		infobox.closeButton = Button(infobox.titleBar, "closeButton", infobox, nameof(CoreUIInfobox.Close));
		infobox.minimizeButton = Button(infobox.titleBar, "minimizeButton", infobox, nameof(Minimize));
		infobox.deMinimizeButton = Button(infobox.titleBar, "deMinimizeButton", infobox, nameof(DeMinimize));
		infobox.maximizeButton = Button(infobox.titleBar, "maximizeButton", infobox, nameof(Maximize));
		infobox.deMaximizeButton = Button(infobox.titleBar, "deMaximizeButton", infobox, nameof(DeMaximize));
		infobox.content = Stretch(Scenes.Child<RectTransform>(infobox, "content"));
		// The same Rect call with anchors at y 0 makes a full-width bar, 30 high, that stands on
		// the bottom edge.
		infobox.panel = Rect(infobox, "panel", Vector2.zero, new Vector2(1, 0), 30);
		infobox.panel.gameObject.AddComponent<HorizontalLayoutGroup>();
		infobox.resizer = Scenes.Child<Image>(infobox, "resizer");
		infobox.selector = Stretch(Scenes.Child<Image>(infobox, "selector"));
		}

	/// <summary>
	/// Listener binds this to one infobox, so a click changes the flag only on the infobox that the
	/// button belongs to. The three methods below work the same way.
	/// </summary>
	private static void Minimize(CoreUIInfobox infobox){
		infobox.minimized = true;
		}
	private static void DeMinimize(CoreUIInfobox infobox){
		infobox.minimized = false;
		}
	private static void Maximize(CoreUIInfobox infobox){
		infobox.maximized = true;
		}
	private static void DeMaximize(CoreUIInfobox infobox){
		infobox.maximized = false;
		}

	/// <summary>
	/// Each content prefab comes from Content&lt;T&gt;, which gives a stretched object with a
	/// CanvasGroup. The fields that name its children are filled in after that.
	/// </summary>
	private static void InfoboxContents(){
		Content<CoreUIMainInfoboxContent>("CoreUIMainInfoboxContent");
		CoreUIMainInfoboxPanelContent panel = Content<CoreUIMainInfoboxPanelContent>("CoreUIMainInfoboxPanelContent");
		panel.gameObject.AddComponent<HorizontalLayoutGroup>();
		panel.resetButton = Button(panel, "resetButton", panel, nameof(CoreUIMainInfoboxPanelContent.ResetButtonClick));
		// Play and pause both call PlayPauseButtonClick. Show and hide marker below both call
		// ShowHideMarkerButtonClick.
		panel.playButton = Button(panel, "playButton", panel, nameof(CoreUIMainInfoboxPanelContent.PlayPauseButtonClick));
		panel.pauseButton = Button(panel, "pauseButton", panel, nameof(CoreUIMainInfoboxPanelContent.PlayPauseButtonClick));
		panel.settingsButton = Button(panel, "settingsButton", panel, nameof(CoreUIMainInfoboxPanelContent.SettingsButtonClick));
		panel.showMarkerButton = Button(panel, "showMarkerButton", panel, nameof(CoreUIMainInfoboxPanelContent.ShowHideMarkerButtonClick));
		panel.hideMarkerButton = Button(panel, "hideMarkerButton", panel, nameof(CoreUIMainInfoboxPanelContent.ShowHideMarkerButtonClick));
		// With a null target the button gets its Image transition but no click listener here.
		panel.fastForwardButton = Button(panel, "fastForwardButton", null, null);
		panel.sceneSelectionButton = Button(panel, "sceneSelectionButton", panel, nameof(CoreUIMainInfoboxPanelContent.SceneSelectionButtonClick));

		CoreUIUpdateInfoboxContent update = Content<CoreUIUpdateInfoboxContent>("CoreUIUpdateInfoboxContent");
		update.gameObject.AddComponent<VerticalLayoutGroup>();
		update.description = TextSetter(update, "description");
		update.content = Scenes.Child<RectTransform>(update, "content");
		// These three text setters are children of content, not of the update object itself.
		update.currentVersion = TextSetter(update.content, "currentVersion");
		update.newVersion = TextSetter(update.content, "newVersion");
		update.whatsNew = TextSetter(update.content, "whatsNew");

		CoreUINewsInfoboxContent news = Content<CoreUINewsInfoboxContent>("CoreUINewsInfoboxContent");
		news.dateText = TextSetter(news, "dateText");
		news.contentContainer = Scenes.Child<RectTransform>(news, "contentContainer");
		news.contentContainer.gameObject.AddComponent<VerticalLayoutGroup>();

		Content<CoreUIQuitInfoboxContent>("CoreUIQuitInfoboxContent");

		CoreUIWelcomeInfoboxContent welcome = Content<CoreUIWelcomeInfoboxContent>("CoreUIWelcomeInfoboxContent");
		welcome.mainContent = Scenes.Child<RectTransform>(welcome, "mainContent");
		welcome.vGroup = Scenes.Child<VerticalLayoutGroup>(welcome.mainContent, "vGroup").transform as RectTransform;

		Mail();
		SceneSelection();

		// The prefab is registered as CoreUISceneLayoutInfoboxContent, while its component type is
		// CoreUILayoutInfoboxContent.
		CoreUILayoutInfoboxContent layout = Content<CoreUILayoutInfoboxContent>("CoreUISceneLayoutInfoboxContent");
		layout.gameObject.AddComponent<VerticalLayoutGroup>();
		// Scrollbar listeners receive the new float value, so the named methods are bound as
		// UnityAction<float>.
		layout.layoutScrollBar = Scrollbar(layout, "layoutScrollBar", layout, nameof(CoreUILayoutInfoboxContent.LayoutScrollbarChange));
		layout.textScrollBar = Scrollbar(layout, "textScrollBar", layout, nameof(CoreUILayoutInfoboxContent.TextScrollbarChange));

		CoreUILanguageTermContent term = Content<CoreUILanguageTermContent>("CoreUILanguageTermContent");
		term.contentContainer = Scenes.Child<VerticalLayoutGroup>(term, "contentContainer").transform as RectTransform;

		Content<CoreUIAboutInfoboxContent>("CoreUIAboutInfoboxContent").gameObject.AddComponent<VerticalLayoutGroup>();
		CoreUIVersionsInfoboxContent versions = Content<CoreUIVersionsInfoboxContent>("CoreUIVersionsInfoboxContent");
		versions.gameObject.AddComponent<VerticalLayoutGroup>();
		// moduleInfo stores the row object. Its name and version text children are built below but
		// are not stored in fields.
		versions.moduleInfo = Scenes.Child<HorizontalLayoutGroup>(versions, "moduleInfo").gameObject;
		TextSetter(versions.moduleInfo.transform, "name");
		TextSetter(versions.moduleInfo.transform, "version");
		}

	/// <summary>
	/// The from and to fields report the end of editing to the content, and each has two error text
	/// setters. Subject and comment get no listener. A stretched sending panel with an OK button
	/// covers the whole content.
	/// </summary>
	private static void Mail(){
		CoreUIMailInfoboxContent mail = Content<CoreUIMailInfoboxContent>("CoreUIMailInfoboxContent");
		mail.gameObject.AddComponent<VerticalLayoutGroup>();
		mail.singleLineHeightReference = Scenes.Child<RectTransform>(mail, "singleLineHeightReference");
		mail.fromInputField = Input(mail, "fromInputField", mail, nameof(CoreUIMailInfoboxContent.FromInputFieldSubmit));
		// The error setters sit one level deeper, under the fromError and fromErrorContent
		// children, and the same holds for the to fields below.
		mail.fromErrorTextSetter = TextSetter(Scenes.Child<RectTransform>(mail, "fromError"), "fromErrorTextSetter");
		mail.fromErrorContentTextSetter = TextSetter(Scenes.Child<RectTransform>(mail, "fromErrorContent"), "fromErrorContentTextSetter");
		mail.toInputField = Input(mail, "toInputField", mail, nameof(CoreUIMailInfoboxContent.ToInputFieldSubmit));
		mail.toErrorTextSetter = TextSetter(Scenes.Child<RectTransform>(mail, "toError"), "toErrorTextSetter");
		mail.toErrorContentTextSetter = TextSetter(Scenes.Child<RectTransform>(mail, "toErrorContent"), "toErrorContentTextSetter");
		mail.subjectInputField = Input(mail, "subjectInputField", null, null);
		mail.commentInputField = Input(mail, "commentInputField", null, null);
		mail.preview = Scenes.Child<RawImage>(mail, "preview");
		mail.preview.gameObject.AddComponent<LayoutElement>();
		mail.termContentContainer = Scenes.Child<VerticalLayoutGroup>(mail, "termContentContainer").transform as RectTransform;
		mail.sendingPanel = Stretch(Scenes.Child<CoreUIObject>(mail, "sendingPanel").transform as RectTransform).GetComponent<CoreUIObject>();
		// The panel starts out hidden; see Set for why the field is written directly.
		Set(mail.sendingPanel, "_hidden", true);
		mail.sendingText = TextSetter(mail.sendingPanel.transform, "sendingText");
		mail.sendingDetails = TextSetter(mail.sendingPanel.transform, "sendingDetails");
		// TextButton already adds ButtonClick to this same onClick, so a click on OK runs both
		// ButtonClick and OKButtonClick.
		mail.okButton = TextButton(mail.sendingPanel.transform, "okButton");
		mail.okButton.button.onClick.AddListener(Listener<UnityAction>(mail, nameof(CoreUIMailInfoboxContent.OKButtonClick)));
		// The OK label is the ok paragraph of the core_system term, not fixed text.
		Term(mail.okButton.textSetter, "core_system", "ok");
		}

	/// <summary>
	/// textInstance, buttonInstance and activeButtonInstance are objects under the two grid groups,
	/// and are stored as GameObjects.
	/// </summary>
	private static void SceneSelection(){
		CoreUISceneSelectionInfoboxContent selection = Content<CoreUISceneSelectionInfoboxContent>("CoreUISceneSelectionInfoboxContent");
		selection.textGridLayoutGroup = Scenes.Child<HorizontalLayoutGroup>(selection, "textGridLayoutGroup");
		selection.textInstance = TextSetter(selection.textGridLayoutGroup.transform, "textInstance").gameObject;
		selection.buttonGridGroup = Scenes.Child<GridLayoutGroup>(selection, "buttonGridGroup");
		selection.buttonInstance = SceneButton(selection, "buttonInstance");
		selection.activeButtonInstance = SceneButton(selection, "activeButtonInstance");
		selection.highLight = Scenes.Child<Image>(selection, "highLight").rectTransform;
		// The Button on the highlight's child is not stored. Its click reaches the selection only
		// through the listener.
		Button(selection.highLight, "button", selection, nameof(CoreUISceneSelectionInfoboxContent.HighLighterClick));
		}

	/// <summary>
	/// Each scene button gets seven Image fields, set by reflection from children of the same
	/// names, and a child button whose click goes through SceneButtonClick.
	/// </summary>
	private static GameObject SceneButton(CoreUISceneSelectionInfoboxContent selection, string name){
		CoreUISceneSelectionButton button = Scenes.Child<CoreUISceneSelectionButton>(selection.buttonGridGroup, name);
		button.gameObject.AddComponent<RectTransform>();
		// GetField finds only public instance fields here. Each name must match a public field of
		// CoreUISceneSelectionButton exactly; otherwise SetValue is called on null and throws.
		foreach(string image in new[]{"linkLeft", "linkRight", "linkTop", "linkBottom", "thumb", "noThumb", "magnifier"}){
			typeof(CoreUISceneSelectionButton).GetField(image).SetValue(button, Scenes.Child<Image>(button, image));
			}
		Button clicked = Button(button, "button", null, null);
		button.button = clicked.gameObject;
		// The static SceneButtonClick is bound with this button as its first argument, which gives
		// a parameterless UnityAction.
		clicked.onClick.AddListener((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), button, typeof(UIPrefabs).GetMethod(nameof(SceneButtonClick), BindingFlags.NonPublic | BindingFlags.Static)));
		return button.gameObject;
		}

	/// <summary>
	/// The selection content is looked up from the button's own object upward at click time, so a
	/// button copied into a selection finds that selection. If no selection is above it, the call
	/// throws on null.
	/// </summary>
	private static void SceneButtonClick(CoreUISceneSelectionButton button){
		button.GetComponentInParent<CoreUISceneSelectionInfoboxContent>().ButtonClick(button.gameObject);
		}

	// ---- options menu ----

	private static void OptionsMenu(){
		// The menu is stretched content with a vertical layout, a container for entries, and a
		// scrollbar whose handle is wired but which gets no listener.
		CoreUIOptionsMenuContent menu = Content<CoreUIOptionsMenuContent>("CoreUIOptionsMenuContent");
		menu.gameObject.AddComponent<VerticalLayoutGroup>();
		menu.contentContainer = Scenes.Child<VerticalLayoutGroup>(menu, "contentContainer").gameObject;
		Scrollbar bar = Scenes.Child<Scrollbar>(menu, "scrollbar");
		bar.handleRect = Scenes.Child<Image>(bar, "handle").rectTransform;

		CoreUIOptionsButton button = Scenes.Prefab("CoreUIOptionsMenuButton", typeof(CoreUIOptionsButton)).GetComponent<CoreUIOptionsButton>();
		button.gameObject.AddComponent<RectTransform>();
		button.button = button.gameObject.AddComponent<Button>();
		// The method group makes a delegate bound to this component instance.
		button.button.onClick.AddListener(button.ButtonClick);
		button.gameObject.AddComponent<HorizontalLayoutGroup>();
		button.image = Scenes.Child<Image>(button, "image");
		button.textSetter = TextSetter(button.transform, "text");
		// text is the Text held by the setter, so it can only be read after TextSetter has built
		// the setter.
		button.text = button.textSetter.textField;
		}

	/// <summary>
	/// The top-level text button prefab, with Image and CoreUITextButton on its root.
	/// </summary>
	private static CoreUITextButton TextButton(string name){
		CoreUITextButton button = Scenes.Prefab(name, typeof(Image), typeof(CoreUITextButton)).GetComponent<CoreUITextButton>();
		FillTextButton(button);
		return button;
		}

	/// <summary>
	/// The same button built as a child of parent, with its Image added to that child.
	/// </summary>
	private static CoreUITextButton TextButton(Transform parent, string name){
		CoreUITextButton button = Scenes.Child<CoreUITextButton>(parent, name);
		button.gameObject.AddComponent<Image>();
		FillTextButton(button);
		return button;
		}

	/// <summary>
	/// Both variants share this step: it adds the Button, wires ButtonClick and links the text
	/// child.
	/// </summary>
	private static void FillTextButton(CoreUITextButton button){
		button.button = button.gameObject.AddComponent<Button>();
		button.button.onClick.AddListener(button.ButtonClick);
		button.textSetter = TextSetter(button.transform, "text");
		button.text = button.textSetter.textField;
		}

	// ---- language term paragraphs ----

	private static void TermParagraphs(){
		// Size multipliers are 1 for body text and 1.5 for headlines. Otherwise the two setters
		// are built the same way.
		TermSetter("CoreUITermText", 1f);
		TermSetter("CoreUITermHeadline", 1.5f);
		GameObject listElement = Scenes.Prefab("CoreUITermListElement", typeof(HorizontalLayoutGroup));
		listElement.AddComponent<RectTransform>();
		// The bullet child keeps fixed text set here, while the text beside it is switched to a
		// language term.
		Set(TextSetter(listElement.transform, "bullet"), "_text", "\u2022");
		Set(TextSetter(listElement.transform, "text"), "_useLanguageTerm", true);
		GameObject picture = Scenes.Prefab("CoreUITermPicture", typeof(VerticalLayoutGroup));
		picture.AddComponent<RectTransform>();
		// The picture gets CoreUIRawImageAspectRatio with direction VERTICAL_BY_HORIZONTAL, and
		// sits next to a text child.
		Scenes.Child<RawImage>(picture.transform, "picture").gameObject.AddComponent<CoreUIRawImageAspectRatio>().direction = CoreUIRawImageAspectRatio.Direction.VERTICAL_BY_HORIZONTAL;
		TextSetter(picture.transform, "text");
		}

	private static void TermSetter(string name, float size){
		// The Text and the setter are on the same object, so textField and rectTransform both
		// point at that object's own components.
		CoreUITextSetter setter = Scenes.Prefab(name, typeof(Text), typeof(CoreUITextSetter)).GetComponent<CoreUITextSetter>();
		setter.textField = setter.GetComponent<Text>();
		setter.rectTransform = setter.textField.rectTransform;
		setter._sizeMulti = size;
		}

	// ---- marker and navigator ----

	private static void Marker(){
		CoreUIMarker marker = Scenes.Prefab("CoreUIMarker", typeof(CoreUIMarker)).GetComponent<CoreUIMarker>();
		RectTransform rt = marker.transform as RectTransform;
		// Both anchors at (0,0) tie the marker to its parent's lower-left corner, so its
		// anchoredPosition is an offset from that corner.
		rt.anchorMin = rt.anchorMax = Vector2.zero;
		// The head button calls ClosedMarkerClick and the text button calls MarkerClick. The text
		// setter is a child of the text button.
		marker.headTransform = Button(marker, "headTransform", marker, nameof(CoreUIMarker.ClosedMarkerClick)).transform as RectTransform;
		Button text = Button(marker, "textTransform", marker, nameof(CoreUIMarker.MarkerClick));
		marker.textTransform = text.transform as RectTransform;
		marker.textSetter = TextSetter(text.transform, "textSetter");
		}

	private static void Navigator(){
		CoreUINavigator navigator = Scenes.Prefab("CoreUINavigator", typeof(CoreUINavigator)).GetComponent<CoreUINavigator>();
		RectTransform rt = navigator.transform as RectTransform;
		// Anchors x 0 to 0.66 at y 1 with sizeDelta (0,40) give a bar 40 high along the top. For
		// example, a 1000-wide parent gives a 660-wide bar. Pivot (0.5,1) puts its top edge on the
		// parent's top.
		rt.anchorMin = new Vector2(0, 1);
		rt.anchorMax = new Vector2(0.66f, 1);
		rt.pivot = new Vector2(0.5f, 1);
		rt.sizeDelta = new Vector2(0, 40);
		navigator.gameObject.AddComponent<HorizontalLayoutGroup>();
		navigator.switchLeftButton = Button(navigator, "switchLeftButton", navigator, nameof(CoreUINavigator.SwitchLeft));
		Image image = Scenes.Child<Image>(navigator, "navigatorImage");
		navigator.navigatorImageRectTransform = image.rectTransform;
		navigator.navigatorImageLayoutElement = image.gameObject.AddComponent<LayoutElement>();
		// The scene name is a button that calls NavigatorTextClick, with its text setter as a
		// child.
		Button sceneName = Button(navigator, "sceneName", navigator, nameof(CoreUINavigator.NavigatorTextClick));
		navigator.sceneName = sceneName.transform as RectTransform;
		navigator.textSetter = TextSetter(sceneName.transform, "textSetter");
		navigator.switchRightButton = Button(navigator, "switchRightButton", navigator, nameof(CoreUINavigator.SwitchRight));
		}

	// ---- helpers ----

	/// <summary>An infobox content prefab: the component on an object that fills its parent.</summary>
	private static T Content<T>(string name) where T : Component{
		// CanvasGroup and T go on the root. The RectTransform is then added and stretched, so the
		// content fills its parent.
		GameObject go = Scenes.Prefab(name, typeof(CanvasGroup), typeof(T));
		Stretch(go.AddComponent<RectTransform>());
		return go.GetComponent<T>();
		}

	/// <summary>A text with its CoreUITextSetter.</summary>
	private static CoreUITextSetter TextSetter(Transform parent, string name){
		return Scenes.Setter(Scenes.Child<Text>(parent, name));
		}

	/// <summary>
	/// An overload for call sites that pass a component rather than a transform.
	/// </summary>
	private static CoreUITextSetter TextSetter(Component parent, string name){
		return TextSetter(parent.transform, name);
		}

	/// <summary>A button whose click calls the target's public method of that name, or one of the persistent calls here with the target as argument.</summary>
	private static Button Button(Component parent, string name, Component target, string method){
		Image image = Scenes.Child<Image>(parent, name);
		Button button = image.gameObject.AddComponent<Button>();
		// The child's Image becomes the button's targetGraphic, so the Button's colour transition
		// tints that Image.
		button.targetGraphic = image;
		// A null target leaves onClick empty and method is ignored, as for the fast-forward and
		// scene buttons.
		if(target != null){
			button.onClick.AddListener(Listener<UnityAction>(target, method));
			}
		return button;
		}

	private static Scrollbar Scrollbar(Component parent, string name, Component target, string method){
		Scrollbar bar = Scenes.Child<Image>(parent, name).gameObject.AddComponent<Scrollbar>();
		bar.handleRect = Scenes.Child<Image>(bar, "handle").rectTransform;
		// Unlike Button and Input, this does not check target for null, so every scrollbar built
		// here must name a handler.
		bar.onValueChanged.AddListener(Listener<UnityAction<float>>(target, method));
		return bar;
		}

	private static InputField Input(Component parent, string name, Component target, string method){
		InputField field = Scenes.Child<Image>(parent, name).gameObject.AddComponent<InputField>();
		field.gameObject.AddComponent<LayoutElement>();
		// The field's text is its child named text. onEndEdit passes the final string to a handler
		// that takes one string.
		field.textComponent = Scenes.Child<Text>(field, "text");
		if(target != null){
			field.onEndEdit.AddListener(Listener<UnityAction<string>>(target, method));
			}
		return field;
		}

	/// <summary>A delegate bound to the target (so that a copy of the prefab calls its own copy of the target).</summary>
	private static D Listener<D>(Component target, string method) where D : Delegate{
		// The name is looked up first among this class's private static methods, so a handler here
		// hides a public target method of the same name. A name that is overloaded here, such as
		// TextSetter, would make GetMethod throw as ambiguous.
		MethodInfo own = typeof(UIPrefabs).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static);
		// A static method is bound with target as its first argument; an instance method is bound
		// to target itself. For example, "Minimize" binds UIPrefabs.Minimize(infobox) and "Close"
		// binds infobox.Close. If neither lookup finds the name, CreateDelegate gets null and
		// throws.
		return (D)Delegate.CreateDelegate(typeof(D), target, own ?? target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance));
		}

	/// <summary>Sets a serialized field as the prefab file holds it (their properties would run the UI code).</summary>
	internal static void Set(Component component, string field, object value){
		// Only the component's own runtime type is searched. A private field declared on a base
		// class is not found; GetField then returns null and SetValue throws.
		component.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(component, value);
		}

	/// <summary>A paragraph of a term on the setter, as the prefab or scene file sets it.</summary>
	internal static void Term(CoreUITextSetter setter, string termID, string paragraph){
		// Sets the term flag, the term and its paragraph, such as core_system and ok for the
		// mail's OK button.
		Set(setter, "_useLanguageTerm", true);
		Set(setter, "_termID", termID);
		Set(setter, "_languageTermParagraphID", paragraph);
		}

	private static RectTransform Rect(Component parent, string name, Vector2 anchorMin, Vector2 anchorMax, float height){
		RectTransform rt = Scenes.Child<RectTransform>(parent, name);
		rt.anchorMin = anchorMin;
		rt.anchorMax = anchorMax;
		// The pivot's y follows anchorMin.y, so the height grows away from the edge the bar is
		// anchored to. Anchors at y 1 give a bar hanging down from the top; y 0 gives one standing
		// up from the bottom. sizeDelta x 0 with x anchors 0 to 1 spans the full width.
		rt.pivot = new Vector2(0.5f, anchorMin.y);
		rt.sizeDelta = new Vector2(0, height);
		rt.anchoredPosition = Vector2.zero;
		return rt;
		}

	private static T Stretch<T>(T graphic) where T : Component{
		RectTransform rt = graphic.transform as RectTransform;
		// Anchors at the corners and zero offsets make the rectangle match its parent's. The
		// component is returned so the call can be chained.
		rt.anchorMin = Vector2.zero;
		rt.anchorMax = Vector2.one;
		rt.offsetMin = Vector2.zero;
		rt.offsetMax = Vector2.zero;
		return graphic;
		}
	}
