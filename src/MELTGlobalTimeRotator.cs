/*
 * Spins a UI element about its Z axis at a rate tied to global time.
 */
using UnityEngine;
using R2API;

namespace MELTPlugin
{
	public class MELTGlobalTimeRotator : MonoBehaviour
	{
		private void Awake()
		{
			RectTransform rectTransform = base.gameObject.transform as RectTransform;
			rectTransform.localRotation = Quaternion.identity;
			// Starting from elapsed game time keeps instances created later in phase with earlier
			// ones; with speed 0.5 that is 90 degrees per second, one full turn in 4 seconds.
			rectTransform.Rotate(0f, 0f, 180f * this.speed * Time.time);
		}

		private void FixedUpdate()
		{
			RectTransform rectTransform = base.gameObject.transform as RectTransform;
			rectTransform.Rotate(0f, 0f, 180f * this.speed * Time.deltaTime);
		}

		public float speed = .5f;
	}
}
