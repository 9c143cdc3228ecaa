/*
 * Loads the character's asset bundle, fixes material shaders, registers network prefabs and fills
 * one static ContentPack. That pack holds the survivor, masters, bodies, buffs, effects, entity
 * states, skills, projectiles and unlockables, and Init also registers an equipment item through
 * ItemAPI. Init must run before the game collects content: it subscribes AddCustomContent, which
 * later hands the game a new provider instance, and that instance's GenerateContentPackAsync
 * copies the already-filled static pack into the output. StubShaders swaps placeholder shaders for
 * the game's own shaders loaded through Addressables. CreateCrosshair separately builds a
 * crosshair prefab from two of the game's crosshairs, and other code reads the loaded assets
 * through the public static fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using RoR2;
using RoR2.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using R2API;
using RoR2.Skills;
using RoR2.ContentManagement;
using Object = UnityEngine.Object;
using MELTPlugin.Achievements;
using MELTPlugin.States;
using MELTPlugin.States.LunarReplacementReplacements;
using MELTPlugin.States.Emotes;
using UnityEngine.AddressableAssets;

namespace MELTPlugin
{
    public class MELTContentPackProvider : IContentPackProvider
    {
        /// <summary>
        /// Handles assigned from the bundle inside Init stay null until Init has run.
        /// </summary>
        public static SurvivorDef survivorDefMELT;

        public static GameObject meltBodyPrefab;
        public static GameObject meltMasterPrefab;
        public static GameObject meltMonsterMasterPrefab;

        public static GameObject meltInvaderBodyPrefab;
        public static GameObject meltMonsterInvaderMasterPrefab;

        public static Sprite meltPortraitSprite;

        public static BuffDef buffDefHeat;
        public static BuffDef buffDefOverHeat;
        public static BuffDef buffDefFrost;

        public static GameObject laserCrosshair;

        public static GameObject laserTracerMain;
        public static GameObject laserParticles;
        public static GameObject laserImpactParticles;

        public static GameObject unlockInteractible;

        public static GameObject ventBlast;

        public static GameObject implosiveCanister;
        public static GameObject explosiveCanister;

        /// <summary>
        /// Child canisters are registered for networking and as projectiles exactly like the parent
        /// canisters.
        /// </summary>
        public static GameObject implosiveCanisterChild;
        public static GameObject explosiveCanisterChild;

        public static GameObject uiHeatBar;

        public static SkillFamily skillFamilyMELTPrimary;
        public static SkillDef skillWelder;
        public static SkillDef skillLaser;
        public static SkillFamily skillFamilyMELTSecondary;
        public static SkillDef skillBlast;
        public static SkillDef skillCrush;
        public static SkillFamily skillFamilyMELTUtility;
        public static SkillDef skillVent;
        public static SkillDef skillOverdrive;
        public static SkillDef skillCareen;
        public static SkillFamily skillFamilyMELTSpecial;
        public static SkillDef skillRetool;

        /// <summary>
        /// The needle and detonator skills are loaded directly by asset name and registered, not
        /// read out of any skill family.
        /// </summary>
        public static SkillDef skillNeedleCold;
        public static SkillDef skillNeedleHot;
        public static SkillDef skillDetonatorCold;
        public static SkillDef skillDetonatorHot;

        public static GameObject blueNeedleProjectile;
        public static GameObject redNeedleProjectile;

        public static SkinDef skinDefault;
        public static SkinDef skinMastery;
        public static SkinDef skinArmored;
        public static SkinDef skinTestSubject;
        public static SkinDef skinReinSniper;
        public static SkinDef skinFrost;

        public static UnlockableDef unlockableMELT;
        public static UnlockableDef unlockableMastery;
        public static UnlockableDef unlockableGrandMastery;
        public static UnlockableDef unlockableTestSubject;

        public static EquipmentDef equipMiniVoidRift;
        public static GameObject voidRiftInventory;
        public static GameObject voidRiftFollower;

        public static GameObject voidWarpEffect;

        /// <summary>
        /// Filled once by Init; provider instances own no content of their own and only copy this
        /// pack out in GenerateContentPackAsync.
        /// </summary>
        internal static ContentPack contentPack = new ContentPack();

        /// <summary>
        /// Name the content manager uses to tell this provider's pack apart.
        /// </summary>
        public string identifier => "MELTContentPack";

        public static void Init()
        {
            // Subscribing only queues the provider; AddCustomContent runs later when the game
            // gathers providers, by which time the rest of Init must have filled contentPack.
            ContentManager.collectContentPackProviders += AddCustomContent;
            // The bundle file named melt is expected beside the plugin DLL, so a path ending in
            // plugins/MELTPlugin.dll becomes plugins/melt.
            AssetBundle meltAssetBundle = AssetBundle.LoadFromFile(Assembly.GetExecutingAssembly().Location.Replace("MELTPlugin.dll", "melt"));

            Material[] materials = meltAssetBundle.LoadAllAssets<Material>();

            // Every material in the bundle passes through StubShaders before any asset below is
            // used.
            StubShaders(materials);

            meltPortraitSprite = meltAssetBundle.LoadAsset<Sprite>("MEL-T2PortraitOutlineAlt");

            GameObject mdlMELT2 = meltAssetBundle.LoadAsset<GameObject>("mdlMEL-T2");

            skinDefault = meltAssetBundle.LoadAsset<SkinDef>("SkinMELTDefault");
            skinMastery = meltAssetBundle.LoadAsset<SkinDef>("SkinMELTMastery");
            skinArmored = meltAssetBundle.LoadAsset<SkinDef>("SkinMELTArmored");

            // The model's skin list is replaced as a whole, so this order fixes the skin indices:
            // default 0, mastery 1, armored 2, then the fourth entry.
            mdlMELT2.GetComponent<ModelSkinController>().skins = new SkinDef[]
            {
                skinDefault,
                skinMastery,
                skinArmored,
                skinTestSubject
            };

            // The materials named below are forced onto this shader after StubShaders ran,
            // overriding whatever it picked for them.
            Shader shader = LegacyResourcesAPI.Load<Shader>("Shaders/Deferred/hgstandard");

            PlasmaLog.Log($"Substituting material shaders for {shader.name}");

            meltAssetBundle.LoadAsset<Material>("matMEL-TRubber").shader = shader;
            meltAssetBundle.LoadAsset<Material>("matMEL-TDefaultMetal").shader = shader;
            meltAssetBundle.LoadAsset<Material>("matMEL-TDefaultBlue").shader = shader;
            meltAssetBundle.LoadAsset<Material>("matMEL-TDefaultIndigo").shader = shader;
            meltAssetBundle.LoadAsset<Material>("matMEL-TDefaultPurple").shader = shader;
            meltAssetBundle.LoadAsset<Material>("matMEL-TMasteryOrang").shader = shader;
            meltAssetBundle.LoadAsset<Material>("matMEL-TMasteryDarkRed").shader = shader;
            meltAssetBundle.LoadAsset<Material>("matMEL-TMasteryDarkMetal").shader = shader;
            meltAssetBundle.LoadAsset<Material>("matMEL-TGrandMasteryBlack").shader = shader;
            meltAssetBundle.LoadAsset<Material>("matMEL-TGrandMasteryBlue").shader = shader;
            meltAssetBundle.LoadAsset<Material>("matMEL-TGrandMasteryYellow").shader = shader;
            meltAssetBundle.LoadAsset<Material>("matMEL-TGrandMasteryYellowBlack").shader = shader;
            meltAssetBundle.LoadAsset<Material>("matMEL-TGreenNeon").shader = shader;
            meltAssetBundle.LoadAsset<Material>("matMEL-TYellowNeon").shader = shader;
            Material explosiveMat = meltAssetBundle.LoadAsset<Material>("matExplosiveCanister");
            explosiveMat.shader = shader;
            // The texture authored under _BumpMap is also placed in _NormalTex on both canister
            // materials, so the normal map is available under that property with the new shader.
            explosiveMat.SetTexture("_NormalTex", explosiveMat.GetTexture("_BumpMap"));
            Material implosiveMat = meltAssetBundle.LoadAsset<Material>("matImplosiveCanister");
            implosiveMat.shader = shader;
            implosiveMat.SetTexture("_NormalTex", implosiveMat.GetTexture("_BumpMap"));

            // The interactable is only registered for networking; it is not added to the content
            // pack.
            unlockInteractible = meltAssetBundle.LoadAsset<GameObject>("MEL-TInteractible");
            PlasmaUtils.RegisterNetworkPrefab(unlockInteractible);

            survivorDefMELT = meltAssetBundle.LoadAsset<SurvivorDef>("survivorMELT");
            // The primary color is overwritten in code after loading, so the asset's own value has
            // no effect.
            survivorDefMELT.primaryColor = new Color32(35, 27, 197, 255);
            contentPack.survivorDefs.Add(survivorDefMELT);
            PlasmaLog.Log($"Found survivorMELT");

            meltMasterPrefab = meltAssetBundle.LoadAsset<GameObject>("MELTMaster");
            // A NetworkIdentity is added when the asset has none, before the prefab is registered
            // for networking; the same check is repeated for every master and body prefab.
            if(!meltMasterPrefab.GetComponent<NetworkIdentity>())
            {
                meltMasterPrefab.AddComponent<NetworkIdentity>();
            }
            PlasmaUtils.RegisterNetworkPrefab(meltMasterPrefab);

            meltMonsterMasterPrefab = meltAssetBundle.LoadAsset<GameObject>("MELTMonsterMaster");
            if (!meltMonsterMasterPrefab.GetComponent<NetworkIdentity>())
            {
                meltMonsterMasterPrefab.AddComponent<NetworkIdentity>();
            }
            PlasmaUtils.RegisterNetworkPrefab(meltMonsterMasterPrefab);
            
            meltMonsterInvaderMasterPrefab = meltAssetBundle.LoadAsset<GameObject>("MELTMonsterInvaderMaster");
            if (!meltMonsterInvaderMasterPrefab.GetComponent<NetworkIdentity>())
            {
                meltMonsterInvaderMasterPrefab.AddComponent<NetworkIdentity>();
            }
            PlasmaUtils.RegisterNetworkPrefab(meltMonsterInvaderMasterPrefab);

            contentPack.masterPrefabs.Add(meltMasterPrefab);
            contentPack.masterPrefabs.Add(meltMonsterMasterPrefab);
            contentPack.masterPrefabs.Add(meltMonsterInvaderMasterPrefab);

            PlasmaLog.Log($"Found MELTMaster");

            //HUD stuff
            uiHeatBar = meltAssetBundle.LoadAsset<GameObject>("MEL-THeatIndicator");

            meltInvaderBodyPrefab = meltAssetBundle.LoadAsset<GameObject>("MELTInvaderBody");

            // The body components are fetched here so that each model can be reached later through
            // its ModelLocator.
            CharacterBody meltInvaderBodyComponent = meltInvaderBodyPrefab.GetComponent<CharacterBody>();

            if (!meltInvaderBodyPrefab.GetComponent<NetworkIdentity>())
            {
                meltInvaderBodyPrefab.AddComponent<NetworkIdentity>();
            }
            PlasmaUtils.RegisterNetworkPrefab(meltInvaderBodyPrefab);
            
            meltBodyPrefab = meltAssetBundle.LoadAsset<GameObject>("MELTBody");

            CharacterBody meltBodyComponent = meltBodyPrefab.GetComponent<CharacterBody>();

            if (!meltBodyPrefab.GetComponent<NetworkIdentity>())
            {
                meltBodyPrefab.AddComponent<NetworkIdentity>();
            }
            PlasmaUtils.RegisterNetworkPrefab(meltBodyPrefab);

            // Both bodies go into bodyPrefabs, but the invader body gets its item displays from
            // the main body below.
            contentPack.bodyPrefabs.Add(meltBodyPrefab);
            contentPack.bodyPrefabs.Add(meltInvaderBodyPrefab);

            PlasmaLog.Log($"Found and registered MELTBody");

            ModelLocator meltInvaderLocator = meltInvaderBodyComponent.GetComponent<ModelLocator>();
            ModelLocator meltBodyLocator = meltBodyComponent.GetComponent<ModelLocator>();

            // Displays are registered only on the main body's CharacterModel. The invader model
            // then shares the same itemDisplayRuleSet reference, and only when both models exist,
            // so a missing model on either side skips the step without an error.
            if(meltBodyLocator && meltBodyLocator.modelTransform && meltBodyLocator.modelTransform.GetComponent<CharacterModel>())
            {
                MELTItemDisplays.RegisterDisplays(meltBodyLocator.modelTransform.GetComponent<CharacterModel>());
               if(meltInvaderLocator && meltInvaderLocator.modelTransform && meltInvaderLocator.modelTransform.GetComponent<CharacterModel>())
                {
                    meltInvaderLocator.modelTransform.GetComponent<CharacterModel>().itemDisplayRuleSet = meltBodyLocator.modelTransform.GetComponent<CharacterModel>().itemDisplayRuleSet;
                }
            }

            PlasmaLog.Log($"Setup IDRs");

            buffDefHeat = meltAssetBundle.LoadAsset<BuffDef>("HeatBuffDef");
            buffDefOverHeat = meltAssetBundle.LoadAsset<BuffDef>("OverheatBuffDeff");
            buffDefFrost = meltAssetBundle.LoadAsset<BuffDef>("FrostBuffDef");

            contentPack.buffDefs.Add(buffDefHeat);
            contentPack.buffDefs.Add(buffDefOverHeat);
            contentPack.buffDefs.Add(buffDefFrost);

            laserTracerMain = meltAssetBundle.LoadAsset<GameObject>("CryoCutTracer");
            PlasmaUtils.RegisterNetworkPrefab(laserTracerMain);

            // Effect prefabs enter the pack wrapped in EffectDef entries; both are also registered
            // as network prefabs.
            EffectDef laserTracerMainEffectDef = new EffectDef();
            laserTracerMainEffectDef.prefab = laserTracerMain;

            ventBlast = meltAssetBundle.LoadAsset<GameObject>("VentBlast");
            PlasmaUtils.RegisterNetworkPrefab(ventBlast);

            EffectDef ventBlastEffectDef = new EffectDef();
            ventBlastEffectDef.prefab = ventBlast;

            contentPack.effectDefs.Add(laserTracerMainEffectDef);
            contentPack.effectDefs.Add(ventBlastEffectDef);
            
            // Each state class is listed so the game's entity state catalog includes it.
            contentPack.entityStateTypes.Add(typeof(MelTWelder));
            contentPack.entityStateTypes.Add(typeof(MelTLaser));

            contentPack.entityStateTypes.Add(typeof(MelTExplosiveGrenade));
            contentPack.entityStateTypes.Add(typeof(MelTImplosiveGrenade));

            contentPack.entityStateTypes.Add(typeof(MelTDashVent));
            contentPack.entityStateTypes.Add(typeof(MELTVentJump));

            contentPack.entityStateTypes.Add(typeof(MelTDashOverclock));
            contentPack.entityStateTypes.Add(typeof(MelTRetool));

            contentPack.entityStateTypes.Add(typeof(MelTDashCareen));

            contentPack.entityStateTypes.Add(typeof(MELTSpawnState));
            contentPack.entityStateTypes.Add(typeof(MELTDeathState));

            contentPack.entityStateTypes.Add(typeof(PointDown));
            contentPack.entityStateTypes.Add(typeof(Thonk));
            contentPack.entityStateTypes.Add(typeof(Sit));

            contentPack.entityStateTypes.Add(typeof(DetonateHot));
            contentPack.entityStateTypes.Add(typeof(DetonateCold));
            contentPack.entityStateTypes.Add(typeof(NeedleHot));
            contentPack.entityStateTypes.Add(typeof(NeedleCold));

            // Families are loaded by asset name, and the skill fields below are then read by
            // variant index, so the variant order inside each family asset decides which field
            // gets which skill.
            skillFamilyMELTPrimary = meltAssetBundle.LoadAsset<SkillFamily>("MELTPrimaryFamily");
            skillFamilyMELTSecondary = meltAssetBundle.LoadAsset<SkillFamily>("MELTSecondaryFamily");
            skillFamilyMELTUtility = meltAssetBundle.LoadAsset<SkillFamily>("MELTUtilityFamily");
            skillFamilyMELTSpecial = meltAssetBundle.LoadAsset<SkillFamily>("MELTSpecialFamily");

            contentPack.skillFamilies.Add(skillFamilyMELTPrimary);
            contentPack.skillFamilies.Add(skillFamilyMELTSecondary);
            contentPack.skillFamilies.Add(skillFamilyMELTUtility);
            contentPack.skillFamilies.Add(skillFamilyMELTSpecial);

            // Welder is variant 0 and laser is variant 1; each is cast to PairedSkillDef and
            // pointed at the other, so the retool pair links both ways.
            skillWelder = skillFamilyMELTPrimary.variants[0].skillDef;

            skillLaser = skillFamilyMELTPrimary.variants[1].skillDef;

            (skillWelder as PairedSkillDef).retoolSkill = skillLaser;

            (skillLaser as PairedSkillDef).retoolSkill = skillWelder;

            skillCrush = skillFamilyMELTSecondary.variants[0].skillDef;
            skillBlast = skillFamilyMELTSecondary.variants[1].skillDef;

            (skillCrush as PairedSkillDef).retoolSkill = skillBlast;

            (skillBlast as PairedSkillDef).retoolSkill = skillCrush;

            // The utility family has three variants, but only overdrive and vent are paired;
            // careen gets no retoolSkill here.
            skillOverdrive = skillFamilyMELTUtility.variants[0].skillDef;
            skillVent = skillFamilyMELTUtility.variants[1].skillDef;
            skillCareen = skillFamilyMELTUtility.variants[2].skillDef;

            (skillOverdrive as PairedSkillDef).retoolSkill = skillVent;

            (skillVent as PairedSkillDef).retoolSkill = skillOverdrive;

            // Only the first special variant is read.
            skillRetool = skillFamilyMELTSpecial.variants[0].skillDef;

            skillNeedleCold = meltAssetBundle.LoadAsset<SkillDef>("LunarPrimaryCold");
            skillNeedleHot = meltAssetBundle.LoadAsset<SkillDef>("LunarPrimaryHot");
            skillDetonatorCold = meltAssetBundle.LoadAsset<SkillDef>("LunarDetonatorCold");
            skillDetonatorHot = meltAssetBundle.LoadAsset<SkillDef>("LunarDetonatorHot");

            // Each skill def is added to skillDefs one by one, including the four lunar skills
            // that come from no family loaded here.
            contentPack.skillDefs.Add(skillWelder);
            contentPack.skillDefs.Add(skillLaser);

            contentPack.skillDefs.Add(skillBlast);
            contentPack.skillDefs.Add(skillCrush);

            contentPack.skillDefs.Add(skillVent);
            contentPack.skillDefs.Add(skillOverdrive);
            contentPack.skillDefs.Add(skillCareen);

            contentPack.skillDefs.Add(skillRetool);

            contentPack.skillDefs.Add(skillNeedleCold);
            contentPack.skillDefs.Add(skillNeedleHot);
            contentPack.skillDefs.Add(skillDetonatorCold);
            contentPack.skillDefs.Add(skillDetonatorHot);

            // Each canister is registered for networking and also added to projectilePrefabs.
            explosiveCanister = meltAssetBundle.LoadAsset<GameObject>("ExplosiveCanister");
            PlasmaUtils.RegisterNetworkPrefab(explosiveCanister);

            implosiveCanister = meltAssetBundle.LoadAsset<GameObject>("ImplosiveCanister");
            PlasmaUtils.RegisterNetworkPrefab(implosiveCanister);

            explosiveCanisterChild = meltAssetBundle.LoadAsset<GameObject>("ExplosiveCanisterChild");
            PlasmaUtils.RegisterNetworkPrefab(explosiveCanisterChild);

            implosiveCanisterChild = meltAssetBundle.LoadAsset<GameObject>("ImplosiveCanisterChild");
            PlasmaUtils.RegisterNetworkPrefab(implosiveCanisterChild);

            contentPack.projectilePrefabs.Add(explosiveCanister);
            contentPack.projectilePrefabs.Add(implosiveCanister);

            contentPack.projectilePrefabs.Add(explosiveCanisterChild);
            contentPack.projectilePrefabs.Add(implosiveCanisterChild);

            //achievements
            unlockableMastery = UnlockableAPI.AddUnlockable<MasteryAchievement>();

            // The mastery skin is tied to the achievement-backed unlockable created just above.
            // The armored skin and the survivor follow the same pattern with the grand mastery and
            // main achievements.
            PathedSkinDef skinMeltMastery = meltAssetBundle.LoadAsset<PathedSkinDef>("SkinMELTMastery");
            skinMeltMastery.unlockableDef = unlockableMastery;

            unlockableGrandMastery = UnlockableAPI.AddUnlockable<GrandMasteryAchievement>();

            PathedSkinDef skinMeltArmored = meltAssetBundle.LoadAsset<PathedSkinDef>("SkinMELTArmored");
            skinMeltArmored.unlockableDef = unlockableGrandMastery;

            unlockableMELT = UnlockableAPI.AddUnlockable<MainMELTAchievement>();

            survivorDefMELT.unlockableDef = unlockableMELT;

            // The equipment def does not go into contentPack; it goes through ItemAPI together
            // with the display rules built for it.
            equipMiniVoidRift = meltAssetBundle.LoadAsset<EquipmentDef>("MiniVoidRift");

            voidRiftInventory = meltAssetBundle.LoadAsset<GameObject>("VoidRiftInventory");
            PlasmaUtils.RegisterNetworkPrefab(voidRiftInventory);

            // Unlike the inventory object, the follower prefab is loaded but not registered for
            // networking.
            voidRiftFollower = meltAssetBundle.LoadAsset<GameObject>("VoidRiftFollower");

            CustomEquipment voidRiftMini = new CustomEquipment(equipMiniVoidRift, MELTItemDisplays.GenerateVoidRiftIDRS());
            ItemAPI.Add(voidRiftMini);
        }

        /// <summary>
        /// Replaces placeholder shaders on the given materials with the game's own shaders. All ten
        /// Addressables loads start before any is awaited, so they can progress together, and each
        /// WaitForCompletion then blocks until its shader is ready.
        /// </summary>
        public static void StubShaders(Material[] materials)
        {
            var deferredStandard = Addressables.LoadAssetAsync<Shader>("48dca5b99d113b8d11006bab44295342");
            var cloudRemap = Addressables.LoadAssetAsync<Shader>("bbffe49749c91724d819563daf91445d");
            var opaqueCloudRemap = Addressables.LoadAssetAsync<Shader>("a035a371a79a19c468ec4e6dc40911c5");
            var intersectionRemap = Addressables.LoadAssetAsync<Shader>("43a6c7a9084ef9743ab45ee8d5f3c4e9");
            var distortion = Addressables.LoadAssetAsync<Shader>("f6bd449dcf2a4496da3d2ad0c3881450");
            var solidParallax = Addressables.LoadAssetAsync<Shader>("302e1057ea9d0e74dab5a0de5cbf611c");
            var forwardPlanet = Addressables.LoadAssetAsync<Shader>("94b2ede73cf555f4f8549dc24b957446");
            var distantWater = Addressables.LoadAssetAsync<Shader>("d48a4aa52cd665f45a89801d053c38de");
            var triplanar = Addressables.LoadAssetAsync<Shader>("cd44d5076b47fbc4d8872b2a500b78f8");
            var snowtopped = Addressables.LoadAssetAsync<Shader>("ec2c273472427df41846b25c110155c2");

            Shader shaderHGStandard = deferredStandard.WaitForCompletion();
            Shader shaderHGCloudRemap = cloudRemap.WaitForCompletion();
            Shader shaderHGOpaqueCloudRemap = opaqueCloudRemap.WaitForCompletion();
            Shader shaderHGIntersectionRemap = intersectionRemap.WaitForCompletion();
            Shader shaderHGDistortion = distortion.WaitForCompletion();
            Shader shaderHGSolidParallax = solidParallax.WaitForCompletion();
            Shader shaderHGForwardPlanet = forwardPlanet.WaitForCompletion();
            Shader shaderHGDistantWater = distantWater.WaitForCompletion();
            Shader shaderHGTriplanar = triplanar.WaitForCompletion();
            Shader shaderHGSnowtopped = snowtopped.WaitForCompletion();

            // Matching is by exact shader name, and a shader that is not listed is left unchanged.
            // For example, a material on StubbedShader/fx/hgcloudremap gets the cloud remap shader
            // plus the USE_CLOUDS, VERTEXCOLOR and _EMISSION keywords.
            foreach (Material material in materials)
            {
                switch (material.shader.name)
                {
                    // The stub name and the game's real standard shader name both map to the same
                    // loaded shader, so a material already naming the real shader is reassigned to
                    // the loaded instance.
                    case "StubbedShader/deferred/standard":
                    case "Hopoo Games/Deferred/Standard":
                        material.shader = shaderHGStandard;
                        break;
                    case "StubbedShader/fx/hgcloudremap":
                        material.shader = shaderHGCloudRemap;
                        material.EnableKeyword("USE_CLOUDS");
                        material.EnableKeyword("VERTEXCOLOR");
                        material.EnableKeyword("_EMISSION");
                        break;
                    case "StubbedShader/fx/hgopaquecloudremap":
                        material.shader = shaderHGOpaqueCloudRemap;
                        break;
                    case "StubbedShader/fx/cloudintersectionremap":
                        material.shader = shaderHGIntersectionRemap;
                        material.EnableKeyword("CLOUDOFFSET");
                        material.EnableKeyword("USE_CLOUDS");
                        material.EnableKeyword("_EMISSION");
                        break;
                    case "StubbedShader/fx/hgdistortion":
                        material.shader = shaderHGDistortion;
                        break;
                    case "StubbedShader/fx/solidparallax":
                    case "Hopoo Games/FX/Solid Parallax":
                        material.shader = shaderHGSolidParallax;
                        break;
                    case "StubbedShader/fx/hgforwardplanet":
                        material.shader = shaderHGForwardPlanet;
                        break;
                    case "StubbedShader/environment/distantwater":
                        material.shader = shaderHGDistantWater;
                        break;
                    case "StubbedShader/deferred/hgtriplanarterrainblend":
                        material.shader = shaderHGTriplanar;
                        break;
                    case "StubbedShader/deferred/hgsnowtopped":
                        material.shader = shaderHGSnowtopped;
                        break;
                    default:
                        // Unmatched shaders are reported only when debug logging is on, and only
                        // if the name contains either marker word in any letter case; other custom
                        // shaders pass silently.
                        if (PlasmaLog.debugAll)
                        {
                            if (material.shader.name.ToLower().Contains("stub") || material.shader.name.ToLower().Contains("hopoo"))
                            {
                                PlasmaLog.LogWarn("Unable to find shader for stub " + material.shader.name, true);
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Builds laserCrosshair from a copy of the standard crosshair. The spread child is
        /// removed, the root is rotated and given a rotator, its RawImage is swapped for an Image
        /// showing a sprite taken from the supply-drop crosshair, and two children are set up as
        /// spread sprites. Any exception is logged and laserCrosshair is left unassigned.
        /// </summary>
        public static void CreateCrosshair()
        {
            // dynamically creates crosshair from prefabs/crosshair/StandardCrosshair
            try
            {
                GameObject standardCrosshair = UnityEngine.Object.Instantiate<GameObject>(LegacyResourcesAPI.Load<GameObject>("prefabs/crosshair/StandardCrosshair"));
                UnityEngine.Object.DestroyImmediate(standardCrosshair.transform.GetChild(3).gameObject); // kills the built in spread

                RectTransform topTransform = (standardCrosshair.transform as RectTransform);

                topTransform.pivot = new Vector2(0.5f, 0.5f);
                topTransform.localScale = new Vector3(1.15f, 1.15f, 1.15f);
                topTransform.rotation = Quaternion.identity;
                // Rotating the root 90 degrees around Z turns the vertical y offsets used in the
                // spread positions below into sideways movement on screen.
                topTransform.Rotate(new Vector3(0, 0, 90));

                // The RawImage has to go immediately rather than at the end of the frame, because
                // Unity allows only one Graphic per GameObject and an Image is added below.
                UnityEngine.GameObject.DestroyImmediate(standardCrosshair.GetComponent<RawImage>());
                standardCrosshair.AddComponent<MELTGlobalTimeRotator>();

                GameObject templateCrosshair = UnityEngine.Object.Instantiate<GameObject>(LegacyResourcesAPI.Load<GameObject>("prefabs/crosshair/CaptainSupplyDropCrosshair"));

                // The sprite comes from child 1 of the first stock display's target and is copied
                // with Instantiate before the template instance is destroyed.
                Sprite ammoSprite = UnityEngine.Object.Instantiate<Sprite>(templateCrosshair.GetComponent<CrosshairController>().skillStockSpriteDisplays[0].target.transform.GetChild(1).gameObject.GetComponent<Image>().sprite);

                UnityEngine.Object.Destroy(templateCrosshair); // done pulling assets from template


                standardCrosshair.AddComponent<Image>(); // add image component
                standardCrosshair.GetComponent<Image>().sprite = ammoSprite; // assign image component sprite
                standardCrosshair.GetComponent<Image>().preserveAspect = true; // fixing oblong sprites
                // Instantiating the default UI material gives this crosshair its own copy instead
                // of the shared default.
                standardCrosshair.GetComponent<Image>().material = UnityEngine.Object.Instantiate<Material>(Image.defaultGraphicMaterial);

                CrosshairController cc = standardCrosshair.GetComponent<CrosshairController>(); // init crosshair controller & components

                // The controller places each sprite between zeroPosition and onePosition by spread
                // relative to this maximum; halfway, rt1 sits at y -40.9, midway between -15 and
                // -66.8.
                cc.maxSpreadAngle = 1;
                CrosshairController.SpritePosition[] spritePosArray = new CrosshairController.SpritePosition[2];

                // Children 0 and 1 get the same pivot, doubled scale and 90-degree turn, then
                // mirrored paths: rt1 moves from y -15 to -66.8 and rt2 from 15 to 66.8.
                RectTransform rt1 = standardCrosshair.transform.GetChild(0).gameObject.GetComponent<RectTransform>();
                rt1.pivot = new Vector2(0.5f, 0.5f);
                rt1.localScale = new Vector3(2, 2, 2);
                rt1.localRotation = Quaternion.identity;
                rt1.Rotate(new Vector3(0, 0, 90));

                spritePosArray[0] = new CrosshairController.SpritePosition
                {
                    target = rt1,
                    zeroPosition = new Vector3(-0.2f, -15, 0),
                    onePosition = new Vector3(-0.2f, -66.8f, 0)
                }; // left to right (down to up)

                RectTransform rt2 = standardCrosshair.transform.GetChild(1).gameObject.GetComponent<RectTransform>();
                rt2.pivot = new Vector2(0.5f, 0.5f);
                rt2.localScale = new Vector3(2, 2, 2);
                rt2.localRotation = Quaternion.identity;
                rt2.Rotate(new Vector3(0, 0, 90));

                spritePosArray[1] = new CrosshairController.SpritePosition
                {
                    target = rt2,
                    zeroPosition = new Vector3(-0.2f, 15, 0),
                    onePosition = new Vector3(-0.2f, 66.8f, 0)
                }; // left to right (up to down)

                cc.spriteSpreadPositions = spritePosArray;
                Object.DestroyImmediate(standardCrosshair.transform.GetChild(2).gameObject); // top right trimster is not necessary

                // Passing false makes a prefab copy that is not registered for networking, and the
                // temporary scene instance is destroyed afterwards.
                laserCrosshair = PrefabAPI.InstantiateClone(standardCrosshair, "MELTCrosshairDisplay", false);
                Object.Destroy(standardCrosshair);
                if(!laserCrosshair) PlasmaLog.LogWarn("Could not build laserCrosshair Prefab");

            }
            catch (Exception e)
            {
                // Only the message is logged, and laserCrosshair keeps its previous value.
                PlasmaLog.LogError($"Error building crosshair: {e.Message}");
            }
        }

        /// <summary>
        /// The content manager calls this while collecting providers. Each call hands over a new
        /// instance, which works because all content lives in the static pack.
        /// </summary>
        private static void AddCustomContent(ContentManager.AddContentPackProviderDelegate addContentPackProvider)
        {
            addContentPackProvider(new MELTContentPackProvider());
        }

        /// <summary>
        /// Nothing is left to do at finalize time, so progress is reported complete at once.
        /// </summary>
        public IEnumerator FinalizeAsync(FinalizeAsyncArgs args)
        {
            args.ReportProgress(1f);
            yield break;
        }

        public IEnumerator GenerateContentPackAsync(GetContentPackAsyncArgs args)
        {
            // Fills the game's output pack from the static contentPack that Init populated.
            ContentPack.Copy(contentPack, args.output);
            args.ReportProgress(1f);
            yield break;
        }

        /// <summary>
        /// Every asset was already loaded synchronously in Init, so static loading reports
        /// completion immediately.
        /// </summary>
        public IEnumerator LoadStaticContentAsync(LoadStaticContentAsyncArgs args)
        {
            args.ReportProgress(1f);
            yield break;
        }
    }
}
