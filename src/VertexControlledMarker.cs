/*
 * Marker tied to a mesh object, a vertex index and an offset vector.
 */
using UnityEngine;

public class VertexControlledMarker : Marker
{
    public GameObject meshGameObject;
    public int vertexNumber;
    public Vector3 distance;
}
