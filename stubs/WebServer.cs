// Stand-in for the game's web host and account service, which can't be had: an HttpListener on a loopback
// address. The account pages keep their accounts in memory; any other path is a file of the folder served.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

public class WebServer {
    readonly HttpListener listener = new HttpListener();
    readonly string root;
    // account -> { password, nickname }
    readonly Dictionary<string, string[]> accounts = new Dictionary<string, string[]>();

    public WebServer(string prefix, string root) {
        this.root = root;
        listener.Prefixes.Add(prefix);
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    void Serve() {
        while (true) {
            HttpListenerContext context = listener.GetContext();
            string path = context.Request.Url.AbsolutePath;
            string file = Path.Combine(root, path.TrimStart('/'));
            string answer = Answer(path, context.Request.QueryString);
            byte[] body = answer != null ? Encoding.UTF8.GetBytes(answer) : File.Exists(file) ? File.ReadAllBytes(file) : null;
            if (body == null) {
                context.Response.StatusCode = 404;
                body = new byte[0];
            }
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    string Answer(string page, NameValueCollection query) {
        string account = query["account"] ?? "";
        string[] found;
        bool isRightPwd = accounts.TryGetValue(account, out found) && found[0] == query["pwd"];
        switch (page) {
            case "/UserReg.aspx":
                if (found != null || accounts.Values.Any(a => a[1] == query["nickName"]))
                    return "reg failed";
                accounts[account] = new[] { query["pwd"], query["nickName"] };
                return "reg ok";
            case "/UserLogin.aspx":
                return isRightPwd ? "login ok:" + found[1] : "login failed";
            case "/UserModifyPwd.aspx":
                if (!isRightPwd)
                    return "modify failed";
                found[0] = query["newPwd"];
                return "modify ok:" + found[0];
        }
        return null;
    }
}
