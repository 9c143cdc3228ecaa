using RoR2;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace MELTPlugin
{
	public class HGStandardCharacterModel : CharacterModel
	{
		public static Shader hGStandard;

		public void OnEnable()
		{
			if (!hGStandard)
            {
				var handler = Addressables.LoadAssetAsync<Shader>(key: "48dca5b99d113b8d11006bab44295342");
				hGStandard = handler.WaitForCompletion();
			}
			//HG Standard Shader Replacer
			foreach (CharacterModel.RendererInfo mat in this.baseRendererInfos)
			{
				if (!mat.defaultMaterial)
				{
					PlasmaLog.LogWarn("HGStandardCharacterModel.OnEnable(): defaultMaterial does not exist!", false);
					continue;
				}
				mat.defaultMaterial.shader = hGStandard;
			}
			base.OnEnable();
		}
	}
}
