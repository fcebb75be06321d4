/*
 * Carries out every database call of the SMS service over OLE DB. Each method opens its own
 * connection using the string that GetConnectionString reads from configuration. NewSimpleSMS
 * inserts one row into SimpleSMSList. NewGroupSMS resolves a group name, picks the next ID and
 * inserts into GroupSMSList; both writers work inside a transaction. The readers turn rows into
 * CountryCode, SentSMS and ReceivedSMS objects, group names, an HTML list of a group's members, a
 * user ID or a display name. No exception leaves these methods: writers report failure as false,
 * and readers return what they had built or their starting value.
 */
#region Using directives

using System;
using System.Data;
using System.Collections.Generic;

using System.Net;
using System.Net.NetworkInformation;

using System.Data.OleDb;
using System.Configuration;
using System.Web.Configuration;

#endregion UsingDirectives

/// <summary>
/// Holds no fields, so one instance can serve any number of calls; every method stands alone with
/// its own connection.
/// </summary>
public class DatabaseOperations
{
    //default constructor
    public DatabaseOperations()
    {
    }

    //sends single SMS
    public bool NewSimpleSMS(SimpleSMS sms)
    {
        // Returns true only after the insert is committed and false on any exception. The outer
        // catch also takes exceptions the inner one does not handle, such as a non-OleDb exception
        // or one thrown by the rollback itself.
        try
        {
            // The using block disposes the connection on every exit, including the return inside
            // the inner catch.
            using (OleDbConnection connection = new OleDbConnection(GetConnectionString()))
            {
                OleDbCommand command = connection.CreateCommand();

                try
                {
                    //current date and time
                    string sDateTime = DateTime.Now.ToString();

                    //get the id of the computer
                    string computerName = Dns.GetHostName();

                    //store the data in simple sms list
                    command.CommandText =
                        "INSERT INTO SimpleSMSList " +
                        "(usSenderPhone, usSMSText," +
                        "usComputerName, usTimeStamp, userID) " +
                        "VALUES (?, ?, ?, ?, ?)";
                    // OleDb binds ? placeholders by position, not by name, so these five
                    // parameters must be added in the column order of the INSERT; the @ names are
                    // only labels. PhoneNumber is composed by SimpleSMS from its parts, for
                    // example +49(30)123456.
                    command.Parameters.AddWithValue("@usSenderPhone", sms.PhoneNumber);
                    // A null text is stored as an empty string.
                    command.Parameters.AddWithValue("@usSMSText", sms.Text ?? String.Empty);
                    // The host name is that of the machine running this code, not of the calling
                    // client.
                    command.Parameters.AddWithValue("@usComputerName", computerName);
                    // The timestamp is the server's local time formatted with the current culture
                    // and passed as text.
                    command.Parameters.AddWithValue("@usTimeStamp", sDateTime);
                    command.Parameters.AddWithValue("@userID", sms.UserID.ToString());

                    //setup SQL command
                    command.CommandType = System.Data.CommandType.Text;
                    command.Connection.Open();
                    // BeginTransaction needs the connection opened just above, and the transaction
                    // must be assigned to the command before ExecuteNonQuery can run on that
                    // connection.
                    command.Transaction = command.Connection.BeginTransaction();

                    //execute command
                    if ((command.ExecuteNonQuery()) == -1)
                    {
                        command.Transaction.Rollback();
                    }
                    command.Transaction.Commit();
                }
                catch (OleDbException exception)
                {
                    // Undoes the uncommitted insert and reports failure.
                    command.Transaction.Rollback();
                    return false;
                }
                finally
                {
                    command.Connection.Close();
                }
            }
        }
        catch (Exception exception)
        {
            // A failure that is not an OleDbException, such as Open with a missing connection
            // string, passes the inner catch and ends here as false.
            return false;
        }

        //no errors
        return true;
    }

