using System;

/// <summary>
/// Date picker: a dd-MM-yyyy date, today's until one is set
/// </summary>
public partial class UserControls_DateTimePickerUC : System.Web.UI.UserControl
{
    public string Text
    {
        get { return txtDate.Text; }
        set { txtDate.Text = value; }
    }

    protected void Page_Init(object sender, EventArgs e)
    {
        if (!Page.IsPostBack)
        {
            txtDate.Text = DateTime.Today.ToString("dd-MM-yyyy");
        }
    }
}
