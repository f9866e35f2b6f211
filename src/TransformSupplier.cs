using UnityEngine;

public static class TransformSupplier {
	
	// looks for childGameObject of given name and parent
	// if the child does not exist a new one is created
	public static GameObject GetOrCreateChild(string childName, GameObject parentGameObject) {
		return GetOrCreateChild(childName, parentGameObject.transform).gameObject;
	}
	
	public static Transform GetOrCreateChild(string childName, Transform parentTransform) {
		Transform child = parentTransform.Find(childName);
		if (child == null) {
			child = new GameObject(childName).transform;
			child.parent = parentTransform;
		}
		return child;
	}
	
	// collects childTransforms to array
	public static Transform[] GetChilds(this Transform transform) {
		Transform[] childTransforms = new Transform[transform.childCount];
		for (int i = 0; i < transform.childCount; i++) {
			childTransforms[i] = transform.GetChild(i);
		}
		return childTransforms;
	}
}
