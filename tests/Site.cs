/*
 * Gives the tests a client for the running page and direct access to the database it uses. Both
 * read the same "CAS" connection string, so rows seeded here are the rows the page queries. Every
 * call blocks on .Result, and helpers extract the print area from HTML and plain text from a PDF.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Npgsql;

/// <summary>The page that start.sh serves on 127.0.0.1:$PORT (8085 by default), and its database.</summary>
static class Site
{
    /// <summary>
    /// The PORT variable picks the port, and it falls back to 8085 when unset.
    /// </summary>
    static readonly string Page = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("PORT") ?? "8085") + "/OP_PrintAdvance.aspx";
    static readonly HttpClient Client = new HttpClient();

    public static string Get(string query)
    {
        return Client.GetStringAsync(Page + query).Result;
    }

    public static HttpResponseMessage Fetch(string query)
    {
        return Client.GetAsync(Page + query).Result;
    }

    /// <summary>Posts the page's form back with each of its inputs, the Print button among them.</summary>
    public static string Click(string query, string html)
    {
        // Takes the name and optional value of each self-closing input, in page order. Values are
        // HTML-decoded, so hidden fields go back as the page wrote them.
        var fields = Regex.Matches(html, "<input [^>]*name=\"([^\"]+)\"[^>]*?(?: value=\"([^\"]*)\")? />").Cast<Match>()
            .Select(m => new System.Collections.Generic.KeyValuePair<string, string>(m.Groups[1].Value, System.Net.WebUtility.HtmlDecode(m.Groups[2].Value)));
        // Posting to the same query keeps the page's parameters on the postback.
        return Client.PostAsync(Page + query, new FormUrlEncodedContent(fields)).Result.Content.ReadAsStringAsync().Result;
    }

    public static object Sql(string sql)
    {
        using (var connection = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["CAS"].ConnectionString))
        {
            connection.Open();
            // Returns the first column of the first row, or null for statements that return none,
            // such as the seeding batches.
            return new NpgsqlCommand(sql, connection).ExecuteScalar();
        }
    }

    public static string PrintArea(string html)
    {
        // Greedy, so it reaches the last closing div pair before an input. When the area is
        // missing, the result is "".
        return Regex.Match(html, "<div id=\"PrintAreaDiv\">(.*)</div>\\s*</div>\\s*<input", RegexOptions.Singleline).Groups[1].Value;
    }

    /// <summary>The PDF's text by pdftotext, its white space folded to single spaces.</summary>
    public static string PdfText(byte[] pdf)
    {
        var info = new ProcessStartInfo("pdftotext", "-layout - -") { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
        using (var process = Process.Start(info))
        {
            // Reading starts before the input is written, so a large output cannot fill the pipe
            // and stall the write.
            var text = process.StandardOutput.ReadToEndAsync();
            process.StandardInput.BaseStream.Write(pdf, 0, pdf.Length);
            process.StandardInput.Close();
            return Regex.Replace(text.Result, "\\s+", " ");
        }
    }
}
