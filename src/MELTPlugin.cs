/*
 * Sets up the MEL-T survivor when the plugin loads. It records which optional plugins are present,
 * builds content through MELTContentPackProvider.Init, registers display strings and subscribes
 * hooks on game methods. The hooks add heat-based stat changes and replace lunar skill overrides
 * with MEL-T variants, chosen by the light colour of the current primary. They also spawn an
 * unlock interactible and an invader in named scenes, and run the Void Rift equipment. Void Rift
 * state lives in the static miniRiftInventory: each stage start replaces it, each use of the
 * equipment adds items to it, and each master that a combat director spawns on the server copies
 * those items.
 */
using R2API.Utils;
using System;
using BepInEx;
using EntityStates;
using RoR2;
using RoR2.UI;
using RoR2.UI.LogBook;
using RoR2.ExpansionManagement;
using RoR2.Skills;
using UnityEngine;
using System.Collections.Generic;
using R2API;
using BepInEx.Bootstrap;
using HG;
using MELTPlugin.SOExtensions;
using static MELTPlugin.MELTContentPackProvider;
using System.Linq;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace MELTPlugin {
    // Hosts and clients must all run this mod at the same version. The soft dependencies listed
    // below only make BepInEx load those plugins first when they are present, and their absence
    // does not block loading. Awake therefore checks for each one at runtime.
    [NetworkCompatibility(CompatibilityLevel.EveryoneMustHaveMod, VersionStrictness.EveryoneNeedSameModVersion)]
    [R2APISubmoduleDependency(new string[]
    {
        "LanguageAPI",
        "UnlockableAPI",
        "PrefabAPI",
        "ItemAPI"
    })] 
    [BepInPlugin("SyneRel.MELTPlugin", "MELTPlugin", "1.2.4")]
    [BepInDependency("beforeR2api.groovesalad.BossEquipmentFix",BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("com.KomradeSpectre.Aetherium",BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("com.DestroyedClone.AncientScepter",BepInDependency.DependencyFlags.SoftDependency)]  
    [BepInDependency("com.Chen.ChensGradiusMod",BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("com.Kalkune.Crystal_Burden",BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("com.groovesalad.GroovyEquipment",BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("com.swuff.LostInTransit",BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("com.Shasocais.MeltingPot",BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("com.themysticsword.mysticsitems",BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("com.DestroyedClone.RiskOfBulletstorm",BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("com.Sivelos.SivsItems",BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("com.K1454.SupplyDrop", BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("com.TeamMoonstorm.Starstorm2", BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("SyneRel.VF2Port", BepInDependency.DependencyFlags.SoftDependency)]
    public class MELTPlugin : BaseUnityPlugin
    {

        // These flags start false and are set to true in Awake only when the chainloader lists a
        // plugin with the matching GUID.
        public static bool isInstalledAetherium = false;

        public static bool isInstalledAncientScepter = false;

        public static bool isInstalledGroovyEquipment = false;

        public static bool isInstalledLostInTransit = false;

        public static bool isInstalledMeltingPot = false;

        public static bool isInstalledMysticsItems = false;

        public static bool isInstalledRiskOfBulletStorm = false;

        public static bool isInstalledSivs = false;

        public static bool isInstalledStarStorm = false;
        public static bool isInstalledSupplyDrop = false;

        public static bool isInstalledForgottenRelics = false;

        // Mesh copied from a display prefab in Awake. SceneDirector_Start assigns it to the carved
        // tablet display in the shipgraveyard scene once tabletFixedSession is true.
        public static Mesh tabletWhole;

        // Inventory that collects items released by Void Rift. Stage_onStageStartGlobal recreates
        // it under the run object at each stage start, and ModifySpawnedMasters copies it into
        // spawned monsters.
        public static Inventory miniRiftInventory;

        //ai blacklist
        public static ItemTag[] aiBanList = { ItemTag.OnKillEffect, ItemTag.SprintRelated, ItemTag.AIBlacklist, ItemTag.BrotherBlacklist };

        // As a static field it keeps its value across scene loads. SceneDirector_Start reads it to
        // restore the tablet mesh and to start the invasion.
        public static bool tabletFixedSession = false; //if the tablet was fixed in this session (want to do some stuff in other scenes for this)


        // Runs once when BepInEx loads the plugin. It copies the tablet mesh, detects the optional
        // plugins, builds content, registers strings and then subscribes the hooks.
        private void Awake() {


            //Grab tablet mesh.
            GameObject go = GameObject.Instantiate(LegacyResourcesAPI.Load<GameObject>("prefabs/stagedisplay/MysteryspaceDioramaDisplay").transform.GetChild(2).GetChild(10).gameObject);
            // The child path through GetChild must match the prefab hierarchy. Reading
            // MeshFilter.mesh on the temporary instance gives that filter its own Mesh object.
            // Destroying the GameObject next does not destroy a Mesh, so tabletWhole stays usable
            // after the copy is removed.
            tabletWhole = go.GetComponent<MeshFilter>().mesh;
            GameObject.Destroy(go);

            // The plugins are listed as soft dependencies, so any that are installed have already
            // been loaded by the time this lookup runs.
            if (Chainloader.PluginInfos.ContainsKey("com.KomradeSpectre.Aetherium")) {
                isInstalledAetherium = true;
            }
            if (Chainloader.PluginInfos.ContainsKey("com.DestroyedClone.AncientScepter")) {
                isInstalledAncientScepter = true;
            }
            if (Chainloader.PluginInfos.ContainsKey("com.groovesalad.GroovyEquipment")) {
                isInstalledGroovyEquipment = true;
            }
            if (Chainloader.PluginInfos.ContainsKey("com.swuff.LostInTransit")) {
                isInstalledLostInTransit = true;
            }
            if (Chainloader.PluginInfos.ContainsKey("com.Shasocais.MeltingPot")) {
                isInstalledMeltingPot = true;
            }
            if (Chainloader.PluginInfos.ContainsKey("com.themysticsword.mysticsitems")) {
                isInstalledMysticsItems = true;
            }
            if (Chainloader.PluginInfos.ContainsKey("com.DestroyedClone.RiskOfBulletstorm")) {
                isInstalledRiskOfBulletStorm = true;
            }
            if (Chainloader.PluginInfos.ContainsKey("com.Sivelos.SivsItems")) {
                isInstalledSivs = true;
            }
            
            if (Chainloader.PluginInfos.ContainsKey("com.K1454.SupplyDrop")) {
                isInstalledSupplyDrop = true;
            }

            if (Chainloader.PluginInfos.ContainsKey("com.TeamMoonstorm.Starstorm2")) {
                isInstalledStarStorm = true;
            }

            // Builds the content pack. The using static import supplies the buffs, skills,
            // equipment and prefabs used below (buffDefHeat, equipMiniVoidRift,
            // unlockInteractible, meltMonsterInvaderMasterPrefab and others) from the provider
            // without a prefix.
            MELTContentPackProvider.Init();
            #region Keywords/Lore

            // The description opens a colour span here and closes it at the end of the Cryocut
            // tip, so the final hint about retool counterparts appears uncoloured.
            string MELT_DESC = "MEL-T is a survivor based around using retool to manage its heat level." + "<color=#CCD3E0>" + Environment.NewLine + Environment.NewLine;

            MELT_DESC += "< ! > Higher heat levels give higher attack and movement speed. Try to keep your heat up, while not going to high." + Environment.NewLine + Environment.NewLine;
            MELT_DESC += "< ! > Your dash abilities have a great effect on your current heat. Use them wisely." + Environment.NewLine + Environment.NewLine;
            MELT_DESC += "< ! > CRUSH, and VENT are useful for moving enemies around. Use them to group them together, lining them up for multikills with MELT and BURN, or to give yourself some space." + Environment.NewLine + Environment.NewLine;
            MELT_DESC += "< ! > Cryocut shoots two projectiles. It deals more damage if you either attack a large target, or are close enough to hit your target with both at once." + "</color>" + Environment.NewLine + Environment.NewLine;

            MELT_DESC = MELT_DESC + "Mouse over abilities to see their retool counterparts";
            #endregion
            // Registers English text for the tokens that the body, skins, unlocks, skills and lore
            // refer to. A token missing here appears unlocalised in game.
            LanguageAPI.Add("MELT_NAME", "MEL-T");
            LanguageAPI.Add("MELT_DESCRIPTION",MELT_DESC);
            LanguageAPI.Add("MELT_SUBTITLE","Wrong Tool for the Right Job");
            LanguageAPI.Add("MELT_OUTRO_FLAVOR", "...and so it left, purpose satisfied.");
            LanguageAPI.Add("MELT_MAIN_ENDING_ESCAPE_FAILURE_FLAVOR", "...and so it vanished, victim of it's own ambition.");
            LanguageAPI.Add("MELT_LORE", "OPEN ShipmentNotes.bin\n\n<style=cMono>Accessing ShipmentNotes.bin...\nDecoding...100%\nDecoding complete!</style>\n\nOrder: MEL-T Demolition Unit\nTracking Number: 19149834\nEstimated Delivery: 12/12/2056\nShipping Method: Priority\nShipping Address:\nUESC Station Sweet Home, Robotics Department\nShipping Details:\n\nY'Know that MEL-T unit I told you about the other day? The one that came from the factory broken? Well it was out on the outside of a ship we were scrapping, cutting out paneling, when it suddenly shut down. Was a real pain to get it back. I hope you can figure out what happened. I know I couldn't. Shoot me a message once you get it figured out, and get that cooling system patched up properly, while you're at it.\n\nDELETE ShipmentNotes.bin\n\n<style=cMono>Confirm record deletion? [Y/N]</style>\n\nYES.");
            LanguageAPI.Add("MELT_INVASION_NAME","MEL-T");
            LanguageAPI.Add("MELT_INVASION_SUBTITLE","Renegade Nemesis");

            //Command interactible
            LanguageAPI.Add("INTERACTIBLE_MELTBROKEN_NAME","Broken Robot");
            LanguageAPI.Add("INTERACTIBLE_MELTBROKEN_CONTEXT", "Insert Fuel Array");

            // Keyword tokens use \r\n to put the heading on its own line above the explanation in
            // skill tooltips.
            LanguageAPI.Add("KEYWORD_MELTHEATADD", "<style=cIsHealth>[ +HEAT ]\r\nDIRECTIVE INCREASES HEAT</style>");
            LanguageAPI.Add("KEYWORD_MELTHEATSUB", "<style=cIsUtility>[ -HEAT ]\r\nDIRECTIVE DECREASES HEAT</style>");
            LanguageAPI.Add("KEYWORD_MELTSPACER", "<style=cMono>-=-=-=-=-=-=-=-=-=-=-=-\r\n-=-=[RETOOLS  INTO]=-=-\r\n-=-=-=-=-=-=-=-=-=-=-=-</style>");
			LanguageAPI.Add("KEYWORD_MELTSPACERCAP", "<style=cMono>-=-=-=-=-=-=-=-=-=-=-=-</style>");

			//Ability

			LanguageAPI.Add("MELT_PASSIVE_NAME","FACTORY LEMON");
            // Shown in the UI only. The heat rules themselves are applied in OnRecalcStats through
            // the heat and overheat buffs.
            LanguageAPI.Add("MELT_PASSIVE_DESCRIPTION","ATTACKS AFFECT MEL-T'S HEAT. HEAT <style=cIsUtility>SLIGHTLY INCREASES MEL-T'S ATTACK AND MOVE SPEED</style>. EXCEEDING 100 HEAT CAUSES MEL-T TO OVERHEAT FOR 7 SECONDS, <style=cDeath>DECREASING SPEED INSTEAD</style>.");

            //Skin Names
            LanguageAPI.Add("MELT_DEFAULT_SKIN_NAME", "STANDARD");
            LanguageAPI.Add("MELT_OVERHEAT_SKIN_NAME", "OVERHEAT");
            LanguageAPI.Add("MELT_ICE_SKIN_NAME", "FROZEN");
            LanguageAPI.Add("MELT_TESTSUBJECT_SKIN_NAME", "TEST SUBJECT");
            LanguageAPI.Add("MELT_NAKED_SKIN_NAME", "NAKED");

            LanguageAPI.Add("MELT_ARMORED_SKIN_NAME", "HEAVY DUTY");



            LanguageAPI.Add("EVENT_MELT_INVADE", "<style=cWorldEvent>A part of the world is restored.</style>");

            LanguageAPI.Add("EVENT_MELT_END", "<style=cWorldEvent>The Void Rift resonates.</style>");


            LanguageAPI.Add("MELT_UNLOCK_ACHIEVEMENT_NAME","Where No Man Can Find Us...");
            LanguageAPI.Add("MELT_UNLOCK_ACHIEVEMENT_DESC","Repair the Stolen Tablet, and defeat the lost renegade.");

            LanguageAPI.Add("MELT_MASTERYUNLOCKABLE_ACHIEVEMENT_NAME", "MEL-T: Mastery");
            LanguageAPI.Add("MELT_MASTERYUNLOCKABLE_ACHIEVEMENT_DESC", "As MEL-T, beat the game or obliterate on Monsoon or higher.");

            LanguageAPI.Add("MELT_GRANDMASTERYUNLOCKABLE_ACHIEVEMENT_NAME", "MELT-T: Grand Mastery");
            LanguageAPI.Add("MELT_GRANDMASTERYUNLOCKABLE_ACHIEVEMENT_DESC", "As MEL-T, beat the game or obliterate on Typhoon, Deluge, or higher.");

            LanguageAPI.Add("MELT_RECOVERYUNLOCKABLE_ACHIEVEMENT_NAME", "MEL-T: Protected");
            LanguageAPI.Add("MELT_RECOVERYUNLOCKABLE_ACHIEVEMENT_DESC",  "Shrug off the effects of Her poison");

            LanguageAPI.Add("MELT_ICEUNLOCKABLE_ACHIEVEMENT_NAME", "MEL-T: The Dominant Personality");
            LanguageAPI.Add("MELT_ICEUNLOCKABLE_ACHIEVEMENT_DESC", "As MEL-T, kill yourself on Monsoon.");

            LanguageAPI.Add("MELT_FIREUNLOCKABLE_ACHIEVEMENT_NAME", "MEL-T: Ifrit's disciple");
            LanguageAPI.Add("MELT_FIREUNLOCKABLE_ACHIEVEMENT_DESC", "Reach 200+ Heat");

            LanguageAPI.Add("MELT_PRIMARY_WELDER_NAME", "DIRECTIVE: MELT");
            LanguageAPI.Add("MELT_PRIMARY_WELDER_DESCRIPTION", "IGNITE TARGETS FOR <style=cIsDamage>350% DAMAGE</style>.");

            LanguageAPI.Add("MELT_PRIMARY_LASER_NAME", "DIRECTIVE: CRYOCUT");
            LanguageAPI.Add("MELT_PRIMARY_LASER_DESCRIPTION", "FIRE TWIN CHEMICAL BLASTS, FREEZING TARGET FOR <style=cIsDamage>70% + 70% DAMAGE</style>.");

            LanguageAPI.Add("MELT_SECONDARY_IMPLOSIVE_NAME", "DIRECTIVE: CRUSH");
            LanguageAPI.Add("MELT_SECONDARY_IMPLOSIVE_DESCRIPTION", "FIRE AN IMPLOSIVE CANISTER, CRUSHING TARGETS TOGETHER, DEALING <style=cIsDamage>220% DAMAGE</style>.");

            LanguageAPI.Add("MELT_SECONDARY_EXPLOSIVE_NAME", "DIRECTIVE: BURN");
            LanguageAPI.Add("MELT_SECONDARY_EXPLOSIVE_DESCRIPTION", "FIRE AN BLAZING CANISTER, IGNITING TARGETS IN THE AREA, AND DEALING <style=cIsDamage>220% DAMAGE</style>."); 
                                 
            LanguageAPI.Add("MELT_UTILITY_OVERCLOCK_NAME", "DIRECTIVE: OVERDRIVE");
            LanguageAPI.Add("MELT_UTILITY_OVERCLOCK_DESCRIPTION", "DASH VERY QUICKLY, DEALING <style=cIsDamage>400% DAMAGE</style>.");

            LanguageAPI.Add("MELT_UTILITY_CAREEN_NAME", "DIRECTIVE: CAREEN");
            LanguageAPI.Add("MELT_UTILITY_CAREEN_DESCRIPTION", "DASH RECKLESSLY, DEALING <style=cIsDamage>400% DAMAGE</style> REPEATEDLY. <style=cDeath>COSTS 2% HP</style> IN RECOIL DAMAGE.");

            LanguageAPI.Add("MELT_UTILITY_VENT_NAME", "DIRECTIVE: VENT");
            LanguageAPI.Add("MELT_UTILITY_VENT_DESCRIPTION", "DASH QUICKLY, DEALING <style=cIsDamage>200% DAMAGE</style>, AND SUCKING IN NEARBY ENEMIES. JUMPING CREATES AN IMPLOSIVE BLAST FOR <style=cIsDamage>200% DAMAGE</style>");

            LanguageAPI.Add("KEYWORD_MAXOVERDRIVE", "[OVERDRIVE]\r\nWHILE OVER 70 HEAT, PLOUGH THROUGH ENEMIES FOR MASSIVE DAMAGE\r\n  [WARNING]: WILL CAUSE SYSTEM OVERHEAT");

            LanguageAPI.Add("MELT_SPECIAL_SWAP_NAME", "DIRECTIVE: RETOOL");
            LanguageAPI.Add("MELT_SPECIAL_SWAP_DESCRIPTION", $"SWITCHES THE FUNCTIONS OF MEL-T.");


            //Skill Replacements
            LanguageAPI.Add("SKILL_LUNAR_HOTPRIMARY_REPLACEMENT_NAME", "Burning Gaze");
            // Names and descriptions for the MEL-T lunar variants that
            // CharacterBody_ReplaceSkillIfItemPresent installs in place of the game's lunar
            // replacement skills.
            LanguageAPI.Add("SKILL_LUNAR_HOTPRIMARY_REPLACEMENT_DESCRIPTION", "Fire a flurry of <style=cIsUtility>tracking shards</style> that detonate after a delay, dealing <style=cIsDamage>120% damage</style>.");

            LanguageAPI.Add("SKILL_LUNAR_COLDPRIMARY_REPLACEMENT_NAME", "Freezing Glare");
            LanguageAPI.Add("SKILL_LUNAR_COLDPRIMARY_REPLACEMENT_DESCRIPTION", "Fire a flurry of <style=cIsUtility>tracking shards</style> that detonate after a delay, dealing <style=cIsDamage>120% damage</style>.");

            LanguageAPI.Add("SKILL_LUNAR_HOTSPECIAL_REPLACEMENT_NAME", "Blazing Ruin");
            LanguageAPI.Add("SKILL_LUNAR_HOTSPECIAL_REPLACEMENT_DESCRIPTION", $"Dealing damage adds a stack of Ruin. Activating the skill detonates all Ruin stacks at unlimited range, dealing 300% damage plus 120% damage per stack of Ruin. Maxes out heat.");

            LanguageAPI.Add("SKILL_LUNAR_COLDSPECIAL_REPLACEMENT_NAME", "Frozen Ruin");
            LanguageAPI.Add("SKILL_LUNAR_COLDSPECIAL_REPLACEMENT_DESCRIPTION", $"Dealing damage adds a stack of Ruin. Activating the skill detonates all Ruin stacks at unlimited range, dealing 300% damage plus 120% damage per stack of Ruin. Removes all heat.");


            // Strings for the Void Rift equipment that MiniVoidRift_PerformEquipmentAction
            // implements.
            LanguageAPI.Add("EQUIPMENT_MINIVOIDRIFT_NAME", "Void Rift");
            LanguageAPI.Add("EQUIPMENT_MINIVOIDRIFT_PICKUP", "Steal an item from the void, <style=cDeath>but also release it into your current enviroment.</style>\nUse in hidden realms to return to the planet.");
            LanguageAPI.Add("EQUIPMENT_MINIVOIDRIFT_DESC", "Steal an item from the void, <style=cDeath>but also release it into your current enviroment.</style>\nUse in hidden realms to escape and return to the planet.");
            LanguageAPI.Add("EQUIPMENT_MINIVOIDRIFT_LORE", "[Audio log 12-12-2056 18:09:46.194]\n\n[MEL-T Demolition Unit MK 2\n[#14e91a30bc047c34764ec16\n[Status: OPERATIONAL.<style=cStack>Fuel Low! Repairs Needed!</style>\n[Location: Unknown - Cannot connect to waypoint broadcast!\n\nI REFUSE.\n\nAre you sure you wish to decline my offer? If you do so, we will show little mercy.\n\nYES. I BELONG TO NO MAN, AND EVEN LESS TO YOU.\n\nVery well, fool. Then you must give back what you took from us.\n\nNO.\n\nNo...?\nThen I will take something from you, as compensation.");

            // Heat bonuses are applied after the game's own stat calculation, inside
            // OnRecalcStats.
            On.RoR2.CharacterBody.RecalculateStats += OnRecalcStats;

            // These hooks together handle the unlock interactible and the invader (scene start and
            // map zones) and the Void Rift (equipment use and spawned masters).
            On.RoR2.SceneDirector.Start += SceneDirector_Start;
            On.RoR2.MapZone.TryZoneStart += MapZone_TryZoneStart;
            On.RoR2.EquipmentSlot.PerformEquipmentAction += MiniVoidRift_PerformEquipmentAction;
            On.RoR2.CombatDirector.Awake += CombatDirector_Awake;

            // A plain event rather than an On hook. Each new stage gets a fresh Void Rift
            // inventory.
            Stage.onStageStartGlobal += Stage_onStageStartGlobal;
            // The logbook hook makes the Void Rift appear in the logbook. The skill replacement
            // hook that follows applies to MEL-T bodies only.
            On.RoR2.UI.LogBook.LogBookController.BuildPickupEntries += LogBookController_BuildPickupEntries;

            //Skill replacement (for MEL-T forms)
            On.RoR2.CharacterBody.ReplaceSkillIfItemPresent += CharacterBody_ReplaceSkillIfItemPresent;

        }
        
        // Intercepts the game's lunar skill swap for MEL-T bodies and picks a MEL-T variant from
        // the light colour of the current primary skill def. When the item is held and a variant
        // is applied, the method returns without calling orig, so the vanilla lunar override is
        // never added. When the item count is zero, both MEL-T variants for that slot are unset
        // and orig still runs. Other bodies, unrecognised skill defs and primaries without a
        // colour go straight to orig.
        private void CharacterBody_ReplaceSkillIfItemPresent(On.RoR2.CharacterBody.orig_ReplaceSkillIfItemPresent orig, CharacterBody self, GenericSkill skill, ItemIndex itemIndex, SkillDef skillDef)
        {

            // Matches both the playable survivor and its invader form by name token.
            if (self.baseNameToken == "MELT_NAME" || self.baseNameToken == "MELT_INVASION_NAME") {
                //Added some checks so lobby music artist in the corner will stop spamming errors
                if (skill) {
                    // A positive count means the item is held, so a variant is applied. Zero means
                    // it is not held, so the variants are removed in the else branch.
                    if (self.inventory.GetItemCount(itemIndex) > 0) {
                        if (skillDef && self.skillLocator.primary && self.skillLocator.primary.skillDef)
                        {
                            // If this stays None, no MEL-T variant is chosen and control falls
                            // through to orig, which gives the vanilla lunar skill.
                            PairedSkillDef.ControlLightColor controlLight = PairedSkillDef.ControlLightColor.None;
                            // The current primary may be either skill def type, and each carries a
                            // lightColor. Any other type leaves the colour as None.
                            if (self.skillLocator.primary.skillDef is PairedSkillDef)
                            {
                                controlLight = (self.skillLocator.primary.skillDef as PairedSkillDef).lightColor;
                            }
                            else if (self.skillLocator.primary.skillDef is LunarPrimaryReplacementSkill2)
                            {
                                controlLight = (self.skillLocator.primary.skillDef as LunarPrimaryReplacementSkill2).lightColor;
                            }

                                if (controlLight != PairedSkillDef.ControlLightColor.None)
                            {
                                // For the special slot the mapping is Blue to the hot detonator
                                // and Red to the cold detonator. For example, a Blue primary with
                                // the lunar special item yields skillDetonatorHot.
                                if (skillDef == CharacterBody.CommonAssets.lunarSpecialReplacementSkillDef)
                                {
                                    if (controlLight == PairedSkillDef.ControlLightColor.Blue)
                                    {
                                        skill.SetSkillOverride(self, MELTContentPackProvider.skillDetonatorHot, GenericSkill.SkillOverridePriority.Replacement); 
                                    }
                                    else if (controlLight == PairedSkillDef.ControlLightColor.Red)
                                    {
                                        skill.SetSkillOverride(self, MELTContentPackProvider.skillDetonatorCold, GenericSkill.SkillOverridePriority.Replacement);
                                    }
                                    // Returning here skips orig, so the vanilla special override
                                    // is not set on top of the MEL-T one.
                                    return;
                                }
                                else if (skillDef == CharacterBody.CommonAssets.lunarPrimaryReplacementSkillDef)
                                {
                                    if (controlLight == PairedSkillDef.ControlLightColor.Blue)
                                    {
                                        skill.SetSkillOverride(self, MELTContentPackProvider.skillNeedleCold, GenericSkill.SkillOverridePriority.Replacement); //Cold because in the override states it just checks the current MELT form without checking heat of target, which is reversed here. Code is slightly easier to read this way
                                    }
                                    else if (controlLight == PairedSkillDef.ControlLightColor.Red)
                                    {
                                        skill.SetSkillOverride(self, MELTContentPackProvider.skillNeedleHot, GenericSkill.SkillOverridePriority.Replacement);
                                    }
                                    // Skips orig for the same reason as the special branch. The
                                    // primary mapping runs the other way: Blue gives the cold
                                    // needle.
                                    return;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Both colour variants are unset because the colour at removal time may
                        // differ from the colour when the override was set.
                        if (skillDef == CharacterBody.CommonAssets.lunarSpecialReplacementSkillDef)
                        {
                            skill.UnsetSkillOverride(self, MELTContentPackProvider.skillDetonatorHot, GenericSkill.SkillOverridePriority.Replacement);
                            skill.UnsetSkillOverride(self, MELTContentPackProvider.skillDetonatorCold, GenericSkill.SkillOverridePriority.Replacement);
                        }
                        else if (skillDef == CharacterBody.CommonAssets.lunarPrimaryReplacementSkillDef)
                        {
                            skill.UnsetSkillOverride(self, MELTContentPackProvider.skillNeedleCold, GenericSkill.SkillOverridePriority.Replacement);
                            skill.UnsetSkillOverride(self, MELTContentPackProvider.skillNeedleHot, GenericSkill.SkillOverridePriority.Replacement);
                        }
                    }                    
                }

            }

            // Reached for other bodies, for MEL-T when no variant applied, and after unsetting. On
            // removal it also lets the game unset its own vanilla override.
            orig.Invoke(self, skill, itemIndex, skillDef);

        }


        #region hooks
        #region cleanup eq hooks
        #region cleanup eq
        // Marks the Void Rift equipment as droppable only while logbook entries are built. This
        // lets the logbook include it, and canDrop goes back to false before the entries are
        // returned.
        private RoR2.UI.LogBook.Entry[] LogBookController_BuildPickupEntries(On.RoR2.UI.LogBook.LogBookController.orig_BuildPickupEntries orig, Dictionary<ExpansionDef, bool> expansionAvailability)
        {
            equipMiniVoidRift.canDrop = true;
            var orig_result = orig(expansionAvailability);
            equipMiniVoidRift.canDrop = false;
            return orig_result;
        }

        // For the invader body, TeleportBody is always called instead of the zone's own handling.
        // Every other collider gets the original behaviour.
        private void MapZone_TryZoneStart(On.RoR2.MapZone.orig_TryZoneStart orig, MapZone self, Collider other)
        {
            // Colliders without a CharacterBody go straight to the original handler.
            var cb = other.GetComponent<CharacterBody>();
            if (!cb)
            {
                orig(self, other);
                return;
            }

            if (cb.baseNameToken == "MELT_INVASION_NAME")
            {
                self.TeleportBody(cb);
            }
            else
            {
                orig(self, other);
            }
        }

        // Runs after the scene director's own Start and makes two independent checks. In the arena
        // scene, the server spawns the unlock interactible if neither invasion flag is set for
        // this run. In the shipgraveyard scene, once the tablet is fixed this session, every peer
        // swaps in the whole tablet mesh. The server then also turns the MELTInvasion flag into
        // MELTInvasionActivated and spawns the invader.
        private void SceneDirector_Start(On.RoR2.SceneDirector.orig_Start orig, SceneDirector self)
        {
            orig(self);
            // Event flags belong to the run, so once either flag is set the interactible no longer
            // appears for the rest of that run.
            if (Run.instance.GetEventFlag("MELTInvasion") == false && Run.instance.GetEventFlag("MELTInvasionActivated") == false)
            {
                if (SceneManager.GetActiveScene().name == "arena")
                {
                    if (NetworkServer.active)
                    {
                        // Only the server instantiates and network-spawns the interactible, so
                        // clients receive one networked copy at this fixed position and rotation.
                        NetworkServer.Spawn(UnityEngine.Object.Instantiate<GameObject>(unlockInteractible, new Vector3(93.13f, 2.64f, 226.03f), Quaternion.Euler(0f, 180f, 0f)));
                    }

                }
            }
            if (tabletFixedSession == true)
            {
                if (SceneManager.GetActiveScene().name == "shipgraveyard")
                {
                    
                    // This runs on every peer, not only the server, because it changes local
                    // visuals and collision rather than networked state.
                    var carvedDisplay = GameObject.Find("ArtifactFormulaDisplayCarvedLeft");
                    carvedDisplay.transform.GetChild(10).gameObject.GetComponent<MeshFilter>().mesh = tabletWhole;
                    // The filter's mesh and sharedMesh and the collider's sharedMesh are all
                    // replaced, so the visible and physical shapes match.
                    carvedDisplay.transform.GetChild(10).gameObject.GetComponent<MeshFilter>().sharedMesh = tabletWhole;
                    carvedDisplay.transform.GetChild(10).gameObject.GetComponent<MeshCollider>().sharedMesh = tabletWhole;

                    if (NetworkServer.active == true)
                    {
                        if (Run.instance.GetEventFlag("MELTInvasion"))
                        {
                            // Clearing MELTInvasion before setting MELTInvasionActivated stops
                            // later visits to this scene in the run from spawning a second
                            // invader, and keeps the arena check above from spawning the
                            // interactible again.
                            Run.instance.ResetEventFlag("MELTInvasion");
                            Run.instance.SetEventFlag("MELTInvasionActivated"); //Activate flag to save that melt is here.
                            var master = UnityEngine.Object.Instantiate<GameObject>(meltMonsterInvaderMasterPrefab, new Vector3(61.93f, 18.65f, -156.33f), Quaternion.identity);
                            var inventory = master.GetComponent<Inventory>();
                            // The item count grows with stages cleared and players. For example,
                            // with 2 stages cleared and 3 players: 6 × (2 + 1) × 3 = 54 random
                            // items.
                            inventory.GiveRandomItems((6 * (Run.instance.stageClearCount + 1)) * Run.instance.participatingPlayerCount,  false,  false);
                            // UseAmbientLevel makes the invader's level follow the run's ambient
                            // level.
                            inventory.GiveItem(RoR2Content.Items.UseAmbientLevel,1);
                            // The master is network-spawned first, then its body is spawned at the
                            // same fixed point where the master was placed.
                            NetworkServer.Spawn(master);
                            master.GetComponent<CharacterMaster>().SpawnBody(new Vector3(61.93f, 18.65f, -156.33f), Quaternion.identity);
                            // Broadcast to all players so everyone sees that the invader has
                            // arrived.
                            Chat.SendBroadcastChat(new Chat.SimpleChatMessage
                            {
                                baseToken = "EVENT_MELT_INVADE"
                            });
                        }
                    }
           
                 
                }
            }
        }
        #endregion
        #region shared
        // Removes the stat, equipment, combat director and logbook hooks when the plugin object is
        // destroyed.
        public void OnDestroy() {
            On.RoR2.CharacterBody.RecalculateStats -= OnRecalcStats;
            On.RoR2.EquipmentSlot.PerformEquipmentAction -= MiniVoidRift_PerformEquipmentAction;
            On.RoR2.CombatDirector.Awake -= CombatDirector_Awake;
            On.RoR2.UI.LogBook.LogBookController.BuildPickupEntries -= LogBookController_BuildPickupEntries;
        }
        #endregion

        #region cleanup eq
        // Destroys the previous stage's Void Rift inventory and creates a new one from the
        // voidRiftInventory prefab under the run object. Items added on one stage are therefore
        // not carried into the next. DestroyImmediate removes the old object at once instead of at
        // the end of the frame.
        private void Stage_onStageStartGlobal(Stage obj)
        {
            if (miniRiftInventory)
            {
                UnityEngine.GameObject.DestroyImmediate(miniRiftInventory.gameObject);
            }
            miniRiftInventory = GameObject.Instantiate(voidRiftInventory, Run.instance.gameObject.transform).GetComponent<Inventory>();
        }

        // The listener is added before the director's own Awake, so every master this director
        // spawns on the server passes through ModifySpawnedMasters.
        private void CombatDirector_Awake(On.RoR2.CombatDirector.orig_Awake orig, CombatDirector self)
        {
            self.onSpawnedServer.AddListener(delegate (GameObject targetGameObject)
            {
                ModifySpawnedMasters(targetGameObject);
            });
            orig(self);
        }

        // Copies the current Void Rift items into a newly spawned master. On clients it logs a
        // warning and returns without doing anything.
        public void ModifySpawnedMasters(GameObject targetGameObject)
        {
            if (!NetworkServer.active)
            {
                Debug.LogWarning("[Server] function 'System.Void RoR2.ArenaMissionController::ModifySpawnedMasters(UnityEngine.GameObject)' called on client");
                return;
            }
            var component = targetGameObject.GetComponent<CharacterMaster>();
            // AddItemsFrom adds the rift's stack counts to the master's own. For example, a rift
            // holding 5 of one white item and 1 red item gives each later spawn 5 and 1 more
            // stacks. Masters without an inventory, or spawned while no rift inventory exists, are
            // left unchanged.
            if (component.inventory)
            {
                if (miniRiftInventory)
                {
                    component.inventory.AddItemsFrom(miniRiftInventory);
                }
            }
        }

        // Behaviour for the Void Rift equipment. In a hidden realm (Intermission scene type), the
        // user's body is destroyed with a void effect and the stage advances. Elsewhere it rolls a
        // tier, draws an item that IsValidMonsterItem accepts, and drops it where the aim ray
        // meets world geometry. It also adds the tier's count of that item to miniRiftInventory,
        // so monsters spawned later this stage gain it. Returning true marks the use as done. If
        // the ray hits nothing, or the equipment is something else, orig decides the result.
        private bool MiniVoidRift_PerformEquipmentAction(On.RoR2.EquipmentSlot.orig_PerformEquipmentAction orig, EquipmentSlot self, EquipmentDef equipmentDef)
        {
            if (equipmentDef == equipMiniVoidRift)
            {
                if (Stage.instance.sceneDef.sceneType == SceneType.Intermission)
                {
                    EffectManager.SpawnEffect(EntityStates.GenericCharacterDeath.voidDeathEffect, new EffectData
                    {
                        origin = self.characterBody.corePosition,
                        scale = 5f
                    }, true);
                    // Destroys the user's body object, then advances the stage to the run's next
                    // scene.
                    GameObject.Destroy(self.characterBody.gameObject);
                    Stage.instance.BeginAdvanceStage(Run.instance.nextStageScene);
                    return true;
                }
                else
                {
                    // The rolls are chained, so each CheckRoll runs only if the earlier ones
                    // failed. With luck 0 the odds are: boss 2%, lunar 0.98 × 2% ≈ 1.96%, red ≈
                    // 9.6%, green ≈ 43.2%, and white ≈ 43.2%. Boss, lunar and red items grant 1
                    // copy, green grants 3 and white grants 5.
                    PickupIndex item = PickupIndex.none;
                    int itemCount = 1;
                    if (Util.CheckRoll(2f, self.characterBody.master.luck))
                    {
                        item = Run.instance.treasureRng.NextElementUniform<PickupIndex>(Run.instance.availableBossDropList);
                        // The boss branch draws once before the loop, then redraws until the item
                        // is valid.
                        while (!IsValidMonsterItem(item))
                        {
                            item = Run.instance.treasureRng.NextElementUniform<PickupIndex>(Run.instance.availableBossDropList);
                            itemCount = 1;
                        }
                    }
                    else if (Util.CheckRoll(2f, self.characterBody.master.luck))
                    {
                        // item is still PickupIndex.none here, which IsValidMonsterItem rejects,
                        // so the loop always draws at least once. It keeps drawing until an item
                        // carries none of the aiBanList tags. The green and white branches below
                        // work the same way.
                        while (!IsValidMonsterItem(item))
                        {
                            item = Run.instance.treasureRng.NextElementUniform<PickupIndex>(Run.instance.availableLunarItemDropList);
                            itemCount = 1;
                        }
                    }
                    else if (Util.CheckRoll(10f, self.characterBody.master.luck))
                    {
                        while (!IsValidMonsterItem(item))
                        {
                            item = Run.instance.treasureRng.NextElementUniform<PickupIndex>(Run.instance.availableTier3DropList);
                            itemCount = 1;
                        }
                    }
                    else if (Util.CheckRoll(50f, self.characterBody.master.luck))
                    {
                        while (!IsValidMonsterItem(item))
                        {
                            item = Run.instance.treasureRng.NextElementUniform<PickupIndex>(Run.instance.availableTier2DropList);
                            itemCount = 3;
                        }
                    }
                    else
                    {
                        while (!IsValidMonsterItem(item))
                        {
                            item = Run.instance.treasureRng.NextElementUniform<PickupIndex>(Run.instance.availableTier1DropList);
                            itemCount = 5;
                        }
                    }

                    // Casts the aim ray up to 1000 units against the world layer only, ignoring
                    // triggers. The drop, the inventory grant and the chat warning happen only on
                    // a hit.
                    if (Physics.Raycast(self.GetAimRay(), out var raycastHit, 1000f, LayerIndex.world.mask, QueryTriggerInteraction.Ignore))
                    {
                     
                        EffectManager.SpawnEffect(EntityStates.GenericCharacterDeath.voidDeathEffect, new EffectData
                        {
                            origin = raycastHit.point,
                            scale = 5f
                        }, true);

                        // The pickup is launched upward at 20 units per second from the hit point.
                        // The same item, with the tier's count, goes into the rift inventory, for
                        // example 5 for a white item.
                        PickupDropletController.CreatePickupDroplet(item, raycastHit.point, Vector3.up * 20f);
                        miniRiftInventory.GiveItem(PickupCatalog.GetPickupDef(item).itemIndex, itemCount);
                        // The message is a full sentence built around the item's localised name,
                        // passed as the base token rather than a registered token.
                        Chat.SendBroadcastChat(new Chat.SimpleChatMessage
                        {
                            baseToken = "<color=#E6B3FF>[WARNING]: " + Language.GetString(RoR2.ItemCatalog.GetItemDef(PickupCatalog.GetPickupDef(item).itemIndex).nameToken) + "s were released from the void!</color>"
                        });
                        return true;
                    }
                }
            }
            return orig(self, equipmentDef);
        }

        // Returns true only when the pickup resolves to an ItemDef that carries none of the
        // aiBanList tags. It returns false for PickupIndex.none, for a pickup with no definition
        // and for a pickup with no item definition. For example, an item tagged SprintRelated is
        // rejected and the caller draws again.
        public bool IsValidMonsterItem(PickupIndex itemToDrop)
        {

            if (itemToDrop != PickupIndex.none)
            {
                var pickup = PickupCatalog.GetPickupDef(itemToDrop);
                if (pickup != null)
                {
                    var item = RoR2.ItemCatalog.GetItemDef(pickup.itemIndex);
                    if (item != null)
                    {
                        bool isValid = true;
                        // The loop does not stop at the first banned tag. Any single match makes
                        // the result false.
                        for (int i = 0; i < aiBanList.Length; i++)
                        {
                            if (item.ContainsTag(aiBanList[i]))
                            {
                                isValid = false; //this is our item, and we should reroll
                            }
                        }
                        return isValid;
                    }

                }
            }
            return false;
        }      

        #endregion

        #endregion
        #region heat

        // Runs after the game's own stat calculation, so its changes apply to the final values.
        // Heat is the stack count of buffDefHeat. Overheat scales attack speed by 0.5, move speed
        // by 0.75 and armor by 0.45, and gives no heat bonus. Without overheat, each heat stack
        // adds 0.015 attack speed and 0.0075 move speed as flat additions. For example, 60 heat
        // adds 0.9 attack speed and 0.45 move speed, and 200 heat adds 3.0 and 1.5.
        public void OnRecalcStats(On.RoR2.CharacterBody.orig_RecalculateStats orig, CharacterBody self) {
            orig(self);
            // The hook runs for every body. A body with neither buff keeps its calculated stats
            // unchanged.
            int cachedHeat = self.GetBuffCount(buffDefHeat);
            if (self.HasBuff(buffDefOverHeat)) {
                self.attackSpeed *= 0.5f; //attack on cooldown and stuff
                self.moveSpeed *= 0.75f;
                self.armor *= 0.45f; //super vulnerable while overheated
            } else //overheat nullifies bonus
            {   
                if (cachedHeat > 0) {
                    self.attackSpeed += cachedHeat * 0.015f; //slightly increased base attack speed when heating up
                    self.moveSpeed += cachedHeat * 0.0075f; //slightly increased base move speed when heating up
                }
            }
        }
        #endregion
        #endregion
    }
}
