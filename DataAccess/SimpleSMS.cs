/*
 * Serializable input for one message to a single number. The number is given as separate country,
 * area and local parts, which PhoneNumber combines for NewSimpleSMS to store along with Text and
 * UserID.
 */
using System;

[Serializable]
public class SimpleSMS
{
    private string id;
    private string countryCode;
    private string areaCode;
    private string localNumber;
    private string phoneNumber;
    private string smsText;
    private string timestamp;
    private string computerName;

    private int userID;

    //constructor
    public SimpleSMS()
    {
    }

    //the getters and getters
    public string ID
    {
        get { return id; }
        set { id = value; }
    }

    public string PhoneNumber
    {
        // Read-only and recomputed on each read: '+' is put before the country code, one leading 0
        // is dropped from the area code, and the area code goes in parentheses. For example, 49,
        // 030 and 123456 give +49(30)123456, and a null part formats as empty. The result is also
        // kept in the phoneNumber field. Having no setter, it cannot be filled from input, so
        // callers supply the three parts instead.
        get
        {
            string tempCountryCode = "+" + this.CountryCode;
            
            //get the valid area code
            string tempAreaCode = AreaCode;
            if (!String.IsNullOrEmpty(tempAreaCode) && tempAreaCode[0] == '0')
            {
                tempAreaCode = tempAreaCode.Remove(0, 1);
            }

            phoneNumber = String.Format("{0}({1}){2}", tempCountryCode, tempAreaCode, LocalNumber);
            return phoneNumber;
        }
    }

    public string Text
    {
        get { return smsText; }
        set { smsText = value; }
    }

    public string CountryCode
    {
        get { return countryCode; }
        set { countryCode = value; }
    }

    public string AreaCode
    {
        get { return areaCode; }
        set { areaCode = value; }
    }

    public string LocalNumber
    {
        get { return localNumber; }
        set { localNumber = value; }
    }

    public string Timestamp
    {
        get { return timestamp; }
        set { timestamp = value; }
    }

    public string ComputerName
    {
        get { return computerName; }
        set { computerName = value; }
    }

    public int UserID
    {
        get { return userID; }
        set { userID = value; }
    }
}
