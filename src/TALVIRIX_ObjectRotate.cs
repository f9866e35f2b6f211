using UnityEngine;

/// <summary>
/// Dreht ein Objekt (Herz oder Arterie), solange mit der Maus innerhalb des eigenen RectTransforms
/// gezogen wird: waagrecht um die Hochachse, senkrecht um die Querachse. Reset stellt die
/// Anfangsdrehung wieder her.
/// </summary>
public class TALVIRIX_ObjectRotate : MonoBehaviour
{
	public Transform target;						//zu drehendes Objekt
	public float degreesPerPixel = 0.3f;

	private Quaternion startRotation;
	private bool isDragging = false;
	private Vector3 lastMousePosition;

	public RectTransform rectTransform
	{
		get { return transform as RectTransform; }
	}

	private void Awake()
	{
		startRotation = target.localRotation;
	}

	private void Update()
	{
		//Ziehen beginnt nur innerhalb der eigenen Fläche
		if (Input.GetMouseButtonDown(0))
		{
			isDragging = RectTransformUtility.RectangleContainsScreenPoint(rectTransform, Input.mousePosition, null);
		}
		else if (!Input.GetMouseButton(0))
		{
			isDragging = false;
		}
		else if (isDragging)
		{
			Vector3 delta = Input.mousePosition - lastMousePosition;
			target.rotation = Quaternion.Euler(delta.y * degreesPerPixel, -delta.x * degreesPerPixel, 0f) * target.rotation;
		}

		lastMousePosition = Input.mousePosition;
	}

	public void Reset()
	{
		target.localRotation = startRotation;
	}
}
