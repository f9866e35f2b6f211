/*
 * Component holding a target vertex-controlled marker and a placement callback.
 */
using System;
using UnityEngine;

public class VertexControlledMarkerPlacer : MonoBehaviour
{

    public VertexControlledMarker marker;
    public Action placeFunction;
}
