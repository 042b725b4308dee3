using HarmonyLib;

namespace Metal_Gear_Sneaking_Theme.Patches
{
    // Stop metal gear sneaking theme when the player disconnects
    [HarmonyPatch(typeof(GameNetworkManager), nameof(GameNetworkManager.DisconnectProcess))]
    internal class DisconnectProcessPatch
    {
        /// <summary>
        /// Postfix runs after DisconnectProcess completes; the shared musicSource must still be
        /// non-null here or this throws.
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
