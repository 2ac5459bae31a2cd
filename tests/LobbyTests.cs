/*
 * Drives the lobby scene by typed clicks and field entries to check version gating, the room list,
 * creating and joining rooms, accounts, the coin shop and the menus, mostly by searching the
 * printed output or only its last frame. Account requests go to each run's own service unless
 * SERVER_URL points a run at the one this class starts once on port 5002 and fills with two
 * accounts.
 */
using System.IO;
using System.Net.Http;
using Xunit;

public class LobbyTests {
    const string lobby = "Bunker (Multiplayer)";
    const string lobbyWindow = "window: Special solider arena online (3D)";
    const string forbidden = "label: you enter a forbidden word, please try again.";
    static readonly string[] quickRegister = { "click login", "click quick register" };
    /// <summary>
    /// Fields 0 to 2 take account, password and nickname; each run's service starts with no
    /// accounts, so alice is free in every test that registers it.
    /// </summary>
    static readonly string[] register = { "click login", "type 0 alice", "type 1 secret", "type 2 Alice", "click reg" };
    // the version checked and the lobby connected
    const string ready = "until label: there is no room in the hall";
    // the account service answered
    const string answered = "until read ok";
    // An account service of the test's own, holding accounts that the game did not make.
    const string otherServer = "http://127.0.0.1:5002";
    /// <summary>
    /// Port 5002 keeps clear of each game run's own server; this initializer runs before the static
    /// constructor body, so the server is listening when the two accounts are registered.
    /// </summary>
    static readonly WebServer accounts = new WebServer(otherServer + "/", Path.GetTempPath());

