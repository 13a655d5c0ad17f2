/*
 * Reads an employee's password from INTPASS by employee number and returns it through a ref
 * string. The value is passed through Misc.HexEncrypt unless the session's LoginToken has
 * RijndaelPwdEncrypt set to "1".
 */
using System;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using System.Data;
using Lorrerex.DataUtil;

namespace Lorrerex.eSolution.Adapter
{
    public class PasswordAdapter
    {
        protected string sErrMsg;

        public string ErrMsg
        {
            set { sErrMsg = value; }
            get { return sErrMsg; }
        }


        public bool GetPassword(ref DbConnect DbConn, bool bWithTrans,
            string sEmpNo, ref string sPassword)
        {
            // 用NEW_IC有機會取不到正確PASSWORD
            // EMP.NEW_IC和INTPASS.ID 為兩個無關聯資料表
            sPassword = EmpAdapter.GetEmpField(ref DbConn, bWithTrans, "", "NEW_IC", sEmpNo);

            string sQuery;
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add(DbConn.ParamSyntax + "ID", sEmpNo ?? string.Empty);
            sQuery = "select PASSWORD from INTPASS where ID = " + DbConn.ParamSyntax + "ID";

            bool bRetVal = DbConn.OpenTable(sQuery, bWithTrans, "INTPASS", dictParam);
            if (!bRetVal)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            else
            {
                DataTable dt = DbConn.dbDataSet.Tables["INTPASS"];
                // When INTPASS has no row for sEmpNo, sPassword keeps the NEW_IC value read from
                // the employee record first, and the method still returns true.
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    sPassword = dr["PASSWORD"].ToString().Trim();
                }
                dt.Dispose();

                // 当_RijndaelPwdEncrypt==1时，因为Emp表中是明码储存sPassword，
                // 所以判断为1时，sPassword不做Hex编码，保持为明码，与Emp表中的Password一致，便于验证
                Lorrerex.WebUtil.LoginToken loginToken = (Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"];
                // Reading the token needs a current HttpContext with a LoginToken in session, so
                // this method works only inside a web request.
                if (loginToken.RijndaelPwdEncrypt == "1")
                {
                }
                else
                {
                    sPassword = Misc.HexEncrypt(sPassword);
                }
                return true;
            }
        }
    }
}
