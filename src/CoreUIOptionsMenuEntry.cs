/*
 * A node in the options tree. The constructor registers it in CoreUIOptionsMenu.optionEntries and
 * links it under the parent found by id, optionally right after a named sibling. Lookup happens at
 * construction time, so a parent must be constructed before its children.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CoreUIOptionsMenuEntry {
	public string uniqueId;
	public Sprite icon;
    public Func<Sprite> getIconFunction;

	public Action<object> callFunction;
    public string text;
    public string termId;
    public string paragraphId;
    public object dataObject;
    public string extraContentResourcePath;
    public bool deactivated;

    public CoreUIOptionsMenuEntry parent;
    private List<CoreUIOptionsMenuEntry> childs = new List<CoreUIOptionsMenuEntry>();

    public CoreUIOptionsMenuEntry(string uniqueId, string parentId, string insertAfterEntryId = null) {
		this.uniqueId = uniqueId;
		// On a duplicate id it returns before registering or linking, so this object is neither in
		// the global list nor in any parent.
		if(CoreUIOptionsMenu.GetOptionsEntry(uniqueId) != null) {
			Debug.LogError("OptionsEntry with id = '" + uniqueId + "' already exists. adding prevented.");
			return;
		}

        if(parentId != null) {
			parent = CoreUIOptionsMenu.GetOptionsEntry(parentId);
			if(parent != null) {
				if(insertAfterEntryId == null) {
					parent.childs.Add(this);
				}else {
					CoreUIOptionsMenuEntry insertAfterEntry = parent.GetChild(insertAfterEntryId);
					if(insertAfterEntry == null) {
						Debug.LogError("cant add OptionsEntry after '" + insertAfterEntryId + "' because no such entry was found. adding at end.");
						parent.childs.Add(this);
					}else {
						// Example: children [a, b, c] with insertAfter "a" inserts at index 1,
						// giving [a, new, b, c].
						parent.childs.Insert(parent.childs.IndexOf(insertAfterEntry) + 1, this);
					}
				}
			}else {
				// The entry is still registered globally below, with parent left null.
				Debug.LogError("parent optionsEntry with id = '" + parentId + "' not found. entry will not be reachable.");
			}
		}

         CoreUIOptionsMenu.optionEntries.Add(this);
    }

    public CoreUIOptionsMenuEntry[] GetChilds() {
        // Returns a copy, so callers cannot change the child list.
        return childs.ToArray();
    }

	/// <summary>
	/// Returns the first child whose id matches by StringSupplier.CheckStringsEqual, or null when
	/// none does.
	/// </summary>
	public CoreUIOptionsMenuEntry GetChild(string uniqueId) {
		if(childs != null) {
			foreach(CoreUIOptionsMenuEntry option in childs) {
				if(StringSupplier.CheckStringsEqual(uniqueId, option.uniqueId)){
					return option;
				}
			}
		}
		return null;
	}
}
