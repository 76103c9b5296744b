// Stand-in for the sign-in of the larger hospital system, which is not part of this project: it
// signs every new session in as the user and counters named in Web.config's appSettings.
using System.Configuration;
using System.Web;

public class SignInModule : IHttpModule
{
    public void Init(HttpApplication application)
    {
        application.PostAcquireRequestState += (sender, e) =>
        {
            HttpContext context = application.Context;
            if (context.Session != null && context.Session["UserName"] == null)
            {
                foreach (string key in new[] { "UserName", "CounterName", "OPCounterName", "IPCounterName", "HoCode" })
                {
                    context.Session[key] = ConfigurationManager.AppSettings[key];
                }
            }
        };
    }

    public void Dispose()
    {
    }
}
