// Stand-in for the PrefabEvolution plug-in's PEPrefabScript: the component that ties an object to
// its prefab's links and changes in the editor. Outside the editor it holds nothing and hides
// nothing; it keeps what it is given.
using System.Collections.Generic;
using UnityEngine;

namespace PrefabEvolution
{
	public class PEPrefabScript : MonoBehaviour
	{
		/// <summary>
		/// The prefab objects this one links to; EvolvePrefab clears them outside the editor.
		/// </summary>
		public List<Object> Links;
		/// <summary>
		/// The changes made to the prefab; EvolvePrefab clears them outside the editor.
		/// </summary>
		public List<Object> Modifications;

		private bool hideInternalObjects;

		public void SetHideInternalObjects(bool hide)
		{
			hideInternalObjects = hide;
		}
	}
}
