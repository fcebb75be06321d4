using System;


/// <summary>
/// Every member is a string and none is validated, so ID and PhoneNumber keep whatever format the
/// caller supplies.
/// </summary>
[Serializable]
public class ReceivedSMS
{
    //private int
    private string id;

    //private strings
    private string phoneNumber;
    /// <summary>
    /// Text and Date are stored exactly as given, with no length or date format checked.
    /// </summary>
    private string text;
	private string date;

    //public constructor
    public ReceivedSMS()
    {
    }

    //the ID getter and setter
    public string ID
    {
        get
        {
            return id;
        }
        set
        {
            id = value;
        }
    }

    //the Phone Number getter and setter
    public string PhoneNumber
    {
        get
        {
            return phoneNumber;
        }
        set
        {
            phoneNumber = value;
        }
    }

    //the SMS text getter and setter
    public string Text
    {
        get
        {
            return text;
        }
        set
        {
            text = value;
        }
    }

    //the Date getter and setter
    public string Date
    {
        get
        {
            return date;
        }
        set
        {
            date = value;
        }
    }
}