    //sends group SMS
    public bool NewGroupSMS(GroupSMS sms)
    {
        // Runs three statements on one command and one transaction: read MAX(ID), look up the
        // group by name, then insert. Returns false if the group name is unknown or any step
        // throws, and true otherwise.
        try
        {
            using (OleDbConnection connection = new OleDbConnection(GetConnectionString()))
            {
                OleDbCommand command = connection.CreateCommand();

                try
                {
                    //current date and time
                    string sDateTime = DateTime.Now.ToString();

                    //store the data in group sms list
                    //first get the maximum id from the db
                    int maxID = -1;
                    // The next ID is computed here rather than by the database, and reading
                    // MAX(ID) and inserting share one transaction.
                    command.CommandText = "SELECT MAX(ID) AS maxID from GroupSMSList";

                    //setup SQL command
                    command.CommandType = System.Data.CommandType.Text;
                    command.Connection.Open();
                    command.Transaction = command.Connection.BeginTransaction();

                    // The command already carries the transaction, which the reader needs in order
                    // to run on this connection.
                    OleDbDataReader reader = command.ExecuteReader();

                    //if it is empty set to 0
                    if (reader.Read())
                    {
                        // MAX over an empty table yields one row holding NULL, so maxID becomes 0
                        // and the first message gets ID 1. With MAX(ID) = 41, the new row gets ID
                        // 42.
                        if (!reader.IsDBNull(0))
                        {
                            maxID = Convert.ToInt32(reader.GetValue(0));
                        }
                        else
                        {
                            maxID = 0;
                        }
                    }
                    // The reader is closed so the same command and connection can run the next
                    // statement.
                    reader.Close();

                    //second get the group id
                    int groupID = -1;
                    command.CommandText = "SELECT * FROM RecipientGroups WHERE groupName = ?";
                    // The GroupID property carries a group name, which is matched against
                    // groupName; a null becomes an empty string.
                    command.Parameters.AddWithValue("@groupName", sms.GroupID ?? String.Empty);
                    reader = command.ExecuteReader();
                    if (reader.Read())
                    {
                        // Only the first matching row counts, and its first column is taken as the
                        // group ID; if no row matches, groupID stays -1.
                        if (!reader.IsDBNull(0))
                        {
                            groupID = Convert.ToInt32(reader.GetValue(0));
                        }
                    }
                    reader.Close();
                    // Clearing is required because OleDb binds by position: a leftover groupName
                    // parameter would fill the first ? of the INSERT.
                    command.Parameters.Clear();

                    //no such group -> nothing to send
                    if (groupID == -1)
                    {
                        // Only SELECTs have run so far, so the rollback discards nothing written.
                        command.Transaction.Rollback();
                        return false;
                    }

                    //store sms text, timestamp, and set pereference to the recipient group
                    maxID++;
                    // recGroupID links the message to the resolved group. ID, group ID and user ID
                    // are passed as strings, added in column order.
                    command.CommandText =
                        "INSERT INTO GroupSMSList " +
                        "(ID, egTimeStamp, egSMSText, recGroupID, userID) " +
                        "VALUES (?, ?, ?, ?, ?)";
                    command.Parameters.AddWithValue("@ID", maxID.ToString());
                    command.Parameters.AddWithValue("@egTimeStamp", sDateTime);
                    command.Parameters.AddWithValue("@egSMSText", sms.Text ?? String.Empty);
                    command.Parameters.AddWithValue("@recGroupID", groupID.ToString());
                    command.Parameters.AddWithValue("@userID", sms.UserID.ToString());

                    //execute command
                    if ((command.ExecuteNonQuery()) == -1)
                    {
                        command.Transaction.Rollback();
                    }
                    command.Transaction.Commit();
                }
                catch (OleDbException exception)
                {
                    command.Transaction.Rollback();
                    return false;
                }
                finally
                {
                    command.Connection.Close();
                }
            }
        }
        catch (Exception exception)
        {
            return false;
        }

        //no errors
        return true;
    }

    //gets all recpient groups
    public List<string> GetAllRecipientsGroups()
    {
        // Returns group names in ID order. The list is empty when no groups exist or the query
        // fails at once, and it holds the names read so far when the query fails midway.
        List<string> recipientGroups = new List<string>();
        try
        {
            using (OleDbConnection aConnection = new OleDbConnection(GetConnectionString()))
            {
                try
                {
                    //execute the SELECT command
                    OleDbCommand aCommand = new OleDbCommand(
                                                   "SELECT * FROM RecipientGroups ORDER BY ID",
                                                   aConnection);
                    //open the connection
                    aConnection.Open();

                    //store the data into the reader
                    OleDbDataReader aReader = aCommand.ExecuteReader();

                    //for each row in the table
                    while (aReader.Read())
                    {
                        //transfer the data into object
                        recipientGroups.Add(aReader.GetValue(aReader.GetOrdinal("groupName")).ToString());
                    }
                }
                catch (OleDbException exception)
                {
                }
                finally
                {
                    //close the db connection
                    aConnection.Close();
                }
            }
        }
        catch (Exception exception)
        {
        }

        //return the list
        return recipientGroups;
    }

