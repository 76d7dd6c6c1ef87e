/*
 * Checks the Mandate Report page over HTTP, and GetMandateReport by direct call, against data that
 * the static constructor wipes and reseeds once before any test runs. There are seven mandates: M1
 * to M6 are from today and M7 is from yesterday, spread over two banks, two groups, three types
 * and three statuses. Browser acts as one user's session, and each Post replays the page's last
 * form, so filters set in one post carry into the next. Every expected list of ids below follows
 * from the seeded rows.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using FT.MutualFundBL;
using MySqlConnector;
using Xunit;

/// <summary>
/// The Mandate Report page as ./start serves it, on mandates that these tests put into the database.
/// </summary>
public class MandateReportTests
{
    const string strUrl = "http://127.0.0.1:8080/frmMandateReportaction.aspx";
    /// <summary>
    /// GetMandateReport is called with this string in the last test. The page must read the same
    /// database for the seeded rows to show up in it.
    /// </summary>
    const string strConn = "Server=localhost;Database=mandate;User ID=mandate;Password=mandate";
    /// <summary>
    /// This is read once per run. A run that crosses midnight would compare the page's new date
    /// against yesterday.
    /// </summary>
    static readonly DateTime dtToday = DateTime.Today;

    static MandateReportTests()
    {
        Sql("DELETE FROM tblMandate; DELETE FROM tblBank; DELETE FROM tblGroup;" +
            "INSERT INTO tblBank VALUES (1, 'Axis Bank'), (2, 'Canara Bank'); INSERT INTO tblGroup VALUES ('G1'), ('G2');");
        // client, group, mandate id, UMRN, type, status, bank, days before today
        object[][] rows = {
            new object[] { "C1", "G1", "M1", "UMRN0000001", "X", "APPROVED", 1, 0 },
            new object[] { "C1", "G1", "M2", null, "X", "PENDING", 1, 0 },
            new object[] { "C2", "G2", "M3", "UMRN0000003", "I", "APPROVED", 2, 0 },
            new object[] { "C2", "G2", "M4", "UMRN0000004", "E", "REJECTED", 2, 0 },
            new object[] { "C3", "G1", "M5", "UMRN0000005", "X", "APPROVED", 2, 0 },
            new object[] { "C3", "G1", "M6", null, "I", "PENDING", 1, 0 },
            new object[] { "C1", "G1", "M7", "UMRN0000007", "X", "APPROVED", 1, 1 } };
        // Index i gives each row its own mobile number, amount and hour. For i = 0 (M1) the mobile
        // is 9845001234, the amount is 1000 with "1 Thousand Only", and the time is today at
        // 09:00. For i = 6 (M7) the time is yesterday at 15:00. Mobile and email are stored
        // GZip-compressed, and the PDF test expects them back as plain text.
        for (int i = 0; i < rows.Length; i++)
        {
            object[] r = rows[i];
            Sql("INSERT INTO tblMandate (sClientID, sGroupId, sMandateId, UMRN, cMandateType, sStatus, nBankId, sAccountNo, BANKCODE," +
                " sIFSCCode, sMICRCode, sBSEUCC, Authorize, sMobileNo, sEmail, nAmount, sAmountInWords, dtDate, dtStart, dtEnd)" +
                " VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, 'SB001', 'UTIB0000123', '400211002', @p8, 'Ravi Kumar', @p9, @p10," +
                " @p11, @p12, @p13, '2027-01-05', '2031-11-20')",
                r[0], r[1], r[2], r[3], r[4], r[5], r[6], "AC" + r[2], "UCC" + r[2], Gzip("98450" + i + "1234"),
                Gzip(r[2] + "@mail.test"), 1000 * (i + 1), (i + 1) + " Thousand Only", dtToday.AddDays(-(int)r[7]).AddHours(9 + i));
        }
    }

    static void Sql(string strSql, params object[] values)
    {
        using (MySqlConnection conn = new MySqlConnection(strConn))
        using (MySqlCommand cmd = new MySqlCommand(strSql, conn))
        {
            for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
            conn.Open();
            cmd.ExecuteNonQuery();
        }
    }

    static byte[] Gzip(string strText)
    {
        MemoryStream ms = new MemoryStream();
        byte[] bytText = Encoding.UTF8.GetBytes(strText);
        // The compressed bytes are read only after the GZipStream is disposed, because disposing
        // flushes the last block and footer. ToArray still works once the MemoryStream is closed.
        using (GZipStream gz = new GZipStream(ms, CompressionMode.Compress)) gz.Write(bytText, 0, bytText.Length);
        return ms.ToArray();
    }

    /// <summary>
    /// A browser's session: keeps the cookie and posts the form back with every field as the page left it
    /// </summary>
    class Browser
    {
        /// <summary>
        /// The client's default handler keeps cookies, so the session persists across posts from
        /// one Browser.
        /// </summary>
        readonly HttpClient client = new HttpClient();
        public string Html;

        public Browser() { Html = client.GetStringAsync(strUrl).Result; }

        /// <summary>
        /// Builds the form a browser would send: each text or hidden input with its decoded value,
        /// and each select's selected option, or its first option when none is selected. The
        /// name/value pairs then override these. Buttons are not collected, so a post only clicks a
        /// button when its name is passed, as in "btnsave", "Search".
        /// </summary>
        public HttpResponseMessage Post(params string[] nameValues)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(Html, "<input (?=[^>]*type=\"(?:text|hidden)\")[^>]*>"))
                fields[Attr(m.Value, "name")] = System.Net.WebUtility.HtmlDecode(Attr(m.Value, "value") ?? "");
            foreach (Match m in Regex.Matches(Html, "<select name=\"([^\"]+)\".*?</select>", RegexOptions.Singleline))
            {
                // Matches selected written before value, which is the order in which the page's
                // options render.
                Match selected = Regex.Match(m.Value, "selected=\"selected\" value=\"([^\"]*)\"");
                fields[m.Groups[1].Value] = (selected.Success ? selected : Regex.Match(m.Value, "value=\"([^\"]*)\"")).Groups[1].Value;
            }
            // The arguments are read as pairs, so an odd count throws. Later pairs win over
            // earlier ones.
            for (int i = 0; i < nameValues.Length; i += 2) fields[nameValues[i]] = nameValues[i + 1];
            HttpResponseMessage response = client.PostAsync(strUrl, new FormUrlEncodedContent(fields)).Result;
            // Html changes only on HTML responses. After an Excel or PDF response, the next post
            // still replays the last page, as the download test relies on.
            if (response.Content.Headers.ContentType.MediaType == "text/html") Html = response.Content.ReadAsStringAsync().Result;
            return response;
        }

        static string Attr(string strTag, string strName)
        {
            // The leading space keeps the pattern from matching the tail of a longer attribute
            // name. Null means the attribute is absent.
            Match m = Regex.Match(strTag, " " + strName + "=\"([^\"]*)\"");
            return m.Success ? m.Groups[1].Value : null;
        }
    }

    /// <summary>
    /// The mandate ids of the grid's rows, each with whether its row shows the download icon
    /// </summary>
    static List<string> Rows(string strHtml, bool bWithIcon = false)
    {
        // Takes each row whose cell reads M plus one digit. The tempered group stops a match from
        // starting in an earlier row, such as the header.
        return Regex.Matches(strHtml, "<tr>(?:(?!</tr>).)*?<td>(M\\d)</td>.*?</tr>", RegexOptions.Singleline).Cast<Match>()
            .Select(m => m.Groups[1].Value + (bWithIcon && m.Value.Contains("DownloadMandate") ? "+icon" : "")).ToList();
    }

    /// <summary>
    /// With the default filters the page shows only today's mandates. Five per page gives M1 to M5,
    /// and M7 from yesterday is not listed.
    /// </summary>
    [Fact]
    public void OpenListsBanksMandateTypesAndTodaysFirstFiveMandates()
    {
        Browser browser = new Browser();
        Assert.Matches("<option selected=\"selected\" value=\"0\">All</option>\\s*<option value=\"1\">Axis Bank</option>\\s*<option value=\"2\">Canara Bank</option>", browser.Html);
        Assert.Matches("value=\"0\">Select</option>\\s*<option value=\"I\">I-SIP</option>\\s*<option value=\"X\">X-SIP</option>\\s*<option value=\"E\">E-SIP</option>", browser.Html);
        Assert.Matches("<option value=\"G1\">G1</option>", browser.Html);
        Assert.Contains("value=\"" + dtToday.ToString("dd-MM-yyyy") + "\"", browser.Html);
        Assert.Equal(new[] { "M1", "M2", "M3", "M4", "M5" }, Rows(browser.Html));
    }

    [Fact]
    public void SearchFiltersByBankTypeStatusClientGroupAndDate()
    {
        Browser browser = new Browser();
        browser.Post("ddlBankName", "1", "ddlMandateType", "X", "btnsave", "Search");
        Assert.Equal(new[] { "M1", "M2" }, Rows(browser.Html));
        // Bank 1 and type X stay from the last post, so only the pending M2 is left.
        browser.Post("ddlOrderStatus", "PENDING", "btnsave", "Search");
        Assert.Equal(new[] { "M2" }, Rows(browser.Html));
        browser.Post("ddlBankName", "0", "ddlMandateType", "0", "ddlOrderStatus", "", "ClientIdSearchUC$txtClientId", "C2", "ClientIdSearchUC$ddlGroupId", "G2", "btnsave", "Search");
        Assert.Equal(new[] { "M3", "M4" }, Rows(browser.Html));
        // The type reset to 0 in the previous post stays. From yesterday, client C1 matches M7, M1
        // and M2.
        browser.Post("ClientIdSearchUC$txtClientId", "C1", "ClientIdSearchUC$ddlGroupId", "", "DateTimePickerUCFrom$txtDate", dtToday.AddDays(-1).ToString("dd-MM-yyyy"), "btnsave", "Search");
        Assert.Equal(new[] { "M7", "M1", "M2" }, Rows(browser.Html));
    }

    [Fact]
    public void FromTimeAfterToTimeOnOneDayShowsTheMessageAndKeepsTheGrid()
    {
        Browser browser = new Browser();
        browser.Post("ddlMandateType", "I", "txtStartTime", "18:00:00", "txtEndTime", "09:00:00", "btnsave", "Search");
        Assert.Contains("From Time should not be less than To Time.", browser.Html);
        Assert.Equal(new[] { "M1", "M2", "M3", "M4", "M5" }, Rows(browser.Html));
    }

    [Fact]
    public void PagingShowsTheSecondPage()
    {
        Browser browser = new Browser();
        // Posts as the pager link does. Page 2 holds only M6, the sixth of today's rows.
        browser.Post("__EVENTTARGET", "grdMandateReport", "__EVENTARGUMENT", "Page$2");
        Assert.Equal(new[] { "M6" }, Rows(browser.Html));
    }

    [Fact]
    public void DownloadIconOnlyOnXSipRowsWithUmrn()
    {
        // Of today's first five rows, only M1 and M5 are type X with a UMRN. M2 is type X but has
        // no UMRN.
        Assert.Equal(new[] { "M1+icon", "M2", "M3", "M4", "M5+icon" }, Rows(new Browser().Html, true));
    }

    [Fact]
    public void ClearResetsTheFiltersAndHidesTheGrid()
    {
        Browser browser = new Browser();
        browser.Post("ddlBankName", "2", "ddlMandateType", "E", "ddlOrderStatus", "REJECTED", "ClientIdSearchUC$txtClientId", "C2", "txtStartTime", "10:00:00", "btnsave", "Search");
        browser.Post("btnClear", "Clear");
        Assert.Matches("<option selected=\"selected\" value=\"0\">All</option>", browser.Html);
        Assert.Matches("<option selected=\"selected\" value=\"0\">Select</option>", browser.Html);
        Assert.Matches("<option selected=\"selected\" value=\"\">ALL</option>", browser.Html);
        Assert.Matches("name=\"ClientIdSearchUC\\$txtClientId\"", browser.Html);
        Assert.DoesNotMatch("name=\"ClientIdSearchUC\\$txtClientId\"[^>]*value=", browser.Html);
        Assert.Contains("value=\"00:00:00\"", browser.Html);
        Assert.DoesNotContain("grdMandateReport", browser.Html);
    }

    [Fact]
    public void ExcelExportHoldsEveryRowWithoutTheIconColumn()
    {
        // An image button click is sent as its name with .x and .y coordinates. The export holds
        // all six of today's rows, not only the first page.
        HttpResponseMessage response = new Browser().Post("imgExcel.x", "5", "imgExcel.y", "5");
        // Under Mono, now and then the page's own HTML follows the export: Response.End's abort is lost after imgExcel_Click catches it
        string strBody = Regex.Match(response.Content.ReadAsStringAsync().Result, "^.*?</table>", RegexOptions.Singleline).Value;
        Assert.Equal("application/excel", response.Content.Headers.ContentType.MediaType);
        Assert.StartsWith("attachment; filename=Mandate Report_", string.Join("", response.Content.Headers.GetValues("Content-Disposition")));
        Assert.Equal(new[] { "M1", "M2", "M3", "M4", "M5", "M6" }, Rows(strBody));
        Assert.DoesNotContain("Download", strBody);
    }

    [Fact]
    public void DownloadGivesTheMandateAsAFilledPdf()
    {
        Browser browser = new Browser();
        // The first match is the icon on M1's row.
        string strIcon = Regex.Match(browser.Html, "name=\"([^\"]+DownloadMandate)\"").Groups[1].Value;
        HttpResponseMessage response = browser.Post(strIcon + ".x", "3", strIcon + ".y", "3");
        Assert.Equal("application/pdf", response.Content.Headers.ContentType.MediaType.ToLower());
        // Html was not replaced by the PDF, so this repeats the click from the same page state.
        response = browser.Post(strIcon + ".x", "3", strIcon + ".y", "3");
        Assert.Equal("application/pdf", response.Content.Headers.ContentType.MediaType.ToLower());
        string strFile = Path.GetTempFileName();
        File.WriteAllBytes(strFile, response.Content.ReadAsByteArrayAsync().Result);
        Process pdftotext = Process.Start(new ProcessStartInfo("pdftotext", "\"" + strFile + "\" -") { RedirectStandardOutput = true, UseShellExecute = false });
        string strText = pdftotext.StandardOutput.ReadToEnd();
        // pdftotext writes each filled field on its own line. The start date is split as 05, 01,
        // 2027, the end date as 20, 11, 2031, and the mandate date as today's day, month and year.
        foreach (string strValue in new[] { "UMRN0000001", "ACM1", "M1@mail.test", "9845001234", "1 Thousand Only", "UCCM1",
            dtToday.ToString("dd"), dtToday.ToString("MM"), dtToday.ToString("yyyy"), "05", "01", "2027", "20", "11", "2031" })
            Assert.Contains(strValue + "\n", strText);
    }

    [Fact]
    public void GetMandateReportFiltersWhereSetAndTakesZeroOrEmptyAsAll()
    {
        // This range runs from yesterday at 00:00 to today at 23:59, which covers all seven
        // mandates.
        string strFrom = dtToday.AddDays(-1).ToString("yyyy-MM-dd") + " 00:00:00", strTo = dtToday.ToString("yyyy-MM-dd") + " 23:59:00";
        string[] ids(int iMandateId, string strType, string strFromDate, string strBank, string strClient, string strGroup, string strStatus) =>
            MFManager.GetMandateReport(iMandateId, strConn, strType, strFromDate, strTo, strBank, strClient, strGroup, strStatus, "", false)
                .ResponseDataset.Tables[0].Rows.Cast<System.Data.DataRow>().Select(r => (string)r["sMandateId"]).ToArray();
        Assert.Equal(new[] { "M7", "M1", "M2", "M3", "M4", "M5", "M6" }, ids(0, "0", strFrom, "0", "", "", ""));
        Assert.Equal(new[] { "M7", "M1", "M2", "M5" }, ids(0, "X", strFrom, "0", "", "", ""));
        Assert.Equal(new[] { "M3", "M4", "M5" }, ids(0, "0", strFrom, "2", "", "", ""));
        Assert.Equal(new[] { "M2", "M6" }, ids(0, "0", strFrom, "0", "", "", "PENDING"));
        Assert.Equal(new[] { "M5", "M6" }, ids(0, "0", strFrom, "0", "C3", "", ""));
        Assert.Equal(new[] { "M3", "M4" }, ids(0, "0", strFrom, "0", "", "G2", ""));
        Assert.Equal(new[] { "M1", "M2", "M3", "M4", "M5", "M6" }, ids(0, "0", dtToday.ToString("yyyy-MM-dd") + " 00:00:00", "0", "", "", ""));
        // Row 3 of the unfiltered result is M3, after M7, M1 and M2. Passing its nId as the
        // mandate id should return M3 alone.
        int iId = (int)MFManager.GetMandateReport(0, strConn, "0", strFrom, strTo, "0", "", "", "", "", false).ResponseDataset.Tables[0].Rows[3]["nId"];
        Assert.Equal(new[] { "M3" }, ids(iId, "0", strFrom, "0", "", "", ""));
    }
}
