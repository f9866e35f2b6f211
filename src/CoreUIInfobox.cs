/*
 * Implements a window-like UI box with a title bar, a content area and a bottom button panel,
 * which can be minimized, maximized, resized, dragged and closed. The minimized and maximized
 * setters only start a timed transition. Update runs that transition each frame by easing the
 * anchors toward a collapsed or full-parent rectangle, and turns interaction back on when the
 * timer reaches 1. While the box is idle and interactable, Update copies its live anchors back
 * into the relative positions so that drags persist. The box registers with CoreUIInfoboxManager
 * in Start and is removed again in OnDestroy, and child content scripts receive Minimize,
 * Maximize, Close and Destroy calls.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A selectable object which is used at floating windows and persistent layout objects.
/// It has buttons to close, minimize, maximize and a state.
/// </summary>
public class CoreUIInfobox : CoreUIObject, IPointerDownHandler, IEventSystemHandler, IPointerUpHandler {
	public Button closeButton;
	public Button minimizeButton, deMinimizeButton;
	public Button maximizeButton, deMaximizeButton;

	public RectTransform titleBar;
	public Image resizer;
	public Image selector;
	public CoreUITextSetter titleTextSetter;
	public RectTransform content;
	public RectTransform panel;
	/// <summary>
	/// Fetched from the title bar in Start; Update switches its draggingPossible off while the box
	/// is maximized or minimized.
	/// </summary>
	private CoreUIDraggingSupplier titleBarDraggingSupplier;

	[SerializeField]
    private bool _privilege;
	[SerializeField]
	private bool _showMinimizeIcon;
	[SerializeField]
	private bool _minimized;
	[SerializeField]
	private bool _minimizedPanelSwitchable; 
	[SerializeField]
	private bool _showMaximizeIcon;
	[SerializeField]
	private bool _maximized;
	[SerializeField]
	private bool _showCloseIcon;
	[SerializeField]
	private bool _resizable;
	[SerializeField]
	private bool _draggable;

	/// <summary>
	/// Its draggingPosition is added to the stored anchors in Update while resizing is true.
	/// </summary>
	private DraggingSupplier sizeDraggingSupplier = new DraggingSupplier();
	/// <summary>
	/// Reset when the minimized state changes; its percent drives the eased collapse in Update.
	/// </summary>
	private TimeSupplier minimizeTimer = new TimeSupplier(CoreUILayout.infoboxTransitionDuration, false, CoreUILayout.infoboxTransitionDuration);
	private TimeSupplier maximizeTimer = new TimeSupplier(CoreUILayout.infoboxTransitionDuration, false, CoreUILayout.infoboxTransitionDuration);
	/// <summary>
	/// minimizing and maximizing stay true until their timer reaches 1; the state setters and Close
	/// return early while either is set, so a request made during an animation is dropped rather
	/// than queued.
	/// </summary>
	private bool minimizing, maximizing, resizing;

	/// <summary>
	/// When set, Close calls only this hook and skips notifying contents and closing the base
	/// object.
	/// </summary>
	public System.Action closeHook;

	public bool privilege {
		get {
            return _privilege;
		}
		set {
			_privilege = value;
			// Changing privilege re-sorts every registered infobox through the manager.
			CoreUIInfoboxManager.SortInfoboxes();
		}
	}

	public bool showMinimizeIcon {
		get {
			return _showMinimizeIcon;
		}
		set {
			_showMinimizeIcon = value;
			UpdateTitleIcons();
		}
	}

	public bool minimized {
		get {
			return _minimized;
		}
		set {
            Debug.Log("Set minimized: " + value);
			if(minimizing || maximizing)
				return;
			// The timer restarts only on a real change, so setting the current value again does
			// not replay the animation from the start.
			if (_minimized != value)
				minimizeTimer.Reset();
			_minimized = value;
			// Minimizing clears maximized; the maximized setter clears minimized, so the two
			// states are never both true after either setter.
			_maximized = false;
			UpdateTitleIcons();
			minimizing = true;
			resizing = false;
			// A switchable panel starts hidden after minimizing; TitleBarPointerDown can toggle it
			// later.
			showMinimizedPanel = false;
			panel.gameObject.SetActive(_showPanel);
			// Input is blocked for the length of the animation; Update sets interactable back to
			// true when the timer percent hits 1.
			canvasGroup.interactable = false;
			
			CoreUIInfoboxContent[] contents = GetComponentsInChildren<CoreUIInfoboxContent> ();
			foreach (CoreUIInfoboxContent content in contents)
				content.Minimize ();
		}
	}

	[SerializeField]
	private bool _hidePanelWhenMinimized = true;

	private bool showMinimizedPanel = true;

	public bool hidePanelWhenMinimized {
		get {
			return _hidePanelWhenMinimized;
		}
		set {
			_hidePanelWhenMinimized = value;
		}
	}

	public bool minimizedPanelSwitchable {
		get {
			return _minimizedPanelSwitchable;
		}
		set {
			_minimizedPanelSwitchable = value;
		}
	}
	
	public bool showMaximizeIcon {
		get {
			return _showMaximizeIcon;
		}
		set {
			_showMaximizeIcon = value;
			// Hiding the icon while maximized restores the normal size through the maximized
			// setter, which also refreshes the icons.
			if(!value && _maximized)
				maximized = false;
			else
				UpdateTitleIcons();
		}
	}

	public bool maximized {
		get {
			return _maximized;
		}
		set {
			if(minimizing || maximizing)
				return;
			if (_maximized != value)
				maximizeTimer.Reset();
			_maximized = value;
			_minimized = false;
			UpdateTitleIcons();
			maximizing = true;
			resizing = false;
			showMinimizedPanel = true;
			panel.gameObject.SetActive(_showPanel);
			canvasGroup.interactable = false;
			CoreUIInfoboxContent[] contents = GetComponentsInChildren<CoreUIInfoboxContent> ();
			foreach (CoreUIInfoboxContent content in contents)
				content.Maximize ();
		}
	}

	public bool closable {
		get {
			return _showCloseIcon;
		}
		set {
			_showCloseIcon = value;
			UpdateTitleIcons();
		}
	}

	public bool resizable {
		get {
			return _resizable;
		}
		set {
			_resizable = value;
			// The resizer image is only the visible handle; OnPointerDown checks resizable again
			// before resizing starts.
			resizer.enabled = value;
		}
	}

	public bool draggable {
		get {
			return _draggable;
		}
		set {
			_draggable = value;
		}
	}

	[SerializeField]
	private bool _showTitleBar = true;
	[SerializeField]
	private bool _showPanel = true;

	public bool showTitleBar {
		get {
			return _showTitleBar;
		}
		set {
			titleBar.gameObject.SetActive(value);
			_showTitleBar = value;
		}
	}

	public bool showPanel {
		get {
			return _showPanel;
		}
		set {
			panel.gameObject.SetActive(value);
			_showPanel = value;
			// The collapsed height depends on the panel height, so it is reapplied immediately.
			if (_minimized)
				MinimizeToPercent(1f);
		}
	}

	[SerializeField]
	private Vector2 _relativeMinPosition = new Vector2(0.3f, 0.2f);

	public Vector2 relativeMinPosition {
		get {
			return _relativeMinPosition;
		}
		set {
			_relativeMinPosition = value;
			// Anchors are applied at once only while the box floats freely, or outside play mode;
			// otherwise only the stored value changes, and it becomes the base that
			// MaximizeToPercent and MinimizeToPercent interpolate from.
			if((!resizing && !_maximized && !_minimized) || !Application.isPlaying)
				rectTransform.anchorMin = value;
		}
	}

	[SerializeField]
	private Vector2 _relativeMaxPosition = new Vector2(0.7f, 0.8f);

	public Vector2 relativeMaxPosition {
		get {
			return _relativeMaxPosition;
		}
		set {
			_relativeMaxPosition = value;
			if((!resizing && !_maximized && !_minimized) || !Application.isPlaying)
				rectTransform.anchorMax = value;
		}
	}
	
	/// <summary>
	/// Each pair shows exactly one button of minimize/restore and of maximize/restore, or neither
	/// when the matching show flag is false.
	/// </summary>
	private void UpdateTitleIcons() {
		closeButton.gameObject.SetActive(_showCloseIcon);
		minimizeButton.gameObject.SetActive(_showMinimizeIcon && !_minimized);
		deMinimizeButton.gameObject.SetActive(_showMinimizeIcon && _minimized);
		maximizeButton.gameObject.SetActive(_showMaximizeIcon && !_maximized);
		deMaximizeButton.gameObject.SetActive(_showMaximizeIcon && _maximized);
	}

	public void Select() {
		CoreUIInfoboxManager.SelectInfobox(this);
	}

	public override void Close() {
		// Closing is refused mid-animation so the transition is never cut off.
		if(minimizing || maximizing)
			return;
		if (closeHook != null)
			closeHook ();
		else {
			CoreUIInfoboxContent[] contents = GetComponentsInChildren<CoreUIInfoboxContent> ();
			foreach (CoreUIInfoboxContent content in contents)
				content.Close ();

			base.Close ();
		}
	}

	/// <summary>
	/// Unregisters from the manager first and then lets every child content release its resources.
	/// </summary>
	protected override void OnDestroy () {
		CoreUIInfoboxManager.RemoveInfobox (this);
		CoreUIInfoboxContent[] contents = GetComponentsInChildren<CoreUIInfoboxContent> ();
		foreach (CoreUIInfoboxContent content in contents)
			content.Destroy ();
		base.OnDestroy ();
	}
	
	private CoreUITextButton CreateTextButton (System.Action callFunction, bool highlighted = false, bool interactable = true) {
		// Buttons are instantiated into the bottom panel; highlighted picks the highlighted
		// prefab.
		CoreUITextButton textButton = CoreUISupplier.InstantiateObject<CoreUITextButton>(highlighted ? CoreUILayout.coreUITextButtonHighlighted : CoreUILayout.coreUITextButton, panel, false);
		textButton.interactable = interactable;
		textButton.callFunction = callFunction;
		return textButton;
	}

	public CoreUITextButton AddTextButton (string text, System.Action callFunction, bool highlighted = false, bool interactable = true) {
		CoreUITextButton textButton = CreateTextButton(callFunction, highlighted, interactable);
		textButton.textSetter.SetNormalText(text);
		return textButton;
	}

	public CoreUITextButton AddTermTextButton (string termId, System.Action callFunction, bool highlighted = false, bool interactable = true) {
		CoreUITextButton textButton = CreateTextButton(callFunction, highlighted, interactable);
		textButton.textSetter.SetTermText(termId);
		return textButton;
	}

    public CoreUITextButton AddTermTextButton(string termId, string paragraphID, System.Action callFunction, bool highlighted = false, bool interactable = true){
		CoreUITextButton textButton = CreateTextButton(callFunction, highlighted, interactable);
        textButton.textSetter.SetTermText(termId, paragraphID);
		return textButton;
	}

	public CoreUITextButton AddTermTextButton (string termId, int paragraphIndex, System.Action callFunction, bool highlighted = false, bool interactable = true) {
		CoreUITextButton textButton = CreateTextButton(callFunction, highlighted, interactable);
		textButton.textSetter.SetTermText(termId, paragraphIndex);
		return textButton;
	}

	/// <summary>
	/// The icon fields are written directly with a single icon refresh, so the showMaximizeIcon
	/// setter's un-maximize step never runs here; the remaining options use their setters for their
	/// side effects.
	/// </summary>
	public void SetOptions (bool privilege, bool showMinimizeIcon, bool showMaximizeIcon, bool showCloseIcon, bool resizable, bool draggable, bool showTitleBar, bool showPanel) {
		this.privilege = privilege;
		_showMinimizeIcon = showMinimizeIcon;
		_showMaximizeIcon = showMaximizeIcon;
		_showCloseIcon = showCloseIcon;
		UpdateTitleIcons();
		this.resizable = resizable;
		this.draggable = draggable;
		this.showTitleBar = showTitleBar;
		this.showPanel = showPanel;
	}

	/// <summary>
	/// Values are fractions of the parent: left and bottom form the minimum anchor, right and top
	/// the maximum.
	/// </summary>
	public void SetRelativePosition (float left, float bottom, float right, float top) {
		relativeMinPosition = new Vector2(left, bottom);
		relativeMaxPosition = new Vector2(right, top);
	}
	
	protected override void Start () {
		CoreUIInfoboxManager.AddInfobox(this);
		titleBarDraggingSupplier = titleBar.GetComponent<CoreUIDraggingSupplier>();
		base.Start ();
		RefreshLayout ();
		UpdateTitleIcons ();
		
		// The anchors are taken from the stored relative positions, and a serialized minimized or
		// maximized state jumps straight to its end state at percent 1 with no animation.
		rectTransform.anchorMax = _relativeMaxPosition;
		rectTransform.anchorMin = _relativeMinPosition;
		if (_minimized)
			MinimizeToPercent (1f);
		if (_maximized)
			MaximizeToPercent (1f);
	}
	
	/// <summary>
	/// Combines collapse, maximize, closing and hiding into one visibility value. For example,
	/// while minimizing toward minimized at timer 0.25, with no maximize and closingPercent and
	/// hidingPercent at 0, the result is 1 - 0.25 = 0.75. Passing true leaves maximize out of the
	/// calculation.
	/// </summary>
	public float GetVisibilityPercent(bool maximizedEqualsVisible = false) {
		float minimizeVisibility = minimizing ? _minimized ? minimizeTimer.percent : 1 - minimizeTimer.percent : _minimized ? 1f : 0f;
		float maximizeVisibility = maximizing ? _maximized ? maximizeTimer.percent : 1 - maximizeTimer.percent : _maximized ? 1f : 0f;
		if (maximizedEqualsVisible)
			return 1 - Mathf.Max(new float[]{minimizeVisibility, closingPercent, hidingPercent});
		return 1 - Mathf.Max(new float[]{minimizeVisibility, maximizeVisibility, closingPercent, hidingPercent});
	}

	public void TitleBarPointerDown() {
		// The panel is toggled only when all four conditions hold, and the collapsed height is
		// reapplied so the box fits the new panel state.
		if (_minimized && _showPanel && _minimizedPanelSwitchable && _hidePanelWhenMinimized) {
			showMinimizedPanel = !showMinimizedPanel;
			panel.gameObject.SetActive(showMinimizedPanel);
			MinimizeToPercent (1);
		}
	}

	protected override void Update () {
		base.Update ();
		if (!Application.isPlaying)
			return;

		titleBarDraggingSupplier.draggingPossible = draggable && !_maximized && !_minimized;

		// The anchors are not captured during resizing, so the stored positions stay fixed as the
		// base that the drag offset is added to; once resizing ends, this branch stores the new
		// size.
		if (canvasGroup.interactable && !resizing && !_maximized && !_minimized) {
			_relativeMinPosition = rectTransform.anchorMin;
			_relativeMaxPosition = rectTransform.anchorMax;
		} else if (minimizing) {
			float basep = minimizeTimer.percent;
			// When collapsing, p runs from 0 to 1, and when restoring it runs from 1 to 0, so
			// MinimizeToPercent always receives the fraction of collapse.
			float p = _minimized ? Transition.EaseOutCubic(basep) : 1f - Transition.EaseOutCubic(basep);
			// The flags are cleared on the frame the timer reports exactly 1, and that frame still
			// applies the final p.
			if (basep == 1) {
				minimizing = false;
				canvasGroup.interactable = true;
			}
			MinimizeToPercent (p);
			// The resize handle fades out as the box leaves its free-floating size and is
			// invisible at p = 1.
			resizer.color = new Color(1, 1, 1, 1 - p);
		} else if (maximizing) {
			float basep = maximizeTimer.percent;
			float p = _maximized ? Transition.EaseOutCubic(basep) : 1f - Transition.EaseOutCubic(basep);
			MaximizeToPercent (p);
			resizer.color = new Color(1, 1, 1, 1 - p);
			if (basep == 1) {
				maximizing = false;
				canvasGroup.interactable = true;
			}
		}
		if (resizing) {
			Vector2 pos = sizeDraggingSupplier.draggingPosition;
			// The drag x moves the right edge and the drag y moves the bottom edge, each scaled to
			// parent units. For example, an 80-pixel x drag in an 800-wide parent adds 0.1 to
			// anchorMax.x.
			rectTransform.anchorMax = _relativeMaxPosition + new Vector2(pos.x, 0) / (rectTransform.parent as RectTransform).rect.width;
			rectTransform.anchorMin = _relativeMinPosition + new Vector2(0, pos.y) / (rectTransform.parent as RectTransform).rect.height;
		}

		// While minimized, the panel shows only if showPanel is set and either panels are not
		// hidden or the switchable panel is toggled on.
		if (_minimized && !minimizing)
			panel.gameObject.SetActive(_showPanel && (!_hidePanelWhenMinimized || (_hidePanelWhenMinimized && _minimizedPanelSwitchable && showMinimizedPanel)));

		// These measured heights are read by MinimizeToPercent and by the content offsets; an
		// inactive bar counts as 0.
		panelHeight = panel.gameObject.activeSelf ? panel.rect.height : 0;
		titleHeight = titleBar.gameObject.activeSelf ? titleBar.rect.height : 0;
		
		// The content is stretched between the bottom panel and the title bar.
		content.offsetMin = new Vector2(rectTransform.offsetMin.x, panelHeight);
		content.offsetMax = new Vector2(rectTransform.offsetMax.x, -titleHeight);
		// The content is hidden when the gap is 1 unit or less, as it is near the end of a
		// collapse.
		content.gameObject.SetActive(rectTransform.rect.height > panelHeight + titleHeight + 1);

		// Reapplying the collapsed anchors each frame follows any change in title or panel height.
		if (_minimized && !minimizing)
			MinimizeToPercent (1f);
	}

	/// <summary>
	/// These hold values from the last Update; before the first Update they are 0.
	/// </summary>
	protected float panelHeight, titleHeight;

	public void OnPointerDown (PointerEventData eventData) {
		// Resizing starts only for a resizable, non-animating, free-floating box, and only when
		// the mouse lies over the resizer image as seen by that canvas's camera.
		if (resizable && !isAnimating && !minimizing && !maximizing && !_maximized && !_minimized && RectTransformUtility.RectangleContainsScreenPoint(resizer.rectTransform, Input.mousePosition, resizer.canvas.worldCamera)) {
			sizeDraggingSupplier.StartDrag(Vector2.zero);
			resizing = true;
		}
	}

	public void OnPointerUp (PointerEventData eventData) {
		if (resizing) {
			sizeDraggingSupplier.StopDrag();
			resizing = false;
		}
	}

	public void ShowSelector(bool show) {
		selector.enabled = show;
		// While the selector highlight shows, the box does not accept interaction.
		canvasGroup.interactable = !show;
	}

	/// <summary>
	/// At percent 1 the top edge sits at the bottom anchor plus the title and panel heights over
	/// the parent height. For example, with a bottom of 0.2, heights of 30 + 50 and a parent of
	/// 800, the top is 0.3. The bottom anchor never moves.
	/// </summary>
	protected virtual void MinimizeToPercent(float percent) {
		rectTransform.anchorMax = MathSupplier.LerpWithOverflow(_relativeMaxPosition, new Vector2(_relativeMaxPosition.x, _relativeMinPosition.y + (titleHeight + panelHeight) / (transform.parent as RectTransform).rect.height), percent);
		rectTransform.anchorMin = _relativeMinPosition;
	}

	/// <summary>
	/// Interpolates from the stored rectangle toward the full parent, (0,0) to (1,1).
	/// </summary>
	protected virtual void MaximizeToPercent(float percent) {
		rectTransform.anchorMax = MathSupplier.LerpWithOverflow(_relativeMaxPosition, Vector2.one, percent);
		rectTransform.anchorMin = MathSupplier.LerpWithOverflow(_relativeMinPosition, Vector2.zero, percent);
	}
}
