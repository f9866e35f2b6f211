using UnityEngine;
//assign the meshCollider gameObject in Editor to a slaves array element
//the script updates all slaves meshFilter to have the same mesh as master

[ExecuteInEditMode]
public class SharedMeshMaster : MonoBehaviour {
	public MeshFilter[] slaves;
	private MeshFilter slave;
	private MeshFilter myMeshFilter;
	void Update () {
		if(myMeshFilter == null){
			myMeshFilter = GetComponent<MeshFilter>();
			}
		if(myMeshFilter != null && slaves != null){
			for(int i =0;i<slaves.Length;i++){
				slave = slaves[i];
				if(slave != null){
					if(slave.sharedMesh != myMeshFilter.sharedMesh){
						slave.sharedMesh = myMeshFilter.sharedMesh;
						}
					}
				}
			}
		}
	}
