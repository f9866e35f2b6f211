/*
 * Lists versions by cloning the moduleInfo template under this object: an Application header, the
 * application's name and version, a blank spacer row, a System header, then one indented row per
 * module version entry. The template is destroyed afterward so only the clones remain.
 */
using UnityEngine;

public class CoreUIVersionsInfoboxContent : MonoBehaviour {

	public GameObject moduleInfo;

	private void AddEntry(string name, string version) {
		GameObject newEntry = CoreUISupplier.InstantiateObject(moduleInfo, transform, false);
		// The template needs at least two text setters, in hierarchy order: the first for the
		// name, the second for the version.
		CoreUITextSetter[] setter = newEntry.GetComponentsInChildren<CoreUITextSetter>();
		setter[0].SetNormalText(name);
		setter[1].SetNormalText(version);
	}

	public void Start() {
		AddEntry("Application:", string.Empty);
		AddEntry("\t" + CoreBase.applicationName, CoreBase.applicationVersion);
		AddEntry(string.Empty, string.Empty);
		AddEntry("System:", string.Empty);
		foreach(CoreVersionEntry coreVersionEntry in CoreModuleManager.moduleVersions) {
			AddEntry("\t" + coreVersionEntry.id, coreVersionEntry.version);
		}
		Destroy(moduleInfo);
	}
}
