/*
 * Validates claim rows in a DataView before they are saved. A failed check writes its message to
 * ErrorMessage on ClmCardProcessor and returns false. ValidateEmpHiredDate loads the employee
 * through EmpAdapter and compares each row's MEDICAL_DATE with the hire date, using session
 * pre-employment settings. ValidateReceiptNo looks up other claims that share a receipt number
 * within a window of years. ClmCardProcessor must be assigned before either method can fail,
 * because both write to it.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;

using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using Controls = Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eClaim.Core;
using Core = Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Data = Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim.Business
{
    public class BasicValidation
    {
        #region "Property"
        /// <summary>
        /// Receives the error text from the validations; if it is left null, a failing check throws
        /// NullReferenceException.
        /// </summary>
        public IClaimCardProcess ClmCardProcessor
        {
            get;
            set;
        }
        #endregion

        #region "Method"
        /// <summary>
        /// Takes EMPCODE from the first row only and checks every row against that employee's hire
        /// date; an empty view, a failed lookup or no EmpItem row all return true.
        /// </summary>
        public bool ValidateEmpHiredDate(ref DbConnect dbConn, DataView dv)
        {
            if (dv.Count > 0)
            {
                EmpAdapter empAdp = new EmpAdapter();
                EmpAdapter.Parameter empPara = new EmpAdapter.Parameter();
                empPara.Query.EmpNo = dv[0].Row["EMPCODE"].ToString().Trim();
                string sEmpNo = string.Empty;

                if (empAdp.GetField(ref dbConn, empPara, ref sEmpNo))
                {
                    // The employee record is read back from the connection's data set table
                    // EmpItem, not from sEmpNo.
                    DataTable dt = dbConn.dbDataSet.Tables["EmpItem"];

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        DateTime dtEmpHiredDate = dt.Rows[0]["HIRED_DATE"].ToDateTime();

                        for (int j = 0; j < dv.Count; j++)
                        {
                            String medicalCode = dv[j]["MEDICAL_CODE"].ToStringTrim();
                            String subCode = (dv.Table.Columns.Contains("SUBCODE")) ? dv[j]["SUBCODE"].ToStringTrim() : "";
                            DateTime dtMedicalDate = dv[j]["MEDICAL_DATE"].ToDateTime();

                            // When pre-employment claims are off, any dated row before the hire
                            // day fails; DateTime.MinValue (no usable date) is skipped. When they
                            // are on but the PreEmploymentClaim list is empty, neither check
                            // applies and earlier dates pass.
                            if (!EClaimSession.EnabledPreEmploymentClaim && dtMedicalDate != DateTime.MinValue && dtMedicalDate.Date < dtEmpHiredDate.Date)
                            {
                                ClmCardProcessor.ErrorMessage = "Receipt date must be later than employee hired date.";
                                return false;
                            }

                            //if Pre-Employment claim is selected then check if the claim code is one among the list
                            if (EClaimSession.EnabledPreEmploymentClaim && !string.IsNullOrEmpty(EClaimSession.PreEmploymentClaim))
                            {
                                //if the selected claim code is not a pre-employment ccode & medicaldate is less than hired-date, error
                                if (!EClaimSession.PreEmploymentClaim.Split(',').Contains(medicalCode)
                                    && !EClaimSession.PreEmploymentClaim.Split(',').Contains(subCode)
                                    && dtMedicalDate != DateTime.MinValue && dtMedicalDate.Date < dtEmpHiredDate.Date)
                                {
                                    // List entries are compared exactly as split on commas,
                                    // without trimming, against both the claim code and the
                                    // subcode.
                                    ClmCardProcessor.ErrorMessage = "Receipt date must be later than employee hired date.";
                                    return false;
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Checks only the row at index, which must be in range; it is skipped when the view is
        /// empty, there is no BILL_NO column or the receipt number is blank.
        /// </summary>
        public bool ValidateReceiptNo(ref DbConnect dbConn, DataView dv, int index)
        {
            if (dv.Count > 0 && dv.Table.Columns.Contains("BILL_NO"))
            {
                string sEmpNo = dv[index]["EMPCODE"].ToString().Trim();
                string sTransNo = dv[index]["TRANS_NO"].ToString().Trim();
                string sReceiptNo = dv[index]["BILL_NO"].ToString().Trim();
                DateTime dtMedicalDate = dv[index]["MEDICAL_DATE"].ToDateTime();
                string sRecId = dv[index]["REC_ID"].ToString();

                if (!string.IsNullOrEmpty(sReceiptNo))
                {
                    ClaimCardAdapter ccAdp = new ClaimCardAdapter();
                    int iRepeatYear = EClaimSession.ReceiptNoRepeatYear.ToInt();
                    // With a repeat of 3 years, the window starts exactly 3 years before the
                    // medical date. When the date's year is not above the repeat count, MinValue
                    // is used, so AddYears never goes below year 1.
                    DateTime dtEarliestDate = dtMedicalDate.Year > iRepeatYear ? dtMedicalDate.AddYears(-iRepeatYear) : DateTime.MinValue;

                    // Any row returned for this employee, receipt number and window counts as a
                    // duplicate.
                    DataTable dt = ccAdp.GetClaimByReceiptNo(ref dbConn, sEmpNo, sTransNo, sReceiptNo, dtEarliestDate, sRecId);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        ClmCardProcessor.ErrorMessage = "Receipt no \"" + sReceiptNo + "\" already exist.";
                        return false;
                    }
                }
            }

            return true;
        }
        #endregion
    }
}
