/*
 * Loads a dust prefab from Addressables on wake and assigns it to the referenced footstep handler.
 */
using RoR2;
using RoR2.ContentManagement;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace MELTPlugin
{
    public class MELTModelValueProvider : MonoBehaviour
    {
        public FootstepHandler footstepHandler;

        public void Awake()
        {
            // WaitForCompletion blocks until the asset loads, and footstepHandler must already be
            // assigned or this throws.
            footstepHandler.footstepDustPrefab = Addressables.LoadAssetAsync<GameObject>("54876d97bd8f1c746876857be428158c").WaitForCompletion();
        }
    }
}
