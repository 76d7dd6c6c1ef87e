/*
 * Holds the result that business calls return, two boolean app settings, and a helper that turns
 * GZip bytes back into UTF-8 text. GetMandateReport sets ResponseStatus true only after its
 * procedure returns, so a false status with a null dataset marks a failed call.
 */
using System.Configuration;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace FT.GenericBL
{
    /// <summary>
    /// Result of a business call
    /// </summary>
    public class GenericResponse
    {
        public bool ResponseStatus { get; set; }
        public DataSet ResponseDataset { get; set; }
    }

    /// <summary>
    /// Generic settings
    /// </summary>
    public static class GenericConfigManager
    {
        public static bool IsAdminUser
        {
            get { return bool.Parse(ConfigurationManager.AppSettings["IsAdminUser"]); }
        }

        public static bool EXCEPTION_STACKTRACE_STATUS
        {
            // This is parsed on every read, and a missing setting throws. True makes ErrorLog
            // write the whole exception with its stack trace; false writes only the message.
            get { return bool.Parse(ConfigurationManager.AppSettings["EXCEPTION_STACKTRACE_STATUS"]); }
        }
    }

    /// <summary>
    /// Generic helpers
    /// </summary>
    public static class GenericMethods
    {
        /// <summary>
        /// GZip bytes back to text
        /// </summary>
        public static string UnCompress(byte[] bytCompressed)
        {
            using (GZipStream gzStream = new GZipStream(new MemoryStream(bytCompressed), CompressionMode.Decompress))
            using (StreamReader reader = new StreamReader(gzStream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
