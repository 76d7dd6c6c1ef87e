/*
 * Lists payment mandates in a paged grid and lets the user export the list or download one mandate
 * as a filled-in form. GetFields reads the filters from the page controls into private fields,
 * Bindtransactionlist passes them to MFManager.GetMandateReport, and BindData binds the first
 * result table to grdMandateReport. Admin users choose the client and group through the search
 * control, while other users are limited to the client and group of their own session. A row's
 * Download command reads that row's nId key, queries that mandate again and stamps its values into
 * a PDF template saved under ~/MF/Mandate/, then sends the file. The Excel export binds every row
 * with paging turned off and writes the grid's HTML as an .xls attachment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FT.GenericBL;
using FT.MutualFundBL;
using FT;
using System.Data;
using System.IO;
using System.Text;
using System.Linq.Expressions;
using System.Data.SqlClient;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

using System.Collections;

using iTextSharp.text.pdf;

/// <summary>
/// Class to list and download mandates
/// </summary>
public partial class Admin_MF_frmMandateReport : FT.BasePage
{
    const string strGroupIdColName = "strGroupId";
    #region properties
    /// <summary>
    /// get/set Mode
    /// </summary>
    public string Mode
    {
        get { return strMode; }
        set { strMode = value; }
    }
    /// <summary>
    /// get/set RTA
    /// </summary>
    public string RTA
    {
        get { return strRTA; }
        set { strRTA = value; }
    }

    public string BankName
    {
        get { return strBankName; }
        set { strBankName = value; }
    }

    /// <summary>
    /// get/set OrderType
    /// </summary>
    public string OrderType
    {
        get { return strMandateType; }
        set { strMandateType = value; }
    }

    /// <summary>
    /// get/set Orderstatus
    /// </summary>
    public string Orderstatus
    {
        get { return strOrderstatus; }
        set { strOrderstatus = value; }
    }
    /// <summary>
    /// get/set FromDate
    /// </summary>
    public string FromDate
    {
        get { return strFromDate; }
        set { strFromDate = value; }
    }
    /// <summary>
    /// get/set ToDate
    /// </summary>
    public string ToDate
    {
        get { return strToDate; }
        set { strToDate = value; }
    }
    /// <summary>
    /// get/set FromTime
    /// </summary>
    public string FromTime
    {
        get { return strFromTime; }
        set { strFromTime = value; }
    }

    /// <summary>
    /// get/set ODINFormat
    /// </summary>
    public bool ODINFormat
    {
        get { return bODINFormat; }
        set { bODINFormat = value; }
    }
    /// <summary>
    /// get/set ExchangeFormat
    /// </summary>
    public bool ExchangeFormat
    {
        get { return bExchangeFormat; }
        set { bExchangeFormat = value; }
    }
    /// <summary>
    /// get/set CutoffRange
    /// </summary>
    public int CutoffRange
    {
        get { return iCutoffRange; }
        set { iCutoffRange = value; }
    }
    /// <summary>
    /// get/set ClientId
    /// </summary>
    public string ClientId
    {
        get { return strClientId; }
        set { strClientId = value; }
    }
    /// <summary>
    /// get/set Id
    /// </summary>
    public int Id
    {
        get { return iId; }
        set { iId = value; }
    }
    /// <summary>
    /// get/set MandateId
    /// </summary>
    public int MandateId
    {
        get { return iMandateId; }
        set { iMandateId = value; }
    }

    /// <summary>
    /// get/set GroupId
    /// </summary>
    public string GroupId
    {
        get { return strGroupId; }
        set { strGroupId = value; }
    }
    /// <summary>
    /// get/set SelGroupId
    /// </summary>
    public string SelGroupId
    {
        get { return strSelGroupId; }
        set { strSelGroupId = value; }
    }
    /// <summary>
    /// Get /Set if it is Admin user or Direct User
    /// </summary>
    public bool AdminUser
    {
        get { return bAdminUser; }
        set { bAdminUser = value; }
    }
    /// <summary>
    /// Get /Set the Value for MF Database
    /// </summary>
    public string MFConnString
    {
        // The backing field is overwritten from the session's MF connection string on every
        // GetFields call, so a value set here before a search is replaced.
        get { return strMFConnString; }
        set { strMFConnString = value; }
    }
    #endregion

    #region Variables
    /// <summary>
    /// variables
    /// </summary>
    DataSet dsTrans;
    GridViewRow gvHeaderRow;

    const string strSelectAll = "Select All";
    const string strDateTimeColName = "Transaction date and time";

    string strMode;
    string strRTA;
    string strBankName;
    string strMandateType;
    string strOrderstatus;
    /// <summary>
    /// After GetFields runs, strFromDate and strToDate hold the converted date, a space and the
    /// time box value, not the date alone.
    /// </summary>
    string strFromDate;
    string strToDate;
    string strFromTime;
    string strToTime;
    bool bODINFormat;
    bool bExchangeFormat;
    int iCutoffRange;
    int iId;
    int iMandateId;
    bool bAdminUser;
    string strMFConnString;
    bool bExcelFlag;

    static int VAL_CANCELALL_INDEX = -1;
    static int VAL_VIEW_INDEX = -1;
    static int VAL_MODIFY_INDEX = -1;

    int iDSelectAllIdx = -1;

    int VAL_CLIENT_STATUS_INDEX = -1;
    int VAL_CLIENT_MODIFY_NOT_ALLOWED = -1;

    Dictionary<string, MFManager.ColumnTemplate> dcAllowedColumns = new Dictionary<string, MFManager.ColumnTemplate>();

    string strClientId = string.Empty;
    string strMandateStatus = string.Empty;
    string strGroupId = string.Empty;
    string strSelGroupId = string.Empty;
    protected string strGroupIdText = AdminConfigManager.GROUPID_TEXT;
    int nExchangeCutOffTime;
    #endregion

    #region Page Load
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // The defaults below are set only on the first request; on postbacks the controls keep
            // what the user chose through view state.
            if (!Page.IsPostBack)
            {
                lnkDownloadDBF.Visible = false;
                lnkDownloadExcel.Visible = false;
                lnkDownloadRemitt.Visible = false;

                // The grid shows five rows per page; imgExcel_Click switches paging off for the
                // export and back on afterwards.
                grdMandateReport.PageSize = 5;
                ClientIdSearchUC.BindGroupId();
                BindBank();

                // Only the From picker gets today's date here; btnClear_Click resets both pickers.
                DateTimePickerUCFrom.Text = DateTime.Today.ToString("dd-MM-yyyy");
                // Only the configured hour is stored, so ":00" is appended to make an hour:minute
                // value that Convert.ToDateTime in BindData can parse.
                txtStartTime.Value = MFConfigManager.MF_ORDERBOOK_DEFAULT_FROMTIME_RANGE + ":00";
                txtEndTime.Value = MFConfigManager.MF_ORDERBOOK_DEFAULT_TOTIME_RANGE + ":00";

                BindMandateType();
                // Runs a search as soon as the page first opens, using the default filters set
                // just above.
                BindData(0);
                imgExcel.ImageUrl = IMAGESFolder + "excel.gif";
            }
            // Checked on every request, postbacks included, so non-admin users never see the
            // client search panel.
            if (!GenericConfigManager.IsAdminUser)
            {
                ClientSeearch.Visible = false;
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmMandateReportaction", "Page_Load", ex.ToString());
        }
    }

    protected void BindMandateType()
    {
        try
        {
            ddlMandateType.Items.Clear();
            // The placeholder's value "0" is passed unchanged to GetMandateReport as the mandate
            // type when nothing else is chosen; the other three values are the single-letter codes
            // I, X and E.
            ddlMandateType.Items.Add(new ListItem { Value = "0", Text = "Select", Selected = true });
            ddlMandateType.Items.Add(new ListItem { Value = "I", Text = MFConfigManager.MF_MANDATETYPE_ISIP_TEXT_FIELD });
            ddlMandateType.Items.Add(new ListItem { Value = "X", Text = MFConfigManager.MF_MANDATETYPE_XSIP_TEXT_FIELD });
            ddlMandateType.Items.Add(new ListItem { Value = "E", Text = MFConfigManager.MF_MANDATETYPE_ESIP_TEXT_FIELD });
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmMandateReportaction.aspx", "BindMandateType", ex.Message);
        }

    }
    #endregion

    #region Button Events
    protected void btnClear_Click(object sender, EventArgs e)
    {
        try
        {
            // Resets the filters to their first items; the grid is hidden, not cleared, until the
            // next search binds it again.
            ddlBankName.SelectedIndex = 0;
            ClientIdSearchUC.ClearFields();

            lblMsg1.Text = ""; lnkDownloadExcel.Visible = false;
            lblMsg3.Text = ""; lnkDownloadDBF.Visible = false;
            lblMsg2.Text = ""; lnkDownloadRemitt.Visible = false;
            lblMsg4.Text = "";


            DateTimePickerUCFrom.Text = DateTime.Today.ToString("dd-MM-yyyy");
            DateTimePickerUCTo.Text = DateTime.Today.ToString("dd-MM-yyyy");

            txtStartTime.Value = MFConfigManager.MF_ORDERBOOK_DEFAULT_FROMTIME_RANGE + ":00";
            txtEndTime.Value = MFConfigManager.MF_ORDERBOOK_DEFAULT_TOTIME_RANGE + ":00";

            grdMandateReport.Visible = false;
            ListItem lstVal = new ListItem();
            lstVal.Value = "";
            lstVal.Text = "ALL";
            ddlOrderStatus.SelectedIndex = 0;
            ddlMandateType.SelectedIndex = 0;
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmMandateReportaction.aspx", "btnClear_Click", ex.Message);
        }
    }
    /// <summary>
    /// To Download DBF or Excel File
    /// </summary>
    protected void DownloadLog(object sender, EventArgs e)
    {
        try
        {
            string strAttachmentHeader = string.Empty;
            string strLogFilePath = string.Empty;

            // The same handler serves both download links, so the sender decides the attachment
            // name and which hidden field supplies the server path.
            if (lnkDownloadDBF == (LinkButton)sender)
            {
                strAttachmentHeader = "MandateReportaction.dbf";
                strLogFilePath = hidDBFPath.Value;
            }
            else if (lnkDownloadExcel == (LinkButton)sender)
            {
                strAttachmentHeader = "FundTransfer.xls";
                strLogFilePath = hidExcelPath.Value;
            }
            // Resolves the path and rejects anything outside the mapped ~/MF/Mandate/ folder,
            // compared ordinally. If the sender matches neither link, the path stays empty,
            // Path.GetFullPath throws, and the catch only logs it.
            if (!Path.GetFullPath(strLogFilePath).StartsWith(Server.MapPath("~/MF/Mandate/"), StringComparison.Ordinal))
            {
                throw new UnauthorizedAccessException(strLogFilePath);
            }

            Response.ContentType = "APPLICATION/OCTET-STREAM";
            String Header = "Attachment; Filename=\"" + strAttachmentHeader + "\"";
            Response.AppendHeader("Content-Disposition", Header);
            // Response.End stops the rest of the page from rendering, so the response holds only
            // the file bytes.
            System.IO.FileInfo Dfile = new System.IO.FileInfo(strLogFilePath);
            Response.Flush();
            Response.WriteFile(Dfile.FullName);
            Response.End();

        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmMandateReportaction.aspx", "DownloadLog", ex.Message);
        }

    }
    #endregion
    #region Functions
    /// <summary>
    /// to bind bank names
    /// </summary>
    private void BindBank()
    {
        try
        {
            ddlBankName.Items.Clear();

            // Bank names come from the web-admin database, not the MF connection used for the
            // mandate search.
            Database db = DatabaseFactory.CreateDatabase(SessionManager.GetLoggedinUser.UserInfo.WEBADMINConString, true);

            // IsPlazaMode supplies 1 or 0 as the last parameter, and the logged-in user's id and
            // group are passed as well.
            DataSet dsBank = db.ExecuteDataSet("stp_WAGetBankList", String.Empty, strBankName, -1, SessionManager.GetLoggedinUser.UserId, SessionManager.GetLoggedinUser.GroupId, IsPlazaMode());

            // AppendDataBoundItems keeps the "All" item (value "0") ahead of the bound rows;
            // without it DataBind would replace that item.
            ddlBankName.AppendDataBoundItems = true;
            ddlBankName.Items.Add(new ListItem { Value = "0", Text = "All" });
            ddlBankName.DataSource = dsBank.Tables[0];
            // Text and value come from the "Bank Name" and "Bank Id" columns of the procedure's
            // first table, so those column names must stay as they are.
            ddlBankName.DataTextField = "Bank Name";
            ddlBankName.DataValueField = "Bank Id";

            ddlBankName.DataBind();

        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmMandateReportaction.aspx", "BindMFAMC", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    private void Bindtransactionlist()
    {
        try
        {
            // GetFields must run first because the call below reads the fields it fills. If
            // GetFields throws, the catch here logs it and dsTrans stays null.
            GetFields();

            GenericResponse response = MFManager.GetMandateReport(iMandateId, strMFConnString, strMandateType, strFromDate, strToDate, strBankName, strClientId, strGroupId, strMandateStatus, "", false);
            // dsTrans is a per-request field that starts out null, so it stays null when the
            // response reports failure.
            if (response.ResponseStatus)
            {
                grdMandateReport.Visible = true;
                dsTrans = response.ResponseDataset;
            }

        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmMandateReportaction.aspx", "Bindtransactionlist", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    /// <summary>
    /// To Search and Bind Grid
    /// </summary>
    protected void btnsave_Click(object sender, EventArgs e)
    {
        BindData(0);
    }
    /// <summary>
    /// To Bind Grid
    /// </summary>
    private void BindData(int intpageindex)
    {
        try
        {
            // Times are compared only for admin users searching a single day; on a multi-day range
            // the start time may be later than the end time.
            if (GenericConfigManager.IsAdminUser == true && Convert.ToDateTime(MFCommonMethods.ConvertToNormalDate(DateTimePickerUCFrom.Text)) == Convert.ToDateTime(MFCommonMethods.ConvertToNormalDate(DateTimePickerUCTo.Text)))
            {
                // Example: with start 18:00 and end 09:00 on the same day, the first value is
                // greater, so the search stops and the grid keeps its previous state.
                if (Convert.ToDateTime(txtStartTime.Value) > Convert.ToDateTime(txtEndTime.Value))
                {
                    lblMessage.Text = "From Time should not be less than To Time.";
                    return;
                }
            }
            Bindtransactionlist();
            // Null means either the response failed or an exception was logged in
            // Bindtransactionlist; both cases show the same message.
            if (dsTrans == null)
            {
                grdMandateReport.Visible = false;
                lblMessage.Text = "Mandates could not be listed.";
                return;
            }
            grdMandateReport.DataSource = dsTrans.Tables[0];
            grdMandateReport.Visible = true;
            // The page index is set before DataBind so the requested page is the one rendered; a
            // paging event passes e.NewPageIndex here.
            grdMandateReport.PageIndex = intpageindex;
            grdMandateReport.DataBind();
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmMandateReportaction.aspx", "BindData", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    protected void grdMandateReport_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        try
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                ImageButton imgDownloadMandate = (ImageButton)e.Row.Cells[0].FindControl("DownloadMandate");
                // An empty bound cell renders as "&nbsp;", so both that text and an empty string
                // count as empty. The download button is shown only when cell 3 has a value and
                // cell 7 reads exactly "X-SIP".
                if (e.Row.Cells[3].Text != "&nbsp;" && !string.IsNullOrEmpty(e.Row.Cells[3].Text) && e.Row.Cells[7].Text == "X-SIP")
                {
                    imgDownloadMandate.Visible = true;
                }
                else
                {
                    imgDownloadMandate.Visible = false;
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmMandateReportaction.aspx", "grdMandateReport_RowDataBound", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    protected void grdMandateReport_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        try
        {
            // Paging re-runs the full search with the current filter controls, so changing a
            // filter and then paging shows the new filter's results.
            BindData(e.NewPageIndex);
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmMandateReportaction.aspx", "grdMandateReport_PageIndexChanging", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    /// <summary>
    /// Left empty so that imgExcel_Click can call RenderControl on the grid outside the page's
    /// form; the base version throws for a server control rendered that way.
    /// </summary>
    public override void VerifyRenderingInServerForm(Control control)
    {

    }

    /// <summary>
    /// Get Form Fields
    /// </summary>
    private void GetFields()
    {
        try
        {
            // A SelectedIndex of -1 means no item is selected, so an empty string is used instead
            // of reading SelectedItem.
            strBankName = ddlBankName.SelectedIndex > -1 ? ddlBankName.SelectedItem.Value : string.Empty;
            strMandateType = ddlMandateType.SelectedItem.Value;
            strOrderstatus = ddlOrderStatus.SelectedIndex > -1 ? ddlOrderStatus.SelectedItem.Value : string.Empty;
            strFromDate = MFCommonMethods.ConvertToNormalDate(DateTimePickerUCFrom.Text.Trim());
            strToDate = MFCommonMethods.ConvertToNormalDate(DateTimePickerUCTo.Text.Trim());

            strFromTime = txtStartTime.Value;
            strToTime = txtEndTime.Value;
            iCutoffRange = MFConfigManager.MF_RESERVED_CUTOFF_DURATION;

            // Example: a converted date D and a time box value 09:00 become "D 09:00", the format
            // passed on to GetMandateReport.
            strFromDate = strFromDate + " " + strFromTime;
            strToDate = strToDate + " " + strToTime;
            iId = 0;


            // Admin users search any client and group typed into the search control; other users
            // are fixed to their own session's user id and group id.
            if (GenericConfigManager.IsAdminUser == true)
            {
                strClientId = ClientIdSearchUC.ClientId.Trim();
                strGroupId = ClientIdSearchUC.GroupId.Trim();
            }
            else
            {
                strClientId = SessionManager.GetLoggedinUser.UserId;
                strGroupId = SessionManager.GetLoggedinUser.GroupId;
            }
            strMFConnString = SessionManager.GetLoggedinUser.UserInfo.MFConString;
            // Holds the same order-status value as strOrderstatus; this field is the one passed to
            // GetMandateReport.
            strMandateStatus = ddlOrderStatus.SelectedIndex > -1 ? ddlOrderStatus.SelectedItem.Value : string.Empty;
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmMandateReportaction.aspx", "GetFields", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            // Rethrows after logging, so callers such as Bindtransactionlist and
            // grdMandateReport_RowCommand also catch and log the error.
            throw;
        }
    }


    private int IsPlazaMode()
    {
        int Isplazamode = 0;
        // Returns 1 only when the setting is exactly "ON" (case-sensitive), and 0 for any other
        // value.
        if (ConfigManager.XPLAZA_ACTIVE_STATUS == "ON")
        {
            Isplazamode = 1;
        }
        return Isplazamode;
    }


    protected void DownloadMandate_Click(object sender, ImageClickEventArgs e)
    {
    }
    protected void GenerateReport(int iId, string strConnectionString, string strMandateType, string strFromDate, string strToDate, string strClientId, string strGroupId, string strMandateStatus)
    {
        // Passes the single mandate's nId as the first argument and the bank value from the last
        // GetFields call; only the first row of the result is used.
        GenericResponse response = MFManager.GetMandateReport(iId, strConnectionString, strMandateType, strFromDate, strToDate, strBankName, strClientId, strGroupId, strMandateStatus, "", false);
        if (response.ResponseStatus && response.ResponseDataset.Tables[0].Rows.Count > 0)
        {
            DataTable dt = response.ResponseDataset.Tables[0];
            
            string pdftemplate = Server.MapPath("~/MF/Mandate/Input_Mandate.pdf");
            string newFile = "";
            
            // The template is opened once to collect its form field names into strName and then
            // closed; a new reader opens it again below for stamping.
            iTextSharp.text.pdf.PdfReader pdfReader = new iTextSharp.text.pdf.PdfReader(pdftemplate);

            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
            foreach (KeyValuePair<string, AcroFields.Item> de in pdfReader.AcroFields.Fields)
            {
                strBuilder.Append(de.Key + System.Environment.NewLine);
            }
            string strName = strBuilder.ToString();
            pdfReader.Close();

            #region Fill Data

            string umrn = dt.Rows[0]["UMRN"].ToString();
            string sAccountNo = dt.Rows[0]["sAccountNo"].ToString();
            string bankcode = dt.Rows[0]["BANKCODE"].ToString();
            string sClientID = dt.Rows[0]["sClientID"].ToString();
            string yourAuthReference = dt.Rows[0]["Authorize"].ToString();
            string bankName = dt.Rows[0]["sBankName"].ToString();

            string ifsccode = dt.Rows[0]["sIFSCCode"].ToString();
            string micrcode = dt.Rows[0]["sMICRCode"].ToString();

            string sMandateId = dt.Rows[0]["sMandateId"].ToString();
            string sBSEUCC = dt.Rows[0]["sBSEUCC"].ToString();

            // Mobile number and email are stored as byte arrays and must be decompressed with
            // GenericMethods.UnCompress before they can be written to the form; a DBNull value
            // makes this cast throw.
            byte[] sMobileNoByte = (byte[])dt.Rows[0]["sMobileNo"];
            byte[] sEmailByte = (byte[])dt.Rows[0]["sEmail"];

            string uncompressFieldEmail = GenericMethods.UnCompress(sEmailByte);
            string uncompressFieldMobileNo = GenericMethods.UnCompress(sMobileNoByte);
            string amount = dt.Rows[0]["nAmount"].ToString();
            string amountInWords = dt.Rows[0]["sAmountInWords"].ToString();

            string currentDate = dt.Rows[0]["Date"].ToString();
            // The date string is split by position, with characters 0–3 as the year, 4–5 as the
            // month and 6–7 as the day, so it must be at least eight characters in that order or
            // indexing throws.
            char[] sDate = dt.Rows[0]["Date"].ToString().ToCharArray();

            string date = sDate[6].ToString() + sDate[7].ToString();
            string month = sDate[4].ToString() + sDate[5].ToString();
            string year = sDate[0].ToString() + sDate[1].ToString() + sDate[2].ToString() + sDate[3].ToString();

            string startDate = dt.Rows[0]["StartDate"].ToString();
            char[] sStartDate = dt.Rows[0]["StartDate"].ToString().ToCharArray();

            string Startdate = sStartDate[6].ToString() + sStartDate[7].ToString();
            string Startmonth = sStartDate[4].ToString() + sStartDate[5].ToString();
            string Startyear = sStartDate[0].ToString() + sStartDate[1].ToString() + sStartDate[2].ToString() + sStartDate[3].ToString();

            string EndDate = dt.Rows[0]["EndDate"].ToString();
            char[] sEndDate = dt.Rows[0]["EndDate"].ToString().ToCharArray();


            string EndDateP = sEndDate[6].ToString() + sEndDate[7].ToString();
            string EndMonth = sEndDate[4].ToString() + sEndDate[5].ToString();
            string EndYear = sEndDate[0].ToString() + sEndDate[1].ToString() + sEndDate[2].ToString() + sEndDate[3].ToString();

           
                // Named from the client id and mandate id, so each mandate maps to one file;
                // FileMode.Create below overwrites an earlier copy.
                newFile = Server.MapPath("~/MF/Mandate/" + sClientID + "_" + sMandateId + ".pdf");

                pdfReader = new iTextSharp.text.pdf.PdfReader(pdftemplate);

                System.IO.FileStream fsNewFile = new System.IO.FileStream(newFile, System.IO.FileMode.Create);
                iTextSharp.text.pdf.PdfStamper pdfStamper = new iTextSharp.text.pdf.PdfStamper(pdfReader, fsNewFile);
                iTextSharp.text.pdf.AcroFields pdfFormFields = pdfStamper.AcroFields;

                Dictionary<string, string> info = (Dictionary<string, string>)pdfReader.Info;


                // Field names such as txtUMRN must match the template's form fields exactly.
                pdfFormFields.SetField("txtUMRN", umrn);
                pdfFormFields.SetField("txtBankCode", bankcode);
                pdfFormFields.SetField("txtUtilityCode", "");
                pdfFormFields.SetField("txtPhone", uncompressFieldMobileNo);
                pdfFormFields.SetField("txtBankcAcNo", sAccountNo);
                pdfFormFields.SetField("txtMICR", micrcode);
                pdfFormFields.SetField("txtIFSC", ifsccode);
                pdfFormFields.SetField("txtBankName", bankName);
                pdfFormFields.SetField("txtReference1", sMandateId);
                pdfFormFields.SetField("txtReference2", sBSEUCC);
                pdfFormFields.SetField("txtAmtOfRupees", amountInWords);
                pdfFormFields.SetField("txtRupees", amount);
                pdfFormFields.SetField("txtEmail", uncompressFieldEmail);
                pdfFormFields.SetField("txtDay", date);
                pdfFormFields.SetField("txtMonth", month);
                pdfFormFields.SetField("txtYear", year);

                pdfFormFields.SetField("txtFromDay", Startdate);
                pdfFormFields.SetField("txtFromMonth", Startmonth);
                pdfFormFields.SetField("txtFromYear", Startyear);

                pdfFormFields.SetField("txtToDay", EndDateP);
                pdfFormFields.SetField("txtToMonth", EndMonth);
                pdfFormFields.SetField("txtToYear", EndYear);


                // These check boxes are ticked by setting the value "Yes".
                pdfFormFields.SetField("chkCreate", "Yes");
                pdfFormFields.SetField("chkPresented", "Yes");
                pdfFormFields.SetField("chkMaxAmt", "Yes");
                pdfFormFields.SetField("Tab1", "");
                pdfFormFields.SetField("Tab2", "");
                pdfFormFields.SetField("Tab3", "");

                // The template field named "1" receives the Authorize column value, and fields "2"
                // and "3" are blanked.
                pdfFormFields.SetField("1", yourAuthReference);
                pdfFormFields.SetField("2", "");
                pdfFormFields.SetField("3", "");



                // Flattening turns the filled fields into fixed page content, so the downloaded
                // form cannot be edited. The stamper must be closed before the stream so the
                // finished PDF is written to disk.
                pdfStamper.FormFlattening = true;
                pdfStamper.Close();
                fsNewFile.Close();

                Response.ContentType = "Application/pdf";
                Response.AppendHeader("Content-Disposition", "attachment; filename=" + sClientID + "_" + sMandateId + ".pdf");
                // Sends the file just saved, built again from the same client and mandate ids, and
                // Response.End stops the page from rendering after it.
                Response.TransmitFile(Server.MapPath("~/MF/Mandate/" + sClientID + "_" + sMandateId + ".pdf"));
                Response.End();
                

            #endregion
        }
        else
        {
            // Reached when the query fails or returns no rows for the mandate.
            lblMessage.Text = "The mandate could not be downloaded.";
        }
    }

    protected void grdMandateReport_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        try
        {
            // Refreshes the filter fields first because GenerateReport receives them along with
            // the row's key.
            GetFields();
            int rowIndex = Convert.ToInt32(e.CommandArgument);
            // The command argument is the row index within the current page, set in
            // grdMandateReport_RowCreated. DataKeys are indexed the same way, so the lookup
            // returns that row's nId, which must be an int or the cast throws.
            DataKey key = grdMandateReport.DataKeys[rowIndex];
            int nId = (int)key["nId"];
            
            if (e.CommandName == "Download")
            {
                // The lookup uses the web-admin connection string, not the MF connection string
                // that the list search uses.
                GenerateReport(nId, SessionManager.GetLoggedinUser.UserInfo.WEBADMINConString, strMandateType, strFromDate, strToDate, strClientId, strGroupId, strMandateStatus);

            }
        }catch(Exception ex)
        {
            ErrorLog.WriteLog("frmMandateReport.aspx", "grdExchangeMaster_RowCommand", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    
    protected void grdMandateReport_RowCreated(object sender, GridViewRowEventArgs e)
    {
        try
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                ImageButton imgDownloadMandate = (ImageButton)e.Row.Cells[0].FindControl("DownloadMandate");                
                // Runs for every data row, including rows rebuilt from view state on postback, so
                // the button always carries its row index for RowCommand.
                imgDownloadMandate.CommandArgument = Convert.ToString(e.Row.RowIndex);
            }
        }catch(Exception ex)
        {
            ErrorLog.WriteLog("frmMandateReport.aspx", "grdExchangeMaster_RowCreated", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    protected void imgExcel_Click(object sender, ImageClickEventArgs e)
    {

        try
        {
            bExcelFlag = true;
            // Paging is turned off before binding so that every matching row, not only the current
            // five, ends up in the export.
            grdMandateReport.AllowPaging = false;
            BindData(0);
            // Hides the first column, which holds the download button, so the sheet contains only
            // data.
            grdMandateReport.Columns[0].Visible = false;
            bExcelFlag = false;

            string strFileName = "Mandate Report_" + DateTime.Now.ToString("ddMMMyyyy") + ".xls";
            // mso-number-format:\@ makes Excel treat cells with these classes as text, so values
            // such as account numbers keep their leading zeros.
            string style = @"<style> .txtLf { mso-number-format:\@; } .txtRt { mso-number-format:\@; } .txtCt { mso-number-format:\@; } </style>";

            Response.ClearContent();
            Response.AddHeader("content-disposition", "attachment; filename=" + strFileName);
            Response.ContentType = "application/excel";
            StringWriter stringWrite = new StringWriter();
            HtmlTextWriter htmlWrite = new HtmlTextWriter(stringWrite);
            // Works only because VerifyRenderingInServerForm is overridden; the grid's rendered
            // HTML table becomes the body of the .xls file.
            grdMandateReport.RenderControl(htmlWrite);
            Response.Write(style);
            Response.Write(stringWrite.ToString());

            grdMandateReport.AllowPaging = true;
            Response.End();
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmOrderBook.aspx", "imgExcel_Click", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    #endregion
}
