using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

// The web stand-in of each run binds 127.0.0.1:5001, so the runs go one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the example as a player does: a scene, then commands typed on stdin.
class ExampleRun {
    readonly Process process;
    readonly StringBuilder output = new StringBuilder();
    readonly Task reading;
    // how far of the output ReadUntil has gone
    int seen;

    // folder: where to run, so that its stubs/www is served; serverURL: the account service.
    public ExampleRun(string scene, string lang = "en_US.UTF-8", string folder = null, string serverURL = null) {
        ProcessStartInfo info = new ProcessStartInfo("dotnet") {
            RedirectStandardInput = true, RedirectStandardOutput = true,
            StandardInputEncoding = new UTF8Encoding(false), StandardOutputEncoding = Encoding.UTF8,
            WorkingDirectory = folder ?? AppContext.BaseDirectory
        };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
        info.ArgumentList.Add(scene);
        info.Environment["LANG"] = lang;
        if (serverURL != null)
            info.Environment["SERVER_URL"] = serverURL;
        process = Process.Start(info);
        Task.Delay(60000).ContinueWith(t => process.Kill());
        reading = Task.Run(() => {
            string line;
            while ((line = process.StandardOutput.ReadLine()) != null)
                lock (output)
                    output.AppendLine(line);
        });
    }

    public static string Run(string scene, params string[] commands) {
        ExampleRun run = new ExampleRun(scene);
        run.Send(commands);
        return run.Close();
    }

    // "until TEXT" is no command of the example: it holds back the next ones until TEXT is printed.
    public void Send(params string[] commands) {
        foreach (string command in commands)
            if (command.StartsWith("until "))
                ReadUntil(command.Substring(6));
            else
                process.StandardInput.WriteLine(command);
        process.StandardInput.Flush();
    }

    // Asks for a frame each tenth of a second until the output, past the text found before, holds text,
    // then for one more, drawn after it; returns the output so far.
    public string ReadUntil(string text) {
        for (int tries = 0; tries < 300 && !process.HasExited; tries++) {
            int found;
            lock (output)
                found = output.ToString().IndexOf(text, seen);
            process.StandardInput.WriteLine("wait 0");
            if (found >= 0) {
                seen = found + text.Length;
                break;
            }
            Thread.Sleep(100);
        }
        lock (output)
            return output.ToString();
    }

    // Ends the input and returns all the output.
    public string Close() {
        process.StandardInput.Close();
        process.WaitForExit();
        reading.Wait();
        return output.ToString();
    }

    // A new folder holding a copy of stubs/www without the files leftOut, for a run that changes what the web stand-in serves.
    public static string CopyWeb(params string[] leftOut) {
        string source = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs/www"));
        string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories)) {
            string relative = Path.GetRelativePath(source, file);
            if (Array.IndexOf(leftOut, relative) >= 0)
                continue;
            string copy = Path.Combine(folder, "stubs/www", relative);
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        return folder;
    }

    public static int Count(string text, string part) {
        return text.Split(part).Length - 1;
    }
}
