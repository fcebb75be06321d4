/*
 * Exposes the data layer as an ASMX web service that script clients can also call through ASP.NET
 * AJAX. Every message, recipient, user and country-code method simply forwards to one
 * DatabaseOperations method. The other three methods manage the ConnStr_SMS_Service connection
 * string itself: SetDatabaseFilePath writes it into the web configuration and restarts the
 * application, while GetDatabaseFilePath and GetDatabaseProviderName read it back.
 */
using System;
using System.Collections.Generic;
using System.Web.Services;
using System.Configuration;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.Configuration;

/// <summary>
/// ScriptService lets browser script call these methods with JSON. Methods marked UseHttpGet also
/// accept GET requests, while the others need POST.
/// </summary>
[WebService(Namespace = "http://tempuri.org/")]
[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
[System.Web.Script.Services.ScriptService]

public class SMSWebService : System.Web.Services.WebService
{
    //DataAccess object
    protected DatabaseOperations dbOperations = new DatabaseOperations();

    //default constructor
    public SMSWebService()
    {
    }

    /// <summary>
    /// Returns false when storing the message failed for any reason.
    /// </summary>
    [WebMethod]
    [System.Web.Script.Services.ScriptMethod]
    public bool SendSimpleSMS(SimpleSMS sms)
    {
        return dbOperations.NewSimpleSMS(sms);
    }

    [WebMethod]
    [System.Web.Script.Services.ScriptMethod]
    public bool SendGroupSMS(GroupSMS sms)
    {
        return dbOperations.NewGroupSMS(sms);
    }

    [WebMethod]
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = true)]
    public List<string> GetAllRecipientsGroups()
    {
        return dbOperations.GetAllRecipientsGroups();
    }

    /// <summary>
    /// Returns the HTML fragment for the named group, not a list, and an empty string when reading
    /// the members failed.
    /// </summary>
    [WebMethod]
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = true)]
    public string GetAllRecipientsFromGroup(string name)
    {
        return dbOperations.GetAllRecipientsInGroup(name);
    }

    [WebMethod]
    [System.Web.Script.Services.ScriptMethod]
    public List<SentSMS> GetAllSentSimpleSMS(int userID)
    {
        return dbOperations.GetAllSentSimpleSMS(userID);
    }

    [WebMethod]
    [System.Web.Script.Services.ScriptMethod]
    public List<SentSMS> GetAllSentGroupSMS(int userID)
    {
        return dbOperations.GetAllSentGroupSMS(userID);
    }

    [WebMethod]
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = true)]
    public List<ReceivedSMS> GetAllReceivedSMS()
    {
        return dbOperations.GetAllReceivedSMS();
    }

    [WebMethod]
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = true)]
    public List<CountryCode> GetAllCountryCodes()
    {
        return dbOperations.GetAllCountryCodes();
    }

    /// <summary>
    /// Writes a Jet 4.0 connection string for the given file path, updating the existing entry or
    /// adding a new one, then restarts the application. Single quotes are doubled inside the quoted
    /// path, so C:\db\it's.mdb is stored as Data Source='C:\db\it''s.mdb'. A null path throws at
    /// Replace before anything is saved.
    /// </summary>
    [WebMethod]
    [System.Web.Script.Services.ScriptMethod]
    public void SetDatabaseFilePath(string databasePath)
    {
        bool valueExists = false;
        System.Configuration.Configuration config = WebConfigurationManager.OpenWebConfiguration("~");

        string requestedConnectionStringName = "ConnStr_SMS_Service";
        foreach (ConnectionStringSettings settings in config.ConnectionStrings.ConnectionStrings)
        {
            if (settings.Name == requestedConnectionStringName)
            {
                //we found it
                settings.ConnectionString = String.Format("Provider=Microsoft.Jet.OLEDB.4.0; Data Source='{0}'", databasePath.Replace("'", "''"));
                // ConfigurationSaveMode.Modified writes only the settings that changed.
                config.Save(ConfigurationSaveMode.Modified);
                valueExists = true;
                break;
            }
        }

        //create new one
        if (!valueExists)
        {
            ConnectionStringSettings newConnString = new ConnectionStringSettings(requestedConnectionStringName,
                String.Format("Provider=Microsoft.Jet.OLEDB.4.0; Data Source='{0}'", databasePath.Replace("'", "''")));

            //add the value to the configuration file
            ConnectionStringsSection section = config.ConnectionStrings;
            section.ConnectionStrings.Add(newConnString);
            config.Save(ConfigurationSaveMode.Modified);
        }

        //restart the application, so that the next call reads the new connection string
        HttpRuntime.UnloadAppDomain();
    }

    //gets the database file path
    [WebMethod]
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = true)]
    public string GetDatabaseFilePath()
    {
        //open the web configuration 
        System.Configuration.Configuration config = WebConfigurationManager.OpenWebConfiguration("~");
        string requestedConnectionStringName = "ConnStr_SMS_Service";

        //find the connection string in the configuration file
        foreach (ConnectionStringSettings settings in ConfigurationManager.ConnectionStrings)
        {
            if (settings.Name == requestedConnectionStringName)
            {
                //return the file path
                string filePath = settings.ConnectionString;
                // Everything up to and including 'Data Source=' is dropped, and the rest is
                // re-parsed by DbConnectionStringBuilder to remove the quotes and undo the
                // doubling. For example, Data Source='C:\db\it''s.mdb' yields C:\db\it's.mdb. The
                // text must contain 'Data Source=' exactly as SetDatabaseFilePath writes it;
                // otherwise an empty string results.
                int index = filePath.IndexOf("Data Source=");
                if (index > -1)
                {
                    filePath = filePath.Remove(0, index + "Data Source=".Length);
                    filePath = new System.Data.Common.DbConnectionStringBuilder() { ConnectionString = "Data Source=" + filePath }["Data Source"].ToString();
                    return filePath;
                }
            }
        }

        //no file path -> just return an empty string
        return String.Empty;
    }

    //gets the database provider name
    [WebMethod]
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = true)]
    public string GetDatabaseProviderName()
    {
        //open the web configuration 
        System.Configuration.Configuration config = WebConfigurationManager.OpenWebConfiguration("~");
        string requestedConnectionStringName = "ConnStr_SMS_Service";

        //find the connection string in the configuration file
        foreach (ConnectionStringSettings settings in ConfigurationManager.ConnectionStrings)
        {
            // This returns the entry's providerName attribute, which is separate from the
            // Provider= part inside the connection string that SetDatabaseFilePath writes.
            if (settings.Name == requestedConnectionStringName)
            {
                //return the provider string
                string provider = settings.ProviderName;
                return provider;
            }
        }

        //no provider -> just return an empty string
        return String.Empty;
    }

    /// <summary>
    /// Returns the account ID, or -1 for an unknown nick and password pair or a failed query.
    /// </summary>
    [WebMethod]
    [System.Web.Script.Services.ScriptMethod]
    public int IsUserDataCorrect(string name, string password)
    {
        return dbOperations.IsUserDataCorrect(name, password);
    }

    /// <summary>
    /// Returns 'name surname', or an empty string when no account has this ID.
    /// </summary>
    [WebMethod]
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = true)]
    public string GetUserName(int userID)
    {
        return dbOperations.GetUserData(userID);
    }
}
