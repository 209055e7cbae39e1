using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;

// A copy of the built site with data of its own, started as the README starts it, on ports of its own,
// and a client that posts its forms back as a browser does.
public sealed class Site : IDisposable
{
    static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));
    readonly HttpClient client = new HttpClient();
    readonly Process server;
    readonly string page;

    public Site() : this("") { }

    // appSetting: e.g. key="BEAutoLogoutIdle" value="30", put in place of that key's empty value.
    internal Site(string appSetting)
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        Process.Start("cp", ["-r", Root + "/src/bin", Root + "/src/images", Root + "/src/web.config", dir]).WaitForExit();
        if (appSetting != "")
            File.WriteAllText(dir + "/web.config", File.ReadAllText(dir + "/web.config").Replace(appSetting.Split(" value=")[0] + " value=\"\"", appSetting));
        int port = FreePorts();
        page = $"http://127.0.0.1:{port}/preferences/default.aspx";
        server = Process.Start(new ProcessStartInfo("bash", ["-c", $"exec bash start.sh {dir} {port} > {dir}/log 2>&1"]) { WorkingDirectory = Root })!;
        for (var started = Stopwatch.StartNew(); ; Thread.Sleep(500))
            try { Get().Wait(); break; }
            catch when (started.Elapsed.TotalSeconds < 60) { }
    }

    // A port for nginx with the next one free for the FastCGI server.
    static int FreePorts()
    {
        while (true)
        {
            var first = new TcpListener(IPAddress.Loopback, 0);
            first.Start();
            int port = ((IPEndPoint)first.LocalEndpoint).Port;
            try
            {
                var next = new TcpListener(IPAddress.Loopback, port + 1);
                next.Start();
                next.Stop();
                return port;
            }
            catch (SocketException) { }
            finally { first.Stop(); }
        }
    }

    public Task<string> Get() => client.GetStringAsync(page);

    // Posts the form of a page that was served, with its hidden fields, and the fields given as name, value pairs.
    public async Task<string> Post(string served, params string[] fields)
    {
        var form = Regex.Matches(served, "<input type=\"hidden\" name=\"([^\"]*)\" id=\"[^\"]*\" value=\"([^\"]*)\"")
            .ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
        for (int i = 0; i < fields.Length; i += 2)
            form[fields[i]] = fields[i + 1];
        var response = await client.PostAsync(page, new FormUrlEncodedContent(form));
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadAsStringAsync();
    }

    // The grid's rows: each one's URL and the postback of its row menu's Delete item.
    public static List<(string Url, string Target, string Argument)> Rows(string page) =>
        Regex.Matches(page, "__doPostBack\\(&#39;(RadGrid1\\$ctl\\d+\\$RadMenu1)&#39;,&#39;([\\d:]+)&#39;\\)[\\s\\S]*?<td align=\"left\">\\s*(.*?)\\s*</td>")
            .Select(m => (m.Groups[3].Value, m.Groups[1].Value, m.Groups[2].Value)).ToList();

    public void Dispose()
    {
        server.Kill(true);
        client.Dispose();
    }
}
