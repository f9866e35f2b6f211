/*
 * Each frame, also in the editor, moves this object onto one vertex of the linked object's mesh,
 * doing nothing while the link, filter or mesh is missing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SnapToVertex : MonoBehaviour
{
    public GameObject meshLinkObject;

    private MeshFilter meshFilter;
    private Mesh mesh;
    private Vector3[] vertices;
    public int vertexNr;
    public Vector3 offset = Vector3.zero;

    public void Update()
    {
        if (meshLinkObject == null)
        {
            return;
        }
        meshFilter = meshLinkObject.GetComponent<MeshFilter>();
        if (meshFilter == null)
        {
            return;
        }
        mesh = meshFilter.sharedMesh;
        if (mesh == null)
        {
            return;
        }
        vertices = mesh.vertices;
        if (vertices == null)
        {
            return;
        }
        vertexNr = Mathf.Clamp(vertexNr, 0, vertices.Length - 1);

        // The offset is added in world space after TransformPoint, so it is not rotated or scaled
        // with the linked object.
        transform.position = meshLinkObject.transform.TransformPoint(vertices[vertexNr]) + offset;
    }

}
