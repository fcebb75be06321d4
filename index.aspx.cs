/*
 * Checks login credentials against SMSWebService by sending the user name and a lowercase hex MD5
 * hash of the password. An id above -1 means success, and the user's name and id are then written
 * as cookies.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class index : System.Web.UI.Page
{
    //Dodanie strony z uslugami
    protected SMSWebService service = new SMSWebService();
    /// <summary>
    /// Stays -1 until Login1_Authenticate stores the id returned by IsUserDataCorrect.
    /// </summary>
    protected int userID = -1;

    protected void Page_Load(object sender, EventArgs e)
    {

    }
    protected void Login1_LoggedIn(object sender, EventArgs e)
    {

    }
    protected void Login1_Authenticate(object sender, AuthenticateEventArgs e)
    {
        // The assignment keeps the returned id in userID for the cookies below, and any id of 0 or
        // more counts as a valid login.
        if ((userID = service.IsUserDataCorrect(Login1.UserName, CryptToMD5(Login1.Password))) > -1)
        {
            e.Authenticated = true;
            HttpCookie cookie = new HttpCookie("userName");
            cookie.Value = service.GetUserName(userID);
            Response.Cookies.Add(cookie);

            HttpCookie cookie2 = new HttpCookie("userID");
            cookie2.Value = userID.ToString();
            Response.Cookies.Add(cookie2);
        }
        else
        {
            e.Authenticated = false;
        }

    }
    protected void Login1_LoggingIn(object sender, LoginCancelEventArgs e)
    {

    }

    protected string CryptToMD5(string password)
    {
        System.Security.Cryptography.MD5 hasher = System.Security.Cryptography.MD5.Create();
        // Default encoding uses the server's code page, so non-ASCII passwords hash according to
        // that setting.
        byte[] b = System.Text.Encoding.Default.GetBytes(password);
        byte[] data = hasher.ComputeHash(b);

        string str = BitConverter.ToString(data);

        // BitConverter gives text like "AB-0F-…", which becomes "ab0f…", a 32-character string.
        return System.Text.RegularExpressions.Regex.Replace(str, "-", String.Empty).ToLower();
    }
}
