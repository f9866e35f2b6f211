/*
 * Keeps one CoreUIMarker child for each registered CoreMarker. Each Update drops destroyed or
 * stale UI markers, creates UI markers for instances that have none, sorts them by camera distance
 * to set the drawing order, and gives each its container rect and scale. With display type NONE,
 * every UI marker is closed and no new ones are made.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class CoreUIMarkerManager : MonoBehaviour 
{
	public static CoreUIMarkerManager instance;

	List<CoreUIMarker> markerList = new List<CoreUIMarker>();
	CoreUIMarker[] markerListCopy;

	CoreUIMarker currentMarker;

	private static int ZSort(CoreUIMarker marker1, CoreUIMarker marker2)
	{
		return marker1.markerInstance.distanceToCamera.CompareTo(marker2.markerInstance.distanceToCamera);
	}

	private void Awake()
	{
		instance = this;

		// Children are collected first and destroyed afterwards, so the transform is not changed
		// while it is being iterated.
		List<Transform> children = new List<Transform>();
		foreach(Transform child in transform)
		{
			children.Add(child);
		}

		foreach(Transform child in children)
		{
			GameObject.DestroyImmediate(child.gameObject, false);
		}
	}

	private void OnDestroy()
	{
		instance = null;
	}

	public bool scaleMarkers = true;

	public bool useCustomContainerRect;
	public Rect customContainerRect = new Rect();
	Rect markerContainerRect = new Rect();

	void Update()
	{
		if(CoreUIMainContainer.instance != null)
		{
			if(CoreUIMainContainer.instance.fullscreen)
			{
				markerContainerRect = (CoreUIMainContainer.instance.transform as RectTransform).rect;
			}
			else
			{
				Rect containerRect = CoreUIMainContainer.instance.pixelRect;
				markerContainerRect = (useCustomContainerRect ? customContainerRect : containerRect);
				// Subtracting the container's own position makes the rect relative to the
				// container.
				markerContainerRect.x -= containerRect.x;
				markerContainerRect.y -= containerRect.y;
			}
		}

		List<CoreMarker> registeredMarkers = new List<CoreMarker>();
		registeredMarkers.AddRange(CoreMarker.markers);

		CoreUIMarker[] listCopy = markerList.ToArray();
		markerList.Clear();
		foreach(CoreUIMarker marker in listCopy)
		{
			if(marker != null)
			{markerList.Add(marker);}
		}

		// Runs backwards so that Remove does not shift items not yet visited. Each matched
		// instance is removed from registeredMarkers, leaving only the instances that still lack a
		// UI marker.
		for(int i=markerList.Count-1; i>=0; i--)
		{
			CoreUIMarker marker = markerList[i];
			if(CoreMarker.displayType == CoreMarkerDisplayType.NONE)
			{
				markerList.Remove(marker);
				marker.Close();
			}
			else if(marker.markerInstance == null)
			{
				markerList.Remove(marker);
				marker.Close();
			}
			else if(!registeredMarkers.Contains(marker.markerInstance))
			{
				markerList.Remove(marker);
				marker.Close();
			}
			else
			{
				registeredMarkers.Remove(marker.markerInstance);
			}
		}

		if(CoreMarker.displayType != CoreMarkerDisplayType.NONE)
		{
			for(int i=0; i<registeredMarkers.Count; i++)
			{
				CoreUIMarker pin = CoreUISupplier.InstantiateObject<CoreUIMarker>(CoreUILayout.coreUIMarker, transform, false);
				pin.gameObject.name = "CoreUIMarker";
				pin.markerInstance = registeredMarkers[i];
				markerList.Add(pin);
			}
		}


		markerList.Sort(ZSort);

		float min = 1, max = 1;
		foreach(CoreUIMarker marker in markerList)
		{
			marker.displayRect = markerContainerRect;
			marker.scale = 1;
			// Called in ascending distance, so the farthest marker ends up as the first sibling
			// and is drawn behind the rest.
			marker.transform.SetAsFirstSibling();
		}

		if(scaleMarkers && markerList.Count > 2)
		{
			List<CoreUIMarker> markersToScale = new List<CoreUIMarker>();
			foreach(CoreUIMarker marker in markerList)
			{
				if(marker.markerInstance.scalable && !marker.markerInstance.hidden && !marker.markerInstance.closed)
				{
					markersToScale.Add(marker);
				}
			}

			if(markersToScale.Count > 0)
			{
				// markersToScale keeps the sorted order, so min is the largest distance and max is
				// the smallest distance minus min. Distances 10 and 30 give min 30 and max -20,
				// which yields scale 1 at 10 and 0.5 at 30.
				min = markersToScale[markersToScale.Count-1].markerInstance.distanceToCamera;
				max = markersToScale[0].markerInstance.distanceToCamera - min;
			}

			foreach(CoreUIMarker marker in markersToScale)
			{
				marker.scale = 0.5f + 0.5f * ((marker.markerInstance.distanceToCamera - min) / max);
			}
		}
	}
}
