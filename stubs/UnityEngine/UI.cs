// Stand-in for the Unity engine's UI: RectTransform (rect computed from its parent's rect, the root
// canvas being the screen), Canvas, CanvasGroup, the UnityEngine.UI components as the state that the
// scripts set and read, the event system and UnityEvent. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine{

	public enum TextAnchor{UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight}
	public enum RenderMode{ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace}

	public sealed class RectTransform : Transform{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);

		private bool IsRoot{get{return !(parentValue is RectTransform);}}
		private Rect ParentRect{get{return ((RectTransform)parentValue).rect;}}

		public Vector2 offsetMin{
			get{return anchoredPosition - Vector2.Scale(sizeDelta, pivot);}
			set{
				Vector2 max = offsetMax;
				sizeDelta = max - value;
				anchoredPosition = value + Vector2.Scale(sizeDelta, pivot);
				}
			}
		public Vector2 offsetMax{
			get{return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);}
			set{
				Vector2 min = offsetMin;
				sizeDelta = value - min;
				anchoredPosition = min + Vector2.Scale(sizeDelta, pivot);
				}
			}
		public Rect rect{get{
			Vector2 size;
			if(IsRoot){
				Canvas canvas = gameObject.GetComponent<Canvas>();
				size = canvas != null && canvas.renderMode != RenderMode.WorldSpace ? new Vector2(Screen.width, Screen.height) / canvas.scaleFactor : sizeDelta;
				}
			else{
				size = Vector2.Scale(anchorMax - anchorMin, ParentRect.size) + sizeDelta;
				}
			return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}}
		public override Vector3 localPosition{
			get{
				if(IsRoot){
					Canvas canvas = gameObject.GetComponent<Canvas>();
					if(canvas != null && canvas.renderMode != RenderMode.WorldSpace){
						return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
						}
					return localPositionValue;
					}
				Rect p = ParentRect;
				Vector2 reference = p.min + Vector2.Scale(anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot), p.size);
				Vector2 xy = reference + anchoredPosition;
				return new Vector3(xy.x, xy.y, localPositionValue.z);
				}
			set{
				localPositionValue = value;
				if(!IsRoot){
					Rect p = ParentRect;
					Vector2 reference = p.min + Vector2.Scale(anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot), p.size);
					anchoredPosition = new Vector2(value.x, value.y) - reference;
					}
				}
			}
		/// <summary>A root screen-space canvas's scale is its scaleFactor, so that world positions are in screen pixels.</summary>
		public override Vector3 localScale{get{
			Canvas canvas = IsRoot ? gameObject.GetComponent<Canvas>() : null;
			return canvas != null && canvas.renderMode != RenderMode.WorldSpace ? Vector3.one * canvas.scaleFactor : localScaleValue;
			}}
		public void GetWorldCorners(Vector3[] fourCornersArray){
			Rect r = rect;
			fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0));
			fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0));
			fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0));
			fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0));
			}
		}

	public sealed class Canvas : Behaviour{
		public RenderMode renderMode;
		public Camera worldCamera;
		public float planeDistance = 100;
		public float scaleFactor = 1;
		}

	public sealed class CanvasGroup : Behaviour{
		public float alpha = 1;
		public bool interactable = true;
		public bool blocksRaycasts = true;
		}
	}

namespace UnityEngine.Events{

	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class UnityEvent{
		private List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call){
			calls.Add(call);
			}
		public void RemoveListener(UnityAction call){
			calls.Remove(call);
			}
		public void RemoveAllListeners(){
			calls.Clear();
			}
		public void Invoke(){
			foreach(UnityAction call in calls.ToArray()){
				call();
				}
			}
		}

	[Serializable]
	public class UnityEvent<T0>{
		private List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call){
			calls.Add(call);
			}
		public void RemoveListener(UnityAction<T0> call){
			calls.Remove(call);
			}
		public void RemoveAllListeners(){
			calls.Clear();
			}
		public void Invoke(T0 arg0){
			foreach(UnityAction<T0> call in calls.ToArray()){
				call(arg0);
				}
			}
		}
	}

