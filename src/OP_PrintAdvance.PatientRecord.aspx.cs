/*
 * Builds a printable outpatient record for one patient and also spells money amounts in words.
 * PrintPatientRecord reads an HTML template from the site's Html folder and fills its bracketed
 * placeholders with HTML-encoded values from the first patient row and the first insurance row. It
 * then either puts the result into the page's print area or streams it as an inline PDF, and marks
 * the record as printed. The PDF choice, the Mode request value and the session user name steer
 * the output. NumberToWords stands alone: it spells an amount using Thousand, Lakh and Crore
 * groups, and adds currency and coin words from a currency table when there are paise.
 */
using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Data;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Datamate.Mediware.PdfGenerator;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

public partial class OP_PrintAdvance : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// ptno, rpcslno and vscslno all go to GetPatientById, and only its first row is used. With no
    /// matching row nothing is rendered and UpdateRecordPrint is not called. An empty vscslno, the
    /// default, leaves the token and doctor placeholders untouched.
    /// </summary>
    private void PrintPatientRecord(string ptno, string rpcslno, string vscslno = "")
    {
        DataTable dtPatientStudent = new DataTable();
        DataTable dtLoadInsurance = new DataTable();
        string strHTMLContent = "";
        GenFunction objGenFun = new GenFunction();
        Datamate.Mediware.CAS.Domain.RegistrationBLL objBll = new Datamate.Mediware.CAS.Domain.RegistrationBLL();
        Datamate.Mediware.CAS.Domain.PatientBLL objPatient = new Datamate.Mediware.CAS.Domain.PatientBLL();
        StringBuilder strPatientDetails = new StringBuilder();
        string strPDF = "";
        strPatientDetails.Append("");
        try
        {
            // Clears the page title and moves the print border and toolbar to the top, so the
            // printed record starts at the top of the page.
            spTitle.InnerText = "";
            title.Visible = false;
            objGenFun.RunScript(this, "$('#PGBorder').css('margin-top','0px');", true);
            objGenFun.RunScript(this, "$('#divTools').css('top','0px');", true);
            // The template is "<application root>\Html\OPPatientRecord.html". If the file is
            // missing, the exception lands in the catch below and the user sees the alert.
            string htmlFilePath = Server.MapPath("~") + "\\Html\\";
            FileInfo fileInfo = new FileInfo(htmlFilePath + "OPPatientRecord.html");
            StreamReader rd = fileInfo.OpenText();
            // The whole template is HTML-decoded before any values go in. The values added later
            // are HTML-encoded, so patient data shows as text and cannot add markup.
            strHTMLContent = Server.HtmlDecode(rd.ReadToEnd());
            rd.Close();
            // The PDF switch is on when the template carries this marker comment anywhere, its
            // very start included.
            if (strHTMLContent.IndexOf("<!--PDFFORMAT=Y-->") >= 0)
                strPDF = "Y";
            else
                strPDF = "N";

            // HospitalInformation gets the template by reference, so whatever it rewrites is kept
            // for the patient replacements below.
            objGenFun.HospitalInformation(ref strHTMLContent, "");
            // Only Rows[0] of this table is read below, even if the filters match several rows.
            dtPatientStudent = objBll.GetPatientById(ptno, "", "", rpcslno, "", vscslno);
            // Insurance is looked up by patient number alone, and only the first row's INSCOMPANY
            // is shown.
            dtLoadInsurance = objPatient.LoadInsuranceDetails(ptno, "", "");

            // Replace is case-sensitive and replaces every occurrence. A placeholder that no
            // branch fills, such as "[sex]" for an unknown code, stays in the output as literal
            // text.
            if (dtPatientStudent.Rows.Count > 0)
            {
                strHTMLContent = strHTMLContent.Replace("[PATIENTID]", HttpUtility.HtmlEncode(dtPatientStudent.Rows[0]["PT_NO"].ToString()));
                // When FIRSTNAME is empty the name falls back to PTC_PTNAME. The parts are joined
                // with three spaces and all but the title are upper-cased, for example "Mr   A   B
                // C".
                if (dtPatientStudent.Rows[0]["FIRSTNAME"].ToString() == "")
                    strHTMLContent = strHTMLContent.Replace("[PatientName]", HttpUtility.HtmlEncode(dtPatientStudent.Rows[0]["PTC_TITLE"].ToString() + "   " + dtPatientStudent.Rows[0]["PTC_PTNAME"].ToString().ToUpper() + "   " + dtPatientStudent.Rows[0]["PtMiddleName"].ToString().ToUpper() + "   " + dtPatientStudent.Rows[0]["PtLastName"].ToString().ToUpper()));
                else
                    strHTMLContent = strHTMLContent.Replace("[PatientName]", HttpUtility.HtmlEncode(dtPatientStudent.Rows[0]["PTC_TITLE"].ToString() + "   " + dtPatientStudent.Rows[0]["FIRSTNAME"].ToString().ToUpper() + "   " + dtPatientStudent.Rows[0]["PtMiddleName"].ToString().ToUpper() + "   " + dtPatientStudent.Rows[0]["PtLastName"].ToString().ToUpper()));

                // Conversions.ToDate parses the column's text, so an empty or unparsable
                // registration date throws, and the catch below abandons the whole print.
                strHTMLContent = strHTMLContent.Replace("[DateofRegistration]", objGenFun.GetDateString(Conversions.ToDate(dtPatientStudent.Rows[0]["PTD_DATE"].ToString()), "dd/MM/yyyy"));
                strHTMLContent = strHTMLContent.Replace("[Bloodgroup]", HttpUtility.HtmlEncode(dtPatientStudent.Rows[0]["BLGROUP"].ToString()));
                // Only the codes M, F, T and O are mapped. Any other value, an empty one included,
                // leaves "[sex]" in the template.
                if (dtPatientStudent.Rows[0]["PTC_SEX"].ToString() == "M")
                {
                    strHTMLContent = strHTMLContent.Replace("[sex]", "Male");
                }
                else if (dtPatientStudent.Rows[0]["PTC_SEX"].ToString() == "F")
                {
                    strHTMLContent = strHTMLContent.Replace("[sex]", "Female");
                }
                else if (dtPatientStudent.Rows[0]["PTC_SEX"].ToString() == "T")
                {
                    strHTMLContent = strHTMLContent.Replace("[sex]", "Transgender");
                }
                else if (dtPatientStudent.Rows[0]["PTC_SEX"].ToString() == "O")
                {
                    strHTMLContent = strHTMLContent.Replace("[sex]", "Others");
                }
                // These hidden fields keep the patient number and age in years on the page, so
                // they go back with any postback.
                hidNewChildptno.Value = ptno;
                hidChildPatientAge.Value = dtPatientStudent.Rows[0]["ptn_yearage"].ToString();
                strHTMLContent = strHTMLContent.Replace("[Nationality]", HttpUtility.HtmlEncode(dtPatientStudent.Rows[0]["PTC_NATIONALITY"].ToString()));
                strHTMLContent = strHTMLContent.Replace("[DOB]", objGenFun.GetDateString(Conversions.ToDate(dtPatientStudent.Rows[0]["PTD_DOB"].ToString()), "dd/MM/yyyy") + "  ");
                strHTMLContent = strHTMLContent.Replace("[YRS]", HttpUtility.HtmlEncode(dtPatientStudent.Rows[0]["PTN_YEARAGE"].ToString()));
                strHTMLContent = strHTMLContent.Replace("[MONTH]", HttpUtility.HtmlEncode(dtPatientStudent.Rows[0]["PTN_MONTHAGE"].ToString()));
                strHTMLContent = strHTMLContent.Replace("[Day]", HttpUtility.HtmlEncode(dtPatientStudent.Rows[0]["PTN_DAYAGE"].ToString()));

                // Token and doctor are filled only when a visit serial number was passed in.
                // Otherwise "[Token]" and "[Doctor]" keep their template text.
                if ((vscslno ?? "") != "")
                {
                    if (!Information.IsDBNull(dtPatientStudent.Rows[0]["TOKENNO"].ToString()))
                    {
                        strHTMLContent = strHTMLContent.Replace("[Token]", HttpUtility.HtmlEncode(dtPatientStudent.Rows[0]["TOKENNO"].ToString()));
                    }
                    else
                    {
                        strHTMLContent = strHTMLContent.Replace("[Token]", "");
                    }
                    if (!Information.IsDBNull(dtPatientStudent.Rows[0]["DOCTORNAME"].ToString()))
                    {
                        strHTMLContent = strHTMLContent.Replace("[Doctor]", HttpUtility.HtmlEncode(dtPatientStudent.Rows[0]["DOCTORNAME"].ToString()));
                    }
                    else
                    {
                        strHTMLContent = strHTMLContent.Replace("[Doctor]", "");
                    }
                }
                strHTMLContent = strHTMLContent.Replace("[Age]", HttpUtility.HtmlEncode(dtPatientStudent.Rows[0]["PtAge"].ToString()));
                // The raw column value is tested here, so a missing visit time gives an empty
                // field instead of a failed date conversion.
                if (!Information.IsDBNull(dtPatientStudent.Rows[0]["VISITDATETIME"]))
                {
                    strHTMLContent = strHTMLContent.Replace("[VISITDATE]", objGenFun.GetDateString(Conversions.ToDate(dtPatientStudent.Rows[0]["VISITDATETIME"]), "dd/MM/yyy hh:mm:ss tt"));
                }
                else
                {
                    strHTMLContent = strHTMLContent.Replace("[VISITDATE]", "");
                }
                strHTMLContent = strHTMLContent.Replace("[VISITTYPE]", HttpUtility.HtmlEncode(dtPatientStudent.Rows[0]["VISIttype"].ToString()));
                strHTMLContent = strHTMLContent.Replace("[PTDDATE]", objGenFun.GetDateString(Conversions.ToDate(dtPatientStudent.Rows[0]["PTD_DATE"].ToString()), "dd/MM/yyy hh:mm:ss tt"));
                strHTMLContent = strHTMLContent.Replace("[Marital]", HttpUtility.HtmlEncode(dtPatientStudent.Rows[0]["MARRITALSTATUS"].ToString()));
                strHTMLContent = strHTMLContent.Replace("[Pobox]", HttpUtility.HtmlEncode(dtPatientStudent.Rows[0]["PTC_LOADD1"].ToString()));
                strHTMLContent = strHTMLContent.Replace("[Emarites]", HttpUtility.HtmlEncode(dtPatientStudent.Rows[0]["PTC_LOADD2"].ToString()));

                strHTMLContent = strHTMLContent.Replace("[Address1]", HttpUtility.HtmlEncode(dtPatientStudent.Rows[0]["PTC_LOADD1"].ToString()));
                strHTMLContent = strHTMLContent.Replace("[Address2]", HttpUtility.HtmlEncode(dtPatientStudent.Rows[0]["PTC_LOADD2"].ToString()));
                strHTMLContent = strHTMLContent.Replace("[Address3]", HttpUtility.HtmlEncode(dtPatientStudent.Rows[0]["PTC_LOADD3"].ToString()));
                strHTMLContent = strHTMLContent.Replace("[Address4]", HttpUtility.HtmlEncode(dtPatientStudent.Rows[0]["PTC_LOADD4"].ToString()));
                strHTMLContent = strHTMLContent.Replace("[Father]", HttpUtility.HtmlEncode(dtPatientStudent.Rows[0]["PTC_FATHERNAME"].ToString()));
                strHTMLContent = strHTMLContent.Replace("[Resno]", HttpUtility.HtmlEncode(dtPatientStudent.Rows[0]["PTC_LOPHONE"].ToString()));
                strHTMLContent = strHTMLContent.Replace("[Mobileno]", HttpUtility.HtmlEncode(dtPatientStudent.Rows[0]["PTC_MOBILE"].ToString()));
                strHTMLContent = strHTMLContent.Replace("[City]", HttpUtility.HtmlEncode(dtPatientStudent.Rows[0]["REGION"].ToString()));
                strHTMLContent = strHTMLContent.Replace("[Fax]", HttpUtility.HtmlEncode(dtPatientStudent.Rows[0]["FAX"].ToString()));
                strHTMLContent = strHTMLContent.Replace("[Email]", HttpUtility.HtmlEncode(dtPatientStudent.Rows[0]["PTC_EMAIL"].ToString()));
                strHTMLContent = strHTMLContent.Replace("[Namekin]", HttpUtility.HtmlEncode(dtPatientStudent.Rows[0]["NextOfKin"].ToString()));
                strHTMLContent = strHTMLContent.Replace("[phone]", HttpUtility.HtmlEncode(dtPatientStudent.Rows[0]["PRPHONE"].ToString()));
                strHTMLContent = strHTMLContent.Replace("[Relation]", HttpUtility.HtmlEncode(dtPatientStudent.Rows[0]["KINRELATION"].ToString()));
                strHTMLContent = strHTMLContent.Replace("[Religion]", HttpUtility.HtmlEncode(dtPatientStudent.Rows[0]["RELIGION"].ToString()));
                strHTMLContent = strHTMLContent.Replace("[Occupation]", HttpUtility.HtmlEncode(dtPatientStudent.Rows[0]["Occupation"].ToString()));
                strHTMLContent = strHTMLContent.Replace("[Designation]", HttpUtility.HtmlEncode(dtPatientStudent.Rows[0]["PtDesignation"].ToString()));
                // The local address is built line by line. Each non-null field is encoded first
                // and then joined with "<br/>", so the break tags stay as markup. Fields "X",
                // null, "Z", null give "X<br/>Z". A non-null empty field still adds a break, so
                // "X", "", "Z" gives "X<br/><br/>Z".
                string locAdd = "";

                if (!Information.IsDBNull(dtPatientStudent.Rows[0]["PTC_LOADD1"]))
                {
                    locAdd = HttpUtility.HtmlEncode(Conversions.ToString(dtPatientStudent.Rows[0]["PTC_LOADD1"]));
                }

                if (!Information.IsDBNull(dtPatientStudent.Rows[0]["PTC_LOADD2"]))
                {
                    if (locAdd.Length > 0)
                    {
                        locAdd = locAdd + "<br/>" + HttpUtility.HtmlEncode(Conversions.ToString(dtPatientStudent.Rows[0]["PTC_LOADD2"]));
                    }
                    else
                    {
                        locAdd = HttpUtility.HtmlEncode(Conversions.ToString(dtPatientStudent.Rows[0]["PTC_LOADD2"]));
                    }
                }

                if (!Information.IsDBNull(dtPatientStudent.Rows[0]["PTC_LOADD3"]))
                {
                    if (locAdd.Length > 0)
                    {
                        locAdd = locAdd + "<br/>" + HttpUtility.HtmlEncode(Conversions.ToString(dtPatientStudent.Rows[0]["PTC_LOADD3"]));
                    }
                    else
                    {
                        locAdd = HttpUtility.HtmlEncode(Conversions.ToString(dtPatientStudent.Rows[0]["PTC_LOADD3"]));
                    }
                }

                if (!Information.IsDBNull(dtPatientStudent.Rows[0]["PTC_LOADD4"]))
                {
                    if (locAdd.Length > 0)
                    {
                        locAdd = locAdd + "<br/>" + HttpUtility.HtmlEncode(Conversions.ToString(dtPatientStudent.Rows[0]["PTC_LOADD4"]));
                    }
                    else
                    {
                        locAdd = HttpUtility.HtmlEncode(Conversions.ToString(dtPatientStudent.Rows[0]["PTC_LOADD4"]));
                    }
                }
                // locAdd is already encoded piece by piece, so it is inserted as it is.
                strHTMLContent = strHTMLContent.Replace("[LocAddress]", locAdd);
                strHTMLContent = strHTMLContent.Replace("[PINCode]", HttpUtility.HtmlEncode(dtPatientStudent.Rows[0]["PTC_LOPIN"].ToString()));
                // The permanent address starts at field 2. Field 1 goes to "[WorkPlace]" further
                // down.
                string perAdd = "";

                if (!Information.IsDBNull(dtPatientStudent.Rows[0]["PTC_PRADD2"]))
                {
                    perAdd = HttpUtility.HtmlEncode(Conversions.ToString(dtPatientStudent.Rows[0]["PTC_PRADD2"]));
                }

                if (!Information.IsDBNull(dtPatientStudent.Rows[0]["PTC_PRADD3"]))
                {
                    if (perAdd.Length > 0)
                    {
                        perAdd = perAdd + "<br/>" + HttpUtility.HtmlEncode(Conversions.ToString(dtPatientStudent.Rows[0]["PTC_PRADD3"]));
                    }
                    else
                    {
                        perAdd = HttpUtility.HtmlEncode(Conversions.ToString(dtPatientStudent.Rows[0]["PTC_PRADD3"]));
                    }
                }

                if (!Information.IsDBNull(dtPatientStudent.Rows[0]["PTC_PRADD4"]))
                {
                    if (perAdd.Length > 0)
                    {
                        perAdd = perAdd + "<br/>" + HttpUtility.HtmlEncode(Conversions.ToString(dtPatientStudent.Rows[0]["PTC_PRADD4"]));
                    }
                    else
                    {
                        perAdd = HttpUtility.HtmlEncode(Conversions.ToString(dtPatientStudent.Rows[0]["PTC_PRADD4"]));
                    }
                }

                if (!Information.IsDBNull(dtPatientStudent.Rows[0]["PTC_PRADD5"]))
                {
                    if (perAdd.Length > 0)
                    {
                        perAdd = perAdd + "<br/>" + HttpUtility.HtmlEncode(Conversions.ToString(dtPatientStudent.Rows[0]["PTC_PRADD5"]));
                    }
                    else
                    {
                        perAdd = HttpUtility.HtmlEncode(Conversions.ToString(dtPatientStudent.Rows[0]["PTC_PRADD5"]));
                    }
                }

                // perAdd was encoded field by field like locAdd, so its "<br/>" tags survive.
                strHTMLContent = strHTMLContent.Replace("[PerAddress]", perAdd);
                strHTMLContent = strHTMLContent.Replace("[PRPINCode]", HttpUtility.HtmlEncode(dtPatientStudent.Rows[0]["PRPIN"].ToString()));
                // This single-line address takes the fields 2 to 5 in order, as [PerAddress] does.
                // Empty fields still leave their " ," separators, for example "A , , C ,".
                strHTMLContent = strHTMLContent.Replace("[Address]", HttpUtility.HtmlEncode(dtPatientStudent.Rows[0]["PTC_PRADD2"].ToString()  + " ," +  dtPatientStudent.Rows[0]["PTC_PRADD3"].ToString() + " ," + dtPatientStudent.Rows[0]["PTC_PRADD4"].ToString() + " ," + dtPatientStudent.Rows[0]["PTC_PRADD5"].ToString() ));

                // Payment type codes C, R and O become Cash, Credit and OpCredit. Any other code
                // leaves "[Paymode]" unchanged.
                if (dtPatientStudent.Rows[0]["PTC_TYPE"].ToString() == "C")
                {
                    strHTMLContent = strHTMLContent.Replace("[Paymode]", "Cash");
                }
                else if (dtPatientStudent.Rows[0]["PTC_TYPE"].ToString() == "R")
                {
                    strHTMLContent = strHTMLContent.Replace("[Paymode]", "Credit");
                }
                else if (dtPatientStudent.Rows[0]["PTC_TYPE"].ToString() == "O")
                {
                    strHTMLContent = strHTMLContent.Replace("[Paymode]", "OpCredit");
                }

                if (dtLoadInsurance.Rows.Count > 0)
                {
                    strHTMLContent = strHTMLContent.Replace("[Insurance]", HttpUtility.HtmlEncode(dtLoadInsurance.Rows[0]["INSCOMPANY"].ToString()));
                }
                else
                {
                    // With no insurance row the placeholder becomes a single space, not an empty
                    // string.
                    strHTMLContent = strHTMLContent.Replace("[Insurance]", " ");
                }

                // This needs Session["UserName"]. If it is missing, ToString throws and the catch
                // below takes over.
                strHTMLContent = strHTMLContent.Replace("[user]", HttpUtility.HtmlEncode(Session["UserName"].ToString()));
                // A null referring doctor or referring hospital is shown as a single space.
                strHTMLContent = strHTMLContent.Replace("[refdoctor]", HttpUtility.HtmlEncode(Conversions.ToString(Information.IsDBNull(dtPatientStudent.Rows[0]["RefDoctor"]) ? " " : dtPatientStudent.Rows[0]["RefDoctor"])));
                strHTMLContent = strHTMLContent.Replace("[refhospital]", HttpUtility.HtmlEncode(Conversions.ToString(Information.IsDBNull(dtPatientStudent.Rows[0]["RefFrom"]) ? " " : dtPatientStudent.Rows[0]["RefFrom"])));
                strHTMLContent = strHTMLContent.Replace("[EMPID]", HttpUtility.HtmlEncode(dtPatientStudent.Rows[0]["EmployeeID"].ToString()));
                strHTMLContent = strHTMLContent.Replace("[PatType]", HttpUtility.HtmlEncode(dtPatientStudent.Rows[0]["ptc_desc"].ToString()));
                strHTMLContent = strHTMLContent.Replace("[WorkPlace]", HttpUtility.HtmlEncode(dtPatientStudent.Rows[0]["PTC_PRADD1"].ToString()));

                // Without the PDF marker the record is shown as HTML. With Mode=RP it is appended
                // to the print area's existing content, so several records can stack in one page.
                // Any other mode replaces the content.
                if (strPDF == "N")
                {
                    if (Request["Mode"] == "RP")
                    {
                        PrintAreaDiv.InnerHtml += strHTMLContent;
                    }
                    else
                    {
                        PrintAreaDiv.InnerHtml = strHTMLContent;
                    }
                }
                else
                {
                    // The PDF path writes the document straight into the HTTP response as an
                    // inline application/pdf. It does not touch the print area.
                    PDFGenerator pdfGenerator = new PDFGenerator();
                    pdfGenerator.SourceHtmlString = strHTMLContent;                   

                    // The file name has the shape "OPRecord_dd_MM_yy_HH_mm_ss.pdf" with a 24-hour
                    // clock, so two prints in the same second get the same name.
                    var pdfName = "OPRecord_" + System.DateTime.Now.ToString("dd_MM_yy_HH_mm_ss") + ".pdf";
                    Response.ContentType = "application/pdf";
                    Response.AddHeader("content-disposition", "inline;filename=" + pdfName);
                    Response.Write(pdfGenerator.GeneratePdfDocument(true));
                    // An error that the generator reports in ErrorString is logged twice: first
                    // the message, then the full HTML that was used, so the failing input can be
                    // rebuilt.
                    if ((pdfGenerator.ErrorString ?? "") != "")
                    {
                        objGenFun.AddToLogFile("PrintPatientRecord ; Method Name : " + MethodBase.GetCurrentMethod().Name + ", Exception Name: " + pdfGenerator.ErrorString, null, "", "");
                        objGenFun.AddToLogFile("PrintPatientRecord ; Method Name : " + MethodBase.GetCurrentMethod().Name + ", Html Content: " + strHTMLContent, null, "", "");
                    }
                    pdfGenerator.DebugMode = false;
                }
                // The printed flag is updated after either kind of output, but only when a patient
                // row was found and nothing above threw.
                objBll.UpdateRecordPrint(ptno);
            }
        }
        catch (Exception ex)
        {
            // Every failure is caught, logged with the request URL and alerted to the user. The
            // page then renders whatever was built so far, possibly nothing.
            objGenFun.AddToLogFile("Method : " + MethodBase.GetCurrentMethod().Name + " , Exception: " + ex.Message + " Exception Path : " + HttpContext.Current.Request.RawUrl, ex, "", "");
            // The alert is sent as a page script, so the user learns of the failure even when
            // nothing was rendered.
            objGenFun.RunScript(this, "alert('The patient record could not be made.');", true);
        }
    }

    /// <summary>
    /// Spells an amount with Indian grouping. Whole amounts come back as bare words with a trailing
    /// space and no currency, for example 1500 gives "One Thousand Five Hundred ". Only amounts
    /// with paise get the currency name, the coin word and "Only".
    /// </summary>
    public static string NumberToWords(decimal Num)
    {
        string result;
        DataTable dtCurr = new DataTable();
        string functionReturnValue;
        StringBuilder strAmount = new StringBuilder();

        // Rounds to two decimals without group separators, so the text parses back to a decimal.
        // For example, 12.3456 becomes 12.35.
        Num = Conversions.ToDecimal(Strings.FormatNumber(Num, 2, TriState.False, TriState.UseDefault, TriState.False));

        
        decimal Fraction;
        int TensDigit, Place, OnesDigit;
        // The whole part must fit an Int32. Larger amounts make Convert.ToInt32 throw
        // OverflowException.
        int IntE = Convert.ToInt32(Math.Floor(Num));
        // After the rounding, Fraction is a whole number of hundredths from 0 to 99. For 12.35 it
        // is 35.
        Fraction = (Num - IntE) * 100;

        string[] Ones = { "", "One ", "Two ", "Three ", "Four ", "Five ", "Six ", "Seven ", "Eight ", "Nine " };
        string[] Teens = { "Ten ", "Eleven ", "Twelve ", "Thirteen ", "Fourteen ", "Fifteen ", "Sixteen ", "Seventeen ", "Eighteen ", "Nineteen " };
        string[] Tens = { "Twenty ", "Thirty ", "Forty ", "Fifty ", "Sixty ", "Seventy ", "Eighty ", "Ninety " };
        // A group at place p takes Sizes[p - 1]: Thousand for place 1, Lakh for 2 and Crore for 3.
        string[] Sizes = { "Thousand ", "Lakh ", "Crore " };
        // Four of the five slots are used: index 0 holds the units below a thousand, 1 the
        // thousands, 2 the lakhs and 3 the crores.
        var NInt = new int[5];
        int Upper = 0;

        // Only an amount of zero returns "Zero". An amount under one with a fraction, such as
        // 0.75, goes on and spells the coins with the currency.
        if (IntE == 0 && Fraction == 0)
        {
            functionReturnValue = "Zero";
        }
        else
        {
            // This splits the amount into Indian groups. For 12345678: NInt[0] = 678, NInt[1] =
            // 12345 - 12300 = 45, NInt[2] = 123 - 100 = 23 and NInt[3] = 1. That reads as One
            // Crore Twenty Three Lakh Forty Five Thousand Six Hundred and Seventy Eight.
            NInt[0] = IntE % 1000;
            NInt[1] = (int)Math.Floor(IntE / 1000d);
            NInt[2] = (int)Math.Floor(IntE / 100000d);
            NInt[1] = NInt[1] - (100 * NInt[2]);
            // The crore group is never reduced, so it can pass 99 and is then spelled with
            // hundreds. Within the Int32 range it is at most 214.
            NInt[3] = (int)Math.Floor(IntE / 10000000d);
            NInt[2] = NInt[2] - (100 * NInt[3]);
            // Finds the highest non-zero group, which is where the spelling starts. If every group
            // is zero, Upper stays 0.
            for (Place = 3; Place >= 0; Place--)
            {
                if (NInt[Place] != 0)
                {
                    Upper = Place;
                    break;
                }
            }
            // Walks from the highest group down to the units. Zero groups are skipped, so they add
            // neither words nor a size word.
            for (Place = Upper; Place >= 0; Place--)
            {
                if (NInt[Place] == 0)
                    continue;
                // This breaks a group into its ones digit, its tens digit and, in NInt[Place], its
                // hundreds. For 789 that is OnesDigit 9, TensDigit 8 and hundreds 7.
                OnesDigit = NInt[Place] % 10;
                TensDigit = (int)Math.Floor(NInt[Place] / 10d);
                NInt[Place] = (int)Math.Floor(NInt[Place] / 100d);
                TensDigit = TensDigit - (10 * NInt[Place]);
                if (NInt[Place] > 0)
                {
                    strAmount.Append(Ones[NInt[Place]] + "Hundred ");
                }
                if (OnesDigit > 0 || TensDigit > 0)
                {
                    // "Hundred " already ends in a space, so the text reads "Six Hundred  and
                    // Seventy Eight " with two spaces.
                    if (NInt[Place] > 0)
                        strAmount.Append(" and ");
                    if (TensDigit == 0)
                    {
                        strAmount.Append(Ones[OnesDigit]);
                    }
                    else if (TensDigit == 1)
                    {
                        strAmount.Append(Teens[OnesDigit]);
                    }
                    else
                    {
                        // Tens runs from 2 to 9, so TensDigit - 2 indexes Twenty to Ninety.
                        strAmount.Append(Tens[TensDigit - 2] + Ones[OnesDigit]);
                    }
                }
                // The size word (Thousand, Lakh, Crore) follows every non-zero group, hundreds
                // alone included, so one hundred crore ends in "Crore ".
                if (Place != 0)
                {
                    strAmount.Append(Sizes[Place - 1]);
                }
            }
            if (Fraction > 0)
            {
                // The hundredths are spelled by a recursive call. Its argument has no fraction of
                // its own, so it returns plain words, for example 35 gives "Thirty Five ".
                result = NumberToWords(Fraction);
            }
            else
            {
                result = "";
            }


            functionReturnValue = "";
            // The currency table is queried for every non-zero amount, the recursive call
            // included. Its first row is read only when paise are present.
            dtCurr = new Datamate.Mediware.CAS.Domain.PharmacyStoreBLL().GetCurrency();
            if (result.Trim().Length > 0)
            {
                // For 12.35 this gives CURRANCY + " " + "Twelve " + " and " + "Thirty Five " +
                // COINNOTATION + " Only". For 0.75 the whole-number words are empty, so " and "
                // follows the currency straight away.
                functionReturnValue = dtCurr.Rows[0]["CURRANCY"] + " " + strAmount.ToString() + " and " + result + dtCurr.Rows[0]["COINNOTATION"] + " Only";
            }
            else
            {
                // With no paise the plain words are returned with their trailing space, and
                // without the currency or "Only".
                functionReturnValue = strAmount.ToString();
            }


        }

        return functionReturnValue;
    }
}
