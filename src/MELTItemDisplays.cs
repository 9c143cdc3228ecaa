/*
 * Builds the item display rules for one character model. RegisterDisplays first fills a shared
 * name-to-prefab map from an ItemDisplayRuleSet loaded through Addressables. It then creates a new
 * ItemDisplayRuleSet, adds one KeyAssetRuleGroup per item or equipment with follower prefabs found
 * by name through LoadDisplay, and hands the finished array to the model. The Lightning equipment
 * alone uses its own clone, capacitorPrefab, whose LimbMatcher is repointed at this rig's
 * right-arm children. GenerateVoidRiftIDRS is separate: it returns an ItemDisplayRuleDict that
 * places one follower object on each of a fixed list of named models.
 */
using R2API;
using RoR2;
using UnityEngine;
using UnityEngine.AddressableAssets;
using System.Collections.Generic;
using RoR2.ContentManagement;
using BepInEx;
using RoR2.ExpansionManagement;


namespace MELTPlugin
{
  /// <summary>
  /// Holds only static members, so every call to RegisterDisplays shares and overwrites the same
  /// list, the same prefab map, the same clone and the same captured equipment defs. Two models set
  /// up one after the other therefore get separate rule sets but draw on one map.
  /// </summary>
  class MELTItemDisplays
  {
    /// <summary>
    /// Set only while RegisterDisplays scans ItemAPI.EquipmentDefinitions, and only when
    /// MELTPlugin.isInstalledGroovyEquipment is true. It stays null, or keeps the value from an
    /// earlier call, when no registered definition has the matching name. The three fields below
    /// follow the same rule, each with its own name string.
    /// </summary>
    public static EquipmentDef groovyEquipmentClayFlowerDef;
    public static EquipmentDef groovyEquipmentGroundZeroDef;
    public static EquipmentDef groovyEquipmentLunarTeleportDef;
    public static EquipmentDef groovyEquipmentOffensiveMicrobotDef;
    /// <summary>
    /// Replaced by a new empty list at the start of every RegisterDisplays call. Its contents are
    /// copied into the rule set with ToArray at the end, so later changes to this list do not reach
    /// a model that is already set up.
    /// </summary>
    public static List<ItemDisplayRuleSet.KeyAssetRuleGroup> list;
    /// <summary>
    /// Clone made in PopulateDisplays and read only by the Lightning equipment rule. When the
    /// source asset does not load, it keeps its previous value, which is null on the first call,
    /// and the Lightning rule then carries null.
    /// </summary>
    public static GameObject capacitorPrefab;
    /// <summary>
    /// Maps a lowercased prefab name to its prefab; PopulateDisplays fills it and LoadDisplay reads
    /// it. Entries are only ever added, never removed, so names found on earlier calls stay
    /// available on later ones.
    /// </summary>
    private static Dictionary<string, GameObject> itemDisplayPrefabs = new Dictionary<string, GameObject>();

