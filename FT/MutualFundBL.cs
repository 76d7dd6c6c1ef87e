using System;
using System.Configuration;
using System.Globalization;
using FT.GenericBL;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace FT.MutualFundBL
{
    /// <summary>
    /// Mutual fund settings
    /// </summary>
    public static class MFConfigManager
    {
        public static string MF_ORDERBOOK_DEFAULT_FROMTIME_RANGE { get { return ConfigurationManager.AppSettings["MF_ORDERBOOK_DEFAULT_FROMTIME_RANGE"]; } }
        public static string MF_ORDERBOOK_DEFAULT_TOTIME_RANGE { get { return ConfigurationManager.AppSettings["MF_ORDERBOOK_DEFAULT_TOTIME_RANGE"]; } }
        public static string MF_MANDATETYPE_ISIP_TEXT_FIELD { get { return ConfigurationManager.AppSettings["MF_MANDATETYPE_ISIP_TEXT_FIELD"]; } }
        public static string MF_MANDATETYPE_XSIP_TEXT_FIELD { get { return ConfigurationManager.AppSettings["MF_MANDATETYPE_XSIP_TEXT_FIELD"]; } }
        public static string MF_MANDATETYPE_ESIP_TEXT_FIELD { get { return ConfigurationManager.AppSettings["MF_MANDATETYPE_ESIP_TEXT_FIELD"]; } }
        public static int MF_RESERVED_CUTOFF_DURATION { get { return Convert.ToInt32(ConfigurationManager.AppSettings["MF_RESERVED_CUTOFF_DURATION"]); } }
    }

    /// <summary>
    /// Mutual fund helpers
    /// </summary>
    public static class MFCommonMethods
    {
        /// <summary>
        /// dd-MM-yyyy to yyyy-MM-dd
        /// </summary>
        public static string ConvertToNormalDate(string strDate)
        {
            return DateTime.ParseExact(strDate, "dd-MM-yyyy", CultureInfo.InvariantCulture).ToString("yyyy-MM-dd");
        }
    }

    /// <summary>
    /// Mutual fund business calls
    /// </summary>
    public static class MFManager
    {
        /// <summary>
        /// A column of a report
        /// </summary>
        public class ColumnTemplate
        {
        }

        /// <summary>
        /// Lists the mandates that match the filters: mandate type "0", bank "0" and an empty status, client or group mean all; an id of 0 means every mandate.
        /// </summary>
        public static GenericResponse GetMandateReport(int iMandateId, string strConnString, string strMandateType, string strFromDate, string strToDate, string strBankId, string strClientId, string strGroupId, string strMandateStatus, string strRTA, bool bExchangeFormat)
        {
            GenericResponse response = new GenericResponse();
            try
            {
                Database db = DatabaseFactory.CreateDatabase(strConnString, true);
                response.ResponseDataset = db.ExecuteDataSet("stp_MFGetMandateReport", iMandateId, strMandateType, strFromDate, strToDate, strBankId, strClientId, strGroupId, strMandateStatus);
                response.ResponseStatus = true;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("MFManager", "GetMandateReport", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return response;
        }
    }
}
