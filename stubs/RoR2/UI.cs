// Stand-in for Risk of Rain 2's HUD: the local player's HUD shows its body's crosshair (the body's
// defaultCrosshairPrefab) with the body set as its target, its graphics off while the body hides its crosshair;
// crosshair sprites spread with the body's spread bloom. Nothing is drawn.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace RoR2.UI
{
    public class HudElement : MonoBehaviour
    {
        public HUD hud;
        GameObject _targetBodyObject;
        public GameObject targetBodyObject { get => _targetBodyObject; set => _targetBodyObject = value; }
        public CharacterBody targetCharacterBody => _targetBodyObject ? _targetBodyObject.GetComponent<CharacterBody>() : null;
    }

    public class CrosshairController : MonoBehaviour
    {
        [Serializable]
        public struct SpritePosition { public RectTransform target; public Vector3 zeroPosition; public Vector3 onePosition; }
        [Serializable]
        public struct SkillStockSpriteDisplay { public GameObject target; public SkillSlot skillSlot; }
        public SpritePosition[] spriteSpreadPositions = new SpritePosition[0];
        public SkillStockSpriteDisplay[] skillStockSpriteDisplays = new SkillStockSpriteDisplay[0];
        public float maxSpreadAngle = 1f;
        private void Update()
        {
            var element = GetComponent<HudElement>();
            var body = element ? element.targetCharacterBody : null;
            if (!body) return;
            float t = maxSpreadAngle > 0f ? body.spreadBloomAngle / maxSpreadAngle : 0f;
            // skillStockSpriteDisplays is never read here, so each display's target keeps whatever
            // active state the prefab gave it, whereas the game's crosshair controller shows or
            // hides those targets according to the skill's remaining stock.
            foreach (var p in spriteSpreadPositions) if (p.target) p.target.localPosition = Vector3.Lerp(p.zeroPosition, p.onePosition, t);
        }
    }

    public class HUD : MonoBehaviour
    {
        public CharacterMaster targetMaster;
        public RectTransform crosshairContainer;
        GameObject crosshair;
        GameObject crosshairBody;

        public GameObject targetBodyObject => targetMaster ? targetMaster.GetBodyObject() : null;
        public GameObject currentCrosshair => crosshair;

        /// <summary>Host side: the HUD of a local player.</summary>
        public static HUD Create(CharacterMaster target)
        {
            var go = new GameObject("HUDSimple", typeof(RectTransform));
            DontDestroyOnLoad(go);
            var hud = go.AddComponent<HUD>();
            hud.targetMaster = target;
            hud.crosshairContainer = (RectTransform)new GameObject("CrosshairExtras", typeof(RectTransform)).transform;
            hud.crosshairContainer.SetParent(go.transform, false);
            return hud;
        }

        private void Update()
        {
            var bodyObject = targetBodyObject;
            var body = bodyObject ? bodyObject.GetComponent<CharacterBody>() : null;
            if (bodyObject != crosshairBody || (body && !crosshair && body.defaultCrosshairPrefab))
            {
                if (crosshair) Destroy(crosshair);
                crosshair = null;
                crosshairBody = bodyObject;
                if (body && body.defaultCrosshairPrefab)
                {
                    crosshair = Instantiate(body.defaultCrosshairPrefab, crosshairContainer);
                    var element = crosshair.GetComponent<HudElement>();
                    if (element) { element.hud = this; element.targetBodyObject = bodyObject; }
                }
            }
            if (crosshair && body)
                foreach (var graphic in crosshair.GetComponentsInChildren<Graphic>(true)) graphic.enabled = !body.hideCrosshair;
        }
    }
}
