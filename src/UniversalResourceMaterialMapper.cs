/*
 * Configures the generic resource array mapper for Unity Renderer components and their Material
 * arrays, using the member name "materials".
 */
using UnityEngine;
using PassivePicasso.RainOfStages.Plugin.AssetMapping;

namespace MELTPlugin
{
    public class UniversalResourceMaterialMapper : ResourceAssetArrayMapper<Renderer, Material>
    {
        protected override string MemberName { get => "materials"; }
    }
}
