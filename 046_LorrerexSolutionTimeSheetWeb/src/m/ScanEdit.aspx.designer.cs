using System.Web.UI.WebControls;
using Lorrerex.Web.Controls;

namespace Lorrerex.Solution.TimeSheet.Web.m
{
    public partial class ScanEdit
    {
        protected HiddenField hidBatchNo;
        protected HiddenField hidEmpName;
        protected HiddenField hidEmpNo;
        protected HiddenField hidDate;
        protected Label lblDate;
        protected Label lblEmp;
        protected CustomGridView gvJournal;
        protected LinkButton btnSave;
        protected LinkButton btnDelete;
        protected LinkButton btnCancel;
        protected LinkButton btnBackToDay;
    }
}
