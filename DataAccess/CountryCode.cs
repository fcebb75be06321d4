/*
 * Serializable record for one row of CountryCodeList: GetAllCountryCodes fills its database ID,
 * country name and code, and the web service returns a list of them.
 */
using System;

[Serializable]
public class CountryCode
{
    //protected
    protected int codeID;
    protected string countryName;
    protected string countryCode;

    //default constructor
    public CountryCode()
    {
    }

    //the getters and setters
    public int ID
    {
        get { return codeID; }
        set { codeID = value; }
    }

    public string Name
    {
        get { return countryName; }
        set { countryName = value; }
    }

    public string Code
    {
        get { return countryCode; }
        set { countryCode = value; }
    }
}
