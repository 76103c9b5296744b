using System;
using System.Data;

namespace Datamate.Mediware.CAS.Domain
{
    /// <summary>
    /// The patient's registration: the patient row with the ages and the visit the print asks for.
    /// </summary>
    public class RegistrationBLL
    {
        /// <summary>
        /// The patient's row with every patient column, the ages from the date of birth (PtAge,
        /// PTN_YEARAGE, PTN_MONTHAGE, PTN_DAYAGE) and the visit's columns from the visit named by
        /// vscslno, null without one. A non-empty rpcslno or vscslno narrows on rp_cslno or on the
        /// visit; the other filters are passed empty by the page and do not narrow.
        /// </summary>
        public DataTable GetPatientById(string ptno, string filter2, string filter3, string rpcslno, string filter5, string vscslno)
        {
            return Db.Table(
                "select p.*, concat(date_part('year', age(p.ptd_dob)), ' Y') as ptage," +
                " date_part('year', age(p.ptd_dob))::int as ptn_yearage, date_part('month', age(p.ptd_dob))::int as ptn_monthage," +
                " date_part('day', age(p.ptd_dob))::int as ptn_dayage, v.visitdatetime, v.visittype, v.tokenno, v.doctorname" +
                " from patient p left join visit v on v.pt_no = p.pt_no and v.vs_cslno = @p2" +
                " where p.pt_no = @p0 and (@p1 = '' or p.rp_cslno = @p1) and (@p2 = '' or v.vs_cslno is not null)",
                ptno, rpcslno, vscslno);
        }

        /// <summary>Stores that the patient's record was printed.</summary>
        public void UpdateRecordPrint(string ptno)
        {
            Db.Execute("update patient set ptc_recordprint = 'Y' where pt_no = @p0", ptno);
        }

        public string GetPANCardDetails(string ptno)
        {
            return Convert.ToString(Db.Scalar("select ptc_pancard from patient where pt_no = @p0", ptno));
        }
    }

    public class PatientBLL
    {
        /// <summary>The patient's insurance rows, oldest first. The other filters are passed empty by the page and do not narrow.</summary>
        public DataTable LoadInsuranceDetails(string ptno, string filter2, string filter3)
        {
            return Db.Table("select * from insurance where pt_no = @p0 order by ins_cslno", ptno);
        }
    }

    public class PatientQueryBLL
    {
        /// <summary>
        /// The patient's counter-bill lines dated from fromDate to toDate. A non-empty billMode,
        /// billCategory or hoCode narrows on the payment type (bmc_cacr), the category (pc_code) or
        /// the hospital (ho_code).
        /// </summary>
        public DataTable GetPatientCounterBillDetails(string ptno, DateTime fromDate, DateTime toDate, string billMode, string billCategory, string hoCode)
        {
            return Db.Table(
                "select * from counter_bill where pt_no = @p0 and bmd_date between @p1 and @p2" +
                " and (@p3 = '' or bmc_cacr = @p3) and (@p4 = '' or pc_code = @p4) and (@p5 = '' or ho_code = @p5)" +
                " order by bmd_date, bm_no", ptno, fromDate, toDate, billMode, billCategory, hoCode);
        }
    }

    public class PharmacyStoreBLL
    {
        /// <summary>The hospital's currency name (CURRANCY) and its coin's name (COINNOTATION).</summary>
        public DataTable GetCurrency()
        {
            return Db.Table("select currancy, coinnotation from hospital order by ho_code");
        }
    }
}

namespace Datamate.Mediware.CAS.Core
{
    /// <summary>The query criteria of the hospital system; the print page only creates it.</summary>
    public class Criteria
    {
    }
}
