/*
 * Character model that swaps the shader on every base renderer's default material to one shared
 * shader loaded from Addressables, and does so before the base model enables.
 */
using RoR2;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace MELTPlugin
{
	public class HGStandardCharacterModel : CharacterModel
	{
		public static Shader hgStandard;

		public void OnEnable()
		{
			// The loaded shader is cached in a static field, so the blocking load runs once for
			// all instances.
			if (!hgStandard)
            {
				var handle = Addressables.LoadAssetAsync<Shader>(key: "48dca5b99d113b8d11006bab44295342");
				hgStandard = handle.WaitForCompletion();
			}
			//HG Standard Shader Replacer
			foreach (CharacterModel.RendererInfo rendererInfo in this.baseRendererInfos)
			{
				if (!rendererInfo.defaultMaterial)
				{
					PlasmaLog.LogWarn("HGStandardCharacterModel.OnEnable(): defaultMaterial does not exist!", false);
					continue;
				}
				// This edits the material object itself, so every renderer using that material
				// gets the new shader.
				rendererInfo.defaultMaterial.shader = hgStandard;
			}
			base.OnEnable();
		}
	}
}
