/*
 * Shows two auto-logout preferences and a list of ignored URLs, all kept in one database that
 * Query opens afresh on each call. Page_Load fills each preference from web.config, which locks
 * it, or, on a first request, from the Preferences table. Save writes only the controls still
 * enabled. Add inserts a trimmed URL and the row menu deletes one by SettingID; both then call
 * Rebind, which asks for the rows again through NeedDataSource.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Web;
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

    protected void Page_Init(object sender, EventArgs e)
    {
        // Attached in Init, ahead of Load, so the grid's first Rebind during its own Load already
        // finds the NeedDataSource handler.
        SaveButton.Click += SaveButton_Click;
        AddButton.Click += AddButton_Click;
        RadGrid1.NeedDataSource += RadGrid1_NeedDataSource;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        ShowPreference(BEAutoLogoutAfterClose, "No");
        ShowPreference(BEAutoLogoutIdle, "0");
    }

    // A setting that the administrators gave a value in web.config is shown locked, in place of the user's own.
    void ShowPreference(WebControl control, string none)
    {
        // The control's ID serves as both the appSettings key and the name of its Preferences row.
        string system = ConfigurationManager.AppSettings[control.ID];
        if (!string.IsNullOrEmpty(system))
        {
            ((ITextControl)control).Text = system;
            control.Enabled = false;
            BrowserSystemSettingsApplied.Visible = true;
        }
        else if (!IsPostBack)
            ((ITextControl)control).Text = Preference(control.ID) ?? none;
    }

    void SaveButton_Click(object sender, EventArgs e)
    {
        int minutes;
        if (BEAutoLogoutAfterClose.Enabled)
            StorePreference(BEAutoLogoutAfterClose.ID, BEAutoLogoutAfterClose.SelectedValue);
        if (BEAutoLogoutIdle.Enabled)
        {
            // Only a whole number of zero or more is stored, and it is normalised: "015" becomes
            // "15", while "abc" or "-1" store nothing.
            if (int.TryParse(BEAutoLogoutIdle.Text, out minutes) && minutes >= 0)
                StorePreference(BEAutoLogoutIdle.ID, minutes.ToString());
            // The box is refilled from the database, so rejected input is replaced by the last
            // saved value, or by "0" if none was saved.
            BEAutoLogoutIdle.Text = Preference(BEAutoLogoutIdle.ID) ?? "0";
        }
    }

    void AddButton_Click(object sender, EventArgs e)
    {
        string url = URL.Text.Trim();
        // Blank or all-space input adds nothing; a URL already listed is added again as another
        // row.
        if (url != "")
            Query("INSERT INTO IgnoredURLs (URL) VALUES (@p0)", url);
        URL.Text = "";
        RadGrid1.Rebind();
    }

    void RadGrid1_NeedDataSource(object sender, GridNeedDataSourceEventArgs e)
    {
        RadGrid1.DataSource = Query("SELECT SettingID, URL FROM IgnoredURLs");
    }

    // Deletes the row whose action menu was used.
    protected void RadMenu1_ItemClick(object sender, RadMenuEventArgs e)
    {
        GridItem item = (GridItem)((Control)sender).NamingContainer;
        // DataKeys follows the rows on the current page, so the row index picks that row's
        // SettingID whatever the sort or page.
        Query("DELETE FROM IgnoredURLs WHERE SettingID = @p0", RadGrid1.DataKeys[item.RowIndex]["SettingID"]);
        RadGrid1.Rebind();
    }

    static string Preference(string name)
    {
        DataTable table = Query("SELECT Value FROM Preferences WHERE Name = @p0", name);
        return table.Rows.Count > 0 ? (string)table.Rows[0][0] : null;
    }

    static void StorePreference(string name, string value)
    {
        // Name is the primary key, so saving a name again replaces its row.
        Query("INSERT OR REPLACE INTO Preferences (Name, Value) VALUES (@p0, @p1)", name, value);
    }

    // Runs one statement on the SQLite database in App_Data, with values as parameters @p0, @p1, ...
    static DataTable Query(string sql, params object[] values)
    {
        ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings["Backend"];
        Directory.CreateDirectory(HttpRuntime.AppDomainAppPath + "App_Data");
        using (DbConnection connection = DbProviderFactories.GetFactory(settings.ProviderName).CreateConnection())
        {
            connection.ConnectionString = settings.ConnectionString;
            connection.Open();
            DbCommand command = connection.CreateCommand();
            // The tables are created in the same command, ahead of the statement, so each call
            // also works on an empty database.
            command.CommandText = "CREATE TABLE IF NOT EXISTS Preferences (Name TEXT PRIMARY KEY, Value TEXT); "
                + "CREATE TABLE IF NOT EXISTS IgnoredURLs (SettingID INTEGER PRIMARY KEY, URL TEXT NOT NULL); " + sql;
            for (int i = 0; i < values.Length; i++)
            {
                DbParameter parameter = command.CreateParameter();
                // Parameters are named by position: in StorePreference, name binds to @p0 and
                // value to @p1.
                parameter.ParameterName = "@p" + i;
                parameter.Value = values[i];
                command.Parameters.Add(parameter);
            }
            DataTable table = new DataTable();
            using (DbDataReader reader = command.ExecuteReader())
                table.Load(reader);
            return table;
        }
    }
}
