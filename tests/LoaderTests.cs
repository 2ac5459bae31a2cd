/*
 * Runs the Loader scene in a separate process, some runs with files left out of the served folder,
 * and checks that it falls back or waits for a tap, then reaches the lobby.
 */
using System.IO;
using Xunit;

public class LoaderTests {
    const string lobbyLoaded = "level loaded: Bunker (Multiplayer)";

    [Fact]
    public void DownloadsTheBundleThenLoadsTheLobby() {
        string output = ExampleRun.Run("Loader", "until " + lobbyLoaded);
        Assert.Contains("label: 更新数据中 0 %", output);
        Assert.Contains("2:0", output);
        Assert.Contains(lobbyLoaded, output);
    }

    [Fact]
    public void TakesTheNextListAndBundleWhenTheFirstFail() {
        ExampleRun run = new ExampleRun("Loader", folder: ExampleRun.CopyWeb("obbs.txt", "data.unity3d"));
        run.Send("until " + lobbyLoaded);
        string output = run.Close();
        Assert.Contains("2:1", output);
        Assert.Contains(lobbyLoaded, output);
    }

    [Fact]
    public void TapStartsOverWhenAllFailed() {
        string folder = ExampleRun.CopyWeb("data.unity3d", "mirror/data.unity3d");
        ExampleRun run = new ExampleRun("Loader", folder: folder);
        Assert.DoesNotContain(lobbyLoaded, run.ReadUntil("clound not download obb"));
        // Any existing file is served, so this empty file turns the next 404 into an empty answer,
        // which the download started by the tap is expected to accept.
        File.WriteAllText(Path.Combine(folder, "stubs/www/data.unity3d"), "");
        run.Send("tap", "until " + lobbyLoaded);
        Assert.Contains(lobbyLoaded, run.Close());
    }

    [Fact]
    public void SplitStrByLineLeavesOutEmptyLines() {
        // \r\n, \n and \r each end a line, and empty lines give no item.
        Assert.Equal(new[] { "a", "b", "c", "d" }, Tools.splitStrByLine("a\r\nb\n\nc\rd\r\n"));
    }
}
