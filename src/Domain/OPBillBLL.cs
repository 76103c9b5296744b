using System;
using System.Data;
using Datamate.Mediware.CAS.Domain;

namespace Cylaza.Sysatro.CAS.Domain
{
    /// <summary>
    /// The outpatient bill as the consolidated print reads it: the bill, its items and its print count.
    /// </summary>
    public class OPBillBLL
    {
        /// <summary>
        /// One row for each category of the bill's items, with the bill's, patient's, visit's and
        /// insurance's columns. A bill without items gives no rows. The bill carries no hospital code, so
        /// hoCode does not narrow.
        /// </summary>
        public DataTable GetConsolidatedPrintPatient(string opcslno, string hoCode)
        {
            return Db.Table(
                "select distinct b.op_no, b.opd_date, b.opccacr, b.cu_code, b.cuc_name, b.sc_code, b.cnc_desc, b.usc_name," +
                " p.pt_no, concat_ws(' ', p.ptc_title, p.ptc_ptname, p.ptmiddlename, p.ptlastname) as ptc_name," +
                " concat(date_part('year', age(b.opd_date, p.ptd_dob)), ' Y/', p.ptc_sex) as age," +
                " p.ptc_loadd1, p.ptc_loadd2, p.ptc_desc, v.dpc_desc, v.doctorname as doc_name, v.visitdatetime as visitdate," +
                " i.inscompany as inc_desc, i.ins_policyno, i.poc_name, it.pc_code, it.pcc_desc" +
                " from op_bill b join patient p on p.pt_no = b.pt_no join op_bill_item it on it.op_cslno = b.op_cslno" +
                " left join visit v on v.vs_cslno = b.vs_cslno left join insurance i on i.ins_cslno = b.ins_cslno" +
                " where b.op_cslno = @p0 order by it.pc_code", opcslno);
        }

        /// <summary>The bill's item rows. The status flag is the caller's; every stored item is billed.</summary>
        public DataTable GetConsolidatedPrint(string opcslno, string status)
        {
            return Db.Table("select * from op_bill_item where op_cslno = @p0 order by pc_code, pdc_alias", opcslno);
        }

        /// <summary>The bill's stored print count, 0 for an unknown bill. The bill keeps one count, whatever the type.</summary>
        public int GetPrintCount(string opcslno, string type)
        {
            return Convert.ToInt32(Db.Scalar("select print_count from op_bill where op_cslno = @p0", opcslno));
        }

        public void UpdateBillForPrint(string opcslno, string printCount)
        {
            Db.Execute("update op_bill set print_count = @p1 where op_cslno = @p0", opcslno, Convert.ToInt32(printCount));
        }
    }
}
