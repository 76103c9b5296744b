using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Web;
using System.Web.UI;
using Datamate.Mediware.CAS.Domain;

/// <summary>
/// The hospital system's shared helpers that the print page calls.
/// </summary>
public class GenFunction
{
    /// <summary>
    /// Fills [HospitalName], [HospitalAddress] and [HospitalPhone] from the hospital's row, the
    /// first one when hoCode is empty.
    /// </summary>
    public void HospitalInformation(ref string html, string hoCode)
    {
        DataTable dt = Db.Table("select ho_name, ho_address, ho_phone from hospital where @p0 = '' or ho_code = @p0 order by ho_code limit 1", hoCode);
        if (dt.Rows.Count > 0)
        {
            html = html.Replace("[HospitalName]", HttpUtility.HtmlEncode(dt.Rows[0]["ho_name"].ToString()));
            html = html.Replace("[HospitalAddress]", HttpUtility.HtmlEncode(dt.Rows[0]["ho_address"].ToString()));
            html = html.Replace("[HospitalPhone]", HttpUtility.HtmlEncode(dt.Rows[0]["ho_phone"].ToString()));
        }
    }

    /// <summary>Appends a dated line, with the exception when there is one, to App_Data/ErrorLog.txt.</summary>
    public void AddToLogFile(string message, Exception ex, string formName, string userName)
    {
        string folder = Path.Combine(HttpRuntime.AppDomainAppPath, "App_Data");
        Directory.CreateDirectory(folder);
        File.AppendAllText(Path.Combine(folder, "ErrorLog.txt"), DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + " " + formName + " " + userName + " " + message + (ex == null ? "" : Environment.NewLine + ex) + Environment.NewLine);
    }

    /// <summary>Registers the script to run when the page has loaded.</summary>
    public void RunScript(Page page, string script, bool addScriptTags)
    {
        page.ClientScript.RegisterStartupScript(page.GetType(), script, script, addScriptTags);
    }

    public string GetDateString(DateTime date, string format)
    {
        return date.ToString(format, CultureInfo.InvariantCulture);
    }

    /// <summary>Parses value in exactly that format; the date is left as it was when it can't.</summary>
    public void ConvertToDate(string value, ref DateTime date, string format)
    {
        DateTime parsed;
        if (DateTime.TryParseExact(value, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed))
        {
            date = parsed;
        }
    }
}
