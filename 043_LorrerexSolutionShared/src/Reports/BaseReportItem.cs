/*
 * Base class for reports, turning a parameter object and data set into values for a FlexCel
 * template. Employee handlers are created lazily from CredentialToken and cached in private
 * fields, so CredentialToken must be set before first use. A later change to it does not rebuild a
 * handler that already exists. Validate, LoadData, GetPaperSize and IsHtml return neutral defaults
 * for derived reports to override. Two nested FlexCel user functions format decimal hours as HH:mm
 * and look up descriptions by code and category.
 */
using FlexCel.Core;
using FlexCel.Report;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.ServiceModel;
using Lorrerex.Misc;
using Lorrerex.Misc.FastReflectionLib;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Items;
using EM = Lorrerex.Solution.Shared.Entities;
using H = Lorrerex.Solution.Shared.Handlers;
using M = Lorrerex.Solution.Shared.Managers;

namespace Lorrerex.Solution.Shared.Reports
{
    public class BaseReportItem : IReport
    {
        public DbPointer DbPointer { get; set; }
        /// <summary>
        /// Filled by GetEmps; stays null until that method runs.
        /// </summary>
        public IEnumerable<EM.EmpEntity> Emps;
        private H.BaseHandler.Employees _emp;
        private H.BaseHandler.EmployeeAliasName _empNameAlias;
        private H.BaseHandler.EmployeeDepartment _empDepartment;
        private H.BaseHandler.EmployeeEmail _empEmail;
        public Tokens.CredentialToken CredentialToken { get; set; }
        public Tokens.BaseToken Token { get; set; }
        public string Name { get; set; }
        public CustomException CustomException { get; set; }

        protected H.BaseHandler.Employees Emp
        {
            get { if (_emp == null) _emp = new H.BaseHandler.Employees(CredentialToken); return _emp; }
        }

        protected H.BaseHandler.EmployeeAliasName EmpAliasName
        {
            get { if (_empNameAlias == null) _empNameAlias = new H.BaseHandler.EmployeeAliasName(CredentialToken); return _empNameAlias; }
        }

        protected H.BaseHandler.EmployeeDepartment EmpDepartment
        {
            get { if (_empDepartment == null) _empDepartment = new H.BaseHandler.EmployeeDepartment(CredentialToken, true); return _empDepartment; }
        }

        protected H.BaseHandler.EmployeeEmail EmpEmail
        {
            get { if (_empEmail == null) _empEmail = new H.BaseHandler.EmployeeEmail(CredentialToken); return _empEmail; }
        }

        /// <summary>
        /// Builds a separate token that copies Company, EmpField and DbType from CredentialToken
        /// but fixes Role to "hr". It then loads entities with an empty BaseQueryItem, replacing
        /// any earlier Emps.
        /// </summary>
        public virtual void GetEmps()
        {
            var token = new Tokens.CredentialToken { Company = CredentialToken.Company, Role = "hr", EmpField = CredentialToken.EmpField, DbType = CredentialToken.DbType };
            var query = new BaseQueryItem();

            Emps = new M.EmpManager(token, Token).GetByRoleEntities(query);
        }

        /// <summary>
        /// Creates T through its parameterless constructor and sets ReportType, Format and
        /// MapFieldGrouping through dynamic binding. T must expose those members and convert to
        /// IControl, or the binder throws at run time; Token must not be null.
        /// </summary>
        public virtual IControl GetControls<T>()
        {
            var reportType = typeof(T);
            var constructor = reportType.GetConstructor(Type.EmptyTypes);
            T report = (T)constructor.FastInvoke(null);

            dynamic obj = report;
            obj.ReportType = true;
            obj.Format = true;
            obj.MapFieldGrouping = Token.MapFieldGrouping;

            return obj;
        }

        public virtual string Validate(IParam iparam)
        {
            return "";
        }

        public virtual DataSet LoadData(IParam iparam)
        {
            return null;
        }

        public virtual TPaperSize GetPaperSize()
        {
            return TPaperSize.Undefined;
        }

