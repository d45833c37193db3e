/*
 * Runs the built example end to end. Each test launches it as a child process, pipes a script of
 * text commands into its standard input and checks the text it prints back. Play groups that
 * output by command, so screens[i] holds what commands[i] printed. Mouse turns level coordinates
 * from Level into the pixel command the example reads. The assembly attribute makes xunit run
 * tests one at a time, so the in-process LevelTests never touch the engine's static lists at the
 * same time as another test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of shared/JOBS.md, each from a freshly started example with typed lines.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Starts the example as the README does and types the commands; returns what each command
    /// printed: its sounds, then its screen line.
    /// </summary>
    private static string[] Play(string args, params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", "example.dll " + args)
        {
            WorkingDirectory = AppContext.BaseDirectory,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        using Process process = Process.Start(start);
        // Standard error is read and thrown away on another thread. If it were left unread, a full
        // error pipe could block the example while this thread waits in ReadToEnd.
        process.ErrorDataReceived += (sender, e) => { };
        process.BeginErrorReadLine();
        // The whole script goes in at once and input is then closed, so the example reaches end of
        // input after the last command and exits, which lets ReadToEnd return.
        process.StandardInput.Write(string.Join("\n", commands) + "\n");
        process.StandardInput.Close();
        // Starts with one open group. Each output line joins the last group, and a screen or usage
        // line closes it: "sound: Gunshot" followed by a "t=" line becomes a single group.
        var printed = new List<string> { "" };
        foreach (string line in process.StandardOutput.ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries))
        {
            printed[^1] += line + "\n";
            if (line.StartsWith("t=") || line.StartsWith("usage:")) printed.Add("");
        }
        process.WaitForExit();
        // Every command must have produced exactly one closing line. The final group holds only
        // what was printed after the last closing line and is dropped.
        Assert.Equal(commands.Length, printed.Count - 1);
        return printed.Take(commands.Length).ToArray();
    }

    /// <summary>
    /// 40 pixels a unit, with the level origin at pixel (480, 320). So world (1, -2) gives "mouse
    /// 520 240", and "mouse 480 400" points at (0, 2).
    /// </summary>
    private static string Mouse(Vector2 world) => $"mouse {480 + 40 * world.x} {320 + 40 * world.y}";

    [Fact]
    public void StartScreenHoldsTheGameUntilStart()
    {
        // Before start, the clock shows the same t, the player stays at the origin with W held,
        // and a click fires nothing. After start, a second of W moves the player 1.5 units.
        string[] screens = Play("", "hold W 1", "click", "start", "hold W 1", Mouse(Level.decoyPositions[0]), "click");
        Assert.Contains("t=0.03 | overlay: Start Restart", screens[0]);
        Assert.Contains("t=0.03 | overlay: Start Restart", screens[1]);
        Assert.Contains("player (0.00, 0.00)", screens[1]);
        Assert.DoesNotContain("Gunshot", screens[1]);
        Assert.Contains("overlay: hidden", screens[3]);
        Assert.Contains("player (0.00, 1.50)", screens[3]);
        Assert.Contains("sound: Gunshot", screens[5]);
    }

    [Fact]
    public void PauseStopsTimeAndPIsIgnoredWhilePaused()
    {
        string[] screens = Play("", "start", "hold W 1", "press P", "hold W 1", "press P", "start", "hold W 1");
        Assert.Contains("overlay: Start Restart", screens[2]);
        // The first six characters are "t=" and the time at the pause. The second press of P shows
        // the same time, so neither the held W nor that press moved the clock.
        string paused = screens[2].Substring(0, 6);
        Assert.StartsWith(paused + " | overlay: Start Restart", screens[4]);
        Assert.Contains("player (0.00, 1.50)", screens[4]);
        Assert.Contains("overlay: hidden", screens[5]);
        Assert.Contains("player (0.00, 3.00)", screens[6]);
    }

    [Fact]
    public void NightVisionSwapsTheLights()
    {
        string[] screens = Play("", "press L", "press L");
        Assert.Contains("light 0 player light 1", screens[0]);
        Assert.Contains("light 0.05 player light 0", screens[1]);
    }

    [Fact]
    public void PlayerMovesAndAimsInBothModes()
    {
        // Speed is 1.5 units a second. With W and D held the move is split over both axes, 1.5 /
        // √2 ≈ 1.06 each, taking (0, 1.5) to (1.06, 2.56).
        string[] screens = Play("", "start", "mouse 480 400", "hold W 1", "hold WD 1");
        Assert.Contains("player (0.00, 1.50) facing (0.00, 1.00)", screens[2]);
        Assert.Contains("player (1.06, 2.56)", screens[3]);

        // With rotate-camera, the assertions expect D to turn the player to face (1, 0) and W then
        // to carry it along x to (1.50, 0.00).
        screens = Play("rotate-camera", "start", "hold D 1.5", "hold W 1");
        Assert.Contains("facing (1.00, 0.00) | camera (0.00, 0.00) facing (0.70, 0.71)", screens[1]);
        Assert.Contains("player (1.50, 0.00)", screens[2]);
    }

    [Fact]
    public void CameraEasesTowardThePlayer()
    {
        // After one second the camera has covered 0.56 of the player's 1.5 units. Five seconds
        // later it is at 1.49, still short of the player.
        string[] screens = Play("", "start", "hold W 1", "wait 5");
        Assert.Contains("camera (0.00, 0.56)", screens[1]);
        Assert.Contains("camera (0.00, 1.49)", screens[2]);
    }

    [Fact]
    public void ShotKillsADecoyAtMostOnceASecond()
    {
        // The second click falls within the same second and fires nothing. "mouse 700 100" aims at
        // (5.5, -5.5), so the shot after the wait spends a round, kills nothing and leaves 19
        // enemies.
        string[] screens = Play("", "start", Mouse(Level.decoyPositions[0]), "click", "click", "mouse 700 100", "wait 1", "click");
        Assert.Contains("sound: Gunshot\nsound: DamageSound\n", screens[2]);
        Assert.Contains("Enemies left: 19 | ammo 2", screens[2]);
        Assert.Contains("muzzle flash", screens[2]);
        Assert.DoesNotContain("Gunshot", screens[3]);
        Assert.Contains("Enemies left: 19 | ammo 2", screens[3]);
        Assert.Contains("sound: Gunshot\nt=", screens[6]);
        Assert.Contains("Enemies left: 19 | ammo 1", screens[6]);
    }

    [Fact]
    public void LastRoundReloadsForThreeSeconds()
    {
        // Ammo goes 3, 2, 1 over shots a second apart. The third shot empties the gun and plays
        // Reload, a click during reload fires nothing, and three seconds later ammo is 3.
        string[] screens = Play("", "start", "click", "wait 1", "click", "wait 1", "click", "click", "wait 3");
        Assert.Contains("ammo 2", screens[1]);
        Assert.Contains("ammo 1", screens[3]);
        Assert.Contains("sound: Reload", screens[5]);
        Assert.Contains("ammo 0", screens[5]);
        Assert.DoesNotContain("Gunshot", screens[6]);
        Assert.Contains("ammo 3", screens[7]);
    }

    [Fact]
    public void DecoyThatSeesThePlayerWakesAndKillsIt()
    {
        // Walking north 2.5 seconds, 3.75 units, wakes Decoy8 and starts combat music. Within the
        // next second it fires, the player dies and the music stops.
        string[] screens = Play("", "start", "hold W 2.5", "wait 1");
        Assert.Contains("sound: AlertSound", screens[1]);
        Assert.Contains("music: CombatMusic | awake: Decoy8", screens[1]);
        Assert.Contains("sound: FiringSound", screens[2]);
        Assert.Contains("sound: Death", screens[2]);
        Assert.Contains("overlay: Restart \"You died\"", screens[2]);
        Assert.Contains("music:  |", screens[2]);
    }

    [Fact]
    public void WallAndCrateKeepADecoyWithinFiveUnitsAsleep()
    {
        // Each 3.2-second diagonal leg covers 1.06 * 3.2 ≈ 3.39 on each axis, and the WA leg
        // returns the player to the origin. No screen may name an awake decoy.
        string[] screens = Play("", "start", "hold SD 3.2", "wait 2", "hold WA 3.2", "hold SA 3.2", "wait 2");
        Assert.Contains("player (3.39, -3.39)", screens[2]);
        Assert.Contains("player (-3.39, -3.39)", screens[5]);
        Assert.All(screens, screen => Assert.EndsWith("awake: \n", screen));
    }

    [Fact]
    public void WokenDecoyHopsAfterLosingSightForASecond()
    {
        // Decoy10 still stands at (0, 8) after half a second out of sight. A second later it is at
        // (0.37, 7.07), one unit away, since 0.37² + 0.93² ≈ 1.
        string[] screens = Play("", "start", "hold W 2.1", "hold S 0.5", "wait 0.5", "wait 1");
        Assert.Contains("Decoy10 (-0.00, 8.00)", screens[3]);
        Assert.Contains("Decoy10 (", screens[4]);
        Assert.DoesNotContain("Decoy10 (-0.00, 8.00)", screens[4]);
        Assert.Contains("Decoy10 (0.37, 7.07)", screens[4]); // one whole hop of 1 unit, not overlapping ones
    }

    [Fact]
    public void CombatMusicPlaysUntilTwentySecondsAfterTheLastSighting()
    {
        // Index 19 is Decoy20. Combat music still plays 19 seconds after the click, and RelaxMusic
        // returns within the next 1.5 seconds.
        string[] screens = Play("", "start", Mouse(Level.decoyPositions[19]), "hold S 1.4", "click", "wait 19", "wait 1.5");
        Assert.Contains("music: RelaxMusic", screens[0]);
        Assert.Contains("music: CombatMusic | awake: Decoy20", screens[2]);
        Assert.Contains("Enemies left: 19", screens[3]);
        Assert.Contains("music: CombatMusic", screens[4]);
        Assert.Contains("sound: RelaxMusic", screens[5]);
        Assert.Contains("music: RelaxMusic", screens[5]);
    }

    [Fact]
    public void RestartAfterDeathLoadsTheLevelAfresh()
    {
        // After dying, "start" leaves the death overlay up. "restart" rebuilds the level with 20
        // enemies, 3 rounds and the player at the origin.
        string[] screens = Play("", "start", Mouse(Level.decoyPositions[0]), "click", "hold W 2.5", "wait 1", "start", "restart");
        Assert.Contains("Enemies left: 19", screens[2]);
        Assert.Contains("overlay: Restart \"You died\"", screens[5]);
        Assert.Contains("overlay: Start Restart | Enemies left: 20 | ammo 3 | player (0.00, 0.00)", screens[6]);
    }

    [Fact]
    public void TwentiethDecoyShotWins()
    {
        var commands = new List<string> { "start" };
        // Three commands per decoy, with "wait 3" covering the reload after every third shot. So
        // screens[^2] is the last click and screens[^4] is the wait before it.
        foreach (Vector2 decoy in Level.decoyPositions) commands.AddRange(new[] { Mouse(decoy), "click", "wait 3" });
        string[] screens = Play("", commands.ToArray());
        Assert.Contains("Enemies left: 1 |", screens[^4]);
        Assert.Contains("sound: Win", screens[^2]);
        Assert.Contains("overlay: Restart \"You win\" | Enemies left: 0", screens[^2]);
    }

    [Fact]
    public void DropdownSampleShowsTheSelection()
    {
        // "press Q" uses a key the stub's KeyCode does not have, and the example answers with its
        // usage line.
        string[] screens = Play("", "pick 1 2", "pick 1 -1", "press Q");
        Assert.Contains("| Selected values: 1 - 2", screens[0]);
        Assert.Contains("| Error: Please make a selection", screens[1]);
        Assert.StartsWith("usage:", screens[2]);
    }
}
