/*
 * Base marker component holding shared fields: a static marker list, a static display mode that
 * defaults to ALL, and per-marker flags for hiding, closing, click actions, alpha and close
 * timing. It also holds camera distance, GUI depth, a forced screen position and a 300×40 text
 * rectangle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Marker : MonoBehaviour
{
    public static List<Marker> markerList = new List<Marker>();

    public string xmlID;
    public bool hide;
    public bool close;

    protected bool closeRequest = false;
    protected bool openUntilNextClick;
    protected float actualCloseTime = 0.0f;
    protected float actualClosePercent = 0.0f;

    [HideInInspector]
    public float distanceToCamera;

    public static MarkerDisplayType displayMarkers = MarkerDisplayType.ALL;

    protected float alpha;

    [HideInInspector]
    public int guiDepth = 100;

    [HideInInspector]
    public bool forceScreenCoordinates;
    [HideInInspector]
    public Vector3 forcedScreenCoordinates = Vector3.zero;

    public Action executeAction;
    protected bool executeRequest = false;
    protected bool buttonBlocker = false;

    protected float closeDuration = 1;

    protected string displayText;
    protected Rect textRect = new Rect(0, 0, 300, 40);
}