namespace UnityEngine.EventSystems{

	public interface IEventSystemHandler{}
	public interface IPointerDownHandler : IEventSystemHandler{
		void OnPointerDown(PointerEventData eventData);
		}
	public interface IPointerUpHandler : IEventSystemHandler{
		void OnPointerUp(PointerEventData eventData);
		}
	public interface IPointerEnterHandler : IEventSystemHandler{
		void OnPointerEnter(PointerEventData eventData);
		}
	public interface IPointerExitHandler : IEventSystemHandler{
		void OnPointerExit(PointerEventData eventData);
		}

	public class BaseEventData{
		public BaseEventData(EventSystem eventSystem){
			}
		}
	public class PointerEventData : BaseEventData{
		public Vector2 position;
		public PointerEventData(EventSystem eventSystem) : base(eventSystem){
			}
		}
	public interface IPointerClickHandler : IEventSystemHandler{
		void OnPointerClick(PointerEventData eventData);
		}

	public abstract class BaseInputModule : UIBehaviour{
		public virtual void ActivateModule(){
			}
		public virtual void DeactivateModule(){
			}
		}

	public class UIBehaviour : MonoBehaviour{
		}

	public class EventSystem : UIBehaviour{
		private static EventSystem currentValue;
		public static EventSystem current{get{return currentValue;}set{currentValue = value;}}
		private GameObject selected;
		public GameObject currentSelectedGameObject{get{return selected;}}
		public BaseInputModule currentInputModule{get{return GetComponent<BaseInputModule>();}}
		public void SetSelectedGameObject(GameObject selected){
			this.selected = selected;
			}
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer){
			this.selected = selected;
			}
		protected void OnEnable(){
			if(currentValue == null){
				currentValue = this;
				}
			}
		protected void OnDisable(){
			if(currentValue == this){
				currentValue = null;
				}
			}
		}
	}

namespace UnityEngine.UI{

	public abstract class Graphic : UIBehaviour{
		public Color color = Color.white;
		public RectTransform rectTransform{get{return transform as RectTransform;}}
		public Canvas canvas{get{return GetComponentInParent<Canvas>();}}
		}
	public abstract class MaskableGraphic : Graphic{
		}

	public class Text : MaskableGraphic{
		public string text = "";
		public int fontSize = 14;
		public TextAnchor alignment;
		/// <summary>
		/// Both sizes are rough estimates in this stub: half the font size per character, and 1.15
		/// times the font size per line, with no wrapping. Unity measures the font's glyphs.
		/// </summary>
		public float preferredWidth{get{return text.Length * fontSize * 0.5f;}}
		public float preferredHeight{get{return (text.Split('\n').Length) * fontSize * 1.15f;}}
		}

	public class Image : MaskableGraphic{
		public enum Type{Simple, Sliced, Tiled, Filled}
		public Sprite sprite;
		public Type type;
		public bool preserveAspect;
		}

	public class RawImage : MaskableGraphic{
		public Texture texture;
		}

	[Serializable]
	public struct ColorBlock{
		public Color normalColor;
		public Color highlightedColor;
		public Color pressedColor;
		public Color disabledColor;
		public float colorMultiplier;
		}

	public class Selectable : UIBehaviour{
		public bool interactable = true;
		public ColorBlock colors = new ColorBlock{normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.white, disabledColor = Color.white, colorMultiplier = 1};
		public Graphic targetGraphic;
		/// <summary>A slider's or scrollbar's value: kept, and its listeners told, when it changes.</summary>
		protected static void SetValue(ref float field, float value, UnityEvent<float> changed){
			if(value != field){
				field = value;
				changed.Invoke(value);
				}
			}
		/// <summary>
		/// Takes the nearest active, interactable Selectable that lies lower in world space. Unity
		/// follows the navigation mode and weighs direction against distance.
		/// </summary>
		public Selectable FindSelectableOnDown(){
			Selectable best = null;
			float bestDistance = float.MaxValue;
			Vector3 from = transform.position;
			foreach(GameObject go in Engine.AllObjects()){
				Selectable s = go.GetComponent<Selectable>();
				if(s == null || s == this || !s.isActiveAndEnabled || !s.interactable){
					continue;
					}
				Vector3 d = s.transform.position - from;
				if(d.y < 0 && d.magnitude < bestDistance){
					bestDistance = d.magnitude;
					best = s;
					}
				}
			return best;
			}
		}

