/*
 * Runs the mod through a short scripted session and prints what it sees: which isInstalled flags
 * are set, the counts in MELTContentPack, then the body's Body and Weapon states, heat buff stacks
 * and speeds after idling 7 s, holding the primary skill 3 s and releasing it for 9 s. Host.Load
 * must come first so the pack exists, and StartRun must come before the body is read. Engine.Run
 * advances the simulation between readings, so each printed line shows the effect of the time run
 * since the previous one.
 */
using System;
using System.Linq;
using RoR2;
using RoR2.ContentManagement;
using UnityEngine;

namespace MELTExample
{
    /// <summary>Starts MEL-T on the stand-in of the game: `dotnet run --project example [other plug-in ids]`.</summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Host.Load(args);
            // Keeps the public fields named isInstalled… that hold true and strips the 11-letter
            // prefix, so a field isInstalledFoo prints as Foo; when no such flag is true the list
            // reads none.
            Console.WriteLine("Soft dependencies found: " + string.Join(", ", typeof(MELTPlugin.MELTPlugin).GetFields()
                .Where(f => f.Name.StartsWith("isInstalled") && (bool)f.GetValue(null)).Select(f => f.Name.Substring(11)).DefaultIfEmpty("none")));
            // First throws when no loaded pack has this identifier, and the next line needs at
            // least one survivor def in the pack.
            var pack = ContentManager.allLoadedContentPacks.First(p => p.identifier == "MELTContentPack");
            Console.WriteLine($"{pack.identifier}: {pack.survivorDefs.Count} survivor ({Language.GetString(pack.survivorDefs[0].displayNameToken)}), " +
                $"{pack.bodyPrefabs.Count} bodies, {pack.masterPrefabs.Count} masters, {pack.buffDefs.Count} buffs, {pack.skillFamilies.Count} skill families, " +
                $"{pack.skillDefs.Count} skills, {pack.projectilePrefabs.Count} projectiles, {pack.effectDefs.Count} effects, {pack.entityStateTypes.Count} entity states");

            var master = Host.StartRun("golemplains");
            var body = master.GetBody();
            Console.WriteLine($"Run on {Stage.instance.sceneDef.cachedName}: {Language.GetString(body.baseNameToken)} spawned, state {State(body)}");
            Engine.Run(7f);
            Console.WriteLine($"After 7 s: state {State(body)}, heat {body.GetBuffCount(MELTPlugin.MELTContentPackProvider.buffDefHeat)}, " +
                $"attack speed {body.attackSpeed:F3}, move speed {body.moveSpeed:F3}");

            var bank = body.inputBank;
            // Acts as a held key: the main state fires skill1 whenever it is ready while this
            // stays down (a must-key-press skill only once), until it is released below.
            bank.skill1.down = true;
            Engine.Run(3f);
            Console.WriteLine($"Holding MELT 3 s: state {State(body)} / {Weapon(body)}, heat {body.GetBuffCount(MELTPlugin.MELTContentPackProvider.buffDefHeat)}, " +
                $"attack speed {body.attackSpeed:F3}");
            bank.skill1.down = false;
            Engine.Run(9f);
            Console.WriteLine($"Released, 9 s later: heat {body.GetBuffCount(MELTPlugin.MELTContentPackProvider.buffDefHeat)}, " +
                $"overheated {body.HasBuff(MELTPlugin.MELTContentPackProvider.buffDefOverHeat)}, weapon {Weapon(body)}");
        }

        static string State(CharacterBody body) => EntityStateMachine.FindByCustomName(body.gameObject, "Body").state?.GetType().Name;
        static string Weapon(CharacterBody body) => EntityStateMachine.FindByCustomName(body.gameObject, "Weapon").state?.GetType().Name;
    }
}
