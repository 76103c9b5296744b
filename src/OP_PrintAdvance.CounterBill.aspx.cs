/*
 * Builds a counter-billing PDF for one patient. It loads an HTML template from the site's Html
 * folder and fills in the patient details. It then queries the counter bill rows for the date
 * range, bill mode, bill category and the session's HoCode. Those rows become an HTML table
 * grouped by each distinct PC_CODE and TYP pair, with a net subtotal per group and a grand total,
 * and the table replaces the [item List] placeholder. The filled template goes to PDFGenerator for
 * download, and any exception, including a PDF error, is logged and turned into a browser alert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Text;
using System.Web.Configuration;
using System.IO;
using System.Reflection;
using System.Globalization;
using Datamate.Mediware.PdfGenerator;
using Datamate.Mediware.CAS.Domain;
using Datamate.Mediware.CAS.Core;
using Microsoft.VisualBasic;

public partial class OP_PrintAdvance : System.Web.UI.Page
{
    /// <summary>
    /// All placeholder replacements act on the single string HtmlString, in order. fdate is parsed
    /// as a date only and tdate as a date with a 12-hour time. An empty ptno produces an item table
    /// with no bill rows.
    /// </summary>
    private void Labbill_Details(string ptno, string fdate, string tdate, string billMode, string billCategory)
    {
        string HtmlString = "";
        Criteria objCriteria = new Criteria();
        DataTable dtbl = new DataTable();
        StreamReader sr;
        DataTable dtbl1 = new System.Data.DataTable();
        StringBuilder sbItem = new StringBuilder();
        GenFunction objGenFun = new GenFunction();
        DateTime CurrentDateTime = new DateTime();
        DateTime TheTime = new DateTime();
       
        double total = 0, netExp=0,refund=0;
        sbItem.Append("");
        RegistrationBLL PatientRegBLL = new RegistrationBLL();
        double gross = 0, fragGross = 0;
        double discount = 0, fragDisc = 0;
        double net = 0, fragNet = 0;
        double advance = 0, fragAdvance = 0;
        double grossTotal = 0;
        double discTotal = 0;
        double netTotal = 0;
        double vatTotal = 0;
        double actTotal = 0,totExp=0,ftotExp=0,discExp=0;
        try
        {
            spTitle.InnerText = "";
            var iFolderPath = Server.MapPath("~") + "\\Html\\";
            // A missing template file makes OpenText throw, which lands in the catch at the end
            // and shows the alert instead of a PDF.
            var ovFileInfo = new FileInfo(iFolderPath + "PQLabBill.html");
            sr = ovFileInfo.OpenText();
            // The template is HTML-decoded before any replacement, so entity-encoded text in it is
            // turned back into markup first.
            HtmlString = Server.HtmlDecode(sr.ReadToEnd());
            sr.Close();
            dtbl = PatientRegBLL.GetPatientById(ptno, "", "", "", "", "");
            // HospitalInformation receives the template by ref, so whatever it writes into it is
            // kept for all later replacements.
            objGenFun.HospitalInformation(ref HtmlString, "");           
            // When the lookup returns no row, the patient placeholders stay in the output as
            // literal bracketed text.
            if (dtbl.Rows.Count > 0)
            {
                HtmlString = HtmlString.Replace("[Patient Id]", dtbl.Rows[0]["PT_NO"].ToString());
                // When FIRSTNAME is empty, PTC_PTNAME is used as the first name. The name parts
                // are upper-cased and joined by three spaces, but the title keeps its case.
                if (dtbl.Rows[0]["FIRSTNAME"].ToString() == "")
                {
                
                    HtmlString = HtmlString.Replace("[PatientName]", dtbl.Rows[0]["PTC_TITLE"].ToString() + "   " + dtbl.Rows[0]["PTC_PTNAME"].ToString().ToUpper() + "   " + dtbl.Rows[0]["PtMiddleName"].ToString().ToUpper() + "   " + dtbl.Rows[0]["PtLastName"].ToString().ToUpper());
                }
                else {
                    HtmlString = HtmlString.Replace("[PatientName]", dtbl.Rows[0]["PTC_TITLE"].ToString() + "   " + dtbl.Rows[0]["FIRSTNAME"].ToString().ToUpper() + "   " + dtbl.Rows[0]["PtMiddleName"].ToString().ToUpper() + "   " + dtbl.Rows[0]["PtLastName"].ToString().ToUpper());
                }
                // Only the codes M, F, T and O are mapped. Any other code leaves sex empty, so an
                // age of 42 prints as "42/".
                string sex = "";
                if (dtbl.Rows[0]["PTC_SEX"].ToString() == "M") {
                    sex = "Male";
                }
                else if (dtbl.Rows[0]["PTC_SEX"].ToString() == "F")
                {
                    sex = "Female";
                }
                else if (dtbl.Rows[0]["PTC_SEX"].ToString() == "T")
                {
                    sex = "Trans-Gender";
                }
                else if (dtbl.Rows[0]["PTC_SEX"].ToString() == "O")
                {
                    sex = "Others";
                }
                HtmlString = HtmlString.Replace("[Age]", dtbl.Rows[0]["PtAge"].ToString() + "/" + sex);
                HtmlString = HtmlString.Replace("[Address1]", dtbl.Rows[0]["PTC_LOADD1"].ToString());
                HtmlString = HtmlString.Replace("[Address2]", dtbl.Rows[0]["PTC_LOADD2"].ToString());
                HtmlString = HtmlString.Replace("[contactno]", dtbl.Rows[0]["PTC_MOBILE"].ToString());
                string panNo = "";
                // The PAN lookup runs only when the template actually contains the placeholder,
                // which saves a database call for templates without it.
                if (HtmlString.IndexOf("[PANCARD]") != -1)
                {
                    panNo = PatientRegBLL.GetPANCardDetails(dtbl.Rows[0]["PT_NO"].ToString());
                    HtmlString = HtmlString.Replace("[PANCARD]", panNo);
                }
            }
            // Clearing the rows matters when ptno is empty: no new query runs, so the row count
            // below is zero and the whole bill section is skipped.
            dtbl.Clear();
         
            objGenFun.ConvertToDate(fdate, ref CurrentDateTime, "dd/MM/yyyy");
            // The two formats differ: the from-date takes no time, while the to-date needs a
            // 12-hour time with an AM/PM marker, or the conversion result is unusable.
            objGenFun.ConvertToDate(tdate, ref TheTime, "dd/MM/yyyy hh:mm:ss tt");
            decimal grandTotal = 0;
      
            if (ptno != "") {
                PatientQueryBLL objPatQuery = new PatientQueryBLL();
                dtbl = objPatQuery.GetPatientCounterBillDetails(ptno, CurrentDateTime, TheTime, billMode, billCategory, Convert.ToString(Session["HoCode"]));
            }
            if (dtbl.Rows.Count > 0)
            {
                string opHeader = "", ipHeader = "", reportHeader = "", invDate = "";
                string PrintDate = "";
                string counterName = "";
                string userUnitCode = "";
               
                sbItem.Append("");
                if (Request["Cmodule"] == "OP" | Request["module"] == "OP")
                {
                    opHeader = "OP SECTION";
                    counterName = Convert.ToString(Session["OPCounterName"]);
                }
                // This check runs after the OP check, so when Cmodule and module name different
                // modules, the IP values overwrite the OP ones.
                if (Request["Cmodule"] == "IP" | Request["module"] == "IP")
                {
                    opHeader = "IP SECTION";
                    counterName = Convert.ToString(Session["IPCounterName"]);
                }
                invDate = System.DateTime.Now.ToString("d MMMM yyyy", CultureInfo.CreateSpecificCulture("en-US"));
                userUnitCode = Convert.ToString(System.DateTime.Now.ToString("dddd"));
                reportHeader = "Counter Billing Details " + objGenFun.GetDateString(CurrentDateTime, "dd/MM/yyyy") + " To " + objGenFun.GetDateString(TheTime, "dd/MM/yyyy hh:mm:ss tt") + " ";
                HtmlString = HtmlString.Replace("[ReportHeader]", reportHeader);

                sbItem.AppendLine(" <table id='tblproList' style='width:100%;margin-left: 12%; font-size: 12px; border-bottom:1px solid black;repeat-header:yes;'>");
                sbItem.AppendLine("    <thead>");                
                sbItem.AppendLine("      <tr style='background-color :white ;height:20px;border-bottom-color: black;border-bottom-width: .5em;' >");
                sbItem.AppendLine("        <th  align='left' style='width:5%;color:black;padding-top: .5em; padding-bottom: .5em;'>Bill#</th>");
                sbItem.AppendLine("        <th  align='left' style='width:8%;color:black;padding-top: .5em; padding-bottom: .5em;'>Payment Type</th>");
                sbItem.AppendLine("        <th  align='left' style='width:15%;color:black;padding-top: .5em; padding-bottom: .5em;white-space:pre-wrap;'>Outlet</th>");
                sbItem.AppendLine("        <th  align='left' style='width:8%;color:black;padding-top: .5em; padding-bottom: .5em;'>Date</th>");
                sbItem.AppendLine("        <th  align='left' style='width:18%;color:black;padding-top: .5em; padding-bottom: .5em;white-space:pre-wrap;'>Description</th>");
                sbItem.AppendLine("        <th  align='right' style='width:8%;color:black;padding-top: .5em; padding-bottom: .5em;'>Units</th>");
                sbItem.AppendLine("        <th  align='right' style='width:8%;color:black;padding-top: .5em; padding-bottom: .5em;'>Gross</th>");
                sbItem.AppendLine("        <th  align='right' style='width:8%;color:black;padding-top: .5em; padding-bottom: .5em;'>Disc</th>");
                sbItem.AppendLine("        <th  align='right' style='width:10%;color:black;padding-top: .5em; padding-bottom: .5em;'>NetAmt</th>");
                sbItem.AppendLine("        <th  align='right' style='width:8%;color:black;padding-top: .5em; padding-bottom: .5em;'>Refund</th>");
                sbItem.AppendLine("        <th  align='left' style='width:6%;color:black;padding-left: 10px;padding-top: .5em; padding-bottom: .5em;'>User</th></tr>");
                sbItem.AppendLine("      <tr style='background-color :white ;height:20px;border-bottom-color: black;border-bottom-width: .5em;' ></tr>");
                // The colspan of 11 matches the eleven header columns. Adding or removing a column
                // means changing every colspan of 11 and the colspan of 8 in the total rows.
                sbItem.AppendLine("<tr style='border-bottom:1px solid black'><td colspan='11'><div style='width:100%;border: 4px solid black;height:1px;background-color:gray;'></div></td></tr>");
                sbItem.AppendLine("     </thead>");
                sbItem.AppendLine("     <tbody >");
              
                var view = new System.Data.DataView(dtbl);
                System.Data.DataTable distinctValues = new System.Data.DataTable();
                // ToTable with distinct set to true gives each PC_CODE and TYP pair once, in
                // first-seen order. For example, rows (C1,Cash), (C2,Cash), (C1,Card), (C1,Cash)
                // give three groups: C1/Cash, C2/Cash and C1/Card.
                distinctValues = view.ToTable(true, "PC_CODE","TYP");
                string counterOts;
                string counter;
                string change;
                for (int a1 = 0; a1 <= (distinctValues.Rows.Count - 1); a1++)
                {
                    counterOts = Convert.ToString(distinctValues.Rows[a1]["PC_CODE"]);

                    // The heading is upper-cased, but the match below compares the raw TYP. Values
                    // "Cash" and "CASH" therefore form separate groups, both headed CASH.
                    change = distinctValues.Rows[a1]["TYP"].ToString().ToUpper();
                        sbItem.AppendLine("     <tr >");
                    sbItem.AppendLine("<td  colspan='11' style='width:10px;font-weight:bold;text-align:left;padding-top: .5em; padding-bottom: .5em;'>" + change + "</td></tr>");
                        decimal total1 = 0;
                        // Every group rescans all bill rows and matches on both PC_CODE and TYP,
                        // so each row is printed under its own heading only. The work grows as
                        // groups times rows.
                        for (int a2 = 0; a2 <= (dtbl.Rows.Count - 1); a2++)
                        {
                            counter = Convert.ToString(dtbl.Rows[a2]["PC_CODE"]);
                            if (counterOts == counter && Convert.ToString(dtbl.Rows[a2]["TYP"]) == Convert.ToString(distinctValues.Rows[a1]["TYP"]))
                            {
                                // Leading zeros are stripped for display, so "000123" prints as
                                // "123" and an all-zero number prints blank.
                                sbItem.AppendLine("<tr><td>" + dtbl.Rows[a2]["BM_NO"].ToString().TrimStart('0') + "</td>");
                                sbItem.AppendLine("<td>" + dtbl.Rows[a2]["bmc_cacr"].ToString() + "</td>");
                                sbItem.AppendLine("<td>" + dtbl.Rows[a2]["OUC_DESC"] + "</td>");
                                sbItem.AppendLine("<td>" + dtbl.Rows[a2]["BMD_DATE"] + "</td>");                                   
                                // Angle brackets in the description are escaped so item text
                                // cannot break the table markup.
                                sbItem.AppendLine("<td>" + dtbl.Rows[a2]["PDC_DESC"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                                sbItem.AppendLine("<td>" + dtbl.Rows[a2]["qty"].ToString() + "</td>");                                
                                // Amounts are rounded to decimalCount places; with decimalCount 2,
                                // a gross of 12.5 shows as 12.50.
                                sbItem.AppendLine("<td style='text-align:right;'>" + Strings.FormatNumber(dtbl.Rows[a2]["gross"].ToString(), Convert.ToInt32(decimalCount)) + "</td>");
                                sbItem.AppendLine("<td style='text-align:right;'>" + Strings.FormatNumber(dtbl.Rows[a2]["dis"].ToString(), Convert.ToInt32(decimalCount)) + "</td>");
                                sbItem.AppendLine("<td style='text-align:right;'>" + Strings.FormatNumber(dtbl.Rows[a2]["net"].ToString(), Convert.ToInt32(decimalCount)) + "</td>");
                                sbItem.AppendLine("<td style='text-align:right;'>" + Strings.FormatNumber(dtbl.Rows[a2]["Refund"].ToString(), Convert.ToInt32(decimalCount)) + "</td>");
                                sbItem.AppendLine("<td>" + dtbl.Rows[a2]["USC_NAME"].ToString() + "</td></tr>");
                                sbItem.AppendLine("      <tr ><th colspan='11'></th></tr>");
                                // The net value is parsed again from its string. An empty or
                                // non-numeric net throws a FormatException, which aborts the whole
                                // report into the catch. For example, nets of 100.50 and 49.50
                                // give a group total of 150.00, and both amounts also feed
                                // grandTotal.
                                total1 = total1 + Convert.ToDecimal(dtbl.Rows[a2]["net"].ToString());
                                grandTotal = grandTotal + Convert.ToDecimal(dtbl.Rows[a2]["net"].ToString());


                            }
                        }
                    sbItem.AppendLine("      <tr ><th colspan='11'></th></tr>");
                        // The colspan of 8 covers Bill# through Disc, so the subtotal lands under
                        // the NetAmt column. The closing colspan of 2 fills Refund and User.
                        sbItem.AppendLine("<tr><th colspan='8' style='text-align:right;padding-top: .5em; padding-bottom: .5em;'>" + change.ToUpper() + " TOTAL: </th>");
                        sbItem.AppendLine("<th style='font-weight:bold;text-align:right;padding-top: .5em; padding-bottom: .5em;'>" + Strings.FormatNumber(total1, Convert.ToInt32(decimalCount)) + "</th>");
                    sbItem.AppendLine("<th colspan='2'></th></tr>"); 
                    sbItem.AppendLine("      <tr ><th colspan='11'></th></tr>");
                    }
                sbItem.AppendLine("      <tr ><th colspan='11'><div style='width:100%;border: 1px solid;'></div></th></tr>");
               
                    // The grand total is the sum of every net amount added inside the group loop.
                    sbItem.AppendLine("<tr><th colspan='8' style='text-align:right;padding-top: .5em; padding-bottom: .5em;'>Grand Total : </th>");
                    // grandTotal is a decimal summed from the same parsed net values as each
                    // subtotal, so it equals the sum of the printed group totals before rounding.
                    sbItem.AppendLine("<th style='width:20px;font-weight:bold;text-align:right;padding-top: .5em; padding-bottom: .5em;'>" + Strings.FormatNumber(grandTotal, Convert.ToInt32(decimalCount)) + "</th>");
                sbItem.AppendLine("<th colspan='2'></th>");
                    sbItem.AppendLine(" </tr>");

            }
            sbItem.AppendLine("        </tbody></table>");
            HtmlString = HtmlString.Replace("[item List]", sbItem.ToString());
            // DateTime.Today carries a midnight time, and its text form follows the server's
            // current culture.
            HtmlString = HtmlString.Replace("[PrintDate]", Convert.ToString(DateTime.Today));
            // A missing UserName or CounterName session entry makes ToString throw here, which
            // ends in the catch with no PDF.
            HtmlString = HtmlString.Replace("[user]", Session["UserName"].ToString());
            HtmlString = HtmlString.Replace("[counter]", Session["CounterName"].ToString());
            PDFGenerator objPDF = new PDFGenerator();
            string filePath = "Labbill_Bill.pdf";
            objPDF.SourceHtmlString = HtmlString;

            // Whether generation failed is read from ErrorString after the call, not from its
            // return value.
            objPDF.GenerateAndDownloadPdf(filePath, false, false);
            if (objPDF.ErrorString.Length > 0)
            {
                if (objPDF.DebugMode)
                {
                    FileStream  fs = null;
                    string tempFileName = "";
                    // The name uses a 12-hour clock with no AM/PM marker, so failures at the same
                    // clock time in the morning and evening of one day share a file and hit the
                    // append branch.
                    tempFileName = Server.MapPath("../Errorlog/") + "Labbill_Details_" + DateTime.Now.ToString("ddMMyyyyhhmmss") + ".html";
                    // A new file is created when none exists under that name; else the dump is
                    // appended to it.
                    if (!File.Exists(tempFileName))
                    {
                        fs = File.Create(tempFileName);
                    }
                    else
                    {
                        fs = new FileStream(tempFileName, FileMode.Append);
                    }
                    StreamWriter sw = new StreamWriter(fs);
                    sw.Write(HtmlString);
                    sw.Close();
                    fs.Dispose();
                }
                // This exception is thrown inside the try block, so the catch below logs it and
                // alerts the user; the caller never sees it.
                throw new System.Exception(objPDF.ErrorString);
            }
        }
        catch (Exception ex)
        {
            // Only the log keeps the exception message and source. The user sees just the fixed
            // alert text.
            objGenFun.AddToLogFile("Labbill_Details ; Method Name : " + MethodBase.GetCurrentMethod().Name + ", Exception Name: " + ex.Message + " Exception Source : " + ex.Source, null, "", "");
            objGenFun.RunScript(this, "alert('The counter bill could not be made.');", true);
        }
    }
}
