/*
 * Drives a heat gauge for HUDs that track a body whose base name token is "MELT_NAME". On Awake it
 * destroys any previous instance, so only the newest gauge survives. Each frame it checks the HUD
 * target again and destroys itself if the target is some other body. If there is no target yet, it
 * keeps waiting. Otherwise it maps heat stacks onto the tracker position, the bar sprite and the
 * image alpha.
 */
using RoR2;
using RoR2.UI;
using UnityEngine;
using UnityEngine.UI;

namespace MELTPlugin.UI
{
    public class UIHeatIndicator : MonoBehaviour
    {
        /// <summary>
        /// Despite the names, the tracker sits at −40 with no heat and at +40 with 100 heat.
        /// </summary>
        private static float maxXPos = -40f;

        private static float minXPos = 40f;

        private HudElement hudElement;

        public RectTransform trackerLeft;

        public Image[] images;

        public Image barImage;

        public static UIHeatIndicator instance;

        public Sprite normalBar;

        public Sprite blackBar;

        private void Awake()
        {
            if (instance != null)
            {
                Object.Destroy(instance.gameObject);
            }
            hudElement = base.transform.parent.GetComponentInChildren<HudElement>();
            // A HUD with no target body yet is allowed to keep the gauge.
            if (hudElement == null || (hudElement.targetCharacterBody != null && hudElement.targetCharacterBody.baseNameToken != "MELT_NAME"))
            {
                Object.Destroy(base.gameObject);
            }
            else
            {
                instance = this;
            }
        }

        private void Update()
        {
            if (hudElement == null)
            {
                hudElement = base.transform.parent.GetComponentInChildren<HudElement>();
            }
            if (hudElement == null || (hudElement.targetCharacterBody != null && hudElement.targetCharacterBody.baseNameToken != "MELT_NAME"))
            {
                Object.Destroy(base.gameObject);
                instance = null;
                return;
            }
            if (hudElement != null && hudElement.targetCharacterBody != null)
            {
                // Each stack counts as 1%. For example, 50 stacks gives 0.5 and puts the tracker
                // at x = 0. Mathf.Lerp clamps the fraction, so stacks above 100 stay at +40.
                float heatFraction = hudElement.targetCharacterBody.GetBuffCount(MELTContentPackProvider.buffDefHeat) * 0.01f;
                if (trackerLeft != null)
                {
                    trackerLeft.GetComponent<RectTransform>().localPosition = new Vector3(Mathf.Lerp(maxXPos, minXPos, heatFraction), 0f, 0f);
                }
                if (hudElement.targetCharacterBody.HasBuff(MELTContentPackProvider.buffDefOverHeat) && barImage != null)
                {
                    barImage.sprite = blackBar;
                }
                else
                {
                    barImage.sprite = normalBar;
                }
                if (images == null)
                {
                    return;
                }
                {
                    foreach (Image image in images)
                    {
                        // Alpha is the fraction clamped to 0.05–0.3, plus 0.35, which gives a
                        // range of 0.4–0.65. For example, 20 stacks gives 0.2 + 0.35 = 0.55.
                        image.color = new Color(image.color.r, image.color.g, image.color.b, Mathf.Clamp(heatFraction, 0.05f, 0.3f) + 0.35f);
                    }
                    return;
                }
            }
        }
    }
}
