/*
 * Builds a running copy of the site for the tests and gives them two ways in: Call for the web
 * service over HTTP, and Sql for the database through the sqlite3 command line. The constructor
 * walks up from the test binaries to the folder holding start.sh, copies the needed files into a
 * new temporary folder, and starts start.sh under bash on two free loopback ports. It then polls
 * the page once a second until the page answers OK, and seeds the data. Dispose stops the site
 * process and deletes the copy; the constructor calls Dispose itself when the site does not come
 * up.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

//starts the site as the README does, from a copy of the web root in a temporary folder,
//on a fresh database made from the schema, with one account, two country codes and two groups
public class SiteFixture : IDisposable
{
    private string root;
    private string address;
    private Process site;
    private HttpClient client;

    public SiteFixture()
    {
        string checkout = AppContext.BaseDirectory;
        // Each pass moves one folder up from the folder of the test binaries until it reaches the
        // one that holds start.sh.
        while (!File.Exists(Path.Combine(checkout, "start.sh")))
        {
            checkout = Path.GetDirectoryName(checkout);
        }
        root = Directory.CreateTempSubdirectory("sms-site").FullName;
        // With --parents, cp recreates each relative path under root, so App_Data/schema.sql lands
        // at root/App_Data/schema.sql and the copy keeps the checkout's layout; Run throws if cp
        // exits non-zero.
        Run(checkout, "cp", "-a", "--parents", "bin", "web.config", "start.sh", "SMSService.csproj",
            "index.aspx", "index.aspx.cs", "index.aspx.designer.cs",
            "SMSWebService.asmx", "SMSWebService.asmx.cs", "DataAccess", "stubs", "App_Data/schema.sql", root);

        // start.sh gets the HTTP port as PORT and a second free port as FASTCGI_PORT, both through
        // its environment.
        int port = FreePort();
        address = "http://127.0.0.1:" + port;
        ProcessStartInfo start = new ProcessStartInfo("bash", "start.sh");
        start.WorkingDirectory = root;
        start.Environment["PORT"] = port.ToString();
        start.Environment["FASTCGI_PORT"] = FreePort().ToString();
        site = Process.Start(start);

        // Without redirects, a login post's Set-Cookie headers are read from the response itself.
        // Without a cookie container, no request carries cookies from an earlier one, so logins in
        // different tests do not affect each other.
        client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, UseCookies = false });
        // Up to 120 polls one second apart, about two minutes, are made before giving up.
        for (int i = 0; !IsUp(); i++)
        {
            if (i == 120)
            {
                // A constructor that throws yields no fixture to dispose, so without this call the
                // site process and the temporary folder would be left behind.
                Dispose();
                throw new Exception("The site did not start");
            }
            Thread.Sleep(1000);
        }

        // The tests compare their results against these rows: account 1, country codes 1 and 2,
        // group Family as 1 and Friends as 2, and recipients 1 and 2, both in group 2.
        Sql("INSERT INTO UserAccountsTbl VALUES (1, 'jan', '5ebe2294ecd0e0f08eab7690d2a6ee69', 'Jan', 'Kowalski');" +
            "INSERT INTO CountryCodeList VALUES (1, 'Poland', '48'), (2, 'Germany', '49');" +
            "INSERT INTO RecipientGroups VALUES (1, 'Family'), (2, 'Friends');" +
            "INSERT INTO RecipientList VALUES (1, 'Anna', 'Nowak', ' (012) 345-678 -', ''), (2, 'Piotr', 'Lis', '(600)100200', '');" +
            "INSERT INTO RecipientGroupRelations VALUES (2, 1), (2, 2);");
    }

    public string Root
    {
        get { return root; }
    }

    public HttpClient Client
    {
        get { return client; }
    }

    public string PageAddress
    {
        get { return address + "/index.aspx"; }
    }

    public string ServiceAddress
    {
        get { return address + "/SMSWebService.asmx"; }
    }

    //calls a method of the service with JSON, answers its "d"
    public JsonElement Call(string method, object parameters)
    {
        // The anonymous object's property names become the method's argument names, and the answer
        // is the JSON object that wraps the method's result in "d".
        StringContent body = new StringContent(JsonSerializer.Serialize(parameters), Encoding.UTF8, "application/json");
        HttpResponseMessage response = client.PostAsync(ServiceAddress + "/" + method, body).Result;
        response.EnsureSuccessStatusCode();
        return JsonDocument.Parse(response.Content.ReadAsStringAsync().Result).RootElement.GetProperty("d");
    }

    //runs SQL on a database file of the site (its own by default), answers what sqlite3 prints
    public string Sql(string sql, string database = "App_Data/SMS_Service.db")
    {
        // sqlite3 runs in root, so relative database paths resolve inside the copy. It prints each
        // row's columns joined by |, for example "+48(12)3456789|Hi|1", and Trim drops the final
        // newline.
        return Run(root, "sqlite3", database, sql).Trim();
    }

    private bool IsUp()
    {
        try
        {
            // A refused connection surfaces from .Result as an AggregateException, caught below;
            // any status but OK also counts as not up yet.
            return client.GetAsync(PageAddress).Result.StatusCode == HttpStatusCode.OK;
        }
        catch (AggregateException)
        {
            return false;
        }
    }

    private static int FreePort()
    {
        // Port 0 lets the system choose a free port, which is read back and then released.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    private static string Run(string folder, string program, params string[] arguments)
    {
        ProcessStartInfo start = new ProcessStartInfo(program, arguments);
        start.WorkingDirectory = folder;
        start.RedirectStandardOutput = true;
        Process process = Process.Start(start);
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        if (process.ExitCode != 0)
        {
            throw new Exception(program + " " + String.Join(" ", arguments) + " failed");
        }
        return output;
    }

    //stops the site as the README does, and removes the copy
    public void Dispose()
    {
        // SIGTERM goes to the bash process running start.sh, and the wait blocks until it has
        // ended before the folder is removed.
        Run(root, "kill", "-TERM", site.Id.ToString());
        site.WaitForExit();
        Directory.Delete(root, true);
    }
}
