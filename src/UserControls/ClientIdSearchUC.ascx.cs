/*
 * Gives search forms a client id box and a group drop-down, and exposes their current values.
 * BindGroupId loads the groups through the signed-in user's WEBADMIN connection and puts an All
 * item with an empty value first. Until the user picks a group, GroupId is therefore empty, and
 * ClearFields returns both controls to that state.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using FT;
using FT.GenericBL;
using Microsoft.Practices.EnterpriseLibrary.Data;

/// <summary>
/// Client id and group id search
/// </summary>
public partial class UserControls_ClientIdSearchUC : System.Web.UI.UserControl
{
    const string strGroupIdColName = "strGroupId";

    public string ClientId
    {
        get { return txtClientId.Text; }
    }

    public string GroupId
    {
        get { return ddlGroupId.SelectedValue; }
    }

    /// <summary>
    /// to bind the group list
    /// </summary>
    public void BindGroupId()
    {
        try
        {
            Database db = DatabaseFactory.CreateDatabase(SessionManager.GetLoggedinUser.UserInfo.WEBADMINConString, true);
            DataSet dsGroup = db.ExecuteDataSet("stp_WAGetGroupList");

            // The query above runs before this clear, so if it throws, the catch leaves the
            // earlier items in place. AppendDataBoundItems keeps the All item ahead of the bound
            // rows instead of letting DataBind replace it.
            ddlGroupId.Items.Clear();
            ddlGroupId.AppendDataBoundItems = true;
            ddlGroupId.Items.Add(new ListItem { Value = "", Text = "All" });
            ddlGroupId.DataSource = dsGroup.Tables[0];
            ddlGroupId.DataTextField = strGroupIdColName;
            ddlGroupId.DataValueField = strGroupIdColName;
            ddlGroupId.DataBind();
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("ClientIdSearchUC.ascx", "BindGroupId", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    public void ClearFields()
    {
        txtClientId.Text = string.Empty;
        ddlGroupId.SelectedIndex = 0;
    }
}
