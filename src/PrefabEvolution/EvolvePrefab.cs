/*
 * Prefab script component that clears its link and modification data in builds and offers
 * context-menu commands that hide or show internal objects.
 */
using UnityEngine;
using PrefabEvolution;

namespace PrefabEvolution
{
    [AddComponentMenu("")]
    public class EvolvePrefab : PEPrefabScript
    {
        void Awake()
        {
            // The clearing only runs outside the editor; in the editor both stay set.
            if (Application.isEditor)
                return;

            Links = null;
            Modifications = null;
        }

        [ContextMenu("HideInternals")]
        void HideInternals()
        {
            SetHideInternalObjects(true);
        }

        [ContextMenu("ShowInternals")]
        void ShowInternals()
        {
            SetHideInternalObjects(false);
        }
    }
}
