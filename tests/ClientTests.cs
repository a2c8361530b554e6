using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using MapFeex;
using Xunit;

// Runs the stand-in client (stubs/client.c) installed as the README says.
public class ClientTests : IDisposable {
    const string InstallDirectory = "/Program Files\\Illusory Studios\\Faldon";
    Process started;

    FaldonClient Start(int x, int y, int map) {
        // Through env, since Mono turns the backslashes of a program's own name into slashes.
        ProcessStartInfo info = new ProcessStartInfo("env", "'" + InstallDirectory + "\\client.exe' " + x + " " + y + " " + map);
        // Redirecting standard output requires UseShellExecute to be false.
        info.UseShellExecute = false;
        info.RedirectStandardOutput = true;
        started = Process.Start(info);
        // Its first line comes once its memory is in place.
        started.StandardOutput.ReadLine();
        // Single throws unless exactly one active client has the started process's id.
        return FaldonInfoProvider.ActiveClients.Single(c => c.Process.Id == started.Id);
    }

    public void Dispose() {
        if(started != null) {
            started.Kill();
            // Waiting for exit keeps a killed client out of later listings of active clients.
            started.WaitForExit();
        }
    }

    /// <summary>
    /// Runs Main through the assembly's entry point with console output captured, and the finally
    /// block restores Console.Out even if Main throws.
    /// </summary>
    static string RunStart(params string[] args) {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try {
            typeof(FaldonClient).Assembly.EntryPoint.Invoke(null, new object[] { args });
        } finally {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    static string WriteMap3() {
        string file = Path.GetTempFileName();
        // One [map3] header followed by 100 lines of version 7, so sector n stands on line n + 1.
        File.WriteAllLines(file, new[] { "[map3]" }.Concat(Enumerable.Repeat("7    ", 100)));
        return file;
    }

    [Fact]
    public void ListsTheClientInTheFoldersThatExist() {
        FaldonClient client = Start(1, 2, 3);

        Assert.Equal(new List<string> { InstallDirectory }, FaldonInfoProvider.FaldonInstallDirectories);
        Assert.Equal(InstallDirectory + "\\client.exe", client.ToString());
    }

    [Fact]
    public void ReadsThePosition() {
        FaldonClient client = Start(40, 20, 3);

        Assert.Equal(new[] { 40, 20, 3 }, new[] { client.X, client.Y, client.Map });
    }

    [Fact]
    public void EnablesFastPatching() {
        FaldonClient client = Start(1, 2, 3);
        Assert.Equal(0, client.ReadMemory(0x73a6bc));

        client.EnableFastPatching();
        Assert.Equal(1, client.ReadMemory(0x73a6bc));
    }

    [Fact]
    public void StartMarksTheSectorsAroundTheClient() {
        FaldonClient client = Start(40, 20, 3);
        string file = WriteMap3();

        Assert.Contains("client.exe: map 3 at 40, 20", RunStart(file));

        // This is the 3 by 3 block centred on sector 65 in rows 32 sectors wide, which is what
        // radius 1 gives for x 40 and y 20.
        int[] marked = { 32, 33, 34, 64, 65, 66, 96, 97, 98 };
        string[] lines = File.ReadAllLines(file);
        for(int sector = 0; sector < 100; sector++)
            Assert.Equal(marked.Contains(sector) ? "8    " : "7    ", lines[sector + 1]);
        Assert.Equal(1, client.ReadMemory(0x73a6bc));
    }

    [Fact]
    public void StartWithoutClientNamesTheFoldersSearched() {
        string file = WriteMap3();

        // With no client, the loop never runs, so only the searched-folders line is printed and
        // the file stays as written.
        Assert.Equal("No client running; searched: " + InstallDirectory + Environment.NewLine, RunStart(file));
        Assert.Equal(new[] { "[map3]" }.Concat(Enumerable.Repeat("7    ", 100)), File.ReadAllLines(file));
    }
}
