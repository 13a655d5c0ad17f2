using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution
{
    /// <summary>
    /// The access setup page's state: DataGrid1's column numbers (the order of the columns in AccessSetup.aspx),
    /// the CODE keys of the per-module approval flows and the lists the pieces share.
    /// </summary>
    public partial class AccessSetup
    {
        private const int _iChkId = 0, _iDataType = 1, _iEmp_No = 2, _iEmp_Name = 3, _iEmail = 4,
            _iSup = 5, _iSup2 = 6, _iSup3 = 7, _iSup4 = 8, _iSup5 = 9, _iSup6 = 10,
            _iStin = 11, _iStin2 = 12, _iStin3 = 13, _iStin4 = 14, _iStin5 = 15,
            _iStin_2 = 16, _iStin2_2 = 17, _iStin3_2 = 18, _iStin4_2 = 19, _iStin5_2 = 20,
            _iStin_3 = 21, _iStin2_3 = 22, _iStin3_3 = 23, _iStin4_3 = 24, _iStin5_3 = 25,
            _iS_Sup1 = 26, _iS_Sup2 = 27, _iStinBy = 28, _iStin2By = 29, _iStin3By = 30,
            _iSupList = 31, _iSupList2 = 32, _iSupList3 = 33, _iSupList4 = 34, _iSupList5 = 35,
            _iApplyStp = 36, _iEntryGroup = 37, _iEntryQuery = 38, _iQueryRP = 39, _iQueryRP2 = 40,
            _iSupRel = 41, _iAssignTo = 42, _iCat = 43, _iChkLvRep = 44, _iNotCCApprAppr = 45,
            _iEntMethod = 46, _iHidCal = 47, _iChildNo = 48, _iMobilePhone = 49, _iWinId = 50,
            _iSection = 51, _iCompany = 52, _iSvisor = 53, _iEJob = 54, _iERecr = 55, _iQueryEJob = 56,
            _iExcludeRP = 57, _iSwitchCompany = 58, _iPH = 59, _iCH = 60, _iADV_ON = 61,
            _iETrainingQuery = 62, _iTrainingSecondaryMail = 63, _iEAPPAdmin = 64;

        // A module's own approval flow is a CODE row of category ESO, code SOLUTION, [DESC] the employee.
        private const string SolutionCategoryCode = "ESO", SolutionCode = "SOLUTION", TrainingModuleName = "eTraining",
            TrainingApplyToALLCode = "ALL", TrainingApplyToLNACode = "LNA", TrainingApplyToTRNCode = "TRN", TrainingApprFlowSupCode = "SUP";
        private const string sViewStateEmpTable = "dtEmpTable", sViewStateDepartmentTable = "dtDepartmentTable",
            sViewStateTrnQueryCodeTable = "dtTrnQueryCodeTable";

        private string sCategory = "", sDepartmentField = "DEPARTMENT_CODE", sDepartmentKey = "DEP", sErrMsg = "";
        private CodeAdapter adpCode = new CodeAdapter();
        private EmpItemList objEmployee = new EmpItemList();
        private LeaveItemList objLeave = new LeaveItemList();
    }
}
