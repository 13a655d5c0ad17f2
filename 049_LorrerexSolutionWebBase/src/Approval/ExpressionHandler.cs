/*
 * Supplies display text for template expressions. Each public method carries an ExpressionHandler
 * name, and gvTextBoxTemplate calls the method whose name matches the first dot-separated part of
 * a column's Expression, passing it the text box value.
 */
using System;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Entities;
using static Lorrerex.Shared.Resource.Messages;

namespace Lorrerex.Solution.Web.Base.Approval
{
    /// <summary>
    /// 表達式運算
    /// </summary>
    public class ExpressionHandler
    {

        /// <summary>
        /// 取得員工名稱
        /// </summary>
        /// <param name="empNo">員工編號</param>
        /// <returns>員工名稱</returns>
        [ExpressionHandler("EmpList")]
        public string GetEmpList(string empNo)
        {
            // With no EmpList in ApprovalContext, or with an empty empNo, the result is an empty
            // string.
            if (ApprovalContext.Current["EmpList"] != null)
            {
                var list = (System.Collections.Generic.List<EmpEntity>)ApprovalContext.Current["EmpList"];
                if (!string.IsNullOrEmpty(empNo))
                {
                    // A "_System_" prefix marks a value filled from the system column. After the
                    // prefix is stripped, the name is shown in green, e.g. "_System_A01" shows
                    // A01's name in green, while an unknown plain number gets the Alert.Invalid
                    // message in red.
                    if (empNo.StartsWith("_System_"))
                    {
                        empNo = empNo.Replace("_System_", "");
                        var empName = list.Where(m => m.EmpNo == empNo).Select(m => m.EmpName).FirstOrDefault();
                        return string.IsNullOrEmpty(empName.ToTrim()) ? "<font color='GREEN'>" + string.Format(Alert.Invalid, "emp no") + "</font>" : "<font color='GREEN'>" + empName + "</font>";
                    }
                    else
                    {
                        var empName = list.Where(m => m.EmpNo == empNo).Select(m => m.EmpName).FirstOrDefault();
                        return string.IsNullOrEmpty(empName.ToTrim()) ? "<font color='RED'>" + string.Format(Alert.Invalid, "emp no") + "</font>" : empName;
                    }
                }
            }
            return string.Empty;
        }




    }

}
