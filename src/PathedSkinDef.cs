/*
 * A skin definition that, on Awake, takes its renderer data from the root object's CharacterModel
 * while keeping its own materials.
 */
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
            CharacterModel.RendererInfo[] modelRendererInfos = rootObject.GetComponent<CharacterModel>().baseRendererInfos;
            
            // The copy stops at the shorter of the two arrays: a model with 5 renderers and a skin
            // with 3 entries updates only indices 0 to 2. Each slot keeps its own defaultMaterial,
            // and a mesh replacement gets the renderer at its index only when that index is in
            // range.
            for (int i = 0; i < modelRendererInfos.Length; i++)
            {
                if (i >= rendererInfos.Length)
                {
                    break;
                }
                Material mat = rendererInfos[i].defaultMaterial;
                rendererInfos[i] = modelRendererInfos[i];
                rendererInfos[i].defaultMaterial = mat;

                if(i < meshReplacements.Length)
                {
                    meshReplacements[i].renderer = modelRendererInfos[i].renderer;
                }
            }
        }
    }
}
