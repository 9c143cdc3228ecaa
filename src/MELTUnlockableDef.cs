/*
 * An empty UnlockableDef subclass that only adds an editor menu entry for creating such assets.
 */
using UnityEngine;
using RoR2;

namespace MELTPlugin
{
    [CreateAssetMenu(fileName = "MELTUnlockableDef", menuName = "SyneRel/MELT/MELTUnlockableDef", order = 1)]
    public class MELTUnlockableDef : UnlockableDef
    { 
    }
}
