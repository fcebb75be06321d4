public partial class index
{
    //the login control of index.aspx
    protected global::System.Web.UI.WebControls.Login Login1;
}
