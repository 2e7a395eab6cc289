/*
 * Each test copies the built program into DrainPlan.app/Contents/Updater.app/Contents/MacOS under
 * a temporary root, so the program runs from inside the app folder it updates. It also serves the
 * root's files over HTTP on a free loopback port. RunUpdater starts that copy with the updater
 * scene and the given version and link, lets it run four seconds, sends "show" and returns the
 * program's output. Dispose stops the server and deletes the root.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

// Runs the built start as the updater of an app folder in a temporary root, whose files this
// test's own server gives out on 127.0.0.1.
public class UpdaterTests : IDisposable
{
    readonly string root = Directory.CreateTempSubdirectory().FullName;
    readonly string updater;
    readonly HttpListener server = new HttpListener();
    readonly string link;
    string App => Path.Combine(root, "DrainPlan.app");

    public UpdaterTests()
    {
        updater = Directory.CreateDirectory(Path.Combine(App, "Contents", "Updater.app", "Contents", "MacOS")).FullName;
        foreach (string file in Directory.GetFiles(AppContext.BaseDirectory))
        {
            File.Copy(file, Path.Combine(updater, Path.GetFileName(file)));
        }
        // Port 0 lets the system pick a free port, which is released at once so the HttpListener
        // can claim it.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        link = $"http://127.0.0.1:{((IPEndPoint)free.LocalEndpoint).Port}/";
        free.Stop();
        server.Prefixes.Add(link);
        server.Start();
        // Each request is answered from the root by its path, with 404 for a missing file; the
        // loop ends when Close makes GetContextAsync throw.
        Task.Run(async () =>
        {
            while (true)
            {
                HttpListenerContext context = await server.GetContextAsync();
                // AbsolutePath starts with '/', so "/update.zip" maps to update.zip in the root.
                string file = root + context.Request.Url.AbsolutePath;
                context.Response.StatusCode = File.Exists(file) ? 200 : 404;
                if (File.Exists(file)) context.Response.OutputStream.Write(File.ReadAllBytes(file));
                context.Response.Close();
            }
        });
    }

    public void Dispose()
    {
        server.Close();
        Directory.Delete(root, true);
    }

    string RunUpdater(params string[] versionAndLink)
    {
        // "updater" comes first, so Main builds the updater scene; the version and link follow it.
        ProcessStartInfo start = new ProcessStartInfo(Path.Combine(updater, "Example"), versionAndLink.Prepend("updater"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true
        };
        using Process process = Process.Start(start);
        // "wait 4" runs four seconds of frames, then "show" prints the scene; closing the input
        // ends the command loop if the program has not quit.
        process.StandardInput.Write("wait 4\nshow\n");
        process.StandardInput.Close();
        Assert.True(process.WaitForExit(20000));
        return process.StandardOutput.ReadToEnd();
    }

    [Fact]
    public void UpdaterReplacesTheAppFilesStartsTheAppAndQuits()
    {
        // The archive holds readme.txt at its top and notes.txt in an update folder; afterwards
        // both must sit at the app folder's top, with no update folder or temp_update.zip left.
        Directory.CreateDirectory(Path.Combine(root, "zip", "update"));
        File.WriteAllText(Path.Combine(root, "zip", "update", "notes.txt"), "moved");
        File.WriteAllText(Path.Combine(root, "zip", "readme.txt"), "new");
        ZipFile.CreateFromDirectory(Path.Combine(root, "zip"), Path.Combine(root, "update.zip"));
        File.WriteAllText(Path.Combine(App, "readme.txt"), "old");
        Directory.CreateDirectory(Path.Combine(App, "Contents", "MacOS"));
        // This launcher only creates the started file, which shows that the updater ran it.
        File.WriteAllText(Path.Combine(App, "Contents", "MacOS", "DrainPlan"), $"#!/bin/sh\ntouch '{root}/started'\n");

        // A running app that ignores the close request.
        File.Copy("/bin/sleep", Path.Combine(root, "DrainPlan"));
        using Process running = Process.Start(Path.Combine(root, "DrainPlan"), "600");

        string output = RunUpdater("1.2", link + "update.zip");

        Assert.Equal("new", File.ReadAllText(Path.Combine(App, "readme.txt")));
        Assert.Equal("moved", File.ReadAllText(Path.Combine(App, "notes.txt")));
        Assert.False(Directory.Exists(Path.Combine(App, "update")) || File.Exists(Path.Combine(App, "temp_update.zip")));
        // Application.Quit ended the program before its input's show.
        Assert.DoesNotContain("Screen", output);
        Assert.True(SpinWait.SpinUntil(() => File.Exists(Path.Combine(root, "started")), 5000));
        // The copy of sleep named DrainPlan would run 600 seconds, so it must have been ended by
        // now.
        Assert.True(running.HasExited);
    }

    [Fact]
    public void WithoutVersionAndLinkTheUpdaterSaysWhatIsMissing()
    {
        string output = RunUpdater();
        Assert.Contains("text=\"Unable to update\"", output);
        Assert.Contains("Update information missing.", output);
        // The updater's window: 600x350 windowed, 60 frames a second and four-sample
        // anti-aliasing.
        Assert.Contains("Screen 600x350 Windowed, Application targetFrameRate 60, QualitySettings antiAliasing 4", output);
    }

    [Fact]
    public void LinkAnswering404LeavesTheAppAsItWas()
    {
        string[] before = Directory.GetFileSystemEntries(App, "*", SearchOption.AllDirectories);
        string output = RunUpdater("1.2", link + "missing.zip");
        // The failure text ends with the stub's "HTTP/1.1 404 Not Found" error, after rich-text
        // size and colour tags.
        Assert.Contains("Unable to download update.\n<size=90%><color=#FF6767>HTTP/1.1 404 Not Found", output);
        // The entries, in enumeration order, must match those taken before the run.
        Assert.Equal(before, Directory.GetFileSystemEntries(App, "*", SearchOption.AllDirectories));
    }
}