    //gets all recpients in the particular group
    public string GetAllRecipientsInGroup(string groupName)
    {
        // Builds an HTML fragment: one closed folder item for the group, with each member as a
        // file item below it. Three queries share one command: the group ID by name, a member
        // count, then the member rows.
        List<string> recipients = new List<string>();
        string html = "";
        try
        {
            using (OleDbConnection aConnection = new OleDbConnection(GetConnectionString()))
            {
                try
                {
                    //get the group ID
                    OleDbCommand aCommand = new OleDbCommand(
                                                 "SELECT ID FROM RecipientGroups WHERE groupName=?",
                                                 aConnection);
                    aCommand.Parameters.AddWithValue("@groupName", groupName ?? String.Empty);

                    aConnection.Open();

                    //store the data into the reader
                    OleDbDataReader aReader = aCommand.ExecuteReader();
                    // If the name is not found, groupID stays -1 and the later queries filter on
                    // groupID -1.
                    int groupID = -1;

                    if (aReader.Read())
                    {
                        groupID = aReader.GetInt32(aReader.GetOrdinal("ID"));
                    }
                    aReader.Close();
                    // The later queries have no placeholders because groupID is formatted into
                    // their text; clearing keeps the old parameter off them.
                    aCommand.Parameters.Clear();

                    //get the number of recipients
                    aCommand.CommandText = String.Format("SELECT COUNT(*) AS RecipientCount FROM RecipientGroupRelations WHERE groupID={0}",
                                                          groupID);
                    aReader = aCommand.ExecuteReader();
                    int cnt = 0;
                    if (aReader.Read())
                    {
                        if (!aReader.IsDBNull(aReader.GetOrdinal("RecipientCount")))
                        {
                            cnt = aReader.GetInt32(aReader.GetOrdinal("RecipientCount"));
                        }
                    }
                    aReader.Close();

                    //Get the recipients for that group
                    aCommand.CommandText = String.Format(
                                                "SELECT RecipientList.ID, RecipientList.usName, RecipientList.usSurname, RecipientList.usPhoneNumber, RecipientList.usDescription FROM RecipientGroupRelations INNER JOIN RecipientList ON RecipientGroupRelations.recipientID = RecipientList.ID WHERE (((RecipientGroupRelations.groupID)={0}))",
                                                groupID);
                    // Joins RecipientGroupRelations to RecipientList, so each relation row of the
                    // group yields that recipient's name and phone.
                    aReader = aCommand.ExecuteReader();

                    // After whitespace is trimmed, spaces, hyphens and parentheses are stripped
                    // from both ends and every remaining parenthesis is removed; inner spaces and
                    // hyphens stay. For example, ' (030) 123-45 ' becomes '030 123-45', and
                    // '+49(30)12345' becomes '+493012345'.
                    char[] trimChars = { ' ', '-', '(', ')' };
                    int i = 0;
                    //for each row in the table
                    while (aReader.Read())
                    {
                        //transfer the data into object
                        int recepientID = aReader.GetInt32(aReader.GetOrdinal("ID"));

                        // GetString throws on a NULL column. That exception is not an
                        // OleDbException, so it reaches the outer catch and the method returns an
                        // empty string.
                        string name = aReader.GetString(aReader.GetOrdinal("usName"));

                        string surname = aReader.GetString(aReader.GetOrdinal("usSurname"));

                        string phoneNumber = aReader.GetString(aReader.GetOrdinal("usPhoneNumber")).Trim();
                        phoneNumber = phoneNumber.TrimStart(trimChars);
                        phoneNumber = phoneNumber.TrimEnd(trimChars);

                        phoneNumber = phoneNumber.Replace("(", "");
                        phoneNumber = phoneNumber.Replace(")", "");

                        // Each entry reads 'name surname: phone'.
                        string recipient = String.Format("{0} {1}: {2}", name, surname, phoneNumber);

                        recipients.Add(recipient);
                        i++;
                    }
                    aReader.Close();
                }
                catch (OleDbException exception)
                {
                }
                finally
                {
                    //close the db connection
                    aConnection.Close();
                }
            }
            
            //build up html
            html = "<li class=\"closed\"><span class=\"folder\">" + WebUtility.HtmlEncode(groupName) + "</span>";
            // The group name and every entry are HTML-encoded. Each recipient sits in its own
            // nested ul inside the group's li, which is closed after the loop. The HTML is still
            // built when the inner catch has swallowed a database error, listing the recipients
            // read before it.
            foreach (string r in recipients)
            {
                html += "<ul><li><span class=\"file\">" + WebUtility.HtmlEncode(r) + "</span></li></ul>";

            }
            html += "</li>";
            
        }
        catch (Exception exception)
        {
        }

        //return the list
        return html;
    }