    static LobbyTests() {
        // The proxy is turned off so the loopback requests go straight to the server, and each
        // Wait makes sure the account exists before any test runs.
        HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false });
        client.GetStringAsync(otherServer + "/UserReg.aspx?account=bob&pwd=pw&nickName=Bobby").Wait();
        // theadmin is caught by the forbidden-word check (see the last test), so logging in as bad
        // gives a nickname that joining must refuse.
        client.GetStringAsync(otherServer + "/UserReg.aspx?account=bad&pwd=pw&nickName=theadmin").Wait();
    }

    static string Run(params string[] commands) {
        return ExampleRun.Run(lobby, commands);
    }

    static string[] Then(string[] first, params string[] next) {
        // Spreads both arrays into a new one; nesting Then gives ready, then the login steps, then
        // the rest.
        return [.. first, .. next];
    }

    static string LastFrame(string output) {
        // Takes the text from the last --- on; if none was printed, LastIndexOf gives -1 and
        // Substring throws ArgumentOutOfRangeException.
        return output.Substring(output.LastIndexOf("---"));
    }

    [Theory]
    [InlineData("2.4", lobbyWindow)]
    [InlineData("2.10", "box: your version is too low, please update...")]
    [InlineData(null, "box: version detect send error")]
    public void VersionGateWaitsForTheServersVersion(string serverVersion, string shown) {
        // With version.txt left out the server answers 404 when serverVersion is null; otherwise
        // the file holds only the given text.
        string folder = ExampleRun.CopyWeb("version.txt");
        if (serverVersion != null)
            File.WriteAllText(Path.Combine(folder, "stubs/www/version.txt"), serverVersion);
        ExampleRun run = new ExampleRun(lobby, folder: folder);
        run.Send("until " + shown);
        string output = run.Close();
        Assert.Contains("box: test version...", output);
        Assert.Contains(shown, LastFrame(output));
        Assert.Equal(shown == lobbyWindow, output.Contains("window:"));
    }

    [Fact]
    public void ChineseSystemShowsChineseTexts() {
        ExampleRun run = new ExampleRun(lobby, lang: "zh_CN.UTF-8");
        run.Send("until label: 当前大厅没有房间");
        string output = run.Close();
        Assert.Contains("window: 3D王牌特种兵Online", output);
        Assert.Contains("label: 当前大厅没有房间", output);
    }

    [Fact]
    public void ConnectsAndListsTheRooms() {
        string output = Run(ready, "room Alpha");
        Assert.Contains("Joined master server", output);
        Assert.Contains("label: there is no room in the hall", output);
        // The room added by "room Alpha" must show in the last frame with one of 20 places and a
        // join button, in this order.
        Assert.Contains("label: Alpha\nlabel: 1/20\nbutton: join", LastFrame(output));
    }

    [Fact]
    public void CreatesARoomOnceLoggedInAndWithoutForbiddenWords() {
        string output = Run(Then(Then([ready, "click create a room"], quickRegister),
            "type 0 a shit room", "click create a room", "type 0 abcdefghijklmnopq", "click create a room", "objects"));
        Assert.Contains("label: Not logged in, can not join or create a game, please login first", output);
        Assert.Contains(forbidden, output);
        Assert.Equal(1, ExampleRun.Count(output, "Joined room"));
        // The trailing \n shows the 17-letter name was cut to its first 12 letters, abcdefghijkl.
        Assert.Contains("Joined room: abcdefghijkl\n", output);
        // Once in the room, the lobby menu is disabled, the room menu paused, chat left enabled
        // and the camera's far plane set to 600.
        Assert.Contains("ConnectMenu (disabled)", output);
        Assert.Contains("RoomMultiplayerMenu isPaused=True", output);
        Assert.DoesNotContain("MultiplayerChat (disabled)", output);
        Assert.Contains("Camera farClipPlane=600", output);
        Assert.DoesNotContain("window:", LastFrame(output));
    }

    [Fact]
    public void CreatingARoomUnderATakenNameFails() {
        string output = Run(Then(Then([ready, "room Taken"], quickRegister), "type 0 Taken", "click create a room"));
        Assert.Contains("Failed on creating room", output);
        Assert.DoesNotContain("Joined room", output);
        Assert.Contains("button: create a room", LastFrame(output));
    }

    [Fact]
    public void JoinsAListedRoomOnceLoggedIn() {
        // The first join comes before login and must fail, so exactly one Joined room is expected.
        string output = Run(Then(Then([ready, "room Alpha", "click join"], quickRegister), "click join", "objects"));
        Assert.Equal(1, ExampleRun.Count(output, "Joined room"));
        Assert.Contains("RoomMultiplayerMenu isPaused=True", output);
    }

    [Fact]
    public void JoiningWithAForbiddenPlayerNameIsRefused() {
        ExampleRun run = new ExampleRun(lobby, serverURL: otherServer);
        // answered waits for the service's reply before Sure closes the message box; the join then
        // meets the nickname theadmin.
        run.Send(ready, "room Alpha", "click login", "type 0 bad", "type 1 pw", "click login", answered, "click Sure", "click join");
        string output = run.Close();
        Assert.Contains("label: nick name:theadmin", output);
        Assert.Contains(forbidden, LastFrame(output));
        Assert.DoesNotContain("Joined room", output);
    }

    [Fact]
    public void RegisterLogsIn() {
        string output = Run(Then(Then([ready], register), answered, "click Sure"));
        Assert.Contains("label: register success", output);
        Assert.Contains("label: login ok", LastFrame(output));
        Assert.Contains("label: nick name:Alice", LastFrame(output));
    }

    [Fact]
    public void RegisterRefusesForbiddenAndTakenNicknamesAndFillsEmptyFields() {
        // After admin is refused, a blank account and password with "Al ice" register; the later
        // registration as other must fail, and since the service refuses only a taken account or
        // nickname, the form still sends Alice.
        string output = Run(Then([ready], "click login", "type 2 admin", "click reg",
            "type 0 ", "type 1 ", "type 2 Al ice", "click reg", answered, "click Sure",
            "click logout", "click login", "type 0 other", "click reg", answered));
        Assert.Contains(forbidden, output);
        Assert.Equal(2, ExampleRun.Count(output, "UserReg.aspx"));
        // The blank account goes out as user followed by digits, and the space is gone from the
        // nickname.
        Assert.Matches(@"UserReg\.aspx\?account=user\d+&nickName=Alice\n", output);
        Assert.Contains("label: register success", output);
        Assert.Contains("label: register failed, duplicate accounts or the nickname", LastFrame(output));
    }

    [Fact]
    public void AccountServiceOutOfReachIsAWebError() {
        // Nothing is expected to listen on port 1, so requests fail to connect; until err = waits
        // for the printed error.
        ExampleRun run = new ExampleRun(lobby, serverURL: "http://127.0.0.1:1");
        run.Send(Then(Then([ready], register), "until err =", "click Sure", "click login", "click login", "until err ="));
        string output = run.Close();
        Assert.Contains("label: register failed, try to use quick register", output);
        Assert.Contains("label: Login failed, please try again.", LastFrame(output));
    }

    [Fact]
    public void QuickRegisterLogsInWithoutTheServer() {
        string output = Run(Then([ready], quickRegister));
        Assert.Contains("label: login ok", LastFrame(output));
        Assert.DoesNotContain(".aspx", output);
    }

    [Fact]
    public void LoginTakesTheServersNickname() {
        ExampleRun run = new ExampleRun(lobby, serverURL: otherServer);
        // The second attempt types only the password, so the account field must still hold bob.
        run.Send(ready, "click login", "type 0 bob", "type 1 wrong", "click login", answered, "click Sure",
            "click login", "type 1 pw", "click login", answered, "click Sure");
        string output = run.Close();
        Assert.Contains("label: Login failed, account or password can be\nlabel: error or poor network connection.", output);
        Assert.Contains("label: Login successfully, Wish you have a happy time.", output);
        // Bobby is known only to the service, which adds the nickname to its login ok answer.
        Assert.Contains("label: nick name:Bobby", LastFrame(output));
    }

    [Fact]
    public void LogoutShowsTheLoginButtonAgain() {
        string output = Run(Then(Then([ready], quickRegister), "click logout"));
        Assert.Contains("button: login", LastFrame(output));
        Assert.DoesNotContain("button: logout", LastFrame(output));
    }

    [Fact]
    public void ModifyPasswordNeedsTwoEqualNewPasswords() {
        // Field 1 takes the old password, fields 2 and 3 the new one twice; after the mismatch is
        // refused, logging out and in shows that only newpw works.
        string output = Run(Then(Then([ready], register), answered, "click Sure", "click modify password",
            "type 1 secret", "type 2 newpw", "type 3 other", "click 确认", "type 3 newpw", "click 确认", answered, "click OK",
            "click logout", "click login", "type 1 secret", "click login", answered, "click Sure",
            "click login", "type 1 newpw", "click login", answered));
        Assert.Contains("window: 修改密码", output);
        Assert.Contains("label: 两次输入的密码不一样或输入密码为空。", output);
        // The mismatched attempt sent no request.
        Assert.Equal(1, ExampleRun.Count(output, "read ok = modify"));
        Assert.Contains("label: modify successful, wish you have a good time.", output);
        Assert.Contains("label: Login failed, account or password can be", output);
        Assert.Contains("label: Login successfully, Wish you have a happy time.", LastFrame(output));
    }

    [Fact]
    public void QuickRegisteredPlayersCantModifyPassword() {
        string output = Run(Then(Then([ready], quickRegister), "click modify password",
            "type 1 a", "type 2 b", "type 3 b", "click 确认"));
        Assert.Contains("label: 快速注册用户无法修改密码，请正式注册。", LastFrame(output));
        Assert.DoesNotContain(".aspx", output);
    }

    [Fact]
    public void CoinShopAsksBillingAndShowsTheUnpaidAnswer() {
        string output = Run(ready, "click Coin Shop", "click 1元 金币1000", "click 3元 金币3000", "click 返回",
            "click 3元 金币3000", "click 返回", "click Back");
        Assert.Contains("window: Coin Shop\nbutton: 1元 金币1000\nbutton: 3元 金币3000\nbutton: 5元 金币6000\n" +
            "button: 10元 金币12000\nbutton: 15元 金币20000\nbutton: 18元 金币25000", output);
        Assert.Contains("label: 对不起，购买失败。", output);
        // Of the three item clicks, two are expected to reach billing, each answered as unpaid.
        Assert.Equal(2, ExampleRun.Count(output, "billing:"));
        Assert.Contains(lobbyWindow, LastFrame(output));
    }

    [Fact]
    public void HelpAboutSettingsAndExit() {
        string output = Run(ready, "click help", "click Back", "click about", "click Back",
            "click setting", "click close sound", "click setting", "click exit", "click Back", "click exit", "click Sure");
        Assert.Contains("box: Game help This game uses a unique design", output);
        Assert.Contains("box: Name：Special solider arena online (3D) Type: FPS", output);
        Assert.Contains("button: open sound", output);
        // The first exit is cancelled with Back, so the box shows twice, and quit must be the last
        // line printed.
        Assert.Equal(2, ExampleRun.Count(output, "box: Do you want exit game?"));
        Assert.EndsWith("quit\n", output);
    }

    [Fact]
    public void AdBannerIsSetUpOnceAndShown() {
        string output = Run(ready, "load " + lobby, "wait 0.5");
        // Loading the lobby again must not set the banner up a second time, though it is shown
        // four times over both loads.
        Assert.Equal(1, ExampleRun.Count(output, "ad banner set up"));
        Assert.Equal(4, ExampleRun.Count(output, "ad banner shown"));
    }

    [Fact]
    public void ForbiddenWordsAreFoundWithTheKeysOfTheCarriageReturnSplitList() {
        // Fills the static key list in this test process only, from the resource split at each \r;
        // the game runs of other tests are separate processes.
        MultiplayerChat.forbidenKeys = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Resources/forbidenKey.txt")).Split('\r');
        Assert.True(MultiplayerChat.isHaveForbidenWord("a shit room"));
        Assert.True(MultiplayerChat.isHaveForbidenWord("theadmin"));
        Assert.False(MultiplayerChat.isHaveForbidenWord("Room Name 123"));
    }
}
