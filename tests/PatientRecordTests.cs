/*
 * Seeds two patients and checks the record print page's HTML. The first patient has a visit and an
 * insurance row, and the second has neither, plus an empty first name and gaps in both addresses.
 * The tests also check that the print is stored on the patient, that RP mode lists several
 * records, and that a marked template switches the response to a PDF.
 */
using System;
using System.IO;
using Xunit;

public class PatientRecordTests
{
    public PatientRecordTests()
    {
        Site.Sql(@"delete from insurance where pt_no like 'T3%'; delete from visit where pt_no like 'T3%'; delete from patient where pt_no like 'T3%';
            insert into patient (pt_no, ptc_title, ptc_ptname, firstname, ptlastname, ptc_sex, ptd_dob, ptd_date,
                ptc_loadd1, ptc_loadd2, ptc_loadd3, ptc_pradd2, ptc_pradd3, ptc_pradd4, ptc_pradd5, ptc_type, ptc_desc) values
                ('T3P1', 'Mr.', 'Suresh', 'Suresh', 'Babu', 'M', '2000-01-15', '2026-12-01 08:00', 'Flat 2', 'Hill Road', null, 'Farm House', 'Village', null, 'State', 'C', 'Staff'),
                ('T3P2', 'Ms.', 'Lakshmi', '', 'Devi', 'F', '1990-06-30', '2026-12-01 08:00', 'Door 9', null, 'Market Road', 'A2', 'A3', 'A4', 'A5', 'C', 'Staff');
            insert into visit values ('T3V1', 'T3P1', '2026-12-03 14:05', 'Review', 'T-7', 'Dr. Test', 'Ortho');
            insert into insurance values ('T3I1', 'T3P1', 'Test Insurer', 'POL-3', 'Silver');");
    }

    [Fact]
    public void RecordShowsThePatientVisitAndInsuranceAndIsStoredAsPrinted()
    {
        string html = Site.PrintArea(Site.Get("?ptno=T3P1&vscslno=T3V1"));
        DateTime dob = new DateTime(2000, 1, 15);
        // Whole years since birth, less one before this year's birthday, so the expected age stays
        // right whatever day the test runs.
        int years = DateTime.Today.Year - dob.Year - (DateTime.Today < dob.AddYears(DateTime.Today.Year - dob.Year) ? 1 : 0);
        // Names are upper-cased, and the exact runs of spaces belong to the expected output.
        Assert.Contains("Mr.   SURESH      BABU", html);
        Assert.Contains(">Male<", html);
        Assert.Contains("15/01/2000", html);
        Assert.Contains(years + " Y (" + years + " Y ", html);
        Assert.Contains("Flat 2<br/>Hill Road", html);
        // The null fourth permanent line is skipped, so Village joins State directly.
        Assert.Contains("Farm House<br/>Village<br/>State", html);
        Assert.Contains(">T-7<", html);
        Assert.Contains(">Dr. Test<", html);
        // A 24-hour time of 14:05 is shown as 02:05:00 PM after the day-first date, followed by
        // the visit type.
        Assert.Contains("03/12/2026 02:05:00 PM Review", html);
        Assert.Contains(">Test Insurer<", html);
        Assert.Contains("Printed by: " + System.Configuration.ConfigurationManager.AppSettings["UserName"], html);
        // The GET alone marks the record as printed.
        Assert.Equal("Y", Site.Sql("select ptc_recordprint from patient where pt_no = 'T3P1'"));
    }

    [Fact]
    public void NameFallsBackToPtNameAndAddressesFollowTheirLines()
    {
        string html = Site.PrintArea(Site.Get("?ptno=T3P2"));
        Assert.Contains("Ms.   LAKSHMI      DEVI", html);
        // Without a visit, [Token] and [Doctor] stay as written.
        Assert.Contains(">[Token]<", html);
        Assert.Contains(">[Doctor]<", html);
        // The null second line is skipped, and the trailing <br /> differs from the <br/> between
        // lines.
        Assert.Contains(">Door 9<br/>Market Road<br />", html);
        // Present-address lines are joined with " ,".
        Assert.Contains(">A2 ,A3 ,A4 ,A5<", html);
        Assert.Equal("", Site.PrintArea(Site.Get("?ptno=T3NONE")));
    }

    [Fact]
    public void RpModeShowsEachRecordInTurn()
    {
        // IndexOf gives -1 for a missing name, so this fails unless both records appear with the
        // first one before the second.
        string html = Site.PrintArea(Site.Get("?Mode=RP&ptno=T3P1,T3P2"));
        Assert.InRange(html.IndexOf("SURESH"), 0, html.IndexOf("LAKSHMI"));
    }

    [Fact]
    public async System.Threading.Tasks.Task TemplateStartingWithThePdfMarkerGivesAPdf()
    {
        // Walks up from the test binaries to the page's template, which the running site must read
        // again on this request.
        string template = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "src", "Html", "OPPatientRecord.html");
        string html = File.ReadAllText(template);
        try
        {
            // The marker has to be the template's very first text.
            File.WriteAllText(template, "<!--PDFFORMAT=Y-->" + html);
            var response = Site.Fetch("?ptno=T3P1&vscslno=T3V1");
            byte[] pdf = await response.Content.ReadAsByteArrayAsync();
            Assert.Equal("application/pdf", response.Content.Headers.ContentType.MediaType);
            // A complete PDF ends with %%EOF and a newline.
            Assert.EndsWith("%%EOF\n", System.Text.Encoding.ASCII.GetString(pdf));
            Assert.Contains("Mr. SURESH BABU", Site.PdfText(pdf));
        }
        finally
        {
            // The finally block puts the template back even when an assertion fails.
            File.WriteAllText(template, html);
        }
    }
}