    //returns all the simpel sent sms
    public List<SentSMS> GetAllSentSimpleSMS(int userID)
    {
        // Lists the user's single messages with their delivery state, one entry per
        // SimpleSMSStates row joined to its SimpleSMSList row by recordID, so a message without a
        // state row does not appear. There is no ORDER BY, so the database decides the row order.
        List<SentSMS> sms = new List<SentSMS>();
        try
        {
            using (OleDbConnection aConnection = new OleDbConnection(GetConnectionString()))
            {
                try
                {
                    //get the simple sent sms for this user
                    OleDbCommand aCommand = new OleDbCommand(
                                                 String.Format("SELECT SimpleSMSStates.usComputerName, SimpleSMSList.usSenderPhone, SimpleSMSList.usSMSText, SimpleSMSStates.recordID, SimpleSMSStates.smsMsgRef, SimpleSMSStates.smsDeliveryStatus, SimpleSMSStates.smsDeliveryTimestamp FROM SimpleSMSList INNER JOIN SimpleSMSStates ON SimpleSMSList.ID = SimpleSMSStates.recordID WHERE SimpleSMSList.userID={0}",
                                                               userID),
                                                 aConnection);

                    aConnection.Open();

                    //store the data into the reader
                    OleDbDataReader aReader = aCommand.ExecuteReader();

                    //for each row in the table
                    int i = 1;
                    while (aReader.Read())
                    {
                        SentSMS sentSMS = new SentSMS();
                        // ID is a running number starting at 1 in read order, not the database
                        // key.
                        sentSMS.ID = i.ToString();
                        sentSMS.PhoneNumber = aReader.GetValue(aReader.GetOrdinal("usSenderPhone")).ToString();
                        // Date is the delivery timestamp from the state row, not the time the
                        // message was stored.
                        sentSMS.Date = aReader.GetValue(aReader.GetOrdinal("smsDeliveryTimestamp")).ToString();
                        sentSMS.ComputerName = aReader.GetValue(aReader.GetOrdinal("usComputerName")).ToString();
                        sentSMS.Text = aReader.GetValue(aReader.GetOrdinal("usSMSText")).ToString();

                        //check which result to display
                        if (aReader.GetInt32(aReader.GetOrdinal("smsMsgRef")) > -1)
                        {
                            //result
                            sentSMS.Result = aReader.GetString(aReader.GetOrdinal("smsDeliveryStatus"));

                        }
                        else
                        {
                            //something wrong with the sending
                            sentSMS.Result = "Error by sending SMS!";
                        }

                        // A smsMsgRef of 0 or more shows smsDeliveryStatus as the result; -1 or
                        // below replaces it with the fixed error text.
                        sms.Add(sentSMS);
                        i++;
                    }
                }
                catch (OleDbException exception)
                {
                }
                finally
                {
                    //close the db connection
                    aConnection.Close();
                }
            }
        }
        catch (Exception exception)
        {
        }

        //return the list
        return sms;
    }

