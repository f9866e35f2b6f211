/*
 * Keeps labelled scene markers in a shared list and decides each frame whether each one should be
 * drawn. OnEnable and OnDisable maintain the list. Awake migrates settings from a legacy Marker
 * component. LateUpdate reads the main camera, optionally snaps the marker onto a mesh vertex,
 * measures its distance to the camera, and sets drawMarker from the hidden flag, a line-of-sight
 * raycast and an on-screen test. A DISABLED display type skips all of that and turns every marker
 * off.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class CoreMarker : MonoBehaviour
{
	/// <summary>
	/// Holds the currently enabled markers, since OnEnable adds and OnDisable removes.
	/// </summary>
	public static List<CoreMarker> markers = new List<CoreMarker>();	// A list of all markers.
	public static CoreMarkerDisplayType displayType = CoreMarkerDisplayType.ALL;	// The display type of the markers.
	public string text = "New Marker";									// The text to be displayed on the marker when selected.
	public string termID = "Term ID";									// The ID the language term of the displayed text.
	private Camera cam;													// A reference to the camera.
	private Transform myTrans;											// A reference to this marker's transform.
	private Transform camTrans;											// A reference to the camera's transform.
	private Vector3 position;											// This marker's current world position;
	private Vector3 camPosition;										// The camera's current world position.

	public bool drawMarker;												// Is the marker currently in view?
	public bool hidden;													// Is the marker hidden?
	public bool closed;													// Is the popup text infobox closed?
	private bool hideByCollider;										// Is the marker behind a collider and should be hidden?
	private bool behindCamera;											// Is the marker behind the camera?
	public float distanceToCamera;										// How far away the marker is from the camera in world units.					
	public bool useTerm;												// Does the marker have a xmlID/termID?
	public bool isEventDispatcher;										// Is this marker an event dispatcher?
	public string eventToDispatch;										// The name of the dispatched event.
	public bool scalable = true;										// Can this marker be scaled?
	
	public bool snapToVertex;											// Should this marker be snapped to a vertex of a mesh?
	public GameObject meshGameObject;									// The gameObject that contains the mesh to snap to.
	public int vertexNumber;											// The vertex to snap to.
	public Vector3 distanceToVertex;									// A distance offset from the vertex to place the marker.
	Vector3[] vertices;

	public Vector2 position2D
	{
		get
		{
			// Uses the camera and position cached by the last LateUpdate, so it is only meaningful
			// after one has run; the depth component is dropped in the Vector2 conversion.
			return cam.WorldToScreenPoint(position);
		}
	}
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	public void Awake()
	{
		// Its xmlID becomes termID with useTerm on, vertex settings are copied when it is a
		// VertexControlledMarker, and the old component is then removed. With ExecuteInEditMode
		// this also happens when the scene is opened in the editor.
		Marker legacyMarker = this.gameObject.GetComponent<Marker>();	// Check if the marker has the legacy marker component script attached.

		if (legacyMarker != null)
		{
			this.useTerm = true;
			this.termID = legacyMarker.xmlID;

			if (legacyMarker is VertexControlledMarker)		// Set up the vertex snapping if it exists.
			{
				this.snapToVertex = true;
				this.meshGameObject = (legacyMarker as VertexControlledMarker).meshGameObject;
				this.vertexNumber = (legacyMarker as VertexControlledMarker).vertexNumber;
				this.distanceToVertex = (legacyMarker as VertexControlledMarker).distance;
			}

			// DestroyImmediate works in edit mode, where Destroy is not allowed; false keeps it
			// from destroying assets.
			DestroyImmediate(legacyMarker, false);	// Destroy the legacy marker component script.
		}
	}
	
	/// <summary>
	/// Raises the check enable event, adds itself to the marker list.
	/// </summary>
	public void OnEnable()
	{
		markers.Add(this);		// Add itself to the list of markers.
		myTrans = this.transform;	// Cache the transform.
	}
	
	/// <summary>
	/// Raises the disable event, removes itself from the marker list.
	/// </summary>
	public void OnDisable()
	{
		markers.Remove(this);	// Remove itself from the list of markers.
	}
	
	/// <summary>
	/// Late update.
	/// </summary>
	public void LateUpdate()
	{		
		// myTrans is only set in OnEnable, so this stops any call that arrives before it.
		if (myTrans == null)	// If the marker doesn't exist, don't try to run operations on it.
		{
			return;
		}

		cam = Camera.main;
		camTrans = cam.transform;

		// With display disabled, the marker is turned off before any snapping or raycasting is
		// done.
		if (displayType == CoreMarkerDisplayType.DISABLED)
		{
			drawMarker = false;
			return;
		}

		/// Snap to a vertex if chosen.
		if (snapToVertex)
		{
			if(meshGameObject != null && meshGameObject.GetComponent<MeshFilter>().sharedMesh.isReadable)
			{
				vertices = meshGameObject.GetComponent<MeshFilter>().sharedMesh.vertices;
				// Clamps the index and stores it back, so it stays within the mesh; for example,
				// 500 on a 300-vertex mesh becomes 299.
				vertexNumber = Mathf.Clamp(vertexNumber, 0, vertices.Length - 1);
				// The vertex is converted from mesh space to world space, and the offset is then
				// added in world space, not mesh space.
				myTrans.position = meshGameObject.transform.TransformPoint(vertices[vertexNumber]) + distanceToVertex;
			}
		}
		
		position = myTrans.position;
		camPosition = camTrans.position;

		// The ray cast just after this starts at the marker and stops at the camera, so any
		// collider in between on the default raycast layers hides the marker.
		distanceToCamera = Vector3.Distance(camPosition, position);	// Find the distance from this marker to the camera position.
		
		/// Check to see if a collider is beween this marker and the camera.
		hideByCollider = Physics.Raycast(position, Vector3.Normalize(camPosition - position), Vector3.Distance(camPosition, position));
		
		/// Check to see if this marker is behind the camera.
		if (!hideByCollider)
		{
			// Only tested when the ray is clear; otherwise behindCamera keeps its last value,
			// which does not matter because hideByCollider already hides the marker. A point
			// counts as visible only strictly inside the screen rectangle and in front of the
			// camera (positive camera-space z), since points behind the camera can still project
			// onto screen coordinates.
			Vector3 cameraSpace = cam.transform.InverseTransformPoint(this.transform.position);
			Vector3 screenSpace = cam.WorldToScreenPoint(this.transform.position);
			behindCamera = !(screenSpace.x > 0.0f && screenSpace.x < Screen.width && screenSpace.y > 0.0f && screenSpace.y < Screen.height && cameraSpace.z > 0.0f);
		}

		// hidden, a public flag, forces the marker off whatever the camera sees.
		drawMarker = !(hideByCollider || hidden || behindCamera);	// Set the marker to visible or not.
	}
}
