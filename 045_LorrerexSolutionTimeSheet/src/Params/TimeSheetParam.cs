/*
 * Has the same shape as the other parameter classes, but also implements ITimeSheetParam and takes
 * its query type, TimeSheetQuerys, from the Params.Querys namespace; the three choice fields start
 * at Default.
 */
using Lorrerex.Solution.TimeSheet.Interfaces;
using Lorrerex.Solution.TimeSheet.Params.Querys;

namespace Lorrerex.Solution.TimeSheet.Params
{
    public class TimeSheetParam : BaseParam, ITimeSheetParam
    {
        public Fields Field;
        public GroupBys GroupBy;
        public OrderBys OrderBy;
        public TimeSheetQuerys Query = new TimeSheetQuerys();

        public enum Fields { Default, Custom, Primary, BackPayPeriod, TimeSheet, Print, Date }
        public enum GroupBys { Default, Custom }
        public enum OrderBys { Default, EmpNo_Date, Date_EmpNo, Date, DateDes, Status_EmpNo_Date_Id, EmpNo, EmpNoDateAsc, EmpNoDateDesc, DateAsc, EmpNoStatusAsc }
    }
}
