/*
 * Spawns the heat-gauge prefab under this object's parent RectTransform if no gauge instance
 * exists yet, then removes only this component.
 */
using UnityEngine;

namespace MELTPlugin.UI
{
    public class UIInstantiateHeatIndicator : MonoBehaviour
    {
        private void Start()
        {
            if (MELTContentPackProvider.uiHeatBar != null && UIHeatIndicator.instance == null)
            {
                Object.Instantiate(MELTContentPackProvider.uiHeatBar, base.GetComponent<RectTransform>().parent);
            }
            Object.Destroy(this);
        }
    }
}
