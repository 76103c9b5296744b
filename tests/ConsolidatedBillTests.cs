/*
 * Runs the consolidated outpatient bill page over HTTP against seeded rows and checks the HTML of
 * its print area. xUnit builds a new instance for every test, so the constructor reseeds the T2
 * rows before each one. Figures and words are read back out of the label and value table cells.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class ConsolidatedBillTests
{
    public ConsolidatedBillTests()
    {
        // Deletes run from items up to patients, so a rerun starts with no T2 rows. T2B1 has a
        // customer and two scheme lines plus an 'N' line, and T2B2 has no customer.
        Site.Sql(@"delete from op_bill_item where op_cslno like 'T2%'; delete from op_bill where op_cslno like 'T2%';
            delete from insurance where pt_no = 'T2P1'; delete from visit where pt_no = 'T2P1'; delete from patient where pt_no = 'T2P1';
            insert into patient (pt_no, ptc_title, ptc_ptname, ptlastname, ptc_sex, ptd_dob, ptc_loadd1, ptc_loadd2, ptc_desc)
                values ('T2P1', 'Mr.', 'Ravi', 'Shankar', 'M', '1980-02-01', 'Door 4', 'Main Street', 'General');
            insert into visit values ('T2V1', 'T2P1', '2026-12-02 09:00', 'New', '3', 'Dr. Asha', 'Cardiology');
            insert into insurance values ('T2I1', 'T2P1', 'Test Insurer', 'POL-1', 'Gold');
            insert into op_bill (op_cslno, op_no, pt_no, vs_cslno, ins_cslno, opd_date, opccacr, cu_code, cuc_name, sc_code, cnc_desc, usc_name) values
                ('T2B1', 'OP/T/1', 'T2P1', 'T2V1', 'T2I1', '2026-12-02 10:00', 'Credit', 'C9', 'Test TPA', 'S9', 'Counter T', 'tester'),
                ('T2B2', 'OP/T/2', 'T2P1', 'T2V1', null, '2026-12-02 11:00', 'Cash', null, null, null, 'Counter T', 'tester');
            insert into op_bill_item values
                ('T2B1', 'CON', 'Consultation', 'C1', 'Cardiology consult', 1, 400, 0, 40, 0, 400, 360, 40, 'Y'),
                ('T2B1', 'LAB', 'Laboratory', 'L1', 'ECG', 1, 300, 50, 0, 25, 250, 225, 25, 'Y'),
                ('T2B1', 'LAB', 'Laboratory', 'L2', 'Lipid panel', 1, 100, 0, 0, 0, 100, 0, 100, 'N'),
                ('T2B2', 'LAB', 'Laboratory', 'L3', 'Sugar', 1, 70, 0, 0, 0, 70, 0, 70, 'Y'),
                ('T2B2', 'LAB', 'Lab Profiles', 'L4', 'Thyroid', 1, 30, 0, 0, 0, 30, 0, 30, 'Y');");
    }

    /// <summary>The cells that follow each row labelled so.</summary>
    static List<string> Cells(string html, string label)
    {
        // Takes the text of the cell that follows a label cell ending in a colon, in document
        // order. A value containing '<' would not match.
        return Regex.Matches(html, label + " *:\\s*</td>\\s*<td[^>]*>([^<]*)</td>").Cast<Match>().Select(m => m.Groups[1].Value.Trim()).ToList();
    }

    [Fact]
    public void BillShowsThePatientItemsByCategoryTotalsAndWords()
    {
        string html = Site.PrintArea(Site.Get("?opcslno=T2B1"));
        Assert.Contains("OUTPATIENT INVOICE DETAILS (Credit-Test TPA)", html);
        Assert.Contains("Mr. Ravi Shankar", html);
        Assert.Contains("Door 4,Main Street", html);
        // (.|\n)* lets the match span lines, so this checks that the CON heading and its line come
        // before the LAB ones, following the pc_code order.
        Assert.Matches("CONSULTATION(.|\\n)*Cardiology consult(.|\\n)*LABORATORY(.|\\n)*ECG", html);
        // The gross is 400+300+100 = 800, and the net is 400+250+100 = 750 after the 50 discount
        // on the ECG line.
        Assert.Equal(new[] { "800.00" }, Cells(html, "Gross Amount"));
        Assert.Equal(new[] { "750.00" }, Cells(html, "Net Amount"));
        // Only the line outside the scheme is noninsured, as the bill has a customer and a scheme.
        Assert.Equal(new[] { "100.00" }, Cells(html, "Noninsured Amount"));
        // The first cell is the figure and the second its words, with the double space before
        // "and" that NumberToWords emits. The payable is 40+25+100 = 165.
        Assert.Equal(new[] { "165.00", "One Hundred  and Sixty Five" }, Cells(html, "Patient Payable"));
        // The claim is 360+225 = 585, from the two scheme lines only.
        Assert.Equal(new[] { "Five Hundred  and Eighty Five" }, Cells(html, "Claimed Amount"));
        Assert.DoesNotContain("Duplicate Bill", html);
    }

    [Fact]
    public void WithoutCustomerEveryLineIsNoninsuredAndAZeroClaimIsNil()
    {
        string html = Site.Get("?opcslno=T2B2");
        // One category code under two descriptions: each line is counted once.
        Assert.Equal(new[] { "100.00" }, Cells(html, "Noninsured Amount"));
        // Both lines are 70+30 = 100 payable, and a zero claim prints NIL instead of words.
        Assert.Equal(new[] { "NIL" }, Cells(html, "Claimed Amount"));
    }

    [Fact]
    public void PrintStoresTheCountAndTheBillThenShowsDuplicate()
    {
        string html = Site.Get("?opcslno=T2B2");
        Assert.DoesNotContain("Duplicate Bill", html);
        // Click posts the form back, Print button included. The response still holds the bill, and
        // the post stores the new count.
        Assert.Contains("Sugar", Site.PrintArea(Site.Click("?opcslno=T2B2", html)));
        Assert.Equal(1, Site.Sql("select print_count from op_bill where op_cslno = 'T2B2'"));
        // Once the count is stored, a fresh GET marks the bill as a duplicate.
        Assert.Contains("Duplicate Bill", Site.Get("?opcslno=T2B2"));
    }

    [Fact]
    public void UnknownBillShowsAnEmptyPrintArea()
    {
        // A bill with no rows gives an empty print area instead of a page error.
        Assert.Equal("", Site.PrintArea(Site.Get("?opcslno=T2NONE")));
    }

    [Fact]
    public void NumberToWordsSpellsTheFractionInTheCurrency()
    {
        // Reads the first hospital row by ho_code, as GetCurrency does, so the expected words
        // follow the database's currency and coin names.
        string currency = (string)Site.Sql("select currancy from hospital order by ho_code");
        string coin = (string)Site.Sql("select coinnotation from hospital order by ho_code");
        Assert.Equal(currency + " One Thousand Two Hundred  and Thirty Four  and Fifty Six " + coin + " Only", OP_PrintAdvance.NumberToWords(1234.56m));
        // 100005 is grouped in lakhs. A whole number gives no currency, coin or "Only" words, just
        // a trailing space.
        Assert.Equal("One Lakh Five ", OP_PrintAdvance.NumberToWords(100005m));
    }
}
