/*
 * Loads the game once, guarded by a static flag, and starts runs with MEL-T for the other tests.
 * The heat helpers read and set the heat buff's stack count.
 */
using MELTExample;
using RoR2;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MELT.Tests
{
    /// <summary>The start's own setup, loaded once for all tests (the stand-in holds static state).</summary>
    public static class Game
    {
        static bool loaded;

        public static void Load()
        {
            if (loaded) return;
            // The flag is set before loading, so every later call returns at once, even if this
            // first load threw.
            loaded = true;
            Application.quiet = true;
            Host.Load("com.groovesalad.GroovyEquipment");
        }

        /// <summary>A fresh run with MEL-T spawned for the local player, past its spawn state.</summary>
        public static CharacterBody StartWithMELT(string scene = "blackbeach", DifficultyIndex difficulty = DifficultyIndex.Normal)
        {
            Load();
            // Cleared so that later asserts see only this run's chat lines and sounds.
            Chat.Clear();
            Util.playedSounds.Clear();
            var master = Host.StartRun(scene, difficulty);
            Engine.Run(6.5f);
            return master.GetBody();
        }

        public static EntityStateMachine Machine(CharacterBody body, string name) => EntityStateMachine.FindByCustomName(body.gameObject, name);
        public static int Heat(CharacterBody body) => body.GetBuffCount(MELTPlugin.MELTContentPackProvider.buffDefHeat);
        /// <summary>
        /// Adds or removes one stack per call until the count matches. Going from 10 to 70, for
        /// example, adds sixty stacks.
        /// </summary>
        public static void SetHeat(CharacterBody body, int heat)
        {
            while (Heat(body) > heat) body.RemoveBuff(MELTPlugin.MELTContentPackProvider.buffDefHeat);
            while (Heat(body) < heat) body.AddBuff(MELTPlugin.MELTContentPackProvider.buffDefHeat);
        }
    }
}
