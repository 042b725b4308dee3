// Plays the host's part: loads the plug-in as the loader does, then reads game events from
// standard input, one a line, and calls the game's method for each.
using System;
using System.Globalization;
using GameNetcodeStuff;
using Metal_Gear_Sneaking_Theme;
using UnityEngine;

// Loading comes first: after each known event the loop reads the plug-in's static musicSource and
// deathSource.
Host.LoadPlugin();
Host host = new Host();
string line;
// ReadLine gives null at the end of input, so closing standard input ends the program.
while ((line = Console.ReadLine()) != null)
{
    bool known;
    // A missing word, as in "kill" alone, throws IndexOutOfRangeException on words[1]; a bad or
    // too large number throws FormatException or OverflowException. Each is reported as an unknown
    // event instead of ending the loop.
    try
    {
        known = host.Handle(line);
    }
    catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is OverflowException)
    {
        known = false;
    }
    // A known event prints, for example, "crouch Snake -> music: playing theme.wav, death:
    // stopped".
    Console.WriteLine(known ? $"{line} -> {Host.State("music", SneakingThemeBase.musicSource)}, {Host.State("death", SneakingThemeBase.deathSource)}" : $"unknown event, skipped: {line}");
}

public class Host
{
    private readonly StartOfRound startOfRound = new StartOfRound();
    private readonly HUDManager hudManager = new HUDManager();

    public static void LoadPlugin()
    {
        // The stub's AddComponent creates the plug-in component and calls its Awake; the
        // GameObject itself isn't kept.
        new GameObject().AddComponent(typeof(SneakingThemeBase));
    }

    public static string State(string sourceName, AudioSource source)
    {
        return source.isPlaying ? $"{sourceName}: playing {source.clip.name}" : $"{sourceName}: stopped";
    }

    // Made on first mention.
    private PlayerControllerB Player(string name)
    {
        // Names match exactly, case included: "snake" and "Snake" are two players.
        PlayerControllerB player = startOfRound.allPlayerScripts.Find(known => known.playerUsername == name);
        if (player == null)
        {
            GameObject playerObject = new GameObject { name = name };
            player = (PlayerControllerB)playerObject.AddComponent(typeof(PlayerControllerB));
            player.playerUsername = name;
            // Each player gets an Animator so that "anim" events have one to set, and joins
            // allPlayerScripts so that "frame" updates it and "revive" clears its death.
            player.playerBodyAnimator = (Animator)playerObject.AddComponent(typeof(Animator));
            startOfRound.allPlayerScripts.Add(player);
        }
        return player;
    }

    // Calls the game's method for one event; false where the event is unknown.
    public bool Handle(string line)
    {
        // Repeated spaces are dropped; a blank line yields no words, so it selects the empty key
        // and returns false.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.Length > 0 ? words[0] : "")
        {
            case "join":
                Player(words[1]).ConnectClientToPlayerObject();
                break;
            case "crouch":
                Player(words[1]).Crouch(true);
                break;
            case "stand":
                Player(words[1]).Crouch(false);
                break;
            case "fall":
                // Invariant culture makes "-20.5" parse with a dot in any locale.
                Player(words[1]).fallValue = float.Parse(words[2], CultureInfo.InvariantCulture);
                break;
            case "anim":
                Player(words[1]).playerBodyAnimator.Play(int.Parse(words[2], CultureInfo.InvariantCulture));
                break;
            case "frame":
                // A bare "frame" runs one frame; "frame 0" or a negative count runs none but still
                // counts as known.
                for (int frame = words.Length > 1 ? int.Parse(words[1], CultureInfo.InvariantCulture) : 1; frame > 0; frame--)
                {
                    startOfRound.allPlayerScripts.ForEach(player => player.Update());
                }
                break;
            case "kill":
                Player(words[1]).KillPlayer();
                break;
            case "spectate":
                hudManager.SetSpectatingTextToPlayer(Player(words[1]));
                break;
            case "revive":
                startOfRound.ReviveDeadPlayers();
                break;
            case "ladder":
                new InteractTrigger().ladderClimbAnimation();
                break;
            case "zap":
                new PatcherTool().beginShockGame();
                break;
            case "disconnect":
                new GameNetworkManager().DisconnectProcess();
                break;
            default:
                return false;
        }
        return true;
    }
}
