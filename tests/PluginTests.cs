/*
 * Drives the plug-in through the example's Host and checks its static musicSource and deathSource
 * after each event. The static constructor loads the plug-in once and keeps what it printed. Each
 * test gets a new Host, so its players start anew, while the plug-in's static state carries over
 * and the instance constructor resets it. One test instead runs the built example as a process in
 * a copy of the output folder without the mgs2sfx file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using HarmonyLib;
using Metal_Gear_Sneaking_Theme;
using Xunit;

// The tests share the plug-in's static state: they live in one class, so they run one after another.
public class PluginTests
{
    private static readonly string loadLog;
    private readonly Host host = new Host();

    // The plug-in is loaded once per run, as the example loads it: a second Awake would apply every
    // patch a second time.
    static PluginTests()
    {
        // The logging stub writes to Console, so pointing Console.Out at a StringWriter catches
        // the load messages.
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        Host.LoadPlugin();
        Console.SetOut(console);
        loadLog = log.ToString();
    }

    // Each test starts from a disconnect, with the death sting over.
    public PluginTests()
    {
        // The tests below show that a disconnect stops the theme and forgets the local player and
        // the watched teammate; the death sound is stopped by hand.
        host.Handle("disconnect");
        SneakingThemeBase.deathSource.Stop();
    }

    private static bool MusicPlaying => SneakingThemeBase.musicSource.isPlaying;
    private static bool DeathPlaying => SneakingThemeBase.deathSource.isPlaying;

    [Fact]
    public void LoadGivesTheClipsAndAppliesEveryPatch()
    {
        Assert.Contains("Sneaking Theme successfully loaded.", loadLog);
        Assert.Equal("theme.wav", SneakingThemeBase.musicSource.clip.name);
        Assert.True(SneakingThemeBase.musicSource.loop);
        Assert.Equal("death.wav", SneakingThemeBase.deathSource.clip.name);
        // Sums prefixes and postfixes over all patched methods; a second load would double it.
        Assert.Equal(13, Harmony.GetAllPatchedMethods().Select(Harmony.GetPatchInfo).Sum(patches => patches.Prefixes.Count + patches.Postfixes.Count));
    }

    [Fact]
    public void LoadWithoutTheBundleLogsTheErrorAndPlaysNothing()
    {
        string folder = Directory.CreateTempSubdirectory().FullName;
        // Without mgs2sfx the stub's LoadFromFile returns null, so the example starts with no
        // bundle.
        foreach (string file in Directory.GetFiles(AppContext.BaseDirectory).Where(file => Path.GetFileName(file) != "mgs2sfx"))
        {
            File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
        }
        Process example = Process.Start(new ProcessStartInfo("dotnet", Path.Combine(folder, "example.dll")) { RedirectStandardInput = true, RedirectStandardOutput = true });
        example.StandardInput.Write("join Snake\ncrouch Snake\n");
        // Closing standard input ends the example's read loop and the process.
        example.StandardInput.Close();
        string output = example.StandardOutput.ReadToEnd();
        example.WaitForExit();
        Directory.Delete(folder, true);

        Assert.Contains("Sneaking Theme could not be loaded.", output);
        Assert.EndsWith("crouch Snake -> music: stopped, death: stopped" + Environment.NewLine, output);
    }

    [Fact]
    public void CrouchingStartsTheThemeAndStandingStopsIt()
    {
        host.Handle("crouch Snake");
        Assert.True(MusicPlaying);
        host.Handle("stand Snake");
        Assert.False(MusicPlaying);
    }

    [Fact]
    public void OnlyAStandingPlayerFallingFasterThanTwentyStopsTheTheme()
    {
        host.Handle("crouch Otacon");
        // Otacon is crouching, so his -30 fall doesn't count; Snake's -20 is not faster than
        // twenty, but -20.5 is.
        host.Handle("fall Otacon -30");
        host.Handle("fall Snake -20");
        host.Handle("frame");
        Assert.True(MusicPlaying);

        host.Handle("fall Snake -20.5");
        host.Handle("frame");
        Assert.False(MusicPlaying);
    }

    [Fact]
    public void TheLocalPlayersDeathStopsTheThemeAndPlaysTheSting()
    {
        host.Handle("join Snake");
        host.Handle("join Otacon");
        host.Handle("crouch Snake");
        // The test expects Snake, who joined first, to stay the local player: only his death stops
        // the theme and plays the sting.
        host.Handle("kill Otacon");
        Assert.True(MusicPlaying);
        Assert.False(DeathPlaying);

        host.Handle("kill Snake");
        Assert.False(MusicPlaying);
        Assert.True(DeathPlaying);
    }

    [Fact]
    public void ADeathThatIsNotAllowedLeavesTheTheme()
    {
        host.Handle("join Snake");
        host.Handle("kill Snake");
        host.Handle("crouch Otacon");
        // Snake is already dead, so this kill is not allowed and changes nothing.
        host.Handle("kill Snake");
        Assert.True(MusicPlaying);
        Assert.False(DeathPlaying);
    }

    [Fact]
    public void WatchingATeammateFollowsHisStateUntilHisDeathAndTheRevival()
    {
        host.Handle("join Snake");
        host.Handle("kill Snake");
        host.Handle("anim Otacon -1298381471");
        // With the local player dead, watching Otacon in this animator state starts the theme.
        host.Handle("spectate Otacon");
        Assert.True(MusicPlaying);
        // Ivan is new, and his animator is at the stub's default hash 0: watching him stops the
        // theme, and frames don't restart it.
        host.Handle("spectate Ivan");
        Assert.False(MusicPlaying);
        host.Handle("frame 10");
        Assert.False(MusicPlaying);

        host.Handle("spectate Otacon");
        host.Handle("kill Otacon");
        host.Handle("frame");
        Assert.False(MusicPlaying);
        Assert.True(DeathPlaying);

        host.Handle("revive");
        host.Handle("anim Otacon 5");
        host.Handle("crouch Snake");
        host.Handle("frame 10");
        Assert.True(MusicPlaying);
    }

    [Fact]
    public void AWatchedTeammateStandingStopsTheThemeAfterSixFramesInARow()
    {
        host.Handle("join Snake");
        host.Handle("kill Snake");
        host.Handle("anim Otacon -483816927");
        host.Handle("spectate Otacon");
        host.Handle("anim Otacon 5");
        // Six frames in a row at state 5 leave the theme on; the one frame at another hash breaks
        // the run, so only the next run's seventh frame stops it.
        host.Handle("frame 6");
        host.Handle("anim Otacon 1917280335");
        host.Handle("frame");
        host.Handle("anim Otacon 5");
        host.Handle("frame 6");
        Assert.True(MusicPlaying);
        host.Handle("frame");
        Assert.False(MusicPlaying);
    }

    [Fact]
    public void ALadderTheShockGameAndADisconnectStopTheTheme()
    {
        foreach (string line in new[] { "ladder", "zap", "disconnect" })
        {
            host.Handle("crouch Snake");
            host.Handle(line);
            Assert.False(MusicPlaying);
        }
    }

    [Fact]
    public void ADisconnectForgetsTheLocalNameAndTheWatchedTeammate()
    {
        host.Handle("join Snake");
        host.Handle("kill Snake");
        host.Handle("anim Otacon -1298381471");
        host.Handle("spectate Otacon");
        host.Handle("disconnect");
        host.Handle("frame");
        Assert.False(MusicPlaying);

        // The local name is gone too: Otacon, joining now, becomes the local player and his death
        // plays the sting.
        host.Handle("join Otacon");
        host.Handle("crouch Otacon");
        host.Handle("kill Otacon");
        Assert.True(DeathPlaying);
    }
}
