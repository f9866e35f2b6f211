/*
 * Turns raw keyboard, mouse, touch and axis input into per-frame results. Each CoreInputRule is
 * polled once per frame and reports whether its condition held (accepted) and a float value; both
 * are reset at the start of its Update. CoreInput combines its rules as an AND: only when every
 * rule accepts in the same frame does it take the value of the rule at ruleValueIndex, multiply it
 * by valueMultiplier and pass it to a UnityEvent. Rules keep state across frames (previous mouse
 * and touch positions, touch counts, angle, last press time), so each rule must be updated exactly
 * once per frame for its deltas to be right.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class CoreInputRule{
	
	/// <summary>
	/// Only the rule field matching this type is read; the other three are ignored.
	/// </summary>
	public RuleType ruleType;
	
	#region rules
	public KeyboardRules keyboardRule;
	public MouseRules mouseRule;
	public TouchRules touchRule;
	public AxisRules axisRule;
	#endregion
	#region keyboard
	/// <summary>
	/// With useKeyCode the keyCode field is polled. Otherwise inputString must equal the whole of
	/// Input.inputString for the frame.
	/// </summary>
	public bool useKeyCode;
	public string inputString;
	public int mouseButton;
	#endregion
	#region mouse
	/// <summary>
	/// pixelRect is in screen pixels, while relativeRect is a fraction of the screen, e.g. x 0.5
	/// and width 0.5 cover the right half. screenRelativeValues divides movement values by the
	/// screen size.
	/// </summary>
	public Rect pixelRect = new Rect(0,0,50,50);
	public Rect relativeRect = new Rect(0,0,1,1);
	public bool screenRelativeValues;
	public bool useRegion;
	public bool usePixelRegion;
	#endregion
	#region axis
	public KeyCode keyCode;
	public string axisName;
	/// <summary>
	/// When false, an axis reading of exactly 0 leaves the rule not accepted.
	/// </summary>
	public bool axisAcceptZeroValues;
	#endregion
	
	/// <summary>
	/// Tracks whether the inputString character counts as held on the non-KeyCode keyboard path.
	/// </summary>
	private bool keyDown;
	#region vars
	[SerializeField]private bool _accepted;
	
	[SerializeField]private float _value;
	
	public bool accepted{get{return _accepted;}}
	
	public float value{get{return _value;}}
	#endregion
	/// <summary>
	/// The default of 1 serves button-like events, while movement rules pass the measured amount.
	/// </summary>
	private void SetValue(float val = 1){
		_value = val;
		_accepted = true;
		}
	
	private float clickTime;
	private bool doublePress;
	
	/// <summary>
	/// Returns true if the previous press came less than 0.25 s of unscaled time ago, then zeroes
	/// clickTime so a third quick press starts a new pair. For example, presses at 1.00 and 1.20
	/// give true on the second, and a press at 1.30 then gives false because 1.30 - 0 is too large.
	/// Unscaled time keeps this working while Time.timeScale is 0.
	/// </summary>
	private bool IsDoublePress(){
		if(Time.unscaledTime - clickTime < 0.25f){
			clickTime = 0;
			return true;
			}
		else{
			clickTime = Time.unscaledTime;
			return false;
			}
		}
	
	private Vector3 lastMousePosition;
	private Vector3 mouseDelta;
	private float mouseWheelDelta;
	private float axisValue;
	private int touchCount;
	private int lastTouchCount;
	private Vector2 lastTouchPosition1 = Vector2.zero;
	private Vector2 lastTouchPosition2 = Vector2.zero;
	private Vector2 lastTouchPosition3 = Vector2.zero;
	private float lastTouchAngle;
	private float touchAngle;
	private Touch[] touches;
	private float touchZoomStartValue;
	
	public void Update () {
		// Clearing first means accepted and value describe only the current frame.
		_accepted = false;
		_value = 0f;
		switch(ruleType){
			#region keyboard
			case RuleType.Keyboard:
			if(useKeyCode){
				// doublePress latches on the second quick key-down and stays set until the key is
				// released, which DoublePressHold depends on.
				if(Input.GetKeyDown(keyCode) && IsDoublePress()){
					doublePress = true;
					}
				if(Input.GetKeyUp(keyCode)){
					doublePress = false;
					}
				switch(keyboardRule){
					case KeyboardRules.Press:
					if(Input.GetKeyDown(keyCode)){
						SetValue();
						}
					break;
					case KeyboardRules.Hold:
					if(Input.GetKey(keyCode)){
						SetValue();
						}
					break;
					case KeyboardRules.Release:
					if(Input.GetKeyUp(keyCode)){
						SetValue();
						}
					break;
					case KeyboardRules.DoublePress:
					if(Input.GetKeyDown(keyCode) && doublePress){
						SetValue();
						}
					break;
					case KeyboardRules.DoublePressHold:
					if(Input.GetKey(keyCode) && doublePress){
						SetValue();
						}
					break;
					}
				}
			else{
				// Two characters typed in one frame do not match a one-character inputString,
				// since the comparison uses the whole string.
				if(!string.IsNullOrEmpty(inputString)){
					if(!keyDown){
						if(Input.inputString == inputString){
							if(IsDoublePress()){
								doublePress = true;
								}
							keyDown = true;
							// && binds tighter than ||, so this reads as Press, or DoublePress
							// with doublePress set.
							if(keyboardRule == KeyboardRules.Press || keyboardRule == KeyboardRules.DoublePress && doublePress){
								SetValue();
								}
							}
						}
					else{
						// Release is detected only when no key at all is held, so holding any
						// other key delays it.
						if(!Input.anyKey){
							doublePress = false;
							keyDown = false;
							if(keyboardRule == KeyboardRules.Release){
								SetValue();
								}
							}
						else if(keyboardRule == KeyboardRules.Hold || keyboardRule == KeyboardRules.DoublePressHold && doublePress){
							SetValue();
							}
						}
					}
				}
			break;
			#endregion
			#region mouse
			case RuleType.Mouse:
			// Mouse rules never accept on mobile.
			if(CoreBase.isMobile){
				return;
				}
			mouseWheelDelta = Input.GetAxisRaw("Mouse ScrollWheel");
			// Setting the position here makes mouseDelta zero on the frame a button goes down.
			if(Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2)){
				lastMousePosition = Input.mousePosition;
				}
			// mouseDelta is the per-frame cursor movement in pixels, e.g. a move from x 100 to 130
			// gives 30, or 30/1920 with screenRelativeValues on a 1920-pixel-wide screen.
			mouseDelta = Input.mousePosition - lastMousePosition;
			lastMousePosition = Input.mousePosition;
			if(Input.GetMouseButtonDown(mouseButton) && IsDoublePress()){
				doublePress = true;
				}
			if(Input.GetMouseButtonUp(mouseButton)){
				doublePress = false;
				}
			bool regionMeetsExpectation = true;
			// With useRegion, every mouse rule, including movement and scroll, accepts only while
			// the cursor is inside the rectangle.
			if(useRegion){
				if(usePixelRegion){
					if(!RectSupplier.MouseInside(pixelRect)){
						regionMeetsExpectation = false;
						}
					}
				else{
					if(!RectSupplier.MouseInside(new Rect(relativeRect.x*Screen.width,relativeRect.y*Screen.height,relativeRect.width*Screen.width,relativeRect.height*Screen.height))){
						regionMeetsExpectation = false;
						}
					}
				}
			if(regionMeetsExpectation){
				switch(mouseRule){
					case MouseRules.Press:
					if(Input.GetMouseButtonDown(mouseButton)){
						SetValue();
						}
					break;
					case MouseRules.Hold:
					if(Input.GetMouseButton(mouseButton)){
						SetValue();
						}
					break;
					case MouseRules.Release:
					if(Input.GetMouseButtonUp(mouseButton)){
						SetValue();
						}
					break;
					case MouseRules.DoubleClick:
					if(Input.GetMouseButtonDown(mouseButton) && doublePress){
						SetValue();
						}
					break;
					case MouseRules.DoubleClickHold:
					if(Input.GetMouseButton(mouseButton) && doublePress){
						SetValue();
						}
					break;
					case MouseRules.ScrollWheel:
					if(mouseWheelDelta != 0){
						// The raw wheel axis is scaled by 100, e.g. 0.1 becomes 10.
						SetValue(mouseWheelDelta * 100);
						}
					break;
					case MouseRules.MoveHorizontal:
					// Movement rules accept every frame even with no movement, so a CoreInput
					// using them passes 0 through while the mouse is still.
					SetValue(screenRelativeValues ? mouseDelta.x/Screen.width : mouseDelta.x);
					break;
					case MouseRules.MoveVertical:
					SetValue(screenRelativeValues ? mouseDelta.y/Screen.height : mouseDelta.y);
					break;
					
					default:
					return;
					}
				}
			break;
			#endregion
			#region touch
			case RuleType.Touch:
			// Positions are re-captured whenever the finger count changes, so adding or lifting a
			// finger does not show up as a jump in the drag deltas.
			lastTouchCount = touchCount;
			touchCount = Input.touchCount;
			Touch[] touches = Input.touches;
			if(lastTouchCount != touchCount){
				if(touchCount > 0){
					lastTouchPosition1 = touches[0].position;
					}
				if(touchCount > 1){
					lastTouchPosition2 = touches[1].position;
					}
				if(touchCount > 2){
					lastTouchPosition3 = touches[2].position;
					}
				}
			// A double tap is counted on a change from no touch to touch, and cleared once all
			// fingers lift.
			if(touchCount > 0 && lastTouchCount == 0 && IsDoublePress()){
				doublePress = true;
				}
			if(touchCount == 0 && lastTouchCount > 0){
				doublePress = false;
				}
			switch(touchRule){
				case TouchRules.Press:
				if(touchCount > 0 && lastTouchCount == 0){
					SetValue();
					}
				break;
				case TouchRules.Hold:
				// Exactly one finger is required, so adding a second finger ends the hold.
				if(touchCount == 1){
					SetValue();
					}
				break;
				case TouchRules.Release:
				if(touchCount == 0 && lastTouchCount > 0){
					SetValue();
					}
				break;
				case TouchRules.DoubleTap:
				if(touchCount > 0 && lastTouchCount == 0 && doublePress){
					SetValue();
					}
				break;
				case TouchRules.DoubleTapHold:
				if(touchCount == 1 && doublePress){
					SetValue();
					}
				break;
				case TouchRules.DragHorizontal:
				if(touchCount == 1){
					// The delta is measured from the position stored at the end of the previous
					// frame, e.g. x 200 to 212 gives 12, or 12/1200 = 0.01 with
					// screenRelativeValues on a 1200-pixel-wide screen.
					SetValue((touches[0].position.x - lastTouchPosition1.x) / (screenRelativeValues ? Screen.width : 1f));
					}
				break;
				case TouchRules.DragVertical:
				if(touchCount == 1){
					SetValue((touches[0].position.y - lastTouchPosition1.y) / (screenRelativeValues ? Screen.height : 1f));
					}
				break;
				case TouchRules.TwoFingerDragHorizontal:
				if(touchCount == 2){
					// The two finger deltas are averaged, so both fingers moving 10 pixels gives
					// 10.
					SetValue((touches[0].position.x - lastTouchPosition1.x + touches[1].position.x - lastTouchPosition2.x)*0.5f/(screenRelativeValues ? Screen.width : 1f));
					}
				break;
				case TouchRules.TwoFingerDragVertical:
				if(touchCount == 2){
					SetValue((touches[0].position.y - lastTouchPosition1.y + touches[1].position.y - lastTouchPosition2.y)*0.5f/(screenRelativeValues ? Screen.height : 1f));
					}
				break;
				case TouchRules.ThreeFingerDragHorizontal:
				if(touchCount == 3){
					SetValue((touches[0].position.x - lastTouchPosition1.x + touches[1].position.x - lastTouchPosition2.x + touches[2].position.x - lastTouchPosition3.x)/3f/(screenRelativeValues ? Screen.width : 1f));
					}
				break;
				case TouchRules.ThreeFingerDragVertical:
				if(touchCount == 3){
					SetValue((touches[0].position.y - lastTouchPosition1.y + touches[1].position.y - lastTouchPosition2.y + touches[2].position.y - lastTouchPosition3.y)/3f/(screenRelativeValues ? Screen.height : 1f));
					}
				break;
				case TouchRules.TwoFingerZoom:
				if(touchCount == 2){
					float fingerDistance = Vector2.Distance(touches[0].position,touches[1].position);
					// On the first two-finger frame the start distance equals the current one,
					// which gives 0. After that each frame reports the change since the previous
					// frame, because the start value is overwritten below.
					if(lastTouchCount != 2){
						touchZoomStartValue = fingerDistance;
						}
					// With screenRelativeValues the change is divided by twice the larger screen
					// side, e.g. 40 pixels on a 1920x1080 screen gives 40/3840 ≈ 0.0104.
					SetValue((fingerDistance - touchZoomStartValue) / (screenRelativeValues ? Mathf.Max(Screen.height,Screen.width)*2 : 1));					
					touchZoomStartValue = fingerDistance;
					}
				break;
				case TouchRules.TwoFingerRotate:
				if(touchCount == 2){
					lastTouchAngle = touchAngle;
					touchAngle = GeometrySupplier.GetAngleBetweenPoints(touches[0].position,touches[1].position);
					// This unwraps across the ±180 seam. For example, going from 350 to 10: 10 -
					// 350 = -340, so lastTouchAngle becomes -10, the step is 20, and it is
					// reported as 20/360 ≈ 0.056 of a turn.
					if(touchAngle - lastTouchAngle > 180){
						lastTouchAngle += 360;
						}
					else if(touchAngle - lastTouchAngle < -180){
						lastTouchAngle -= 360;
						}
					// The first two-finger frame reports 0 because touchAngle still holds the
					// angle from an earlier gesture.
					SetValue(lastTouchCount != 2 ? 0 : (touchAngle - lastTouchAngle)/360);
					}
				break;
				case TouchRules.ThreeFingerZoom:
				if(touchCount == 3){
					// Unlike the two-finger zoom, the start value is kept for the whole gesture.
					// The result is therefore the total change in the z component of
					// CircleByPoints since the third finger landed, not a per-frame step.
					if(lastTouchCount != 3){
						touchZoomStartValue = GeometrySupplier.CircleByPoints(touches[0].position,touches[1].position,touches[2].position).z;
						}
					SetValue((GeometrySupplier.CircleByPoints(touches[0].position,touches[1].position,touches[2].position).z - touchZoomStartValue) / (screenRelativeValues ? Mathf.Max(Screen.height,Screen.width)*2 : 1));
					}
				break;
				default:
				break;
				}
			// This frame's positions are stored for next frame's deltas.
			if(touchCount > 0){
				lastTouchPosition1 = touches[0].position;
				}
			if(touchCount > 1){
				lastTouchPosition2 = touches[1].position;
				}
			if(touchCount > 2){
				lastTouchPosition3 = touches[2].position;
				}
			break;
			#endregion
			#region axis
			case RuleType.Axis:
			// Unity throws for an axis name not set up in the Input Manager; the catch turns that
			// into a reading of 0.
			try{
				axisValue = (axisRule == AxisRules.RawData ? Input.GetAxisRaw(axisName) : Input.GetAxis(axisName));
				}catch(Exception e){
					axisValue = 0;
					Debugger.LogError(e.Message);
					}
			if(axisAcceptZeroValues || axisValue != 0){
				SetValue(axisValue);
				}
			break;
			#endregion
			}
		}
	
	public enum RuleType{Keyboard,Mouse,Touch,Axis}
	public enum KeyboardRules{Press,Hold,Release,DoublePress,DoublePressHold}
	public enum MouseRules{Press,Hold,Release,DoubleClick,DoubleClickHold,MoveHorizontal,MoveVertical,ScrollWheel}
	public enum TouchRules{Press,Hold,Release,DoubleTap,DoubleTapHold,DragHorizontal,DragVertical,TwoFingerDragHorizontal,TwoFingerDragVertical,TwoFingerZoom,TwoFingerRotate,ThreeFingerDragHorizontal,ThreeFingerDragVertical,ThreeFingerZoom}
	public enum AxisRules{RawData,SmoothData}
	}

public class CoreInput:MonoBehaviour{
	
	/// <summary>
	/// A new component starts with one default rule.
	/// </summary>
	public CoreInputRule[] rules = new CoreInputRule[]{new CoreInputRule()};
	[Serializable]public class MyFloatEvent : UnityEvent<float>{}
	public int ruleValueIndex;
	public float valueMultiplier = 1;
	[SerializeField]private bool showRules;
	[SerializeField]private bool _accepted;
	[SerializeField]private float _value;
	public bool accepted{get{return _accepted;}}
	public float value{get{return _value;}}
	public MyFloatEvent callFunction;
	
	private CoreInputRule currentRule;
	
	public void Update () {
		_value = 0f;
		// Starts true and turns false if any rule is not accepted, making the result an AND over
		// all rules.
		_accepted = true;
		for(int i = 0; i < rules.Length; i++){
			currentRule = rules[i];
			currentRule.Update();
			if(!currentRule.accepted){
				_accepted = false;
				}
			}
		if(accepted){
			// An out-of-range index is pulled to the first or last rule, e.g. 5 with three rules
			// uses rules[2].
			ruleValueIndex = Mathf.Clamp(ruleValueIndex,0,rules.Length-1);
			_value = rules[ruleValueIndex].value * valueMultiplier;
			CallFunction(_value);
			}
		}
	
	/// <summary>
	/// Subclasses can override this to handle the value instead of the UnityEvent.
	/// </summary>
	protected virtual void CallFunction(float value){
		callFunction.Invoke (value);
		}
	}
