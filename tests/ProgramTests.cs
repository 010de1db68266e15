/*
 * Runs the built parcer executable under Mono on a temporary data.csv and asserts the split
 * output, once with the file passed as an argument and once through its Open dialog driven by
 * xdotool. Each test makes its own directory through Input, starts processes in it, waits for each
 * with Wait, and then Check inspects the data folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace parcer.Tests;

public class ProgramTests
{
    static readonly string Exe = Path.GetFullPath(AppContext.BaseDirectory + "../../../../src/bin/Debug/net48/parcer.exe");
    const string FindOpen = "search --sync --name ^Open$ sleep 1 ";

    // A fresh working directory holding data.csv.
    static string Input()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        // The a.csv and a rows both land in a.txt, while the blank and two-field rows produce
        // nothing, and the fourth field of the b row is dropped.
        File.WriteAllText(Path.Combine(dir, "data.csv"), "x;a.csv;1\n\nshort;line\ny;b;2;extra\nz;a;3\n");
        return dir;
    }

    static void Check(string dir)
    {
        var output = Path.Combine(dir, "data");
        Assert.Equal(new[] { "a.txt", "b.txt" }, Directory.GetFiles(output).Select(Path.GetFileName).Order());
        Assert.Equal(new[] { "1", "3" }, File.ReadAllLines(Path.Combine(output, "a.txt")));
        Assert.Equal(new[] { "2" }, File.ReadAllLines(Path.Combine(output, "b.txt")));
    }

    static Process Start(string dir, string file, string args)
    {
        var info = new ProcessStartInfo(file, args) { WorkingDirectory = dir };
        info.Environment["MONO_IOMAP"] = "all";
        return Process.Start(info);
    }

    static void Wait(Process process)
    {
        Assert.True(process.WaitForExit(60000));
        Assert.Equal(0, process.ExitCode);
    }

    // Starts parcer with no argument and answers its Open dialog with xdotool.
    static void Dialog(string dir, params string[] xdotool)
    {
        var parcer = Start(dir, "mono", $"\"{Exe}\"");
        // Each xdotool call must finish before the next starts, so the search waits for the dialog
        // before any keys are sent.
        foreach (var args in xdotool) Wait(Start(dir, "xdotool", args));
        Wait(parcer);
    }

    [Fact]
    public void SplitsFileGivenAsArgument()
    {
        var dir = Input();
        Wait(Start(dir, "mono", $"\"{Exe}\" data.csv"));
        Check(dir);
    }

    [Fact]
    public void DialogCancelWritesNothingAndChosenFileIsSplit()
    {
        var dir = Input();
        Dialog(dir, FindOpen + "key Escape");
        Assert.False(Directory.Exists(Path.Combine(dir, "data")));
        Dialog(dir, FindOpen + "type " + Path.Combine(dir, "data.csv"), "key Return");
        Check(dir);
    }
}
