// Stand-in for the maker's PDF library, which is not available here: it hands the HTML to
// Debian's wkhtmltopdf and sends the PDF in the current response. The flags that the library's
// methods take are accepted and not used.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Web;

namespace Datamate.Mediware.PdfGenerator
{
    public class PDFGenerator
    {
        public string SourceHtmlString { get; set; }

        /// <summary>"" after a PDF was sent, else why none was.</summary>
        public string ErrorString { get; set; } = "";

        public bool DebugMode { get; set; }

        /// <summary>Sends the PDF as the response, with nothing after it, and returns "".</summary>
        public string GeneratePdfDocument(bool flag)
        {
            Send(null);
            return "";
        }

        /// <summary>Sends the PDF as an attachment named fileName, with nothing after it.</summary>
        public void GenerateAndDownloadPdf(string fileName, bool flag1, bool flag2)
        {
            Send(fileName);
        }

        private void Send(string attachmentName)
        {
            byte[] pdf = Render();
            if (pdf == null)
            {
                return;
            }
            HttpResponse response = HttpContext.Current.Response;
            response.ContentType = "application/pdf";
            if (attachmentName != null)
            {
                response.AddHeader("content-disposition", "attachment;filename=" + attachmentName);
            }
            response.BinaryWrite(pdf);
            response.Flush();
            response.SuppressContent = true;
        }

        private byte[] Render()
        {
            ProcessStartInfo info = new ProcessStartInfo("wkhtmltopdf", "-q - -")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            info.EnvironmentVariables["QT_QPA_PLATFORM"] = "offscreen";
            try
            {
                using (Process process = Process.Start(info))
                {
                    var error = process.StandardError.ReadToEndAsync();
                    MemoryStream pdf = new MemoryStream();
                    var output = process.StandardOutput.BaseStream.CopyToAsync(pdf);
                    byte[] html = new UTF8Encoding(false).GetBytes(SourceHtmlString);
                    process.StandardInput.BaseStream.Write(html, 0, html.Length);
                    process.StandardInput.Close();
                    output.Wait();
                    process.WaitForExit();
                    ErrorString = process.ExitCode == 0 ? "" : "wkhtmltopdf: " + error.Result;
                    return process.ExitCode == 0 ? pdf.ToArray() : null;
                }
            }
            catch (Exception ex)
            {
                ErrorString = ex.Message;
                return null;
            }
        }
    }
}