    //returns all the group sent sms
    public List<SentSMS> GetAllSentGroupSMS(int userID)
    {
        // Mirrors GetAllSentSimpleSMS for group messages: one entry per GroupSMSStates row of the
        // user's GroupSMSList messages, with the text taken from the list row. ComputerName is
        // left unset.
        List<SentSMS> sentSMS = new List<SentSMS>();
        try
        {
            using (OleDbConnection aConnection = new OleDbConnection(GetConnectionString()))
            {
                try
                {
                    OleDbCommand aCommand = new OleDbCommand(
                                                 String.Format("SELECT GroupSMSList.recGroupID, GroupSMSStates.usPhoneNumber, GroupSMSStates.smsDeliveryTimestamp, GroupSMSList.egSMSText, GroupSMSStates.recordID, GroupSMSStates.smsDeliveryStatus, GroupSMSStates.smsMsgRef FROM GroupSMSStates INNER JOIN GroupSMSList ON GroupSMSStates.recordID = GroupSMSList.ID WHERE GroupSMSList.userID={0}",
                                                               userID),
                                                 aConnection);

                    aConnection.Open();

                    //store the data into the reader
                    OleDbDataReader aReader = aCommand.ExecuteReader();

                    //for each row in the table
                    int i = 1;
                    while (aReader.Read())
                    {
                        int groupID = aReader.GetInt32(aReader.GetOrdinal("recGroupID"));

                        SentSMS sms = new SentSMS();
                        sms.ID = i.ToString();
                        // PhoneNumber here is the recipient's number from the state row.
                        sms.PhoneNumber = aReader.GetValue(aReader.GetOrdinal("usPhoneNumber")).ToString();
                        sms.Date = aReader.GetValue(aReader.GetOrdinal("smsDeliveryTimestamp")).ToString();
                        sms.Text = aReader.GetValue(aReader.GetOrdinal("egSMSText")).ToString();

                        //check which result to display
                        if (aReader.GetInt32(aReader.GetOrdinal("smsMsgRef")) > -1)
                        {
                            //result
                            sms.Result = aReader.GetString(aReader.GetOrdinal("smsDeliveryStatus"));
                        }
                        else
                        {
                            //something wrong with the sending
                            sms.Result = "Error by sending SMS!";
                        }
                        // Result follows the same rule as in the simple list: smsMsgRef -1 or
                        // below gives the error text.
                        sentSMS.Add(sms);
                        i++;
                    }
                }
                catch (OleDbException exception)
                {
                }
                finally
                {
                    //close the db connection
                    aConnection.Close();
                }
            }
        }
        catch (Exception exception)
        {
        }

        //return the list
        return sentSMS;
    }

    //returns all received SMS
    public List<ReceivedSMS> GetAllReceivedSMS()
    {
        // Returns every received message in ID order with no user filter, numbered from 1. Date is
        // the recSendTimeStamp column.
        List<ReceivedSMS> receivedSMS = new List<ReceivedSMS>();
        try
        {
            using (OleDbConnection aConnection = new OleDbConnection(GetConnectionString()))
            {
                try
                {
                    //execute the SELECT command
                    OleDbCommand aCommand = new OleDbCommand(
                                                   "SELECT * FROM ReceivedSMSList ORDER BY ID",
                                                   aConnection);
                    //open the connection
                    aConnection.Open();

                    //store the data into the reader
                    OleDbDataReader aReader = aCommand.ExecuteReader();

                    //for each row in the table
                    int i = 1;
                    while (aReader.Read())
                    {
                        //transfer the data into object
                        ReceivedSMS sms = new ReceivedSMS();
                        sms.ID = i.ToString();
                        sms.PhoneNumber = aReader.GetValue(aReader.GetOrdinal("recSenderPhoneNumber")).ToString();
                        sms.Date = aReader.GetValue(aReader.GetOrdinal("recSendTimeStamp")).ToString();
                        sms.Text = aReader.GetValue(aReader.GetOrdinal("recSMSText")).ToString();
                        receivedSMS.Add(sms);
                        i++;
                    }
                }
                catch (OleDbException exception)
                {
                }
                finally
                {
                    //close the db connection
                    aConnection.Close();
                }
            }
        }
        catch (Exception exception)
        {
        }

        //return the list
        return receivedSMS;
    }

    //returns all the country codes
    public List<CountryCode> GetAllCountryCodes()
    {
        // Returns all rows of CountryCodeList in ID order, or the rows read before an error.
        List<CountryCode> codes = new List<CountryCode>();
        try
        {
            using (OleDbConnection aConnection = new OleDbConnection(GetConnectionString()))
            {
                try
                {
                    //execute the SELECT command
                    OleDbCommand aCommand = new OleDbCommand(
                                                 "SELECT * FROM CountryCodeList ORDER BY ID",
                                                 aConnection);
                    //open the connection
                    aConnection.Open();

                    //store the data into the reader
                    OleDbDataReader aReader = aCommand.ExecuteReader();

                    //for each row in the table
                    int i = 1;
                    while (aReader.Read())
                    {
                        //transfer the data into object
                        CountryCode ccode = new CountryCode();
                        // Unlike the message lists, ID here is the database key. Convert.ToInt32
                        // throws on a NULL value, and the outer catch then returns the codes read
                        // so far.
                        ccode.ID = Convert.ToInt32(aReader.GetValue(aReader.GetOrdinal("ID")));
                        ccode.Name = aReader.GetValue(aReader.GetOrdinal("countryName")).ToString();
                        ccode.Code = aReader.GetValue(aReader.GetOrdinal("CountryCode")).ToString();
                        codes.Add(ccode);
                        i++;
                    }
                }
                catch (OleDbException exception)
                {
                }
                finally
                {
                    //close the db connection
                    aConnection.Close();
                }
            }
        }
        catch (Exception exception)
        {
        }

        //return the list
        return codes;
    }

