/*
 * Harmony patches that start and stop the sneaking theme in SneakingThemeBase.musicSource on game
 * events: crouching starts it, and a fast standing fall, ladder climbing, the zap gun,
 * disconnecting and death stop it, with death also playing deathSource. SpectatingPatch keeps the
 * watched teammate and a frame counter in static fields that UpdatePatch reads every frame, and
 * RevivePatch and DisconnectPatch clear that state. ConnectPatch stores a username so that
 * KillPlayerPatch only reacts to that player's death.
 */
using HarmonyLib;
using Metal_Gear_Sneaking_Theme;
using Metal_Gear_Sneaking_Theme.Patches;
using System;
using UnityEngine;

[HarmonyPatch(typeof(GameNetcodeStuff.PlayerControllerB), "Update")]
class UpdatePatch
{
    [HarmonyPostfix]
    public static void StopSneakingTheme(ref bool ___isCrouching, ref float ___fallValue, GameNetcodeStuff.PlayerControllerB __instance)
    {
        // A fallValue of -25 while not crouching stops the theme; -15 does not.
        if (SneakingThemeBase.musicSource.isPlaying && !___isCrouching && ___fallValue < -20f)
        {
            SneakingThemeBase.musicSource.Stop();
        }

        // The rest runs only in the watched teammate's own Update, so once a frame.
        if (SpectatingPatch.spectating == __instance)
        {
            // A dead watched player plays the death sound only if the theme was playing, then
            // skips the animation check.
            if (SpectatingPatch.spectating.isPlayerDead)
            {
                if (SneakingThemeBase.musicSource.isPlaying)
                {
                    SneakingThemeBase.musicSource.Stop();
                    SneakingThemeBase.deathSource.Play();
                }
                return;
            }

            if (CheckAnimation.checkAnimation(SpectatingPatch.spectating.playerBodyAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash))
            {
                // counter counts consecutive non-crouching frames: from 0 it reaches 6 after six
                // such frames, so the seventh stops the theme and brief animation changes pass
                // without cutting the music.
                if (SneakingThemeBase.musicSource.isPlaying && SpectatingPatch.counter > 5)
                {
                    SneakingThemeBase.musicSource.Stop();
                    return;
                }
                SpectatingPatch.counter++;
            }
            else
            {
                // A crouching state resets the count and resumes the theme if it is silent.
                SpectatingPatch.counter = 0;
                if (!SneakingThemeBase.musicSource.isPlaying && !SpectatingPatch.counter.Equals(100))
                {
                    SneakingThemeBase.musicSource.Play();
                }
            }
        }
    }
}

namespace Metal_Gear_Sneaking_Theme.Patches
{
    [HarmonyPatch(typeof(StartOfRound), "ReviveDeadPlayers")]
    class RevivePatch
    {
        [HarmonyPrefix]
        public static void RemoveSpectator()
        {
            // The condition uses spectating's implicit bool conversion, so a null field skips the
            // reset.
            if (SpectatingPatch.spectating)
            {
                SpectatingPatch.spectating = null;
                SpectatingPatch.counter = 0;
            }
        }
    }
    
    [HarmonyPatch(typeof(PatcherTool), "beginShockGame")]
    class ZapGunPatch
    {
        [HarmonyPostfix]
        public static void StopSneakingTheme()
        {
            if (SneakingThemeBase.musicSource.isPlaying)
            {
                SneakingThemeBase.musicSource.Stop();
            }
        }
    }

    [HarmonyPatch(typeof(HUDManager), "SetSpectatingTextToPlayer")]
    class SpectatingPatch
    {
        /// <summary>
        /// The watched teammate, shared with UpdatePatch; it is null until watching starts and
        /// again after a revive or disconnect.
        /// </summary>
        public static GameNetcodeStuff.PlayerControllerB spectating;
        /// <summary>
        /// Starts at 100 and is set to 0 each time a watch begins.
        /// </summary>
        public static int counter = 100;
        [HarmonyPostfix]
        public static void PlayMusic(GameNetcodeStuff.PlayerControllerB playerScript)
        {
            if (playerScript != null && !playerScript.isPlayerDead)
            {
                counter = 0;
                spectating = playerScript;
                // A crouching state (one of the three listed hashes) starts the theme at once when
                // watching switches; otherwise a playing theme stops.
                if (!CheckAnimation.checkAnimation(playerScript.playerBodyAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash) && !SneakingThemeBase.musicSource.isPlaying)
                {
                    SneakingThemeBase.musicSource.Play();
                }
                else if (SneakingThemeBase.musicSource.isPlaying)
                {
                    SneakingThemeBase.musicSource.Stop();
                }
            }
        }
    }

    [HarmonyPatch(typeof(GameNetcodeStuff.PlayerControllerB), "ConnectClientToPlayerObject")]
    class ConnectPatch
    {
        public static string username;
        [HarmonyPostfix]
        public static void getUsername(ref string ___playerUsername)
        {
            // Only the first value is kept, so later calls leave it until DisconnectPatch resets
            // it to null.
            if (username == null)
            {
                username = ___playerUsername;
            }
        }
    }

    [HarmonyPatch(typeof(GameNetworkManager), "DisconnectProcess")]
    class DisconnectPatch
    {
        [HarmonyPostfix]
        public static void StopSneakingTheme()
        {
            if (SneakingThemeBase.musicSource.isPlaying)
            {
                SneakingThemeBase.musicSource.Stop();
            }
            // Clearing both fields lets the next session record a fresh username and stops
            // UpdatePatch from following the old teammate.
            ConnectPatch.username = null;
            SpectatingPatch.spectating = null;

        }
    }

    [HarmonyPatch(typeof(GameNetcodeStuff.PlayerControllerB), "KillPlayer")]
    class KillPlayerPatch
    {
        public static bool allowDeath;
        [HarmonyPrefix]
        public static void checkDeath(GameNetcodeStuff.PlayerControllerB __instance)
        {
            // The static field carries AllowPlayerDeath() from before KillPlayer runs over to the
            // postfix.
            allowDeath = __instance.AllowPlayerDeath();
            


        }
        [HarmonyPostfix]
        public static void StopSneakingTheme(ref string ___playerUsername)
        {
            // Deaths of players whose name differs from the recorded one leave the theme alone.
            if (SneakingThemeBase.musicSource.isPlaying && allowDeath && ___playerUsername == ConnectPatch.username)
            {
                SneakingThemeBase.musicSource.Stop();
                SneakingThemeBase.deathSource.Play();
            }
        }
    }

    [HarmonyPatch(typeof(InteractTrigger), "ladderClimbAnimation")]
    class LadderClimbPatch
    {
        [HarmonyPostfix]
        public static void StopSneakingTheme()
        {
            if (SneakingThemeBase.musicSource.isPlaying)
            {
                SneakingThemeBase.musicSource.Stop();
            }
        }
    }

    [HarmonyPatch(typeof(GameNetcodeStuff.PlayerControllerB), "Crouch")]
    class CrouchPatch
    {
        [HarmonyPostfix]
        public static void PlaySneakingTheme(ref bool ___isCrouching)
        {
            // ___isCrouching is read after Crouch has run, so it holds the new state.
            if (___isCrouching)
            {
                SneakingThemeBase.musicSource.Play();
            }
            else if (!___isCrouching && SneakingThemeBase.musicSource.isPlaying)
            {
                SneakingThemeBase.musicSource.Stop();
            }

            
        }
    }
}