    /// <summary>
    /// Gives the given CharacterModel a fresh rule set. PopulateDisplays must run before any group
    /// is built, because LoadDisplay reads the map it fills and the Lightning rule reads
    /// capacitorPrefab; if the groups were built first, every follower prefab would be null. After
    /// that, groups are appended to list in a fixed order and copied to the model in one assignment
    /// at the end.
    /// </summary>
    public static void RegisterDisplays(CharacterModel model)
    {
      // Both Addressables loads inside this call wait for completion, so RegisterDisplays blocks
      // until the source rule set and the lightning prefab are ready.
      PopulateDisplays();
                  
      // Create ItemDisplayRuleSet
      ItemDisplayRuleSet MELTItemDisplayRuleSet = ScriptableObject.CreateInstance<ItemDisplayRuleSet>();
      // The name is set on this ScriptableObject instance only; nothing in this file later looks
      // the set up by this name.
      MELTItemDisplayRuleSet.name = "idrsMEL-T";
      // A new list replaces the one from the previous call rather than clearing it, so any
      // reference kept to the old list still sees the old groups.
      list = new List<ItemDisplayRuleSet.KeyAssetRuleGroup>();

      // Walks every equipment definition registered through ItemAPI. The flag test sits inside the
      // loop, so with the flag false the loop still runs once per definition but changes nothing.
      for (int j = 0; j < ItemAPI.EquipmentDefinitions.Count; j++)
      {
      
     
      if(MELTPlugin.isInstalledGroovyEquipment)
      {

              // Matching uses the exact EquipmentDef.name string, case included. If two
              // definitions share one of these names, the field ends up holding the later one in
              // list order; names outside the four cases are ignored.
              switch (ItemAPI.EquipmentDefinitions[j].EquipmentDef.name)
          {
              case "EQUIPMENT_CLAYFLOWER":
              // Each case stores a reference to the definition held in ItemAPI's list; no new
              // definition is created here.
              groovyEquipmentClayFlowerDef = ItemAPI.EquipmentDefinitions[j].EquipmentDef;
              break;
                  
              case "EQUIPMENT_GROUNDZERO":
              groovyEquipmentGroundZeroDef = ItemAPI.EquipmentDefinitions[j].EquipmentDef;
              break;
              
              case "EQUIPMENT_LUNARTELEPORT":
              groovyEquipmentLunarTeleportDef = ItemAPI.EquipmentDefinitions[j].EquipmentDef;
              break;
              
              case "EQUIPMENT_OFFENSIVEMICROBOT":
              groovyEquipmentOffensiveMicrobotDef = ItemAPI.EquipmentDefinitions[j].EquipmentDef;
              break;
              
              
          }
      }
      }
      
      

      // From here on, every group pairs one key asset, item or equipment, with an array of rules.
      // A ParentedPrefab rule places followerPrefab under the named child of the model at
      // localPos, localAngles (Euler degrees) and localScale, all relative to that child. Because
      // the prefab comes from LoadDisplay, the string must match a follower prefab name in the
      // loaded rule set, case ignored, or the rule carries null. Here the wings sit on Body,
      // behind its origin at z -0.0446, with an X tilt of -16.16 degrees, since 343.8398 is 360
      // minus 16.1602.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Equipment.Jetpack,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayBugWings"),
              childName = "Body",
              localPos = new Vector3(0f, 0.0192f, -0.0446f),
              localAngles = new Vector3(343.8398f, 356.1478f, 3.4988f),
              localScale = new Vector3(0.035f, 0.035f, 0.035f)
            }
          }
        }
      });
      
      // Gold Gat
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Equipment.GoldGat,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // Scale (0.03, 0.02, 0.02) makes the gun 1.5 times as long on X as on Y or Z. The
              // 180 degree Y angle turns it half way round about Waist's vertical axis, and the
              // offset is straight up, 0.1 on Y.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayGoldGat"),
              childName = "Waist",
              localPos = new Vector3(0f, 0.1f, 0f),
              localAngles = new Vector3(0f, 180f, 0f),
              localScale = new Vector3(0.03f, 0.02f, 0.02f)
            }
          }
        }
      });
      
      // BFG
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Equipment.BFG,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // The 90 degree Y turn lays the prefab sideways on Waist. The small -0.016 X offset
              // moves it just off the waist centre line, and the scale is uniform at 0.04.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayBFG"),
              childName = "Waist",
              localPos = new Vector3(-0.016f, 0.0621f, 0f),
              localAngles = new Vector3(0f, 90f, 0f),
              localScale = new Vector3(0.04f, 0.04f, 0.04f)
            }
          }
        }
      });
      
      // A 270 degree X angle is the same as -90, so the glasses are tipped a quarter turn about X
      // relative to Head. They sit 0.048 up and 0.0185 back from the Head origin.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.CritGlasses,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayGlasses"),
              childName = "Head",
              localPos = new Vector3(0f, 0.048f, -0.0185f),
              localAngles = new Vector3(270f, 0f, 0f),
              localScale = new Vector3(0.06f, 0.06f, 0.06f)
            }
          }
        }
      });
      
      // The cluster sits on Body, slightly to +X at 0.017 and back at z -0.0499. The Z angle of
      // 0.0001 is too small to change the pose; only the X and Y turns matter.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.Syringe,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplaySyringeCluster"),
              childName = "Body",
              localPos = new Vector3(0.017f, 0.0283f, -0.0499f),
              localAngles = new Vector3(81.2369f, 139.3984f, 0.0001f),
              localScale = new Vector3(0.03f, 0.03f, 0.03f)
            }
          }
        }
      });
      
      // Behemoth
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.Behemoth,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // Placed on the left elbow. Scale (0.012, 0.01, 0.012) squashes the prefab on Y to
              // about 83 percent of its X and Z size, because 0.01 / 0.012 is 0.833.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayBehemoth"),
              childName = "ElbowL",
              localPos = new Vector3(0.0273f, 0.0711f, 0.0015f),
              localAngles = new Vector3(0f, 90f, 0f),
              localScale = new Vector3(0.012f, 0.01f, 0.012f)
            }
          }
        }
      });
      
      // Missile
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.Missile,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // With all angles zero, the launcher keeps the prefab's own orientation relative to
              // Body. Only its position changes, moving it out to +X 0.0643 and up to 0.0919.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayMissileLauncher"),
              childName = "Body",
              localPos = new Vector3(0.0643f, 0.0919f, -0.0096f),
              localAngles = new Vector3(0f, 0f, 0f),
              localScale = new Vector3(0.015f, 0.015f, 0.015f)
            }
          }
        }
      });
      
      // Scale 0.1 is several times the 0.015 to 0.035 used by nearby Body entries. Scales here
      // belong to each prefab, so a value cannot be copied from one entry to another and give the
      // same size.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.Dagger,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayDagger"),
              childName = "Body",
              localPos = new Vector3(0.03214f, 0.05335f, -0.0369f),
              localAngles = new Vector3(282.9483f, 36.8018f, 342.6380f),
              localScale = new Vector3(0.1f, 0.1f, 0.1f)
            }
          }
        }
      });
      
      // One key, two rules: a prefab rule and a limb mask, listed in the same group so both take
      // effect together for this item.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.Hoof,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // The first rule places the hoof on LegL. The second is a LimbMask rule with a null
              // prefab and zero transforms; only limbMask matters there, naming LimbFlags.LeftCalf
              // as the limb the model hides. The prefab's child and the mask are set separately,
              // so moving the hoof to another child leaves the mask where it is.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayHoof"),
              childName = "LegL",
              localPos = new Vector3(-0.00016f, 0.02401f, 0.00926f),
              localAngles = new Vector3(282.8241f, 178.8655f, 180.5647f),
              localScale = new Vector3(0.019f, 0.019f, 0.018f)
            },
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.LimbMask,
              followerPrefab = null,
              childName = "LegL",
              localPos = Vector3.zero,
              localAngles = Vector3.zero,
              localScale = Vector3.zero,
              limbMask = LimbFlags.LeftCalf
            }
          }
        }
      });
      
      // Ukelele
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.ChainLightning,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // Attached to ElbowR at -X 0.023, with a 270 degree Y turn, which is -90, swinging
              // it a quarter turn about Y. The uniform scale is 0.1.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayUkulele"),
              childName = "ElbowR",
              localPos = new Vector3(-0.023f, 0.0453f, 0f),
              localAngles = new Vector3(0f, 270f, 0f),
              localScale = new Vector3(0.1f, 0.1f, 0.1f)
            }
          }
        }
      });
      
      // Mask
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.GhostOnKill,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // The angles (274.2556, 325.5267, 359.2218) are roughly (-85.7, -34.5, -0.8)
              // degrees. The mask is tipped nearly a quarter turn on X and turned about a tenth of
              // a turn on Y, while the Z turn is almost nil.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayMask"),
              childName = "Head",
              localPos = new Vector3(-0.0051f, 0.0444f, -0.015f),
              localAngles = new Vector3(274.2556f, 325.5267f, 359.2218f),
              localScale = new Vector3(0.0768f, 0.0768f, 0.0768f)
            }
          }
        }
      });
      
      // The uniform scale of 0.01 is among the smaller Body scales here. The prefab sits at +X
      // 0.0588 and back at z -0.0407, with all three angles between 335 and 349, so each axis
      // turns by only 11 to 25 degrees.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.Mushroom,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayMushroom"),
              childName = "Body",
              localPos = new Vector3(0.0588f, 0.0573f, -0.0407f),
              localAngles = new Vector3(335.0793f, 348.0105f, 341.5945f),
              localScale = new Vector3(0.01f, 0.01f, 0.01f)
            }
          }
        }
      });
      
      // Scale is 0.0817 on X and Z but 0.0676 on Y, about 83 percent, so the pelt is flattened on
      // Y. The 180 degree turns on Y and Z, together with the X tilt of 290.228 (-69.8 degrees),
      // set its facing on Head.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.AttackSpeedOnCrit,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayWolfPelt"),
              childName = "Head",
              localPos = new Vector3(0.0f, 0.0295f, -0.0264f),
              localAngles = new Vector3(290.228f, 180f, 180f),
              localScale = new Vector3(0.0817f, 0.0676f, 0.0817f)
            }
          }
        }
      });
      
      // Tri-tip
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.BleedOnHit,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // Sits in front of HandL at z 0.0405 and is flipped 180 degrees about Z. The X
              // offset is zero, so it stays centred on the hand.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayTriTip"),
              childName = "HandL",
              localPos = new Vector3(0.0f, 0.0212f, 0.0405f),
              localAngles = new Vector3(0f, 0f, 180f),
              localScale = new Vector3(0.0682f, 0.0682f, 0.0682f)
            }
          }
        }
      });
      
      // Warbanner
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.WardOnLevel,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // Placed on Waist at -X 0.0347 and tipped 270 degrees, that is -90, about X. The
              // uniform scale is 0.06.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayWarbanner"),
              childName = "Waist",
              localPos = new Vector3(-0.0347f, 0.0415f, 0f),
              localAngles = new Vector3(270f, 0f, 0f),
              localScale = new Vector3(0.06f, 0.06f, 0.06f)
            }
          }
        }
      });
      
      // On ArmR. The angles (272.9023, 180, 90) tip the scythe almost -90 degrees on X and then
      // turn it on Y and Z. The scale of 0.0286 is uniform.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.HealOnCrit,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayScythe"),
              childName = "ArmR",
              localPos = new Vector3(-0.0177f, 0.0489f, 0.0100f),
              localAngles = new Vector3(272.9023f, 180f, 90f),
              localScale = new Vector3(0.0286f, 0.0286f, 0.0286f)
            }
          }
        }
      });
      
      // The snail sits on Body, toward -X at -0.0519 and back at -0.0403. It shares the 0.01 scale
      // used for the mushroom on the opposite side, at +X 0.0588.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.HealWhileSafe,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplaySnail"),
              childName = "Body",
              localPos = new Vector3(-0.0519f, 0.0529f, -0.0403f),
              localAngles = new Vector3(324.0561f, 63.7166f, 339.8578f),
              localScale = new Vector3(0.01f, 0.01f, 0.01f)
            }
          }
        }
      });
      
      // On Head, offset to +X 0.0259 and back at -0.0392. The three angles, each 21 to 39 degrees
      // away from a whole turn, give a mixed tilt on all axes.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.Clover,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayClover"),
              childName = "Head",
              localPos = new Vector3(0.0259f, 0.0475f, -0.0392f),
              localAngles = new Vector3(336.399f, 39.4241f, 322.2009f),
              localScale = new Vector3(0.07f, 0.07f, 0.07f)
            }
          }
        }
      });
      
      // Aegis
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.BarrierOnOverHeal,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // On ArmL. The Y angle 261.0001 and the Z angle 0.0001 differ from 261 and 0 by
              // amounts too small to affect placement.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayAegis"),
              childName = "ArmL",
              localPos = new Vector3(0.0168f, 0.0117f, 0.0027f),
              localAngles = new Vector3(78.3665f, 261.0001f, 0.0001f),
              localScale = new Vector3(0.04f, 0.04f, 0.04f)
            }
          }
        }
      });
      
      // A scale of 0.2 on Head, more than three times the 0.06 used for the glasses on the same
      // child. This shows that each prefab has its own native size.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.GoldOnHit,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayBoneCrown"),
              childName = "Head",
              localPos = new Vector3(0.0f, 0.0124f, -0.0158f),
              localAngles = new Vector3(272.443f, 180f, 180f),
              localScale = new Vector3(0.2f, 0.2f, 0.2f)
            }
          }
        }
      });
      
      // On LegL, turned 270 degrees (-90) about Y with a 3 degree X tilt. The uniform scale is
      // 0.05.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.SprintArmor,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayBuckler"),
              childName = "LegL",
              localPos = new Vector3(-0.008f, 0.0346f, 0.001f),
              localAngles = new Vector3(3f, 270f, 0f),
              localScale = new Vector3(0.05f, 0.05f, 0.05f)
            }
          }
        }
      });
      
         // Iceirng
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.IceRing,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // The only entry on FingerIndex; together with the fire ring on FingerRing, these
              // are the only finger children used in this set. Both rings share scale (0.065,
              // 0.065, 0.08), about 23 percent longer on Z, and the same 90 degree X turn. They
              // differ only in the Y offset: 0.0085 here against 0.0139.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayIceRing"),
              childName = "FingerIndex",
              localPos = new Vector3(0.0f, 0.0085f, 0.0f),
              localAngles = new Vector3(90f, 0.0f, 0.0f),
              localScale = new Vector3(0.065f, 0.065f, 0.08f)
            }
          }
        }
      });
      
      // Firering
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.FireRing,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // The numbers match the ice ring apart from y 0.0139 and the child, FingerRing
              // instead of FingerIndex, so changing one ring's scale without the other makes the
              // pair mismatch.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayFireRing"),
              childName = "FingerRing",
              localPos = new Vector3(0.0f, 0.0139f, 0.0f),
              localAngles = new Vector3(90f, 0.0f, 0.0f),
              localScale = new Vector3(0.065f, 0.065f, 0.08f)
            }
          }
        }
      });
      
      // Two copies of one prefab on Body, mirrored by position only. X is -0.05513 and +0.05513,
      // while the angles and scale are identical, so neither copy is flipped the way the
      // negative-scale pairs further down are.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.UtilitySkillMagazine,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayAfterburnerShoulderRing"),
              childName = "Body",
              localPos = new Vector3(-0.05513f, 0.03627f, -0.00419f),
              localAngles = new Vector3(62.98381f, 0f, 0f),
              localScale = new Vector3(0.20729f, 0.20729f, 0.20729f)
            },
             new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayAfterburnerShoulderRing"),
              childName = "Body",
              localPos = new Vector3(0.05513f, 0.03627f, -0.00419f),
              localAngles = new Vector3(62.98381f, 0f, 0f),
              localScale = new Vector3(0.20729f, 0.20729f, 0.20729f)
            }
          }
        }
      });
      
      // On Head with the offset mostly along Z at 0.07439 and a 270 degree (-90) X turn. The scale
      // of 0.16534 is uniform.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.JumpBoost,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayWaxBird"),
              childName = "Head",
              localPos = new Vector3(-0.00148f, 0.01415f, 0.07439f),
              localAngles = new Vector3(270f, 0f, 0f),
              localScale = new Vector3(0.16534f, 0.16534f, 0.16534f)
            }
          }
        }
      });
      
      // warhammer
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.ArmorReductionOnHit,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // On HandR. The Z scale of 0.035 is 87.5 percent of the 0.04 on X and Y, and the 90
              // degree Z turn rolls the hammer a quarter turn.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayWarhammer"),
              childName = "HandR",
              localPos = new Vector3(0.005f, -0.00558f, 0.03438f),
              localAngles = new Vector3(0f, 0f, 90f),
              localScale = new Vector3(0.04f, 0.04f, 0.035f)
            }
          }
        }
      });
      
      // Diamond
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.NearbyDamageBonus,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // On HandL with all angles zero, so the prefab keeps its own orientation. It is
              // moved slightly down at -0.0117 and forward at 0.0393.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayDiamond"),
              childName = "HandL",
              localPos = new Vector3(-0.0024f, -0.0117f, 0.0393f),
              localAngles = new Vector3(0f, 0f, 0f),
              localScale = new Vector3(0.015f, 0.015f, 0.015f)
            }
          }
        }
      });
      
      // metallicplating
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.ArmorPlate,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // On LegL. The X scale of 0.045 is 90 percent of the 0.05 on Y and Z. The angles
              // (90, 174.2476, 0) stand the plate up and turn it almost half way round Y.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayRepulsionArmorPlate"),
              childName = "LegL",
              localPos = new Vector3(0.00115f, 0.03254f, 0.01881f),
              localAngles = new Vector3(90f, 174.2476f, 0f),
              localScale = new Vector3(0.045f, 0.05f, 0.05f)
            }
          }
        }
      });
      
    
      // An equipment key, not an item. The rack sits on Body behind the origin at z -0.0614, with
      // angles (90, 180, 0) and a scale of 0.1.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Equipment.CommandMissile,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayMissileRack"),
              childName = "Body",
              localPos = new Vector3(0.0f, 0.055f, -0.0614f),
              localAngles = new Vector3(90f, 180f, 0f),
              localScale = new Vector3(0.1f, 0.1f, 0.1f)
            }
          }
        }
      });
      
      // Two rules using the same prefab name, so LoadDisplay returns the same stored prefab for
      // both, and both copies hang from Head.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.Feather,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule 
            {
              // The two feathers are placed 0.001 to 0.006 apart on each axis with different
              // angles. The Z scale of 0.0003 is one tenth of the 0.003 on X and Y, which flattens
              // each feather.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayFeather"),                
              childName = "Head",
              localPos = new Vector3(0.0267f, -0.0233f, -0.024f),
              localAngles = new Vector3(309.3302f, 107.9821f, 196.9579f),
              localScale = new Vector3(0.003f, 0.003f, 0.0003f)
            },
            new ItemDisplayRule 
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayFeather"),                
              childName = "Head",
              localPos = new Vector3(0.0257f, -0.0273f, -0.0181f),
              localAngles = new Vector3(326.0682f, 170.5184f, 150.3848f),
              localScale = new Vector3(0.003f, 0.003f, 0.0003f)
            }
          }
        }
      });
      
      // On ElbowR, moved back at z -0.03743. The angles (354.178, 0, 180) flip it about Z and tilt
      // it about 5.8 degrees on X.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.Crowbar,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {                
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayCrowbar"),                
              childName = "ElbowR",
              localPos = new Vector3(0.006f, 0.04402f, -0.03743f),
              localAngles = new Vector3(354.178f, 0.0f , 180.0f),
              localScale = new Vector3(0.04331f, 0.04331f, 0.04331f)              
            }
          }
        }
      });
      
      // One boot per foot, FootR then FootL, with identical numbers. Each rule is relative to its
      // own foot, so no negative scale is needed here, unlike pairs that share one child.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.FallBoots,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayGravBoots"),
              childName = "FootR",
              localPos = new Vector3(0.0f, -0.0101f, 0.0f),
              localAngles = new Vector3(0f, 0f, 180f),
              localScale = new Vector3(0.0501f,0.0501f,0.0501f)
            },
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayGravBoots"),
              childName = "FootL",
              localPos = new Vector3(0.0f, -0.0101f, 0.0f),
              localAngles = new Vector3(0f, 0f, 180f),
              localScale = new Vector3(0.0501f,0.0501f,0.0501f)
            }
          }
        }
      });
      
      // On Body toward -X at -0.06. The X angle of 278.608 (-81.4 degrees) and Y of 270 (-90)
      // stand the prefab on end along that side.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.ExecuteLowHealthElite,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayGuillotine"),
              childName = "Body",
              localPos = new Vector3(-0.06f, 0.037f, 0.0256f),
              localAngles = new Vector3(278.608f, 270f, 0f),
              localScale = new Vector3(0.03f, 0.03f, 0.03f)
            }
          }
        }
      });
      
      // On Body at -X 0.0648, turned 90 on Y and 270 (-90) on Z. The uniform scale is 0.025.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.EquipmentMagazine,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayBattery"),
              childName = "Body",
              localPos = new Vector3(-0.0648f, 0.0387f, -0.0195f),
              localAngles = new Vector3(0f, 90f, 270f),
              localScale = new Vector3(0.025f, 0.025f, 0.025f)
            }
          }
        }
      });
      
      // One key with two horn rules on the same child, Head; their positions and scale signs
      // mirror each other.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.NovaOnHeal,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {              
            new ItemDisplayRule
            {
              // The second horn sits at x +0.0175 against -0.0175 and has an X scale of -0.1. That
              // negative scale mirrors the prefab across its X axis, so one model gives both a
              // left and a right horn.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayDevilHorns"),
              childName = "Head",
              localPos = new Vector3(-0.0175f, 0.0376f, -0.0023f),
              localAngles = new Vector3(0f, 180f, 0f),
              localScale = new Vector3(0.1f, 0.1f, 0.1f)
            },
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayDevilHorns"),
              childName = "Head",
              localPos = new Vector3(0.0175f, 0.0376f, -0.0023f),
              localAngles = new Vector3(0f, 180f, 0f),
              localScale = new Vector3(-0.1f, 0.1f, 0.1f)
            }
              
          }
        }
      });         
      
      // On Waist with angles (0, 180, 180), which turns the prefab half a turn on both Y and Z.
      // The uniform scale is 0.14303.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.Infusion,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayInfusion"),
              childName = "Waist",
              localPos = new Vector3(-0.0189f, 0.0401f, -0.0452f),
              localAngles = new Vector3(0f, 180f, 180f),
              localScale = new Vector3(0.14303f, 0.14303f, 0.14303f)
            }
          }
        }
      });
      
      // medkit
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.Medkit,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // On Waist, offset mainly upward at 0.0592. The X tilt of 311.1017 (-48.9 degrees),
              // plus turns of 90 on Y and 180 on Z, sets its facing.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayMedkit"),
              childName = "Waist",
              localPos = new Vector3(-0.0241f, 0.0592f, 0.00455f),
              localAngles = new Vector3(311.1017f, 90f, 180f),
              localScale = new Vector3(0.11848f, 0.11848f, 0.11848f)
            }
          }
        }
      });
      
      // Bandolier
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.Bandolier,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // On Body with the smallest offsets of the Body entries near it, all under 0.014.
              // The angles (86.5519, 270, 270) stand it up and turn it a quarter turn back on both
              // Y and Z.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayBandolier"),
              childName = "Body",
              localPos = new Vector3(0.0032f, 0.0080f, 0.0139f),
              localAngles = new Vector3(86.5519f, 270f, 270f),
              localScale = new Vector3(0.0988f, 0.0988f, 0.0988f)
            }
          }
        }
      });
      
      // On Body with no rotation. The scale of 0.07363 is uniform, and the offsets are written to
      // six decimals, which has no effect on the values.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.BounceNearby,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayHook"),
              childName = "Body",
              localPos = new Vector3(-0.025420f, 0.066200f, -0.044200f),
              localAngles = new Vector3(0f, 0f, 0f),
              localScale = new Vector3(0.073630f, 0.073630f, 0.073630f)
            }
          }
        }
      });
      
      // On KneeR, the right knee, turned 90 on Y and Z with an X tilt of 78.4. The uniform scale
      // is 0.14371.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.IgniteOnKill,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayGasoline"),
              childName = "KneeR",
              localPos = new Vector3(-0.031620f, 0.050360f, 0.019160f),
              localAngles = new Vector3(78.417140f, 90f, 90f),
              localScale = new Vector3(0.143710f, 0.143710f, 0.143710f)
            }
          }
        }
      });
      
      // On ElbowR, with angles (270, 90, 0) that tip the grenade -90 on X and a quarter turn on Y.
      // The uniform scale is 0.15.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.StunChanceOnHit,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayStunGrenade"),
              childName = "ElbowR",
              localPos = new Vector3(0.0165f, 0.0388f, -0.0097f),
              localAngles = new Vector3(270f, 90f, 0f),
              localScale = new Vector3(0.15f, 0.15f, 0.15f)
            }
          }
        }
      });
      
      // On Waist. The angles (345.9383, 176.8598, 352.8381) are about (-14.1, 176.9, -7.2)
      // degrees, close to a plain half turn on Y.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.Firework,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayFirework"),
              childName = "Waist",
              localPos = new Vector3(-0.0339f, 0.0544f, -0.0115f),
              localAngles = new Vector3(345.9383f, 176.8598f, 352.8381f),
              localScale = new Vector3(0.06113f, 0.06113f, 0.06113f)
            }
          }
        }
      });
      
      // On Waist, turned 180 on Y and about -90 on Z, because 269.9999 is 360 minus 90.0001. The X
      // tilt is 25 degrees.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.LunarDagger,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayLunarDagger"),
              childName = "Waist",
              localPos = new Vector3(-0.033f, 0.022f, 0.0305f),
              localAngles = new Vector3(24.9899f, 180f, 269.9999f),
              localScale = new Vector3(0.0877f, 0.0877f, 0.0877f)
            }
          }
        }
      });
      
       // Knurl
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.Knurl,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // On Body toward -X and forward at z 0.0403. A Z angle of 239.8516 rolls it about
              // 120 degrees the other way, since it is 360 minus 120.1484.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayKnurl"),
              childName = "Body",
              localPos = new Vector3(-0.048f, 0.0588f, 0.0403f),
              localAngles = new Vector3(6.3561f, 2.42f, 239.8516f),
              localScale = new Vector3(0.015f, 0.015f, 0.015f)
            }
          }
        }
      });
      
      // On Body at -X 0.0388, close to the origin on Y and Z. It is tipped -90 on X and turned
      // 314.6 (-45.4) on Y.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.BeetleGland,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayBeetleGland"),
              childName = "Body",
              localPos = new Vector3(-0.038800f, 0.005000f, 0.002800f),
              localAngles = new Vector3(270f, 314.6026f, 0f),
              localScale = new Vector3(0.02f, 0.02f, 0.02f)
            }
          }
        }
      });
      
       // Energydrink
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.SprintBonus,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // On Body at -X 0.0589, turned 90 about Y and 40 about Z. The uniform scale is 0.06.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplaySoda"),
              childName = "Body",
              localPos = new Vector3(-0.0589f, 0.0215f, -0.0192f),
              localAngles = new Vector3(0f, 90f, 40f),
              localScale = new Vector3(0.06f, 0.06f, 0.06f)
            }
          }
        }
      });
      
      // On ElbowR, nearly at the elbow's height (y 0.0004) and back at -0.0226, with a 347 (-13)
      // degree X tilt.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.SecondarySkillMagazine,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayDoubleMag"),
              childName = "ElbowR",
              localPos = new Vector3(0.0079f, 0.0004f, -0.0226f),
              localAngles = new Vector3(347.0112f, 0f, 0f),
              localScale = new Vector3(0.01f, 0.01f, 0.01f)
            }
          }
        }
      });
      
      // On Waist, offset +X and forward at z 0.0424, and turned 180 on both Y and Z. The uniform
      // scale is 0.05.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.StickyBomb,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayStickyBomb"),
              childName = "Waist",
              localPos = new Vector3(0.026200f, 0.032400f, 0.042400f),
              localAngles = new Vector3(0f, 180f, 180f),
              localScale = new Vector3(0.05f, 0.05f, 0.05f)
            }
          }
        }
      });              
      
      // On Waist with all angles zero, so the key keeps the prefab's own orientation. Its 0.18
      // scale is large compared with its neighbours, as this prefab needs.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.TreasureCache,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayKey"),
              childName = "Waist",
              localPos = new Vector3(0.020500f, 0.026500f, -0.034700f),
              localAngles = new Vector3(0f, 0f, 0f),
              localScale = new Vector3(0.18f, 0.18f, 0.18f)
            }
          }
        }
      });
      
      // On ElbowL, raised to y 0.07143, with angles (90, 270, 0) that stand it up and turn it -90
      // on Y.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.BossDamageBonus,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule 
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayAPRound"),                
              childName = "ElbowL",
              localPos = new Vector3(-0.018930f, 0.071430f, 0.009230f),
              localAngles = new Vector3(90f, 270f, 0f),
              localScale = new Vector3(0.12f, 0.12f, 0.12f)              
            }
          }
        }
      });
      
       // Baubles
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.SlowOnHit,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // On Waist toward -X and forward. It is flipped 180 on Z and turned 13.7 degrees on
              // Y.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayBauble"),
              childName = "Waist",
              localPos = new Vector3(-0.0586f, 0.0779f, 0.0434f),
              localAngles = new Vector3(0f, 13.7468f, 180f),
              localScale = new Vector3(0.05f, 0.05f, 0.05f)
            }
          }
        }
      });
      
       // Twin hippo
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.ExtraLife,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // On Body at +X 0.0667, turned 38.5 degrees on Y with no other rotation. The uniform
              // scale is 0.04.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayHippo"),
              childName = "Body",
              localPos = new Vector3(0.0667f, 0.0511f, 0.0207f),
              localAngles = new Vector3(0f, 38.4937f, 0f),
              localScale = new Vector3(0.04f, 0.04f, 0.04f)
            }
          }
        }
      });
      
      // Scale (0.08, 0.03, 0.08) makes Y 37.5 percent of X and Z, so the prefab is heavily
      // flattened on Body. With zero angles it keeps its own facing.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.KillEliteFrenzy,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayBrainstalk"),
              childName = "Body",
              localPos = new Vector3(0f, 0.04500f, 0.000500f),
              localAngles = new Vector3(0f, 0f, 0f),
              localScale = new Vector3(0.0800f, 0.0300f, 0.0800f)
            }
          }
        }
      });
      
      // Repeater
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.RepeatHeal,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // Raised to y 0.1243, about twice the height of most Body entries here. It is turned
              // about 91 on Y and 55 on Z.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayCorpseFlower"),
              childName = "Body",
              localPos = new Vector3(-0.017100f, 0.124300f, 0.046400f),
              localAngles = new Vector3(0.5750f, 90.8215f, 55.0114f),
              localScale = new Vector3(0.05f, 0.05f, 0.05f)
            }
          }
        }
      });

      // Fossil
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.AutoCastEquipment,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // On Waist. The angles (61.85, 195.83, 180) tip it on X, give it a little over a
              // half turn on Y, and flip it on Z.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayFossil"),
              childName = "Waist",
              localPos = new Vector3(0.029820f, 0.040290f, -0.036490f),
              localAngles = new Vector3(61.853710f, 195.8337f, 180f),
              localScale = new Vector3(0.14701f, 0.14701f, 0.14701f)
            }
          }
        }
      });
      
      // Antler
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.IncreaseHealing,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {                          
            new ItemDisplayRule
            {
              // Two antlers on Head at x -0.0285 and +0.0285 with the same angles. The first
              // negates its X scale and the second negates its Z scale, so each copy is mirrored
              // on a different axis rather than both on X.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayAntler"),
              childName = "Head",
              localPos = new Vector3(-0.0285f, 0.0410f, -0.0154f),
              localAngles = new Vector3(0f, 270f, 90f),
              localScale = new Vector3(-0.05f, 0.05f, 0.05f)
            },
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayAntler"),
              childName = "Head",
              localPos = new Vector3(0.0285f, 0.0410f, -0.0154f),
              localAngles = new Vector3(0f, 270f, 90f),
              localScale = new Vector3(0.05f, 0.05f, -0.05f)
            }
              
          }
        }
      });
      
      // On Body at +X 0.0516 and forward at 0.0355. All three angles are non-trivial, giving a
      // compound tilt. The scale is 0.05.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.TitanGoldDuringTP,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayGoldHeart"),
              childName = "Body",
              localPos = new Vector3(0.0516f, 0.0522f, 0.0355f),
              localAngles = new Vector3(13.6843f, 245.3251f, 263.7971f),
              localScale = new Vector3(0.05f, 0.05f, 0.05f)
            }
          }
        }
      });
      
      // Broken mask
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.SprintWisp,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // On ArmR, slightly back at z -0.0141, and flipped half a turn on Y and Z.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayBrokenMask"),                
              childName = "ArmR",
              localPos = new Vector3(0.0f, 0.0103f, -0.0141f),
              localAngles = new Vector3(0f, 180.0f, 180.0f),
              localScale = new Vector3(0.0266f, 0.0266f, 0.0266f)
            }
          }
        }
      });
      
       // Brooch
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.BarrierOnKill,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // On Body, offset -X and forward at z 0.0444, with an X tilt of 81.45 and no other
              // rotation.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayBrooch"),
              childName = "Body",
              localPos = new Vector3(-0.025100f, 0.052100f, 0.044400f),
              localAngles = new Vector3(81.45f, 0f, 0f),
              localScale = new Vector3(0.1f, 0.1f, 0.1f)
            }
          }
        }
      });
      
      // On ArmR. The Z scale of 0.1 is twice the 0.05 on X and Y, stretching the flower along Z.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.TPHealingNova,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayGlowFlower"),
              childName = "ArmR",
              localPos = new Vector3(-0.00034f, 0.0352f, -0.00745f),
              localAngles = new Vector3(351.2587f, 170.5972f, 350.2822f),
              localScale = new Vector3(0.05f, 0.05f, 0.1f)
            }
          }
        }
      });
      
      // On Head, with a Z scale of -0.08 that mirrors the prefab along Z. The turns of 90 on Z and
      // about 103 on Y set its direction.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.LunarUtilityReplacement,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayBirdFoot"),
              childName = "Head",
              localPos = new Vector3(0.0328f, 0.0052f, -0.0087f),
              localAngles = new Vector3(0f, 102.9794f, 90f),
              localScale = new Vector3(0.08f, 0.08f, -0.08f)
            }
          }
        }
      });
      
      // On ElbowR, with a different value on each scale axis: 0.0946, 0.1091 and 0.078. The prefab
      // is stretched most on Y and least on Z.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.Thorns,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
                new ItemDisplayRule
            {                
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayRazorwireLeft"),

              childName = "ElbowR",
              localPos = new Vector3(-0.0048f, 0.016f, 0.0023f),
              localAngles = new Vector3(288.2819f, 84.3074f, 62.7385f),
              localScale = new Vector3(0.0946f, 0.1091f, 0.078f)
            }
          }
        }
      });
      
      // On Head, turned 90 on Y and 180 on Z. The Z scale of 0.03016 is about 1.3 percent under
      // the 0.03055 on X and Y.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.LunarPrimaryReplacement,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {                          
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayBirdEye"),
              childName = "Head",
              localPos = new Vector3(0f, 0.04778f, -0.01042f),
              localAngles = new Vector3(0f, 90f, 180f),
              localScale = new Vector3(0.03055f, 0.03055f, 0.03016f)
            }
          }
        }
      });
      
      // On ArmR. As with the eye, Z is scaled slightly less, 0.12576 against 0.12739, and the Z
      // angle is 215.4.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.LunarSecondaryReplacement,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayBirdClaw"),
              childName = "ArmR",
              localPos = new Vector3(0.00175f, 0.07853f, 0.02284f),
              localAngles = new Vector3(0f, 270f, 215.3765f),
              localScale = new Vector3(0.12739f, 0.12739f, 0.12576f)
            }
          }
        }
      });
      
      // The offsets are large next to other Body entries, at x -0.16649, y 0.15721 and z -0.12281,
      // and the scale of 0.35 is among the largest on Body.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.LunarSpecialReplacement,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayBirdHeart"),
              childName = "Body",
              localPos = new Vector3(-0.16649f, 0.15721f, -0.12281f),
              localAngles = new Vector3(338.29f, 329.0113f, 76.0281f),
              localScale = new Vector3(0.35f, 0.35f, 0.35f)
            }
          }
        }
      });
      
      // The offsets (-0.594, -0.587, -1.026) are roughly ten to twenty times the typical Body
      // offsets of about 0.05 in this set, while the scale is 0.29925.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.LightningStrikeOnHit,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayChargedPerforator"),
              childName = "Body",
              localPos = new Vector3(-0.594f, -0.587f, -1.026f),
              localAngles = new Vector3(298.3248f, 79.19433f, 282.2336f),
              localScale = new Vector3(0.29925f, 0.29925f, 0.29925f)
            }
          }
        }
      });
      
       // Egg
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.ParentEgg,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // On Body at +X 0.04945 and forward at 0.06136, with a small compound tilt. The
              // uniform scale is 0.01846.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayParentEgg"),
              childName = "Body",
              localPos = new Vector3(0.049450f, 0.028570f, 0.061360f),
              localAngles = new Vector3(343.4333f, 316.3001f, 2.38962f),
              localScale = new Vector3(0.01846f, 0.01846f, 0.01846f)
            }
          }
        }
      });
      
      // Jellyguts
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.NovaOnLowHealth,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // The Y scale of -0.0138 mirrors the prefab across its Y axis, flipping it upside
              // down, while X and Z stay positive.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayJellyGuts"),
              childName = "Body",
              localPos = new Vector3(-0.06110f, 0.042200f, -0.051300f),
              localAngles = new Vector3(354.5427f, 46.6606f, 352.7391f),
              localScale = new Vector3(0.01380f, -0.01380f, 0.01380f)
            }
          }
        }
      });
      
      // The only entry on the Neck child, which sits very close to that child's origin, all
      // offsets under 0.02. The scale of 0.2 is uniform.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.LunarTrinket,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayBeads"),
              childName = "Neck",
              localPos = new Vector3(0.000400f, 0.019600f, -0.004200f),
              localAngles = new Vector3(355.4320f, 81.2536f, 274.3815f),
              localScale = new Vector3(0.2f, 0.2f, 0.2f)
            }
          }
        }
      });
      
        // interstellar teaplant
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.Plant,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // The multiplication by 1f leaves the vector unchanged, so the effective scale is
              // 0.012 on every axis.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayInterstellarDeskPlant"),
              childName = "Body",
              localPos = new Vector3(0.041400f, 0.068200f, -0.043300f),
              localAngles = new Vector3(270f, 308.0128f, 0f),
              localScale = new Vector3(0.012f, 0.012f, 0.012f) * 1f
            }            
          }
        }
      });
       // Bear
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.Bear,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // On Body at +X 0.06052 and forward at 0.04057, turned 58.5 degrees on Y only.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayBear"),
              childName = "Body",
              localPos = new Vector3(0.060520f, 0.029850f, 0.040570f),
              localAngles = new Vector3(0f, 58.4617f, 0f),
              localScale = new Vector3(0.037970f, 0.037970f, 0.037970f)
            }
          }
        }
      });

      // TDM

      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.DeathMark,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // On ElbowL with angles (60, 45, 90) and a uniform scale of 0.00742.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayDeathMark"),
              childName = "ElbowL",
              localPos = new Vector3(0.012900f, 0.018900f, -0.005800f),
              localAngles = new Vector3(60.00002f, 45f, 90f),
              localScale = new Vector3(0.00742f, 0.00742f, 0.00742f)
            }
          }
        }
      });

      // Willo wisp
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.ExplodeOnDeath,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // On Waist, flipped 180 about Z. The scale of 0.008 is small next to other Waist
              // entries.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayWilloWisp"),
              childName = "Waist",
              localPos = new Vector3(0.0164f, 0.0329f, -0.0445f),
              localAngles = new Vector3(0f, 0f, 180f),                
              localScale = new Vector3(0.008f, 0.008f, 0.008f)
            }
          }
        }
      });
      
      // The 0.002 scale is the smallest uniform scale in this set. The Z roll of 291.7 is -68.3
      // degrees.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.Seed,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplaySeed"),
              childName = "Body",
              localPos = new Vector3(0.0285f, 0.0623f, -0.0496f),
              localAngles = new Vector3(15.1417f, 5.9332f, 291.6959f),
              localScale = new Vector3(0.002f, 0.002f, 0.002f)
            }
          }
        }
      });
      
      // On LegR, flipped 180 about Z, at y 0.067. The scale of 0.05 is uniform.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.SprintOutOfCombat,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayWhip"),
              childName = "LegR",
              localPos = new Vector3(0.0183f, 0.067f, -0.0011f),
              localAngles = new Vector3(0f, 0f, 180.0f),
              localScale = new Vector3(0.05f, 0.05f, 0.05f)
            }
          }
        }
      });
      
      // Stealthkit
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.Phasing,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // On KneeR, tipped 90 on X and turned 180 on Y. The uniform scale is 0.0545.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayStealthkit"),
              childName = "KneeR",
              localPos = new Vector3(-0.00858f, 0.04311f, 0.01809f),
              localAngles = new Vector3(90f, 180f, 0f),
              localScale = new Vector3(0.0545f, 0.0545f, 0.0545f)
            }
          }
        }
      });
    //  DISPLAYSHIELDGENERATOR
    
     list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.PersonalShield,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // On ArmR, with angles (270, 270, 0), which are -90 on both X and Y. The uniform
              // scale is 0.04565.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayShieldGenerator"),
              childName = "ArmR",
              localPos = new Vector3(-0.01630f, 0.00702f, 0.00060f),
              localAngles = new Vector3(270f, 270f, 0f),
              localScale = new Vector3(0.04565f, 0.04565f, 0.04565f)
            }
          }
        }
      });

       // teslacoil
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.ShockNearby,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // On ArmR, rolled 120 degrees about Z, and placed slightly below and behind the arm
              // origin.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayTeslaCoil"),
              childName = "ArmR",
              localPos = new Vector3(-0.01490f, -0.00260f, -0.00040f),
              localAngles = new Vector3(0f, 0f, 120f),
              localScale = new Vector3(0.05f, 0.05f, 0.05f)
            }
          }
        }
      });
      
      // Two copies on Head at x -0.0324 and +0.0324 with the same angles. The second negates its Z
      // scale, mirroring it along Z.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.ShieldOnly,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayShieldBug"),
              childName = "Head",
              localPos = new Vector3(-0.0324f, 0.049f, -0.0314f),
              localAngles = new Vector3(0f, 90f, 0f),
              localScale = new Vector3(0.05f, 0.05f, 0.05f)
            },
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayShieldBug"),
              childName = "Head",
              localPos = new Vector3(0.0324f, 0.049f, -0.0314f),
              localAngles = new Vector3(0f, 90f, 0f),
              localScale = new Vector3(0.05f, 0.05f, -0.05f)
            }
              
          }
        }
      });

      // On Waist, stood up 90 on X and turned 243.5 (-116.5) on Y. The scale is 0.15.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.AlienHead,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayAlienHead"),
              childName = "Waist",
              localPos = new Vector3(0.0277f, 0.0378f, 0.0334f),
              localAngles = new Vector3(90f, 243.4588f, 0f),
              localScale = new Vector3(0.15f, 0.15f, 0.15f)
            }
          }
        }
      });
      
      // Scale (0.193, 0.0585, 0.0516) makes X about 3.3 times Y. On Body, the crown is a wide,
      // flat band turned 180 on Y.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.HeadHunter,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplaySkullCrown"),
              childName = "Body",
              localPos = new Vector3(0f, 0.0312f, -0.0034f),
              localAngles = new Vector3(0f, 180f, 0f),
              localScale = new Vector3(0.193f, 0.0585f, 0.0516f)
            }
          }
        }
      });
      
      // On Waist, with small tilts of about -19.5, -3.1 and 9.1 degrees on X, Y and Z. The uniform
      // scale is 0.08442.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.EnergizedOnEquipmentUse,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayWarHorn"),
              childName = "Waist",
              localPos = new Vector3(0.009800f, 0.036600f, 0.022400f),
              localAngles = new Vector3(340.4716f, 356.9428f, 9.0778f),
              localScale = new Vector3(0.08442f, 0.08442f, 0.08442f)
            }
          }
        }
      });
      
      // On Waist at +X 0.0328, turned 90 on Y and tilted 339.4 (-20.6) on X.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.FlatHealth,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplaySteakCurved"),
              childName = "Waist",
              localPos = new Vector3(0.032800f, 0.058200f, 0f),
              localAngles = new Vector3(339.4144f, 90f, 0f),
              localScale = new Vector3(0.02f, 0.02f, 0.02f)
            }
          }
        }
      });
      
      // One key with four rules, the most in this set, all using the same prefab on Body.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.Tooth,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // Four teeth in one row on Body at x = 0.0286, 0.0164, -0.0164 and -0.0286, with
              // shared y, z and angles. The two at negative x negate their X scale, which mirrors
              // them to match the positive pair.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayToothMeshLarge"),
              childName = "Body",
              localPos = new Vector3(0.0286f, 0.0558f, 0.0272f),
              localAngles = new Vector3(275.4159f, 0f, 0f),
              localScale = new Vector3(0.5f, 0.5f, 0.5f)
            },
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayToothMeshLarge"),
              childName = "Body",
              localPos = new Vector3(0.0164f, 0.0558f, 0.0272f),
              localAngles = new Vector3(275.4159f, 0f, 0f),
              localScale = new Vector3(0.5f, 0.5f, 0.5f)
            },
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayToothMeshLarge"),
              childName = "Body",
              localPos = new Vector3(-0.0164f, 0.0558f, 0.0272f),
              localAngles = new Vector3(275.4159f, 0f, 0f),
              localScale = new Vector3(-0.5f, 0.5f, 0.5f)
            },
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayToothMeshLarge"),
              childName = "Body",
              localPos = new Vector3(-0.0286f, 0.0558f, 0.0272f),
              localAngles = new Vector3(275.4159f, 0f, 0f),
              localScale = new Vector3(-0.5f, 0.5f, 0.5f)
            }
          }
        }
      });
      
        // pearlshine
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.Pearl,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // Placed exactly at the HandR origin with zero offset, tipped -90 on X. The scale of
              // 0.015 is uniform.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayPearl"),
              childName = "HandR",
              localPos = new Vector3(0.0f, 0f, 0f),
              localAngles = new Vector3(270f, 0f, 0f),
              localScale = new Vector3(0.015f, 0.015f, 0.015f)
            }
          }
        }
      });
      
       // The same point, scale and X tilt as the pearl above, differing only by the prefab and a
       // 210 degree Y turn, so with both items held the two displays share one spot.
       list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.ShinyPearl,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayShinyPearl"),
              childName = "HandR",
              localPos = new Vector3(0.0f, 0f, 0f),
              localAngles = new Vector3(270f, 210f, 0f),
              localScale = new Vector3(0.015f, 0.015f, 0.015f)
            }
          }
        }
      });
      // On LegR with no rotation. The X scale of 0.014 is slightly under the 0.015 on Y and Z.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.BonusGoldPackOnKill,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayTome"),
              childName = "LegR",
              localPos = new Vector3(-0.002160f, 0.055440f, 0.020200f),
              localAngles = new Vector3(0f, 0f, 0f),
              localScale = new Vector3(0.014f, 0.015f, 0.015f)
            }
          }
        }
      });

       // Sentry
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.Squid,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // On Body toward -X and back at -0.0562. The angles (349.6, 121.5, 270) tip the
              // turret, turn it, and roll it -90 on Z.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplaySquidTurret"),
              childName = "Body",
              localPos = new Vector3(-0.023190f, 0.036500f, -0.056200f),
              localAngles = new Vector3(349.6213f, 121.4887f, 270f),
              localScale = new Vector3(0.0117f, 0.0117f, 0.0117f)
            }
          }
        }
      });
      
      // Attached to the Root child rather than to a body part, with a scale of 1.5. Root entries
      // here use offsets several times larger than body-part entries, for example y 0.184.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.Icicle,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayFrostRelic"),
              childName = "Root",
              localPos = new Vector3(0.0f, 0.184f, -0.0975f),
              localAngles = new Vector3(90.0f, 0.0f, 0.0f),
              localScale = new Vector3(1.5f, 1.5f, 1.5f)
            }
          }
        }
      });
      
        // Takistsman
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.Talisman,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // Another Root entry, at scale 1 with no rotation. Its offsets of 0.1267, 0.2434 and
              // -0.1473 follow the larger scale used for Root.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayTalisman"),
              childName = "Root",
              localPos = new Vector3(0.1267f, 0.2434f, -0.1473f),
              localAngles = new Vector3(0.0f, 0.0f, 0.0f),
              localScale = new Vector3(1.0f, 1f,1f)
            }
          }
        }
      });
      
      // On Body, almost centred on X and Y and back at z -0.0573, flipped half a turn on Y and Z.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.LaserTurbine,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayLaserTurbine"),
              childName = "Body",
              localPos = new Vector3(0.000000f, 0.002000f, -0.057300f),
              localAngles = new Vector3(0.0f, 180.0f, 180.0f),
              localScale = new Vector3(0.05f, 0.05f, 0.05f)
            }
          }
        }
      });
      
      // On Root with no rotation, at y 0.2796 and -X 0.0887, with a scale of 0.1.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.FocusConvergence,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayFocusedConvergence"),
              childName = "Root",
              localPos = new Vector3(-0.0887f, 0.2796f, -0.1438f),
              localAngles = new Vector3(0.0f, 0.0f, 0.0f),
              localScale = new Vector3(0.1f, 0.1f, 0.1f)
            }
          }
        }
      });
      
      // fireball
	  list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.FireballsOnHit,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
			new ItemDisplayRule
			{
			  // On HandL, slightly below and behind the hand origin. It is flipped 180 on Y and Z
			  // with a 16.9 degree X tilt.
			  ruleType = ItemDisplayRuleType.ParentedPrefab,
			  followerPrefab = LoadDisplay("DisplayFireballsOnHit"),
			  childName = "HandL",
			  localPos = new Vector3(0.0f, -0.0133f, -0.0395f),
			  localAngles = new Vector3(16.9353f, 180.0f, 180.0f),
			  localScale = new Vector3(0.01f, 0.01f, 0.01f)
			}
          }
        }
      });
      
       // siphon
	  list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.SiphonOnLowHealth,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
			new ItemDisplayRule
			{
			  // On ArmL, rolled 180 about Z, with a uniform scale of 0.02.
			  ruleType = ItemDisplayRuleType.ParentedPrefab,
			  followerPrefab = LoadDisplay("DisplaySiphonOnLowHealth"),
			  childName = "ArmL",
			  localPos = new Vector3(-0.0019f, 0.0308f, 0.0184f),
			  localAngles = new Vector3(0.0f, 0.0f, 180.0f),
			  localScale = new Vector3(0.02f, 0.02f, 0.02f)
			}
          }
        }
      });
      
	  // On LegR. The angles (39.56, 90, 180) tilt it, turn it a quarter on Y, and flip it on Z.
	  list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.BleedOnHitAndExplode,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
			new ItemDisplayRule
			{
			  ruleType = ItemDisplayRuleType.ParentedPrefab,
			  followerPrefab = LoadDisplay("DisplayBleedOnHitAndExplode"),
			  childName = "LegR",
			  localPos = new Vector3(0.00897f, 0.010510f, 0.01966f),
			  localAngles = new Vector3(39.564980f, 90f, 180f),
			  localScale = new Vector3(0.01822f, 0.01822f, 0.01822f)
			}
          }
        }
      });

      // On Waist, rolled 90 on Z and turned 300.3 (-59.7) on Y.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.MonstersOnShrineUse,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayMonstersOnShrineUse"),
              childName = "Waist",
              localPos = new Vector3(-0.0148f, 0.02570f, 0.0286f),
              localAngles = new Vector3(349.3760f, 300.328f, 90f),
              localScale = new Vector3(0.01f, 0.01f, 0.01f)
            }
          }
        }
      });
      
      
	  // On HandL, below it at y -0.02797, tipped about -81 on X and flipped on Y and Z.
	  list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Items.RandomDamageZone,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
			new ItemDisplayRule
			{
			  ruleType = ItemDisplayRuleType.ParentedPrefab,
			  followerPrefab = LoadDisplay("DisplayRandomDamageZone"),
			  childName = "HandL",
			  localPos = new Vector3(0f, -0.027970f, -0.014520f),
			  localAngles = new Vector3(279.0854f, 180.0f, 180.0f),
			  localScale = new Vector3(0.014f, 0.014f, 0.014f)
			}
          }
        }
      });

      // An equipment key. The fruit sits on Body behind the origin at z -0.0588, turned 41.8 on Y
      // and 33.4 on Z.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Equipment.Fruit,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayFruit"),
              childName = "Body",
              localPos = new Vector3(0.019100f, 0.006800f, -0.058800f),
              localAngles = new Vector3(0f, 41.7592f, 33.4215f),
              localScale = new Vector3(0.04f, 0.04f, 0.04f)
            }
          }
        }
      });
      
      // One key with two horn rules on Head, mirrored both in position and in rotation.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Equipment.AffixRed,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // The two horns sit at x +0.0193 and -0.0193, and the second negates its X scale.
              // Its Y and Z angles are the negatives of the first's: 60 is -(300 - 360) and 310 is
              // -(50) + 360. This is what a mirror across X needs. The X angles differ only by
              // 0.0001.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayEliteHorn"),
              childName = "Head",
              localPos = new Vector3(0.0193f, 0.038f, -0.017f),
              localAngles = new Vector3(293.4576f, 300.0f, 50.0f),
              localScale = new Vector3(0.02f, 0.02f, 0.02f)
            },
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayEliteHorn"),
              childName = "Head",
              localPos = new Vector3(-0.0193f, 0.038f, -0.017f),
              localAngles = new Vector3(293.4577f, 60f, 310.0f),
              localScale = new Vector3(-0.02f, 0.02f, 0.02f)
            }
              
          }
        }
      });
      
       // blue
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Equipment.AffixBlue,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // Both rhino horns sit on the centre line, x 0. The first, at y 0.0453 with scale
              // 0.045, is tilted 321.7 (-38.3) on X. The second, lower at y 0.0364 with scale
              // 0.04, is nearly upright at 358.6.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayEliteRhinoHorn"),
              childName = "Head",
              localPos = new Vector3(0.0f, 0.0453f, -0.0261f),
              localAngles = new Vector3(321.7396f, 180f, 180.0f),
              localScale = new Vector3(0.045f, 0.045f, 0.045f)
            },
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayEliteRhinoHorn"),
              childName = "Head",
              localPos = new Vector3(0.0f, 0.0364f, -0.0299f),
              localAngles = new Vector3(358.5702f, 180f, 180.0f),
              localScale = new Vector3(0.04f, 0.04f, 0.04f)
            }
          }
        }
      });
      
       // white
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Equipment.AffixWhite,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // On Head, at z -0.0496 with no Y offset. It is flipped half a turn on Y and Z and
              // tilted 10 on X, with a scale of 0.0079.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayEliteIceCrown"),
              childName = "Head",
              localPos = new Vector3(0.0f, 0.0f, -0.0496f),
              localAngles = new Vector3(10f, 180.0f, 180.0f),
              localScale = new Vector3(0.0079f, 0.0079f, 0.0079f)
            }
          }
        }
      });
      
       // poison
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Equipment.AffixPoison,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // On Head. Like the crown above, it is flipped 180 on Y and Z, but with a 6.06
              // degree X tilt and a scale of 0.0113.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayEliteUrchinCrown"),
              childName = "Head",
              localPos = new Vector3(0.0f, 0.0118f, -0.0253f),
              localAngles = new Vector3(6.0589f, 180f, 180.0f),
              localScale = new Vector3(0.0113f, 0.0113f, 0.0113f)
            }
          }
        }
      });
      
       // haunted
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Equipment.AffixHaunted,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // On Head, with the same 180 Y and Z flip as the other crowns, a larger 17.4 degree
              // X tilt, and a scale of 0.015.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayEliteStealthCrown"),
              childName = "Head",
              localPos = new Vector3(0.0f, 0.0044f, -0.0299f),
              localAngles = new Vector3(17.4259f, 180f, 180.0f),
              localScale = new Vector3(0.015f, 0.015f, 0.015f)
            }
          }
        }
      });
      
        // brain
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Equipment.CritOnUse,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // On Head, raised to 0.0576 and tipped 90 on X. The scale of 0.1 is uniform.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayNeuralImplant"),
              childName = "Head",
              localPos = new Vector3(0.0f, 0.0576f, -0.0100f),
              localAngles = new Vector3(90.0f, 0.0f, 0.0f),
              localScale = new Vector3(0.1f, 0.1f, 0.1f)
            }
          }
        }
      });
      
      
      // On Head, below the origin at y -0.02462. It has a compound turn of about 69, 102 and -81
      // degrees on X, Y and Z.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Equipment.DroneBackup,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayRadio"),
              childName = "Head",
              localPos = new Vector3(0.018580f, -0.024620f, -0.020380f),
              localAngles = new Vector3(69.32612f, 101.6111f, 279.2054f),
              localScale = new Vector3(0.07256f, 0.07256f, 0.07256f)
            }
          }
        }
      });
      
      // The only group whose prefab does not come from LoadDisplay. It reads capacitorPrefab, so
      // it depends on PopulateDisplays having cloned and retargeted that prefab earlier in this
      // call.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Equipment.Lightning,

        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // The first rule places the clone on Body at +X 0.0669 with no rotation. Its
              // LimbMatcher was pointed at ArmR, ElbowR and HandR in PopulateDisplays. The second
              // rule is a LimbMask with no prefab that names LimbFlags.RightArm, so the model
              // hides its own right arm while this equipment is shown.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = capacitorPrefab,
              childName = "Body",
              localPos = new Vector3(0.06690f, 0.043100f, 0f),
              localAngles = new Vector3(0f, 0f, 0f),
              localScale = new Vector3(0.1f, 0.1f, 0.1f)
            },
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.LimbMask,
              followerPrefab = null,
              childName = "UpperArmR",
              localPos = Vector3.zero,
              localAngles = Vector3.zero,
              localScale = Vector3.zero,
              limbMask = LimbFlags.RightArm
              }
          }
        }
      });
      
      // On Waist, turned 301.3 (-58.7) on Y and 147.2 on Z, with a small uniform scale of 0.008.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Equipment.BurnNearby,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayPotion"),
              childName = "Waist",
              localPos = new Vector3(-0.035600f, 0.043800f, 0.034000f),
              localAngles = new Vector3(0f, 301.2578f, 147.1713f),
              localScale = new Vector3(0.008f, 0.008f, 0.008f)
            }
          }
        }
      });
      
      // On Body behind the origin at z -0.0627, with no rotation and a scale of 0.1.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Equipment.CrippleWard,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayEffigy"),
              childName = "Body",
              localPos = new Vector3(0f, 0f, -0.0627f),
              localAngles = new Vector3(0.0f, 0.0f, 0.0f),
              localScale = new Vector3(0.1f, 0.1f, 0.1f)
            }
          }
        }
      });
      
      // On Body behind the origin at z -0.0679, with no rotation and a scale of 0.05.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Equipment.QuestVolatileBattery,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayBatteryArray"),
              childName = "Body",
              localPos = new Vector3(0f, 0.02060f, -0.06790f),
              localAngles = new Vector3(0f, 0f, 0f),
              localScale = new Vector3(0.05f, 0.05f, 0.05f)
            }
          }
        }
      });
      
      // The only entry on KneeL. The angles (77.1, 320.3, 321) tip it about 77 on X and about -40
      // on both Y and Z.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Equipment.GainArmor,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayElephantFigure"),
              childName = "KneeL",
              localPos = new Vector3(0.026510f, 0.033650f, -0.00253f),
              localAngles = new Vector3(77.088680f, 320.2806f, 321f),
              localScale = new Vector3(0.13805f, 0.13805f, 0.13805f)
            }
          }
        }
      });
      
      // On Body behind the origin at z -0.0639, turned 90 on Y. The scale is 0.01885.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Equipment.Recycle,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayRecycler"),
              childName = "Body",
              localPos = new Vector3(0f, 0.028940f, -0.06390f),
              localAngles = new Vector3(0f, 90f, 0f),
              localScale = new Vector3(0.01885f, 0.01885f, 0.01885f)
            }
          }
        }
      });
      
      // On Body toward -X. The angles (296.25, 158.46, 203.76) are about (-63.7, 158.5, -156.2)
      // degrees.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Equipment.FireBallDash,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayEgg"),
              childName = "Body",
              localPos = new Vector3(-0.060550f, 0.030920f, 0.028480f),
              localAngles = new Vector3(296.2536f, 158.4589f, 203.7563f),
              localScale = new Vector3(0.06034f, 0.06034f, 0.06034f)
            }
          }
        }
      });

       // Water backpack
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Equipment.Cleanse,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // On Body behind the origin at z -0.05, turned 180 on Y. The scale of 0.025 is
              // uniform.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayWaterPack"),
              childName = "Body",
              localPos = new Vector3(0.0f, 0.0066f, -0.050f),
              localAngles = new Vector3(0f, 180f, 0f),
              localScale = new Vector3(0.025f, 0.025f, 0.025f)
            }
          }
        }
      });
      
      // Tonic
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Equipment.Tonic,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // On Waist. The X and Z angles are near 0 and 180 (358.7 and 177.8), while the Y
              // turn is 312.7 (-47.3).
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayTonic"),
              childName = "Waist",
              localPos = new Vector3(-0.029200f, 0.036300f, 0.042900f),
              localAngles = new Vector3(358.7018f, 312.7006f, 177.8384f),
              localScale = new Vector3(0.04507f, 0.04507f, 0.04507f)
            }
          }
        }
      });
      
      // On Body behind the origin at z -0.0582, turned 171.2 on Y only.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Equipment.Gateway,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayVase"),
              childName = "Body",
              localPos = new Vector3(0.001700f, 0.049200f, -0.05820f),
              localAngles = new Vector3(0f, 171.1736f, 0f),
              localScale = new Vector3(0.05f, 0.05f, 0.05f)
            }
          }
        }
      });
      
       // Meteor
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Equipment.Meteor,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // A Root entry at y 0.3468, the highest offset in this set. It has no rotation and a
              // scale of 0.5.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayMeteor"),
              childName = "Root",
              localPos = new Vector3(0.1037f, 0.3468f, -0.0587f),
              localAngles = new Vector3(0f, 0f, 0f),  
              localScale = new Vector3(0.5f, 0.5f, 0.5f)
            }
          }
        }
      });
      
       // Sawmerang
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Equipment.Saw,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // On Root, stood up 90 on X and turned 90 on Y, at y 0.32 and z -0.0989.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplaySawmerang"),
              childName = "Root",
              localPos = new Vector3(0.1538f, 0.32f, -0.0989f),
              localAngles = new Vector3(90f, 90f, 0f),
              localScale = new Vector3(0.2f, 0.2f, 0.2f)
            }
          }
        }
      });
       // graviton crube
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Equipment.Blackhole,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // On Root at scale 1 with no rotation, placed toward -X and back at z -0.1097.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayGravCube"),
              childName = "Root",
              localPos = new Vector3(-0.07750f, 0.16530f, -0.10970f),
              localAngles = new Vector3(0f, 0f, 0f),
              localScale = new Vector3(1f, 1f, 1f)
            }
          }
        }
      });
      
      // s c a n n i n g...
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Equipment.Scanner,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // On Body at +X 0.04707, tipped -90 on X. The scale of 0.04701 is uniform.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayScanner"),
              childName = "Body",
              localPos = new Vector3(0.047070f, 0.036220f, 0f),
              localAngles = new Vector3(270f, 0f, 0f),
              localScale = new Vector3(0.047010f, 0.047010f, 0.047010f)
            }
          }
        }
      });
      
      // On Waist with a compound turn of about (15.4, -56.2, 174.1) degrees and a scale of
      // 0.02107.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Equipment.DeathProjectile,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayDeathProjectile"),
              childName = "Waist",
              localPos = new Vector3(-0.02977f, 0.04567f, 0.04125f),
              localAngles = new Vector3(15.3668f, 303.8019f, 174.132f),
              localScale = new Vector3(0.02107f, 0.02107f, 0.02107f)
            }
          }
        }
      });
      
       // leech axe
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Equipment.LifestealOnHit,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              // On Head, offset toward -X at -0.05399 and turned 65.7 on Y only.
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayLifestealOnHit"),
              childName = "Head",
              localPos = new Vector3(-0.05399f, -0.00214f, -0.01944f),
              localAngles = new Vector3(0f, 65.6804f, 0f),   
              localScale = new Vector3(0.01543f, 0.01543f, 0.01543f)
            }
          }
        }
      });
      
      // On Body behind the origin at z -0.0622. The 0.0955 X angle is almost nil, and the 180
      // degree Y turn is half a turn.
      list.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
      {
        keyAsset = RoR2.RoR2Content.Equipment.TeamWarCry,
        displayRuleGroup = new DisplayRuleGroup
        {
          rules = new ItemDisplayRule[]
          {
            new ItemDisplayRule
            {
              ruleType = ItemDisplayRuleType.ParentedPrefab,
              followerPrefab = LoadDisplay("DisplayTeamWarCry"),
              childName = "Body",
              localPos = new Vector3(0.0f, 0.0011f, -0.0622f),
              localAngles = new Vector3(0.0955f, 180f, 0f),
              localScale = new Vector3(0.02f, 0.02f, 0.02f)
            }
          }
        }
      });
      
	  // The set is assigned to the model before its groups are filled. Since it is a reference,
	  // the next line writes into the same object the model now holds.
	  model.itemDisplayRuleSet = MELTItemDisplayRuleSet;
      
      // ToArray copies the list into a new array, so the rule set does not share storage with the
      // static list that the next call replaces. Group order in the array follows the order of the
      // Add calls above.
      model.itemDisplayRuleSet.keyAssetRuleGroups = list.ToArray();
      
      // Logs the model's GameObject name once the rule set is in place.
      PlasmaLog.Log("Added idrs to model " + model.gameObject.name, false);
    }
    
    /// <summary>
    /// Looks up a prefab by name without regard to case. The name is lowercased in the same way
    /// PopulateDisplays lowercases its keys, so "DisplayBugWings" finds the entry stored under
    /// "displaybugwings".
    /// </summary>
    private static GameObject LoadDisplay(string name)
    {
      // ContainsKey is tested first because the Dictionary indexer throws KeyNotFoundException on
      // a missing key. The second test uses Unity's bool conversion, which is false for a
      // destroyed object as well as for null.
      if (itemDisplayPrefabs.ContainsKey(name.ToLower()) && itemDisplayPrefabs[name.ToLower()])
      {
        // Returns the stored prefab itself, the one referenced by the loaded rule set, not a copy.
        return itemDisplayPrefabs[name.ToLower()];
      }
      // Reached when the name was never stored or its object no longer exists. The null goes
      // straight into the caller's followerPrefab.
      return null;
    }
    
    /// <summary>
    /// Loads one existing ItemDisplayRuleSet and one prefab through Addressables. It prepares
    /// capacitorPrefab from that prefab, then copies every follower prefab in the set into
    /// itemDisplayPrefabs under its lowercased name.
    /// </summary>
    private static void PopulateDisplays()
    {
      // WaitForCompletion blocks until the asset has loaded. This set is the only source that
      // LoadDisplay draws from, so a display name works only if some rule in this set uses a
      // prefab with that name.
      ItemDisplayRuleSet itemDisplayRuleSet = Addressables.LoadAssetAsync<ItemDisplayRuleSet>("7d6fc2aa6fd5d5b47b3b39a7abf9c951").WaitForCompletion();
      // Loaded separately because the Lightning rule needs a modified copy of this prefab rather
      // than the shared one stored in the map.
      GameObject lightningDisplay = Addressables.LoadAssetAsync<GameObject>("36267534a61415d43915a66824c4dae8").WaitForCompletion();
      
      // Unity's bool conversion is false for a null or destroyed object. When the load fails,
      // capacitorPrefab is left as it was.
      if (lightningDisplay)
      {
        // Each call makes a new clone under the same name and overwrites capacitorPrefab. The
        // edits below are made on the clone, so the loaded asset's LimbMatcher keeps its own
        // targets.
        capacitorPrefab = PrefabAPI.InstantiateClone(lightningDisplay, "DisplayMELTLightning", false);
        // The clone must carry a LimbMatcher whose limbPairs array has at least three entries.
        // Pairs 0, 1 and 2 are pointed at this rig's ArmR, ElbowR and HandR, in that order.
        LimbMatcher limbMatcher = capacitorPrefab.GetComponent<LimbMatcher>();
        limbMatcher.limbPairs[0].targetChildLimb = "ArmR";
        limbMatcher.limbPairs[1].targetChildLimb = "ElbowR";
        limbMatcher.limbPairs[2].targetChildLimb = "HandR";
      }
      
      // Reads the groups of the loaded set; that set is only read here, never changed.
      ItemDisplayRuleSet.KeyAssetRuleGroup[] ruleGroups = itemDisplayRuleSet.keyAssetRuleGroups;
      for (int i = 0; i < ruleGroups.Length; i++)
      {
        // Every group's rules are walked, including groups with several rules, so a prefab that
        // appears only as the second rule of a group is still picked up.
        ItemDisplayRule[] rules = ruleGroups[i].displayRuleGroup.rules;
        for (int j = 0; j < rules.Length; j++)
        {
          GameObject followerPrefab = rules[j].followerPrefab;
          // Rules without a prefab, such as limb-mask rules, are skipped, so only real prefabs go
          // into the map.
          if (followerPrefab != null)
          {
            string prefabName = followerPrefab.name;
            // The lowercased key is what lets LoadDisplay match names regardless of case.
            string key = prefabName != null ? prefabName.ToLower() : null;
            // The first prefab seen for a name is kept. A later rule with the same lowercased
            // name, or an entry stored on an earlier call, is not replaced. If two groups both use
            // a prefab named DisplayX, only the first group's object is stored.
            if (!itemDisplayPrefabs.ContainsKey(key))
            {
              itemDisplayPrefabs[key] = followerPrefab;
            }
          }
        }
      }
    }
    
    
    
    /// <summary>
    /// Builds an ItemDisplayRuleDict keyed by model name, with one ParentedPrefab rule per model.
    /// Every rule uses MELTContentPackProvider.voidRiftFollower and the same uniform scale of
    /// 1.39113; only the child, position and angles change from model to model. The field is read
    /// at the moment each rule is built, so it must be set before this method is called, or every
    /// rule gets whatever it holds then.
    /// </summary>
    static public ItemDisplayRuleDict GenerateVoidRiftIDRS()
          {
              
       // A new dictionary on every call; nothing from an earlier call is reused.
       ItemDisplayRuleDict itemDisplaysDict = new ItemDisplayRuleDict();
       
       // The Commando model uses the Base child with offsets near -0.45 on each axis and no
       // rotation.
       itemDisplaysDict.Add("mdlCommandoDualies", new[]

                        {
                             new ItemDisplayRule                 
                             {                        
                                   ruleType = ItemDisplayRuleType.ParentedPrefab,
                                   followerPrefab = MELTContentPackProvider.voidRiftFollower,
                                   childName = "Base",
                                   localPos = new Vector3(-0.45092f, -0.49635f, -0.43616f),
                                   localAngles = new Vector3(0f, 0f, 0f),
                                   localScale = new Vector3(1.39113f, 1.39113f, 1.39113f)
                             }                 
                        });                  
       
      // Base child, with offsets similar to Commando's but turned 340 (-20) on Y and 30 on Z.
      itemDisplaysDict.Add("mdlHuntress", new[]
                         {
                             new ItemDisplayRule                 
                             {                        
                                   ruleType = ItemDisplayRuleType.ParentedPrefab,
                                   followerPrefab = MELTContentPackProvider.voidRiftFollower,
                                   childName = "Base",
                                   localPos = new Vector3(-0.39492f, -0.51728f, -0.31532f),
                                   localAngles = new Vector3(0f, 340f, 30f),
                                   localScale = new Vector3(1.39113f, 1.39113f, 1.39113f)
                             }                 
                         });         
      
      itemDisplaysDict.Add("mdlToolbot", new[]
                        {
                             new ItemDisplayRule                 
                             {                        
                                   // The offsets here are far larger than for the small models: x
                                   // 2.68836, y -5.27682 and z 3.12127 on Base, with no rotation.
                                   ruleType = ItemDisplayRuleType.ParentedPrefab,
                                   followerPrefab = MELTContentPackProvider.voidRiftFollower,
                                   childName = "Base",
                                   localPos = new Vector3(2.68836f, -5.27682f, 3.12127f),
                                   localAngles = new Vector3(0f, 0f, 0f),
                                   localScale = new Vector3(1.39113f, 1.39113f, 1.39113f)
                             }                 
                        });      
                        
      itemDisplaysDict.Add("mdlEngi", new[]
                        {
                             new ItemDisplayRule                 
                             {                        
                                   // Base child, offsets near -0.4 to -0.6, rolled 30 degrees on Z
                                   // like several of the entries below.
                                   ruleType = ItemDisplayRuleType.ParentedPrefab,
                                   followerPrefab = MELTContentPackProvider.voidRiftFollower,
                                   childName = "Base",
                                   localPos = new Vector3(-0.41477f, -0.63336f, -0.34532f),
                                   localAngles = new Vector3(0f, 0f, 30f),
                                   localScale = new Vector3(1.39113f, 1.39113f, 1.39113f)
                             }                 
                        });
                        
      itemDisplaysDict.Add("mdlMage", new[]
                        {
                             new ItemDisplayRule                 
                             {                        
                                   // Base child, rolled 30 on Z, with z 0.02364 close to the
                                   // child's origin.
                                   ruleType = ItemDisplayRuleType.ParentedPrefab,
                                   followerPrefab = MELTContentPackProvider.voidRiftFollower,
                                   childName = "Base",
                                   localPos = new Vector3(-0.33269f, -0.51708f, 0.02364f),
                                   localAngles = new Vector3(0f, 0f, 30f),
                                   localScale = new Vector3(1.39113f, 1.39113f, 1.39113f)
                             }                 
                        });
                        
      itemDisplaysDict.Add("mdlMerc", new[]
                        {
                             new ItemDisplayRule                 
                             {                        
                                   // Base child with no rotation, at offsets under 0.43 on every
                                   // axis.
                                   ruleType = ItemDisplayRuleType.ParentedPrefab,
                                   followerPrefab = MELTContentPackProvider.voidRiftFollower,
                                   childName = "Base",
                                   localPos = new Vector3(-0.2615f, -0.42013f, -0.0344f),
                                   localAngles = new Vector3(0f, 0f, 0f),
                                   localScale = new Vector3(1.39113f, 1.39113f, 1.39113f)
                             }                 
                        });
                        
      itemDisplaysDict.Add("mdlTreebot", new[]
                        {
                             new ItemDisplayRule                 
                             {                        
                                   // Base child, tipped 270 (-90) on X, the only entry here with
                                   // an X rotation. The offsets are about -1 to -1.4.
                                   ruleType = ItemDisplayRuleType.ParentedPrefab,
                                   followerPrefab = MELTContentPackProvider.voidRiftFollower,
                                   childName = "Base",
                                   localPos = new Vector3(-1.04438f, -1.43542f, -0.914f),
                                   localAngles = new Vector3(270f, 0f, 0f),
                                   localScale = new Vector3(1.39113f, 1.39113f, 1.39113f)
                             }                 
                        });    
                        
      itemDisplaysDict.Add("mdlLoader", new[]
                        {
                             new ItemDisplayRule                 
                             {                        
                                   // Base child, rolled 30 on Z, with offsets close to the Mage
                                   // entry's.
                                   ruleType = ItemDisplayRuleType.ParentedPrefab,
                                   followerPrefab = MELTContentPackProvider.voidRiftFollower,
                                   childName = "Base",
                                   localPos = new Vector3(-0.34154f, -0.61575f, 0.05169f),
                                   localAngles = new Vector3(0f, 0f, 30f),
                                   localScale = new Vector3(1.39113f, 1.39113f, 1.39113f)
                             }                 
                        });
                        
      itemDisplaysDict.Add("mdlCroco", new[]
                          {
                             new ItemDisplayRule                 
                             {                        
                                   // Base child with large offsets, -4.2425, 5.01644 and 2.44526,
                                   // rolled 30 on Z.
                                   ruleType = ItemDisplayRuleType.ParentedPrefab,
                                   followerPrefab = MELTContentPackProvider.voidRiftFollower,
                                   childName = "Base",
                                   localPos = new Vector3(-4.2425f, 5.01644f, 2.44526f),
                                   localAngles = new Vector3(0f, 0f, 30f),
                                   localScale = new Vector3(1.39113f, 1.39113f, 1.39113f)
                             }                 
                          });    
                        
      itemDisplaysDict.Add("mdlCaptain", new[]
                        {
                             new ItemDisplayRule                 
                             {                        
                                   // Base child with no rotation, at offsets between -0.25 and
                                   // -0.59.
                                   ruleType = ItemDisplayRuleType.ParentedPrefab,
                                   followerPrefab = MELTContentPackProvider.voidRiftFollower,
                                   childName = "Base",
                                   localPos = new Vector3(-0.24543f, -0.58577f, -0.38264f),
                                   localAngles = new Vector3(0f, 0f, 0f),
                                   localScale = new Vector3(1.39113f, 1.39113f, 1.39113f)
                             }                 
                        });
                        
      itemDisplaysDict.Add("mdlBandit2", new[]
                        {
                             new ItemDisplayRule                 
                             {                        
                                   // The only entry placed on Chest instead of Base; its offsets
                                   // are read relative to that child.
                                   ruleType = ItemDisplayRuleType.ParentedPrefab,
                                   followerPrefab = MELTContentPackProvider.voidRiftFollower,
                                   childName = "Chest",
                                   localPos = new Vector3(-0.07714f, -0.18205f, -0.42373f),
                                   localAngles = new Vector3(0f, 0f, 30f),
                                   localScale = new Vector3(1.39113f, 1.39113f, 1.39113f)
                             }                 
                        });
                        
      // The largest offsets in this method, up to z 11.86738, and the only 45 degree Z roll.
      itemDisplaysDict.Add("mdlScav", new[]
                        {
                             new ItemDisplayRule                 
                             {                        
                                   ruleType = ItemDisplayRuleType.ParentedPrefab,
                                   followerPrefab = MELTContentPackProvider.voidRiftFollower,
                                   childName = "Base",
                                   localPos = new Vector3(-6.87218f, 7.15683f, 11.86738f),
                                   localAngles = new Vector3(0f, 0f, 45f),
                                   localScale = new Vector3(1.39113f, 1.39113f, 1.39113f)
                             }                 
                        });
                        
      // The MEL-T2 model uses Body, not Base, and its offsets are all under 0.11, at the small
      // scale of this file's main rule set.
      itemDisplaysDict.Add("mdlMEL-T2", new[]
                        {
                             new ItemDisplayRule                 
                             {                        
                                   ruleType = ItemDisplayRuleType.ParentedPrefab,
                                   followerPrefab = MELTContentPackProvider.voidRiftFollower,
                                   childName = "Body",
                                   localPos = new Vector3(-0.05743f, 0.01507f, -0.10624f),
                                   localAngles = new Vector3(0f, 0f, 0f),
                                   localScale = new Vector3(1.39113f, 1.39113f, 1.39113f)
                             }                 
                        });
                        
       // Returns the filled dictionary to the caller, which decides where it is used.
       return itemDisplaysDict;
    
    }
  }
}
