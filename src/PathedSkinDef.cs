using UnityEngine;
using RoR2;
using EntityStates;

namespace MELTPlugin
{
    [CreateAssetMenu(fileName = "PathedSkinDef", menuName = "SyneRel/MELT/PathedSkinDef", order = 2)]
    public class PathedSkinDef : SkinDef
    {
        public void Awake()
        {
            CharacterModel.RendererInfo[] rendererInfos1 = rootObject.GetComponent<CharacterModel>().baseRendererInfos;
            
            for (int i = 0; i < rendererInfos1.Length; i++)
            {
                if (i >= rendererInfos.Length)
                {
                    break;
                }
                Material mat = rendererInfos[i].defaultMaterial;
                rendererInfos[i] = rendererInfos1[i];
                rendererInfos[i].defaultMaterial = mat;

                if(i < meshReplacements.Length)
                {
                    meshReplacements[i].renderer = rendererInfos1[i].renderer;
                }
            }
        }
    }
}