	public class Button : Selectable{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent{}
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		}

	public class Slider : Selectable{
		[Serializable]
		public class SliderEvent : UnityEvent<float>{}
		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue;
		public float maxValue = 1;
		public RectTransform handleRect;
		private float valueField;
		public float value{get{return valueField;}set{SetValue(ref valueField, Mathf.Clamp(value, minValue, maxValue), onValueChanged);}}
		}

	public class Scrollbar : Selectable{
		[Serializable]
		public class ScrollEvent : UnityEvent<float>{}
		public ScrollEvent onValueChanged = new ScrollEvent();
		public float size = 0.2f;
		public RectTransform handleRect;
		private float valueField;
		public float value{get{return valueField;}set{SetValue(ref valueField, Mathf.Clamp01(value), onValueChanged);}}
		}

	public class InputField : Selectable, IPointerClickHandler{
		public enum LineType{SingleLine, MultiLineSubmit, MultiLineNewline}
		public delegate char OnValidateInput(string text, int charIndex, char addedChar);
		[Serializable]
		public class SubmitEvent : UnityEvent<string>{}
		public SubmitEvent onEndEdit = new SubmitEvent();
		public OnValidateInput onValidateInput;
		public float caretBlinkRate = 0.85f;
		public LineType lineType;
		public Text textComponent;
		public void OnPointerClick(PointerEventData eventData){
			EventSystem.current?.SetSelectedGameObject(gameObject);
			}
		private string textField = "";
		public string text{get{return textField;}set{
			textField = value ?? "";
			if(textComponent != null){
				textComponent.text = textField;
				}
			}}
		}

	/// <summary>
	/// Only keeps the ratio in this stub. In Unity the fitter resizes its RectTransform to match
	/// it.
	/// </summary>
	public class AspectRatioFitter : UIBehaviour{
		public float aspectRatio = 1;
		}

	public class LayoutElement : UIBehaviour{
		public float minWidth = -1;
		public float minHeight = -1;
		public float preferredWidth = -1;
		public float preferredHeight = -1;
		}

	/// <summary>
	/// Layout groups only keep their settings in this stub. In Unity they size and place their
	/// children.
	/// </summary>
	public abstract class LayoutGroup : UIBehaviour{
		public RectOffset padding = new RectOffset();
		}
	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup{
		public float spacing;
		}
	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup{
		}
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup{
		}
	public class GridLayoutGroup : LayoutGroup{
		public Vector2 cellSize = new Vector2(100, 100);
		public Vector2 spacing;
		public int constraintCount = 2;
		}
	}

namespace UnityEngine{
	[Serializable]
	public class RectOffset{
		public int left, right, top, bottom;
		public RectOffset(){
			}
		public RectOffset(int left, int right, int top, int bottom){
			this.left = left;
			this.right = right;
			this.top = top;
			this.bottom = bottom;
			}
		}

	public static class RectTransformUtility{
		/// <summary>
		/// The camera is ignored here, and the point is compared directly with the world corners.
		/// Unity maps the point through the camera for camera-space and world-space canvases.
		/// </summary>
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam){
			Vector3[] corners = new Vector3[4];
			rect.GetWorldCorners(corners);
			return screenPoint.x >= corners[0].x && screenPoint.x <= corners[2].x && screenPoint.y >= corners[0].y && screenPoint.y <= corners[2].y;
			}
		/// <summary>
		/// Returns the rect unchanged in this stub. Unity snaps it to whole screen pixels.
		/// </summary>
		public static Rect PixelAdjustRect(RectTransform rectTransform, Canvas canvas){
			return rectTransform.rect;
			}
		}
	}
