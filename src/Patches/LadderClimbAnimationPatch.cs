/*
 * Harmony postfix that, after InteractTrigger.ladderClimbAnimation runs, stops the shared
 * sneaking-theme audio source if it is playing.
 */
using HarmonyLib;

namespace Metal_Gear_Sneaking_Theme.Patches
{
    // Stop metal gear sneaking theme when you climb ladder
    [HarmonyPatch(typeof(InteractTrigger), nameof(InteractTrigger.ladderClimbAnimation))]
    internal class LadderClimbAnimationPatch
    {
        [HarmonyPostfix]
        public static void StopSneakingTheme()
        {
            // Stop is only called when the theme is actually playing.
            if(SneakingThemeBase.musicSource.isPlaying)
            {
                SneakingThemeBase.musicSource.Stop();
            }
        }
    }
}
