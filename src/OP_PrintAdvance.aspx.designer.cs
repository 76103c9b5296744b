// The controls of OP_PrintAdvance.aspx that the page's code uses.
public partial class OP_PrintAdvance
{
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl title;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl spTitle;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl PrintAreaDiv;
    protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfopcslno;
    protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdnSession;
    protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidNewChildptno;
    protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidChildPatientAge;
    protected global::System.Web.UI.HtmlControls.HtmlInputButton btPrint;
}
