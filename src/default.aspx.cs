using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Telerik.Web.UI;

// Code-behind of ~/preferences/default.aspx: the Browser Extension preferences and the Ignored URLs.
public class preferences_default : Page
{
    protected RadioButtonList BEAutoLogoutAfterClose;
    protected TextBox BEAutoLogoutIdle;
    protected Image Image5;
    protected HtmlGenericControl BrowserSystemSettingsApplied;
    protected TextBox URL;
    protected LinkButton AddButton;
    protected RadGrid RadGrid1;
    protected Button SaveButton;

    protected void RadMenu1_ItemClick(object sender, RadMenuEventArgs e)
    {
    }
}
