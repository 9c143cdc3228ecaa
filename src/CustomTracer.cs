/*
 * Draws a short-lived line for a spawned effect, takes its endpoints from the effect's data on the
 * first physics tick, then fades the line out and destroys its own object.
 */
using RoR2;
using UnityEngine;

namespace MELTPlugin
{
	public class CustomTracer : MonoBehaviour
	{
		public LineRenderer target;
		public bool resolved;
		public Vector3 startPoint;
		public Vector3 endPoint;

		public void Awake()
		{
			// Awake draws with whatever the two point fields hold at spawn; FixedUpdate overwrites
			// them once the effect data can be read.
			if(!target)target =  gameObject.GetComponent<LineRenderer>();
			if (target)
            {
				target.SetPositions(new Vector3[] { startPoint, endPoint });
            }
		}

		public void FixedUpdate()
		{
			// Resolution happens once; while no LineRenderer exists it logs and retries the lookup
			// every tick, so fading never starts without a target.
			if (!resolved)
			{
				if (target)
				{
					EffectComponent effect = GetComponent<EffectComponent>();
					if (effect) { startPoint = effect.effectData.start; endPoint = effect.effectData.origin; }
					target.SetPositions(new Vector3[] { startPoint, endPoint });
					resolved = true;
					return;
				}
				else
				{
					PlasmaLog.LogWarn("LineRender target not found!", false);
					target = gameObject.GetComponent<LineRenderer>();
					return;
				}
			}
			Color modColor = target.startColor;
			// Each tick keeps 75% of alpha: from 1 it is about 0.056 after ten ticks and 0.042 on
			// the eleventh, which triggers Destroy; the colour is still written because
			// destruction waits until the frame ends.
			modColor.a *= 0.75f;
			if (modColor.a <= 0.05) Destroy(gameObject);
			target.startColor = modColor;
			modColor = target.endColor;
			modColor.a *= 0.75f;
			if (modColor.a <= 0.05) Destroy(gameObject);
			target.endColor = modColor;
		}
	}
}
