// Stand-in for the sign-in service: signs the user that web.config names (user id, group id and the
// WEBADMIN and MF connection strings) into the session, where FT.SessionManager reads it.
using System;
using System.Configuration;
using System.Web;

namespace SignInStandIn
{
    public class SignInModule : IHttpModule
    {
        public void Init(HttpApplication app)
        {
            app.PostAcquireRequestState += delegate
            {
                System.Web.SessionState.HttpSessionState session = app.Context.Session;
                if (session != null && session["UserId"] == null)
                {
                    session["UserId"] = ConfigurationManager.AppSettings["SignInUserId"];
                    session["GroupId"] = ConfigurationManager.AppSettings["SignInGroupId"];
                    session["WEBADMINConString"] = ConfigurationManager.ConnectionStrings["WEBADMIN"].ConnectionString;
                    session["MFConString"] = ConfigurationManager.ConnectionStrings["MF"].ConnectionString;
                }
            };
        }

        public void Dispose()
        {
        }
    }
}