        /// <summary>
        /// Walks every table, row and string-typed column, replacing each value with its trimmed
        /// text, so DBNull values become empty strings. AcceptChanges then marks the edited rows
        /// unchanged, and the same instance is returned.
        /// </summary>
        public virtual DataSet Trim(DataSet ds)
        {
            foreach (DataTable dt in ds.Tables)
            {
                foreach (DataRow rows in dt.Rows)
                {
                    foreach (DataColumn dc in dt.Columns)
                    {
                        if (dc.DataType == typeof(string))
                        {
                            rows[dc] = rows[dc].ToString().Trim();
                        }
                    }
                }
            }

            ds.AcceptChanges();
            return ds;
        }

        public virtual bool IsHtml()
        {
            return false;
        }

        /// <summary>
        /// iparam is read dynamically, so its runtime type needs StartDate and EndDate with a
        /// ToString(string) overload. Dates use dd/MM/yyyy and TIMESTAMP is the local time when
        /// this runs.
        /// </summary>
        public virtual void AddObjectToFlexcell(IParam iparam, ref FlexCelReport flexObj, DataSet ds = null)
        {
            dynamic para = iparam;

            flexObj.SetValue("START_DATE", para.StartDate.ToString("dd/MM/yyyy"));
            flexObj.SetValue("END_DATE", para.EndDate.ToString("dd/MM/yyyy"));
            flexObj.SetValue("TIMESTAMP", DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"));

            #region Company

            DataTable dt = null;
            dt = new H.PayPara1Handler(CredentialToken).Get("");
            // The first row's COMPANY value wins; an empty result falls back to the token's
            // Company.
            if (dt.Rows.Count > 0) flexObj.SetValue("COMPANY_NAME", dt.Rows[0]["COMPANY"].ToTrim());
            else flexObj.SetValue("COMPANY_NAME", CredentialToken.Company);

            #endregion
        }

        /// <summary>
        /// Converts a decimal hour count to HH:mm. Blank input is treated as 0 and negatives get a
        /// leading minus.
        /// </summary>
        protected class ConvertDoubleToHour : TFlexCelUserFunction
        {
            public override object Evaluate(object[] parameters)
            {
                // time format = HH:mm
                bool isPositive = true;
                double execTime = Convert.ToDouble((parameters[0].ToTrim().Length > 0) ? parameters[0].ToTrim() : "0");
                // The hour is estimated by rounding value minus 0.5, and the loop below corrects
                // overshoot. For 3.0, ToInt32(2.5) rounds to even, giving 2, minute 60, then the
                // loop makes 03:00. For -1.5 the hour starts at -2 and minute at 210, and the loop
                // ends at 01:30, returned as -01:30.
                int hour = (Convert.ToInt32(execTime - 0.50));
                if (execTime < 0) { isPositive = false; execTime = Math.Abs(execTime); }
                int minute = Convert.ToInt32(((execTime - hour) * 60));
                while (minute >= 60)
                {
                    hour = hour + 1;
                    minute = minute - 60;
                }
                string returnHour = (hour >= 10) ? hour.ToString(CultureInfo.InvariantCulture) : "0" + hour.ToString(CultureInfo.InvariantCulture);
                // After the loop minute is below 60, so Substring keeps both digits.
                string returnMinute = (minute >= 10) ? minute.ToString(CultureInfo.InvariantCulture).Substring(0, 2) : "0" + minute.ToString(CultureInfo.InvariantCulture);
                string returnTime = returnHour + ":" + returnMinute;
                if (!isPositive) returnTime = "-" + returnTime;
                return returnTime;
            }
        }

        /// <summary>
        /// Looks up a description by code and category in a DataView sorted on CODE then CATEGORY.
        /// </summary>
        public class CodeDescr : TFlexCelUserFunction
        {
            private System.Data.DataView dv;

            public CodeDescr(System.Data.DataTable dt)
            {
                dv = new System.Data.DataView(dt, string.Empty, "CODE,CATEGORY", System.Data.DataViewRowState.CurrentRows);
            }

            public override object Evaluate(object[] parameters)
            {
                if (parameters == null || parameters.Length != 2)
                {
                    throw new ArgumentException("Bad parameter count in call to GetCodeDescr() user-defined function");
                }
                string result;
                try
                {
                    // FindRows matches the two parameters against the sort keys in order. With no
                    // match the empty array makes indexing throw, and the catch returns the
                    // trimmed code itself.
                    result = dv.FindRows(parameters)[0].Row["DESC"].ToString().Trim();
                }
                catch
                {
                    result = parameters[0].ToString().Trim();
                }
                return result;
            }
        }
    }
}
