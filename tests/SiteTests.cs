/*
 * Drives each feature of the running site through one shared SiteFixture, calling the page or the
 * service over HTTP and reading or changing the database through sqlite3. xUnit builds the fixture
 * once for the class, so every test works on the same database. Tests therefore add rows of their
 * own, and a test that changes a table or the database path puts it back in a finally block. LogIn
 * and Row turn answers into strings that the asserts compare.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

//one test a job of the site, through the page and the service over HTTP
public class SiteTests : IClassFixture<SiteFixture>
{
    private SiteFixture site;

    public SiteTests(SiteFixture site)
    {
        this.site = site;
    }

    //posts the login form of index.aspx, answers the cookies that it sets
    private string LogIn(string name, string password, out string page)
    {
        // The GET supplies the page's hidden fields, the ones whose names begin with two
        // underscores, so that the post sends them back. The regex captures the name and value of
        // each input written with name, id and value in that order.
        string form = site.Client.GetStringAsync(site.PageAddress).Result;
        Dictionary<string, string> fields = Regex.Matches(form, "name=\"(__\\w+)\" id=\"\\w+\" value=\"([^\"]*)\"")
            .ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
        // The field names are the Login control's ID, a $ and the child control's ID. Sending the
        // button's value makes the post count as a click on that button.
        fields["Login1$UserName"] = name;
        fields["Login1$Password"] = password;
        fields["Login1$LoginButton"] = "Log In";
        HttpResponseMessage response = site.Client.PostAsync(site.PageAddress, new FormUrlEncodedContent(fields)).Result;
        page = response.Content.ReadAsStringAsync().Result;
        IEnumerable<string> cookies;
        // All Set-Cookie headers are joined by newlines so the asserts can search for
        // "name=value;". The result is empty when the response sets no cookie.
        return response.Headers.TryGetValues("Set-Cookie", out cookies) ? String.Join("\n", cookies) : "";
    }

    [Fact]
    public void LoginPageSetsTheUsersCookiesOnlyForTheRightPassword()
    {
        string page;
        // The trailing ; in each expected cookie ties the match to the whole value, so "userID=1;"
        // would not match a cookie holding 10.
        string cookies = LogIn("jan", "secret", out page);
        Assert.Contains("userName=Jan Kowalski;", cookies);
        Assert.Contains("userID=1;", cookies);

        cookies = LogIn("jan", "wrong", out page);
        Assert.DoesNotContain("userName=", cookies);
        Assert.DoesNotContain("userID=", cookies);
        Assert.Contains("Your login attempt was not successful.", page);
    }

    //calls the service while a table of the database is missing, so that storing fails
    private JsonElement CallWithoutTable(string table, string method, object parameters)
    {
        // Renaming the table makes the service's write fail inside the database. The finally block
        // restores the name even when Call throws, so later tests find the table; because the
        // temporary name is fixed, only one table can be renamed at a time.
        site.Sql("ALTER TABLE " + table + " RENAME TO Missing");
        try
        {
            return site.Call(method, parameters);
        }
        finally
        {
            site.Sql("ALTER TABLE Missing RENAME TO " + table);
        }
    }

    [Fact]
    public void SendSimpleSMSStoresTheFullPhoneNumberOrReportsFailure()
    {
        // The outer property, sms, is the service method's parameter name, and the inner
        // properties fill that parameter's members.
        object sms = new { sms = new { CountryCode = "48", AreaCode = "012", LocalNumber = "3456789", Text = "Hi", UserID = 1 } };
        Assert.True(site.Call("SendSimpleSMS", sms).GetBoolean());
        // The area code "012" loses its leading zero inside the brackets, giving "+48(12)3456789";
        // the row with the highest ID is the one just stored.
        Assert.Equal("+48(12)3456789|Hi|1", site.Sql("SELECT usSenderPhone, usSMSText, userID FROM SimpleSMSList ORDER BY ID DESC LIMIT 1"));
        Assert.False(CallWithoutTable("SimpleSMSList", "SendSimpleSMS", sms).GetBoolean());
    }

    [Fact]
    public void SendGroupSMSStoresTheNextIDAndTheGroupOrReportsFailure()
    {
        // IFNULL makes this 1 on an empty table. The assert below expects exactly one new row with
        // this ID: "Friends" is stored as group 2, while the unknown group "Nobody" answers false
        // and stores nothing.
        int next = int.Parse(site.Sql("SELECT IFNULL(MAX(ID), 0) + 1 FROM GroupSMSList"));
        Assert.True(site.Call("SendGroupSMS", new { sms = new { GroupID = "Friends", Text = "Hello all", UserID = 1 } }).GetBoolean());
        Assert.False(site.Call("SendGroupSMS", new { sms = new { GroupID = "Nobody", Text = "Lost", UserID = 1 } }).GetBoolean());
        Assert.Equal(next + "|Hello all|2|1",
                     site.Sql("SELECT ID, egSMSText, recGroupID, userID FROM GroupSMSList WHERE ID >= " + next + " ORDER BY ID"));
        Assert.False(CallWithoutTable("GroupSMSList", "SendGroupSMS", new { sms = new { GroupID = "Friends", Text = "Lost", UserID = 1 } }).GetBoolean());
    }

    [Fact]
    public void GetAllRecipientsGroupsListsTheGroupNames()
    {
        // GetRawText compares the exact JSON, so the order and the escaping of the names are
        // checked as well.
        Assert.Equal("[\"Family\",\"Friends\"]", site.Call("GetAllRecipientsGroups", new { }).GetRawText());
    }

    [Fact]
    public void GetAllRecipientsFromGroupBuildsTheTreeOfItsMembers()
    {
        // Each member gets a ul of its own, and the seeded phone " (012) 345-678 -" is expected
        // without its brackets, outer spaces and trailing dash.
        Assert.Equal("<li class=\"closed\"><span class=\"folder\">Friends</span>" +
                     "<ul><li><span class=\"file\">Anna Nowak: 012 345-678</span></li></ul>" +
                     "<ul><li><span class=\"file\">Piotr Lis: 600100200</span></li></ul></li>",
                     site.Call("GetAllRecipientsFromGroup", new { name = "Friends" }).GetString());
        // A name that matches no group still yields the folder item, with & escaped as &amp;.
        Assert.Equal("<li class=\"closed\"><span class=\"folder\">Tom &amp; Jerry</span></li>",
                     site.Call("GetAllRecipientsFromGroup", new { name = "Tom & Jerry" }).GetString());

        //names are the fragment's text, not markup
        site.Sql("INSERT INTO RecipientList VALUES (3, 'Ola & Jan', 'Kot', '700', ''); INSERT INTO RecipientGroupRelations VALUES (1, 3);");
        Assert.Equal("<li class=\"closed\"><span class=\"folder\">Family</span><ul><li><span class=\"file\">Ola &amp; Jan Kot: 700</span></li></ul></li>",
                     site.Call("GetAllRecipientsFromGroup", new { name = "Family" }).GetString());
    }

    [Fact]
    public void GetAllSentSimpleSMSShowsTheUsersDeliveryStates()
    {
        // Message 100 belongs to user 2 and message 101 to user 3, so only message 100's two
        // states are expected. Entries are numbered from 1 rather than by table ID, and the state
        // stored as -1 with the text 'Sent' is expected as the error text.
        site.Sql("INSERT INTO SimpleSMSList VALUES (100, '+4912', 'Mine', 'pc', 't', 2), (101, '+4913', 'Other', 'pc', 't', 3);" +
                 "INSERT INTO SimpleSMSStates VALUES (100, 'pc', 5, 'Delivered', 'd1'), (100, 'pc', -1, 'Sent', 'd2'), (101, 'pc', 6, 'Delivered', 'd3');");
        JsonElement sms = site.Call("GetAllSentSimpleSMS", new { userID = 2 });
        Assert.Equal(2, sms.GetArrayLength());
        Assert.Equal("1|+4912|Mine|pc|d1|Delivered", Row(sms[0], "ID", "PhoneNumber", "Text", "ComputerName", "Date", "Result"));
        Assert.Equal("2|Error by sending SMS!", Row(sms[1], "ID", "Result"));
    }

    [Fact]
    public void GetAllSentGroupSMSShowsTheUsersDeliveryStates()
    {
        // The user is the last column: message 100 belongs to user 4. Its second state, -2, is
        // expected as the error text rather than its stored 'Failed'.
        site.Sql("INSERT INTO GroupSMSList VALUES (100, 't', 'Ours', 2, 4), (101, 't', 'Theirs', 2, 5);" +
                 "INSERT INTO GroupSMSStates VALUES (100, '+48600', 3, 'Delivered', 'd1'), (100, '+48601', -2, 'Failed', 'd2'), (101, '+48602', 3, 'Delivered', 'd3');");
        JsonElement sms = site.Call("GetAllSentGroupSMS", new { userID = 4 });
        Assert.Equal(2, sms.GetArrayLength());
        Assert.Equal("1|+48600|Ours|d1|Delivered", Row(sms[0], "ID", "PhoneNumber", "Text", "Date", "Result"));
        Assert.Equal("2|Error by sending SMS!", Row(sms[1], "ID", "Result"));
    }

    [Fact]
    public void GetAllReceivedSMSListsThemInOrder()
    {
        // The rows are inserted out of order. The answer is expected sorted by stored ID, 3 before
        // 7, and renumbered 1 and 2, which holds only while no other test adds received messages.
        site.Sql("INSERT INTO ReceivedSMSList VALUES (7, '+48222', 't2', 'Second'), (3, '+48111', 't1', 'First');");
        JsonElement sms = site.Call("GetAllReceivedSMS", new { });
        Assert.Equal("1|+48111|t1|First", Row(sms[0], "ID", "PhoneNumber", "Date", "Text"));
        Assert.Equal("2|+48222|t2|Second", Row(sms[1], "ID", "PhoneNumber", "Date", "Text"));
    }

    [Fact]
    public void GetAllCountryCodesListsThem()
    {
        // The expected JSON fixes the order of the properties and requires ID to be a number, not
        // a string.
        Assert.Equal("[{\"ID\":1,\"Name\":\"Poland\",\"Code\":\"48\"},{\"ID\":2,\"Name\":\"Germany\",\"Code\":\"49\"}]",
                     site.Call("GetAllCountryCodes", new { }).GetRawText());
    }

    [Fact]
    public void IsUserDataCorrectAndGetUserNameKnowOnlyTheAccount()
    {
        // The password is sent in its stored form; the answer is the account ID, or -1 when the
        // password does not match. An unknown user ID gives an empty name.
        Assert.Equal(1, site.Call("IsUserDataCorrect", new { name = "jan", password = "5eb65d433a752f20d1da4eb86c784c8a" }).GetInt32());
        Assert.Equal(-1, site.Call("IsUserDataCorrect", new { name = "jan", password = "secret" }).GetInt32());
        Assert.Equal("", site.Call("GetUserName", new { userID = 99 }).GetString());

        //no login by GET, which would put the password in the address
        Assert.False(site.Client.GetAsync(site.ServiceAddress + "/IsUserDataCorrect?name=jan&password=5eb65d433a752f20d1da4eb86c784c8a").Result.IsSuccessStatusCode);

        //the same service over SOAP
        StringContent soap = new StringContent(
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">" +
            "<soap:Body><GetUserName xmlns=\"http://tempuri.org/\"><userID>1</userID></GetUserName></soap:Body></soap:Envelope>",
            Encoding.UTF8, "text/xml");
        // For SOAP 1.1, the quoted SOAPAction, namespace plus method name, selects the method.
        soap.Headers.Add("SOAPAction", "\"http://tempuri.org/GetUserName\"");
        Assert.Contains("<GetUserNameResult>Jan Kowalski</GetUserNameResult>",
                        site.Client.PostAsync(site.ServiceAddress, soap).Result.Content.ReadAsStringAsync().Result);
    }

    //sets the path; the application then restarts, and Mono's FastCGI server loses a request sent in that instant
    private void SetDatabaseFilePath(string path)
    {
        site.Call("SetDatabaseFilePath", new { databasePath = path });
        Thread.Sleep(1000);
    }

    [Fact]
    public void SetDatabaseFilePathTakesEffectAtTheNextCall()
    {
        string first = site.Call("GetDatabaseFilePath", new { }).GetString();
        // The apostrophe checks that a path containing a quote character is stored and used.
        // sqlite3 creates this file, and .read runs the schema in it.
        string second = site.Root + "/App_Data/O'Neil.db";
        site.Sql(".read App_Data/schema.sql", second);
        site.Sql("INSERT INTO CountryCodeList VALUES (1, 'France', '33');", second);
        try
        {
            SetDatabaseFilePath(second);
            Assert.Equal(second, site.Call("GetDatabaseFilePath", new { }).GetString());
            Assert.Equal("System.Data.OleDb", site.Call("GetDatabaseProviderName", new { }).GetString());
            // France exists only in the second database, so this answer proves that the call after
            // the change read the new file.
            Assert.Equal("France", site.Call("GetAllCountryCodes", new { })[0].GetProperty("Name").GetString());
        }
        finally
        {
            // The finally block restores the first path so other tests see the seeded data again;
            // the second file stays until Dispose deletes the copy.
            SetDatabaseFilePath(first);
        }
    }

    //the named members of an answer, joined by |
    private static string Row(JsonElement item, params string[] names)
    {
        // JsonElement.ToString gives a number's text and a string's unquoted value, so ID 1
        // becomes "1".
        return String.Join("|", names.Select(name => item.GetProperty(name).ToString()));
    }
}
