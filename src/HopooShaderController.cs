/*
 * Swaps the shaders on the renderer's shared materials, once, from a fixed table that pairs shader
 * names with Resources paths, then removes itself.
 */
using System;
using UnityEngine;

namespace MELTPlugin
{
	public class HopooShaderController : MonoBehaviour
	{
		public new Renderer renderer;

		private void OnEnable()
		{
			PlasmaLog.LogWarn("HopooShaderController is not currently updated for adressables. Please do not use. " + base.gameObject.name, false);
			// Shared materials are changed in place, so other renderers that use the same
			// materials are affected too.
			foreach (Material material in this.renderer.sharedMaterials)
			{
				string shaderName = material.shader.name;
				if (shaderName != null)
				{
					// A name missing from the table leaves that material's shader as it was; each
					// matched case loads the listed resource and moves on to the next material.
					switch (shaderName)
					{
						case "Hopoo Games/Deferred/Standard":
							material.shader = Resources.Load<Shader>("shaders/deferred/hgstandard");
							continue;
						case "StubbedShader/fx/hgcloudremap":
							material.shader = Resources.Load<Shader>("shaders/fx/hgcloudremap");
							continue;
						case "StubbedShader/fx/hgopaquecloudremap":
							material.shader = Resources.Load<Shader>("shaders/fx/hgopaquecloudremap");
							continue;
						case "StubbedShader/fx/hgdistortion":
							material.shader = Resources.Load<Shader>("shaders/fx/hgdistortion");
							continue;
						case "Hopoo Games/FX/Solid Parallax":
							material.shader = Resources.Load<Shader>("shaders/fx/hgsolidparallax");
							continue;
						case "Hopoo Games/Environment/Distant Water":
							material.shader = Resources.Load<Shader>("shaders/environment/hgdistantwater");
							continue;
						case "StubbedShader/fx/hgforwardplanet":
							material.shader = Resources.Load<Shader>("shaders/fx/hgforwardplanet");
							continue;
						case "StubbedShader/deferred/hgsnowtopped":
							material.shader = Resources.Load<Shader>("shaders/deferred/hgsnowtopped");
							continue;
						case "StubbedShader/deferred/hgtriplanarterrainblend":
							material.shader = Resources.Load<Shader>("shaders/deferred/hgtriplanarterrainblend");
							continue;
					}
				}
			}
			// Destroying the component right after the pass means the swap runs once per instance
			// and never on a later enable.
			UnityEngine.Object.Destroy(this);
		}
	}
}