    //checks the login data
    public int IsUserDataCorrect(string name, string password)
    {
        // -1 means no account matched both nick and password, or the query failed; otherwise the
        // result is the ID of the first matching account. Both values are bound as parameters in
        // WHERE order, with null sent as an empty string.
        int result = -1;
        try
        {
            using (OleDbConnection aConnection = new OleDbConnection(GetConnectionString()))
            {
                try
                {
                    OleDbCommand aCommand = new OleDbCommand(
                                     "SELECT ID FROM UserAccountsTbl WHERE (usNick=? AND usPassword=?)",
                                     aConnection);
                    aCommand.Parameters.AddWithValue("@usNick", name ?? String.Empty);
                    aCommand.Parameters.AddWithValue("@usPassword", password ?? String.Empty);

                    //open the connection
                    aConnection.Open();

                    //store the data into the reader
                    OleDbDataReader aReader = aCommand.ExecuteReader();

                    if (aReader.Read())
                    {
                        result = Convert.ToInt32(aReader.GetValue(aReader.GetOrdinal("ID")));
                    }
                }
                catch (OleDbException exception)
                {
                }
                finally
                {
                    //close the db connection
                    aConnection.Close();
                }
            }
        }
        catch (Exception exception)
        {
        }

        return result;
    }

    //get all user data
    public string GetUserData(int userID)
    {
        // Returns 'name surname' for the account with this ID, or an empty string when there is
        // none or the query fails. A NULL column reads as DBNull, whose ToString is empty, so a
        // missing surname leaves a trailing space.
        string user = "";
        try
        {
            using (OleDbConnection aConnection = new OleDbConnection(GetConnectionString()))
            {
                try
                {
                    OleDbCommand aCommand = new OleDbCommand(
                                     String.Format("SELECT * FROM UserAccountsTbl WHERE ID={0}",
                                                    userID),
                                     aConnection);

                    //open the connection
                    aConnection.Open();

                    //store the data into the reader
                    OleDbDataReader aReader = aCommand.ExecuteReader();

                    if (aReader.Read())
                    {
                        user = aReader.GetValue(aReader.GetOrdinal("usName")).ToString();
                        user += " ";
                        user += aReader.GetValue(aReader.GetOrdinal("usSurname")).ToString();
                    }
                }
                catch (OleDbException exception)
                {
                }
                finally
                {
                    //close the db connection
                    aConnection.Close();
                }
            }
        }
        catch (Exception exception)
        {
        }

        return user;
    }

    /// <summary>
    /// Returns -1, the same value IsUserDataCorrect uses for no user.
    /// </summary>
    protected int LoggedUserID()
    {
        return -1;
    }

    //gets the database connection string
    protected string GetConnectionString()
    {
        // Looks up the entry named ConnStr_SMS_Service among the connection strings
        // ConfigurationManager holds for the running application. This is why SetDatabaseFilePath
        // unloads the app domain after saving a new value. If the entry is missing or the lookup
        // throws, an empty string is returned, and the caller's connection has nothing to open
        // with.
        try
        {
            //open the web configuration 
            System.Configuration.Configuration webConfig = WebConfigurationManager.OpenWebConfiguration("~");
            string requestedConnectionStringName = "ConnStr_SMS_Service";

            //find the connection string in the configuration file
            foreach (ConnectionStringSettings settings in ConfigurationManager.ConnectionStrings)
            {
                if (settings.Name == requestedConnectionStringName)
                {
                    //return the connection string
                    return settings.ConnectionString;
                }
            }
        }
        catch (Exception exception)
        {
        }

        //no connection string configured -> just return an empty string
        return String.Empty;
    }
}
