// Stand-in for the game: only the members that the plug-in and the example call. Each method that
// the plug-in patches is kept from inlining, so that no caller runs it past its patch.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace GameNetcodeStuff
{
    public class PlayerControllerB : MonoBehaviour
    {
        public string playerUsername;
        public bool isCrouching;
        public float fallValue;
        public bool isPlayerDead;
        public Animator playerBodyAnimator;

        /// <summary>
        /// Empty here; the game's Update runs the player's per-frame logic, so here only a patch
        /// acts on a frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ConnectClientToPlayerObject()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Crouch(bool crouch)
        {
            isCrouching = crouch;
        }

        // A dead player can't die again.
        public bool AllowPlayerDeath()
        {
            return !isPlayerDead;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void KillPlayer()
        {
            if (AllowPlayerDeath())
            {
                isPlayerDead = true;
            }
        }
    }
}

public class HUDManager
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetSpectatingTextToPlayer(GameNetcodeStuff.PlayerControllerB playerScript)
    {
    }
}

public class StartOfRound
{
    public List<GameNetcodeStuff.PlayerControllerB> allPlayerScripts = new List<GameNetcodeStuff.PlayerControllerB>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ReviveDeadPlayers()
    {
        // Resets only the dead flag; the game's revival also restores health.
        foreach (GameNetcodeStuff.PlayerControllerB player in allPlayerScripts)
        {
            player.isPlayerDead = false;
        }
    }
}

public class GameNetworkManager
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DisconnectProcess()
    {
    }
}

public class InteractTrigger
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ladderClimbAnimation()
    {
    }
}

public class PatcherTool
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void beginShockGame()
    {
    }
}
