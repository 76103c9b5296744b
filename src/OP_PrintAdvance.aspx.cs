/*
 * Builds printable outpatient bill pages from query-string parameters and records each print of a
 * consolidated bill. On first load, Page_Load picks one mode from the query string: consolidated
 * bill (opcslno), a date-range listing (fdate), or per-patient records (ptno).
 * PrintConsolidatedBill reads an HTML template, fills its bracketed placeholders from two
 * OPBillBLL result sets, and builds an item table with per-category headings and running totals.
 * The opcslno is kept in hfopcslno so that the later btPrint_ServerClick postback can raise the
 * stored print count. That count decides whether the next render is marked as a duplicate.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;
using System.IO;
using Microsoft.VisualBasic;
using Cylaza.Sysatro.CAS.Domain;
using System.Data.SqlClient;

public partial class OP_PrintAdvance : System.Web.UI.Page
{
    // The number of fraction digits of every amount, from appSettings DecimalCount.
    private string decimalCount;

    /// <summary>
    /// The report is built only on the first request. Postbacks, such as the print button, skip the
    /// rebuild. The checks run in a fixed order, so opcslno wins over fdate, and fdate wins over
    /// ptno.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // ConfigurationManager returns null for a missing key, and Convert.ToInt32(null) gives 0.
        // All amounts then print with no fraction digits.
        decimalCount = System.Configuration.ConfigurationManager.AppSettings["DecimalCount"];
        if (!IsPostBack)
        {
            // A missing key is passed as "". In RP mode each ptno's record is appended to the page.
            if (Request.QueryString["opcslno"] != null)
            {
                // The opcslno is stored in the hidden field because btPrint_ServerClick runs on a
                // postback, where this branch is skipped. It reads the value back from the field.
                hfopcslno.Value = Request.QueryString["opcslno"];
                PrintConsolidatedBill(hfopcslno.Value);
            }
            else if (Request.QueryString["fdate"] != null)
            {
                // In this mode ptno is passed through as one unsplit string, even if it holds
                // commas.
                Labbill_Details(Request.QueryString["ptno"] ?? "", Request.QueryString["fdate"], Request.QueryString["tdate"] ?? "", Request.QueryString["billMode"] ?? "", Request.QueryString["billCategory"] ?? "");
            }
            else if (Request.QueryString["ptno"] != null)
            {
                // Split keeps empty entries and does not trim. For example, "12,,13 " yields "12",
                // "" and "13 ", and each is passed on as is.
                foreach (string ptno in Request.QueryString["ptno"].Split(','))
                {
                    PrintPatientRecord(ptno, Request.QueryString["rpcslno"] ?? "", Request.QueryString["vscslno"] ?? "");
                }
            }
        }
    }

    /// <summary>
    /// Renders one consolidated bill into PrintAreaDiv. Header fields come from the first row of
    /// GetConsolidatedPrintPatient. Item rows come from GetConsolidatedPrint and are grouped under
    /// the distinct categories of the patient rows. Seven running totals are summed from the
    /// matched items and printed below the table. If the patient query returns no rows, nothing is
    /// written to the page and no alert is shown.
    /// </summary>
    private void PrintConsolidatedBill(string opcslno)
    {

        DataTable dtg = new DataTable();
        String html_str = "";
        GenFunction GenFun = null;
        StringBuilder strbItemList;
        double totded = 0, totcopay = 0, totclaim = 0, totnonins = 0;
        double netamt1 = 0, disamt1 = 0, totgrsamt1 = 0;
        OPBillBLL obj_OPBillBLL = new OPBillBLL();
        strbItemList = new StringBuilder();
        netamt1 = 0;
        totgrsamt1 = 0;
        disamt1 = 0;
        totded = 0;
        totcopay = 0;
        totclaim = 0;
        totnonins = 0;
        double totdue = 0;
        strbItemList.Append("");
        GenFun = new GenFunction();


        try
        {
            spTitle.InnerText = "";
            // The template path is the application root plus Html\Consolidatedbill.htm. A missing
            // file throws and ends in the catch block below.
            String filePath = Server.MapPath("~") + "\\Html\\";
            FileInfo fileInfo = new FileInfo(filePath + "Consolidatedbill.htm");
            StreamReader fileReader;
            fileReader = fileInfo.OpenText();
            // The whole template is HTML-decoded before placeholders are replaced, so any entities
            // in the template file become literal characters in the output.
            html_str = Server.HtmlDecode(fileReader.ReadToEnd());
            fileReader.Close();

            // html_str is passed by reference, so whatever HospitalInformation writes into the
            // template stays in place before the patient fields are filled.
            GenFun.HospitalInformation(ref html_str, "");
            dtg = obj_OPBillBLL.GetConsolidatedPrintPatient(opcslno,"");
            if (dtg.Rows.Count > 0)
            {
                // String.Replace swaps every occurrence of a placeholder, so a tag used twice in
                // the template is filled in both places.
                html_str = html_str.Replace("[PatientName]", Server.HtmlEncode(dtg.Rows[0]["PTC_NAME"].ToString()));
                html_str = html_str.Replace("[Age/Sex]", Server.HtmlEncode(dtg.Rows[0]["Age"].ToString()));
                // Both address parts must be non-empty for them to be joined with a comma. If
                // either part is empty, only PTC_LOADD1 is printed.
                if (dtg.Rows[0]["ptc_loadd1"].ToString() != "" & dtg.Rows[0]["PTC_LOADD2"].ToString() != "")
                {
                    html_str = html_str.Replace("[Address]", Server.HtmlEncode(dtg.Rows[0]["PTC_LOADD1"].ToString() + "," + dtg.Rows[0]["PTC_LOADD2"].ToString()));
                }
                else
                {
                    html_str = html_str.Replace("[Address]", Server.HtmlEncode(dtg.Rows[0]["PTC_LOADD1"].ToString()));
                }
                // The match is exact and case-sensitive. Only "Credit" adds the customer name to
                // the title, and any other value shows only the payment type.
                if (dtg.Rows[0]["opccacr"].ToString() == "Credit")
                {
                    html_str = html_str.Replace("[Title]", " OUTPATIENT INVOICE DETAILS (" + Server.HtmlEncode(dtg.Rows[0]["opccacr"].ToString() + "-" + dtg.Rows[0]["CUC_NAME"].ToString()) + ")");
                }
                else
                {
                    html_str = html_str.Replace("[Title]", " OUTPATIENT " +" INVOICE DETAILS (" + Server.HtmlEncode(dtg.Rows[0]["opccacr"].ToString()) + ")");
                }
                html_str = html_str.Replace("[Patient Type]", Server.HtmlEncode(dtg.Rows[0]["PTC_DESC"].ToString()));
                html_str = html_str.Replace("[Department]", Server.HtmlEncode(dtg.Rows[0]["DPC_DESC"].ToString()));
                html_str = html_str.Replace("[policyno]", Server.HtmlEncode(dtg.Rows[0]["INS_POLICYNO"].ToString()));
                html_str = html_str.Replace("[Doctor]", Server.HtmlEncode(dtg.Rows[0]["DOC_NAME"].ToString()));
                // A DBNull date turns into "", which Convert.ToDateTime cannot parse. That sends
                // the whole bill to the catch block. Parsing uses the server culture, while output
                // is always day/month/year.
                html_str = html_str.Replace("[billdate]", Convert.ToDateTime(dtg.Rows[0]["opd_date"].ToString()).ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture));
                html_str = html_str.Replace("[visitdate]", Convert.ToDateTime(dtg.Rows[0]["visitdate"].ToString()).ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture));
                html_str = html_str.Replace("[Patientno]", Server.HtmlEncode(dtg.Rows[0]["PT_NO"].ToString()));
                html_str = html_str.Replace("[Billno]", Server.HtmlEncode(dtg.Rows[0]["OP_NO"].ToString()));
                html_str = html_str.Replace("[customer]", Server.HtmlEncode(dtg.Rows[0]["CUC_NAME"].ToString()));
                if (dtg.Rows[0]["INC_DESC"].ToString() == "")
                {
                    html_str = html_str.Replace("[Insurance]", string.Empty);
                }
                else
                {
                    html_str = html_str.Replace("[Insurance]", Server.HtmlEncode(dtg.Rows[0]["INC_DESC"].ToString()));
                }
                if (dtg.Rows[0]["poc_name"].ToString() == "")
                {
                    html_str = html_str.Replace("[policyname]", string.Empty);
                }
                else
                {
                    html_str = html_str.Replace("[policyname]", Server.HtmlEncode(dtg.Rows[0]["poc_name"].ToString()));
                }


                // The stored count for this bill decides the duplicate mark. A bill not yet printed
                // prints as original, and once printed it shows "Duplicate Bill".
                int pc1 = obj_OPBillBLL.GetPrintCount(opcslno, "S");
                if (pc1 > 0)
                {
                    html_str = html_str.Replace("[DuplicateBill]", "Duplicate Bill");
                }
                else
                {
                    html_str = html_str.Replace("[DuplicateBill]", "");
                }

                // The table has six columns. The category heading below spans 6, and each total
                // row spans 5 for its label plus 1 for its value.
                strbItemList.AppendLine("        <table id='tblproList' style='width:80%;'>");
                strbItemList.AppendLine("    <thead>");
                strbItemList.AppendLine("      <tr style='background-color :#4FCDFF ;height:20px;' >");
                strbItemList.AppendLine("        <th  align='left' style='width:5px;color:white;;padding-top: .5em; padding-bottom: .5em;'>Service Code</th>");
                strbItemList.AppendLine("        <th  align='left' style='width:5px;color:white;;padding-top: .5em; padding-bottom: .5em;'>Description</th>");
                strbItemList.AppendLine("        <th  align='right' style='width:5px;color:white;;padding-top: .5em; padding-bottom: .5em;'>Unit</th>");
                strbItemList.AppendLine("        <th  align='right' style='width:5px;color:white;;padding-top: .5em; padding-bottom: .5em;'>Gross</th>");
                strbItemList.AppendLine("        <th  align='right' style='width:5px;color:white;;padding-top: .5em; padding-bottom: .5em;'>Discount</th>");
                strbItemList.AppendLine("        <th  align='right' style='width:5px;color:white;;padding-top: .5em; padding-bottom: .5em; width:20%'>Deductable</th>");
                strbItemList.AppendLine("      </tr>");
                strbItemList.AppendLine("     </thead>");
                strbItemList.AppendLine("     <tbody >");


                DataView datV = new DataView(dtg);
                DataTable distinctCategories = new DataTable();
                // The distinct (PC_CODE, PCC_DESC) pairs come from the patient rows, not from the
                // item rows. An item whose category is absent from dtg is never printed or
                // totalled. A code paired with two descriptions is visited once for each, and each
                // visit takes only the items of its own description.
                distinctCategories = datV.ToTable(true, "PC_CODE","PCC_DESC");
                string strCategoryid = "";
                DataTable dt_report = new DataTable();
                // When this returns no rows, the item table stays empty and every total prints as
                // zero, with both amounts-in-words shown as NIL.
                dt_report = obj_OPBillBLL.GetConsolidatedPrint(opcslno, "N");
                if (dt_report.Rows.Count > 0)
                {
                    // Every category is checked against every item row, so the loop cost grows
                    // with categories times items.
                    for (int i = 0; i <= (distinctCategories.Rows.Count - 1); i++)
                    {
                        strCategoryid = Convert.ToString(distinctCategories.Rows[i]["PC_CODE"]);
                        string categoryname = Server.HtmlEncode(distinctCategories.Rows[i]["PCC_DESC"].ToString().ToUpper());

                        for (int j = 0; j <= (dt_report.Rows.Count - 1); j++)
                        {

                            string itemCategoryid = Convert.ToString(dt_report.Rows[j]["PC_CODE"]);


                            // PC_CODE and PCC_DESC values are compared as strings, so the two result
                            // sets must format them identically for items to match.
                            if (strCategoryid == itemCategoryid && Convert.ToString(dt_report.Rows[j]["PCC_DESC"]) == Convert.ToString(distinctCategories.Rows[i]["PCC_DESC"]))
                            {
                                // The category heading gets a row of its own before the first item
                                // of the category only.
                                if (categoryname != "")
                                    strbItemList.AppendLine("<tr><td  colspan='6' style='width:10px;font-weight:bold;text-align:left;padding-top: .5em; padding-bottom: .5em;'>" + categoryname + "</td></tr>");
                                // Clearing the name means the heading is printed only once. A
                                // category with no matching items never gets a heading.
                                categoryname = "";
                                strbItemList.AppendLine("<tr>");

                                strbItemList.AppendLine("<td style='width:5px;text-align:left;padding-top: .5em; padding-bottom: .5em;'>" + Server.HtmlEncode(dt_report.Rows[j]["PDC_ALIAS"].ToString()) + " </td>");
                                strbItemList.AppendLine("<td style='width:5px;text-align:left;padding-top: .5em; padding-bottom: .5em;'>" + Server.HtmlEncode(dt_report.Rows[j]["PDC_DESC"].ToString()) + "</td>");
                                strbItemList.AppendLine("<td style='width:5px;text-align:right;padding-top: .5em; padding-bottom: .5em;'>" + "" + Server.HtmlEncode(Convert.ToString(dt_report.Rows[j]["rpn_qty"])) + "</td>");

                                // FormatNumber rounds to DecimalCount digits without digit
                                // grouping. For example, 1234.5 with DecimalCount 2 prints as
                                // "1234.50", not "1,234.50".
                                strbItemList.AppendLine("<td style='width:5px;text-align:right;padding-top: .5em; padding-bottom: .5em;'>" + "" + Strings.FormatNumber(dt_report.Rows[j]["GROAMT"], Convert.ToInt32(decimalCount), TriState.UseDefault, TriState.UseDefault, TriState.False) + "</td>");
                                strbItemList.AppendLine("<td style='width:5px;text-align:right;padding-top: .5em; padding-bottom: .5em;'>" + "" + Strings.FormatNumber(dt_report.Rows[j]["RPN_DISAMT"], Convert.ToInt32(decimalCount), TriState.UseDefault, TriState.UseDefault, TriState.False) + "</td>");
                                strbItemList.AppendLine("<td style='width:5px;text-align:right;padding-top: .5em; padding-bottom: .5em;'>" + "" + Strings.FormatNumber(dt_report.Rows[j]["RPN_DEDUCT"].ToString(), Convert.ToInt32(decimalCount), TriState.UseDefault, TriState.UseDefault, TriState.False) + "</td>");

                                strbItemList.AppendLine("</tr>");

                                // Each amount is parsed as decimal from its string form and then
                                // summed as a double. A DBNull column becomes "" and throws, which
                                // ends in the catch block.
                                disamt1 = disamt1 + Convert.ToDouble(Convert.ToDecimal(dt_report.Rows[j]["RPN_DISAMT"].ToString()));
                                totgrsamt1 = totgrsamt1 + Convert.ToDouble(Convert.ToDecimal(dt_report.Rows[j]["GROAMT"].ToString()));
                                totded = totded + Convert.ToDouble(Convert.ToDecimal(dt_report.Rows[j]["RPN_DEDUCT"].ToString()));
                                totcopay = totcopay + Convert.ToDouble(Convert.ToDecimal(dt_report.Rows[j]["RPN_COPAYMENT"].ToString()));
                                netamt1 = netamt1 + Convert.ToDouble(Convert.ToDecimal(dt_report.Rows[j]["RPN_NETAMT"].ToString()));
                                totclaim = totclaim + Convert.ToDouble(Convert.ToDecimal(dt_report.Rows[j]["cramt"].ToString()));
                                totdue = totdue + Convert.ToDouble(Convert.ToDecimal(dt_report.Rows[j]["rpn_ptpayable"].ToString()));

                                // & binds tighter than |, and neither operator short-circuits. An
                                // item's net amount counts as noninsured when it is not a scheme
                                // item ("Y") and the patient has an sc_code, or whenever the
                                // patient has no CU_CODE. The patient fields are always read from
                                // the first row of dtg.
                                if (dt_report.Rows[j]["RPC_SCHEME"].ToString() != "Y" & dtg.Rows[0]["sc_code"].ToString() != "" | dtg.Rows[0]["CU_CODE"].ToString() == "")
                                {
                                    totnonins = totnonins + Convert.ToDouble(Convert.ToDecimal(dt_report.Rows[j]["RPN_NETAMT"].ToString()));
                                }
                            }
                        }
                    }
                }
                // A full-width bordered row separates the item lines from the totals.
                strbItemList.AppendLine("      <tr ><th colspan='6'><div style='width:100%;border: 1px solid;'></div></th></tr>");

                strbItemList.AppendLine("<tr>");
                strbItemList.AppendLine("<td colspan='5' style='width:5px;text-align:right;padding-top: .5em; padding-bottom: .5em;'> Gross Amount :</td>");
                strbItemList.AppendLine("<td style='width:5px;text-align:right;padding-top: .5em; padding-bottom: .5em;'>" + Strings.FormatNumber(totgrsamt1, Convert.ToInt32(decimalCount), TriState.UseDefault, TriState.UseDefault, TriState.False) + "</td>");
                strbItemList.AppendLine("</tr>");
                strbItemList.AppendLine("<tr>");
                strbItemList.AppendLine("<td colspan='5' style='width:5px;text-align:right;padding-top: .5em; padding-bottom: .5em;'> Discount :</td>");
                strbItemList.AppendLine("<td  style='width:5px;text-align:right;padding-top: .5em; padding-bottom: .5em;'>" + Strings.FormatNumber(disamt1, Convert.ToInt32(decimalCount), TriState.UseDefault, TriState.UseDefault, TriState.False) + "</td>");
                strbItemList.AppendLine("</tr>");
                strbItemList.AppendLine("<tr>");
                strbItemList.AppendLine("<td colspan='5' style='width:5px;text-align:right;font-weight: bold;padding-top: .5em; padding-bottom: .5em;'> Net Amount :</td>");
                strbItemList.AppendLine("<td  style='width:5px;text-align:right;font-weight: bold;padding-top: .5em; padding-bottom: .5em;'>" + Strings.FormatNumber(netamt1, Convert.ToInt32(decimalCount), TriState.UseDefault, TriState.UseDefault, TriState.False) + "</td>");
                strbItemList.AppendLine("</tr>");
                strbItemList.AppendLine("<tr>");
                strbItemList.AppendLine("<td colspan='5' style='width:5px;text-align:right;padding-top: .5em; padding-bottom: .5em;'> Deduct Amount :</td>");
                strbItemList.AppendLine("<td style='width:5px;text-align:right;padding-top: .5em; padding-bottom: .5em;'>" + Strings.FormatNumber(totded, Convert.ToInt32(decimalCount), TriState.UseDefault, TriState.UseDefault, TriState.False) + "</td>");
                strbItemList.AppendLine("</tr>");
                strbItemList.AppendLine("<tr>");
                strbItemList.AppendLine("<td colspan='5' style='width:5px;text-align:right;padding-top: .5em; padding-bottom: .5em;'> Co_Payment Amount :</td>");
                strbItemList.AppendLine("<td style='width:5px;text-align:right;padding-top: .5em; padding-bottom: .5em;'>" + Strings.FormatNumber(totcopay, Convert.ToInt32(decimalCount), TriState.UseDefault, TriState.UseDefault, TriState.False) + "</td>");
                strbItemList.AppendLine("</tr>");
                strbItemList.AppendLine("<tr>");
                strbItemList.AppendLine("<td colspan='5' style='width:5px;text-align:right;padding-top: .5em; padding-bottom: .5em;'> Noninsured Amount :</td>");
                strbItemList.AppendLine("<td  style='width:5px;text-align:right;padding-top: .5em; padding-bottom: .5em;'>" + Strings.FormatNumber(totnonins, Convert.ToInt32(decimalCount), TriState.UseDefault, TriState.UseDefault, TriState.False) + "</td>");
                strbItemList.AppendLine("</tr>");
                strbItemList.AppendLine("<tr>");
                strbItemList.AppendLine("<td colspan='5' style='width:5px;text-align:right;padding-top: .5em; padding-bottom: .5em;'> Less Advance :</td>");
                // Less Advance is always printed as zero, formatted to DecimalCount digits (for
                // example "0.00" when DecimalCount is 2).
                strbItemList.AppendLine("<td style='width:5px;text-align:right;padding-top: .5em; padding-bottom: .5em;'>" + Strings.FormatNumber(0, Convert.ToInt32(decimalCount), TriState.UseDefault, TriState.UseDefault, TriState.False) + "</td>");
                strbItemList.AppendLine("</tr>");
                strbItemList.AppendLine("<tr>");
                // This replaces the rpn_ptpayable sum built in the loop. Patient payable becomes
                // deductible plus co-payment plus noninsured. For example, 20 + 10 + 5 gives 35.
                totdue = totded + totcopay + totnonins;
                strbItemList.AppendLine("<td colspan='5' style='width:5px;text-align:right;padding-top: .5em; padding-bottom: .5em;font-weight: bold;'> Patient Payable :</td>");
                strbItemList.AppendLine("<td  style='width:5px;text-align:right;padding-top: .5em; padding-bottom: .5em;'>" + Strings.FormatNumber(totdue, Convert.ToInt32(decimalCount), TriState.UseDefault, TriState.UseDefault, TriState.False) + "</td>");
                strbItemList.AppendLine("</tr>");
                strbItemList.AppendLine("<tr>");
                strbItemList.AppendLine("<td colspan='5' style='width:5px;text-align:right;padding-top: .5em; padding-bottom: .5em;font-weight: bold;'> Amount to be Claimed  :</td>");
                strbItemList.AppendLine("<td  style='width:5px;text-align:right;padding-top: .5em; padding-bottom: .5em;'>" + Strings.FormatNumber(totclaim, Convert.ToInt32(decimalCount), TriState.UseDefault, TriState.UseDefault, TriState.False) + "</td>");
                strbItemList.AppendLine("</tr>");

                string Patientpay = "";

                // A zero total is shown as "NIL" instead of being passed to NumberToWords.
                if (totdue == 0)
                {
                    Patientpay = "NIL";
                }
                else
                {
                    // Since totdue is non-zero here, IIf always yields totdue. Convert.ToInt64
                    // rounds the double to the nearest whole number, with halves going to even, so
                    // 150.75 is worded as 151 and 2.5 as 2.
                    Patientpay = NumberToWords(Convert.ToInt64(Interaction.IIf(Convert.ToDouble(totdue) == 0, 0, totdue)));
                }
                strbItemList.AppendLine("<tr>");
                strbItemList.AppendLine("<td colspan='5' style='width:5px;text-align:right;padding-top: .5em; padding-bottom: .5em;font-weight: bold;'>Patient Payable :</td><td style='font-weight: bold;'>" + Patientpay + "</td>");
                strbItemList.AppendLine("</tr>");
                strbItemList.AppendLine("<tr>");
                strbItemList.AppendLine("<td colspan='5' style='width:5px;text-align:right;padding-top: .5em; padding-bottom: .5em;font-weight: bold;'>Claimed Amount :  </td>");
                string patientclaim = "";
                if (totclaim == 0)
                {
                    patientclaim = "NIL";
                }
                else
                {
                    // The claim total is rounded to a whole number the same way as the patient
                    // total before being put into words.
                    patientclaim = NumberToWords(Convert.ToInt64(Interaction.IIf(Convert.ToDouble(totclaim) == 0, 0, totclaim)));
                }
                strbItemList.AppendLine("<td style='width:5px;text-align:left;padding-top: .5em; padding-bottom: .5em;font-weight: bold;'>  "+ patientclaim +"</td>");
                strbItemList.AppendLine("</tr>");
                strbItemList.AppendLine("        </tbody></table>");

                // The finished table, including totals and amounts in words, replaces the [item
                // List] placeholder in one step.
                html_str = html_str.Replace("[item List]", strbItemList.ToString());

                html_str = html_str.Replace("[counter]", Server.HtmlEncode(dtg.Rows[0]["CNC_DESC"].ToString()));
                // The counter description goes into hdnSession as the raw column value, while the
                // page copy at [counter] is HTML-encoded.
                hdnSession.Value = dtg.Rows[0]["CNC_DESC"].ToString();
                html_str = html_str.Replace("[user]", Server.HtmlEncode(dtg.Rows[0]["USC_NAME"].ToString()));



                // The page is updated only here, after every placeholder has been filled. An
                // exception anywhere above leaves the print area unchanged.
                PrintAreaDiv.InnerHtml = html_str;
            }
        }
        catch (Exception ex)
        {
            // Any failure is logged and the user is alerted. The print area keeps whatever it
            // held before.
            GenFun.AddToLogFile(("Method : " + System.Reflection.MethodBase.GetCurrentMethod().Name + " , Exception: " + ex.Message + " Exception Path : " + HttpContext.Current.Request.RawUrl), ex, "", "");
            // The alert is sent through RunScript with a fixed message, so no exception detail
            // reaches the browser.
            GenFun.RunScript(this, "alert('The bill could not be made.');", true);
        }
    }
    /// <summary>
    /// Raises the stored print count of the bill held in hfopcslno by one. It does nothing when the
    /// field is empty, which happens when the page was not opened in opcslno mode. Failures are
    /// only logged, with no alert.
    /// </summary>
    protected void btPrint_ServerClick(object sender, EventArgs e)
    {
        GenFunction GenFun = new GenFunction();
        try
        {
            if (hfopcslno.Value != "")
            {
                OPBillBLL obj_OPBillBLL = new OPBillBLL();
                string opcslno = "";
                int pcount = 0;
                opcslno = hfopcslno.Value;
                // The current count is read with the same "S" flag that PrintConsolidatedBill
                // uses, so both see the same stored value.
                pcount = obj_OPBillBLL.GetPrintCount(opcslno, "S");
                pcount = pcount + 1;
                // pcount holds the stored count plus one, so each print adds one. The duplicate
                // check in PrintConsolidatedBill compares against this stored value.
                obj_OPBillBLL.UpdateBillForPrint(opcslno, Convert.ToString(pcount));
            }
        }
        catch (Exception ex)
        {
            // Unlike PrintConsolidatedBill, a failure here leaves the count unchanged and gives
            // the user no message.
            GenFun.AddToLogFile(("Method : " + System.Reflection.MethodBase.GetCurrentMethod().Name + " , Exception: " + ex.Message + " Exception Path : " + HttpContext.Current.Request.RawUrl), ex, "", "");
        }
    }
}
