using System;
using System.Configuration;
using System.IO;
using System.Web;

namespace FT
{
    /// <summary>
    /// Base class of the site's pages
    /// </summary>
    public class BasePage : System.Web.UI.Page
    {
        /// <summary>
        /// get the folder of the site's images
        /// </summary>
        public string IMAGESFolder
        {
            get { return ConfigurationManager.AppSettings["IMAGESFolder"]; }
        }
    }

    /// <summary>
    /// Writes the site's errors to its log file
    /// </summary>
    public static class ErrorLog
    {
        public static void WriteLog(string strPage, string strMethod, string strMessage)
        {
            string strLogFile = HttpRuntime.AppDomainAppPath + ConfigurationManager.AppSettings["ErrorLogFile"];
            Directory.CreateDirectory(Path.GetDirectoryName(strLogFile));
            File.AppendAllText(strLogFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + strPage + " " + strMethod + ": " + strMessage + Environment.NewLine);
        }

        public static void WriteLog(string strPage, string strMethod, bool bStackTraceStatus, Exception ex)
        {
            WriteLog(strPage, strMethod, bStackTraceStatus ? ex.ToString() : ex.Message);
        }
    }

    /// <summary>
    /// Site settings
    /// </summary>
    public static class ConfigManager
    {
        public static string XPLAZA_ACTIVE_STATUS
        {
            get { return ConfigurationManager.AppSettings["XPLAZA_ACTIVE_STATUS"]; }
        }
    }

    /// <summary>
    /// Admin settings
    /// </summary>
    public static class AdminConfigManager
    {
        public static string GROUPID_TEXT
        {
            get { return ConfigurationManager.AppSettings["GROUPID_TEXT"]; }
        }
    }

    /// <summary>
    /// The signed-in user's connection strings
    /// </summary>
    public class UserInfo
    {
        public string WEBADMINConString { get; set; }
        public string MFConString { get; set; }
    }

    /// <summary>
    /// The signed-in user
    /// </summary>
    public class LoggedinUser
    {
        public string UserId { get; set; }
        public string GroupId { get; set; }
        public UserInfo UserInfo { get; set; }
    }

    /// <summary>
    /// Reads the signed-in user from the session, where sign-in put it
    /// </summary>
    public static class SessionManager
    {
        public static LoggedinUser GetLoggedinUser
        {
            get
            {
                System.Web.SessionState.HttpSessionState session = HttpContext.Current.Session;
                return new LoggedinUser
                {
                    UserId = (string)session["UserId"],
                    GroupId = (string)session["GroupId"],
                    UserInfo = new UserInfo { WEBADMINConString = (string)session["WEBADMINConString"], MFConString = (string)session["MFConString"] }
                };
            }
        }
    }
}
