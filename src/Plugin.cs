/*
 * Loads a theme clip and a death clip from an asset bundle beside the plugin DLL into two
 * AudioSources, then applies the Harmony patches. CheckAnimation gives those patches a crouch test
 * on animator state hashes.
 */
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;
using Metal_Gear_Sneaking_Theme.Patches;
using System.Linq;
using UnityEngine;

namespace Metal_Gear_Sneaking_Theme
{
    /// <summary>
    /// Classifies an animator state by its full path hash: the three listed hashes are the crouching
    /// states, for which it returns false; every other state returns true.
    /// </summary>
    class CheckAnimation
    {
        /// <summary>
        /// Callers negate the result to test for crouching.
        /// </summary>
        public static bool checkAnimation(int val)
        {
            switch (val)
            {
                case -1298381471:
                    return false;
                case -483816927:
                    return false;
                case 1917280335:
                    return false;
                default:
                    return true;
            }
        }
    }

    [BepInPlugin(modGUID, modName, modVersion)]
    public class SneakingThemeBase : BaseUnityPlugin
    {
        private const string modGUID = "Zenritra-Metal_Gear_Sneaking_Theme";
        private const string modName = "Metal_Gear_Sneaking_Theme";
        private const string modVersion = "3.0.2";


        private readonly Harmony harmony = new Harmony(modGUID);

        private static SneakingThemeBase Instance;

        public static ManualLogSource mls;

        /// <summary>
        /// Both are components added to the plugin's GameObject in Awake, so the patches that use
        /// them rely on Awake having run.
        /// </summary>
        public static AudioSource musicSource;
        public static AudioSource deathSource;

        internal static AssetBundle Bundle;
        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }

            mls = BepInEx.Logging.Logger.CreateLogSource(modGUID);
            string binaryLocation = Instance.Info.Location;
            // TrimEnd strips trailing characters found anywhere in the file name rather than the
            // name as a suffix; the path separator is not among them, so the result is the folder
            // path with its trailing separator.
            binaryLocation = binaryLocation.TrimEnd("Metal_Gear_Sneaking_Theme.dll".ToCharArray());

            Bundle = AssetBundle.LoadFromFile(binaryLocation + "mgs2sfx");
            musicSource = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
            deathSource = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;

            if (Bundle != null)
            {

                mls.LogInfo("Sneaking Theme successfully loaded.");
                // Clips are picked by position: index 1 is the looping theme and index 0 the death
                // sound, so the bundle must hold at least two clips.
                musicSource.clip = Bundle.LoadAllAssets<AudioClip>().ToList()[1];
                musicSource.loop = true;
                deathSource.clip = Bundle.LoadAllAssets<AudioClip>().ToList()[0]; 
               
            }
            else
            {
                // Without a bundle both sources have no clip, yet the patches below are still
                // applied.
                mls.LogError("Sneaking Theme could not be loaded.");
            }
            // PatchAll applies every [HarmonyPatch] class in this assembly, including UpdatePatch
            // outside the namespace.
            harmony.PatchAll();
        }
    }
}
