/*
 * Downloads the counter bill PDF for one seeded patient and checks its extracted text. Six rows
 * vary by hospital, payment mode, category, counter type and date, so each filter can be seen to
 * drop rows. The PDF's white space is folded to single spaces, so the regexes use single spaces
 * between the pieces.
 */
using Xunit;

public class CounterBillTests
{
    public CounterBillTests()
    {
        Site.Sql(@"delete from counter_bill where pt_no = 'T4P1'; delete from patient where pt_no = 'T4P1';
            insert into patient (pt_no, ptc_title, ptc_ptname, firstname, ptlastname, ptc_sex, ptd_dob, ptc_loadd1, ptc_mobile)
                values ('T4P1', 'Mr.', 'Joseph', 'Joseph', 'Mathew', 'M', '1970-03-03', 'Church Lane', '9000000004');
            insert into counter_bill values
                ('0T401', 'T4P1', 'H01', 'Cash', 'Lab', '2026-12-03 09:00', 'LAB', 'Laboratory', 'HbA1c<7', 1, 100, 10, 90, 0, 'tester'),
                ('0T402', 'T4P1', 'H01', 'Cash', 'Lab', '2026-12-04 09:00', 'LAB', 'Laboratory', 'Urine', 1, 60, 0, 60, 5, 'tester'),
                ('0T406', 'T4P1', 'H01', 'Cash', 'Lab', '2026-12-04 10:00', 'LAB', 'Lab Profiles', 'Thyroid', 1, 40, 0, 40, 0, 'tester'),
                ('0T403', 'T4P1', 'H01', 'Credit', 'Scan', '2026-12-31 23:00', 'RAD', 'Radiology', 'Ultrasound', 1, 500, 0, 500, 0, 'tester'),
                ('0T404', 'T4P1', 'H02', 'Cash', 'Lab', '2026-12-05 09:00', 'LAB', 'Laboratory', 'Other hospital', 1, 900, 0, 900, 0, 'tester'),
                ('0T405', 'T4P1', 'H01', 'Cash', 'Lab', '2026-11-30 09:00', 'LAB', 'Laboratory', 'Last month', 1, 7, 0, 7, 0, 'tester');");
    }

    static string Pdf(string query)
    {
        // Every request carries the patient and Cmodule=OP, and the caller appends the dates and
        // filters.
        var response = Site.Fetch("?ptno=T4P1&Cmodule=OP" + query);
        // The download must come as an attachment with this fixed file name before its text is
        // read.
        Assert.Equal("attachment", response.Content.Headers.ContentDisposition.DispositionType);
        Assert.Equal("Labbill_Bill.pdf", response.Content.Headers.ContentDisposition.FileName);
        return Site.PdfText(response.Content.ReadAsByteArrayAsync().Result);
    }

    [Fact]
    public void DownloadGroupsTheLinesWithTheirTotals()
    {
        // The end date carries a time at the end of the day, so the late Radiology row still falls
        // inside the range.
        string text = Pdf("&fdate=01/12/2026&tdate=31/12/2026 11:59:59 PM");
        Assert.Contains("Mr. JOSEPH MATHEW", text);
        Assert.Contains("Counter Billing Details 01/12/2026 To 31/12/2026 11:59:59 PM", text);
        // One counter code under two types: each line stands under its own type only.
        Assert.Matches("LABORATORY .*HbA1c<7 .*Urine .*LABORATORY TOTAL: 150.00 LAB PROFILES .*Thyroid .*LAB PROFILES TOTAL: 40.00 RADIOLOGY .*Ultrasound .*RADIOLOGY TOTAL: 500.00 Grand Total : 690.00", text);
        // The H02 row and the row before the range must both drop out.
        Assert.DoesNotContain("Other hospital", text);
        Assert.DoesNotContain("Last month", text);
        // Expects the user and counter names that the session takes from appSettings.
        Assert.Contains("by admin at Main Counter", text);
    }

    [Fact]
    public void ModeCategoryAndDatesNarrowTheLines()
    {
        // Credit keeps only the 500 Radiology row.
        Assert.Matches("RADIOLOGY .*Grand Total : 500.00", Pdf("&fdate=01/12/2026&tdate=31/12/2026 11:59:59 PM&billMode=Credit"));
        // LAB keeps 90+60 under Laboratory and 40 under Lab Profiles, so 150 + 40 = 190.
        Assert.Matches("LABORATORY TOTAL: 150.00 .*Grand Total : 190.00", Pdf("&fdate=01/12/2026&tdate=31/12/2026 11:59:59 PM&billCategory=LAB"));
        // A range with no rows still prints the patient header but no totals.
        string none = Pdf("&fdate=01/01/2026&tdate=31/01/2026 11:59:59 PM");
        Assert.Contains("JOSEPH", none);
        Assert.DoesNotContain("Grand Total", none);
    }
}
