/*
 * Serializable output row for the sent-message lists. GetAllSentSimpleSMS and GetAllSentGroupSMS
 * fill ID with a running number from 1, plus PhoneNumber, Date, Text and a Result holding either
 * the delivery status or an error text. Only the simple list sets ComputerName, and neither sets
 * Name or UserID.
 */
using System;

[Serializable]
public class SentSMS
{
    private string id;
    private string name;
    private string phoneNumber;
    private string computerName;
    private string text;
    private string date;
    private string result;

    private int userID;

    //constructor
    public SentSMS()
    {
    }

    //the getters and getters
    public string ID
    {
        get { return id; }
        set { id = value; }
    }

    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    public string PhoneNumber
    {
        get { return phoneNumber; }
        set { phoneNumber = value; }
    }

    public string ComputerName
    {
        get { return computerName; }
        set { computerName = value; }
    }

    public string Text
    {
        get { return text; }
        set { text = value; }
    }

    public string Date
    {
        get { return date; }
        set { date = value; }
    }

    public string Result
    {
        get { return result; }
        set { result = value; }
    }

    public int UserID
    {
        get { return userID; }
        set { userID = value; }
    }
}
