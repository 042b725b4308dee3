using HarmonyLib;

namespace Metal_Gear_Sneaking_Theme.Patches
{
    // Stop metal gear sneaking theme when the shock game begins
    [HarmonyPatch(typeof(PatcherTool), nameof(PatcherTool.beginShockGame))]
    internal class BeginShockGame
    {
        /// <summary>
        /// Runs after the original beginShockGame finishes, so the mini-game has started before the
        /// theme is cut.
        /// </summary>
        [HarmonyPostfix]
        public static void StopSneakingTheme()
        {
            if (SneakingThemeBase.musicSource.isPlaying)
            {
                SneakingThemeBase.musicSource.Stop();
            }
        }
    }
}
