/*
 * Marks crew calendar days as leave: rows in CREW_EMP_CLD whose employee and date match a LEAV_TRX
 * entry in the date range, with one of the listed leave codes, get ACTUAL_STATUS 'F' and the crew
 * leave code.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

using Lorrerex.DbUtil;


namespace Lorrerex.eSolution.eCrew.Adapter
{
    public class BaseAdapter : Lorrerex.eSolution.Adapter.BaseAdapter
    {
        /// <summary>
        /// Returns true when the update succeeds; a null sLeaveCode throws at the Split call.
        /// </summary>
        public Boolean LeaveSyncToCrewCld(ref DbConnect DbConn, DateTime dStartDate, DateTime dEndDate, string sLeaveCode, string sCrewLeaveCode)
        {
            System.Collections.Generic.Dictionary<string, object> Param = new System.Collections.Generic.Dictionary<string, object>();
            // Each date placeholder appears once in the SQL, so both dates are bound under two
            // names.
            Param.Add(DbConn.ParamSyntax + "START_DATE1", dStartDate);
            Param.Add(DbConn.ParamSyntax + "END_DATE1", dEndDate);
            Param.Add(DbConn.ParamSyntax + "START_DATE2", dStartDate);
            Param.Add(DbConn.ParamSyntax + "END_DATE2", dEndDate);
            // A null crew leave code is written as an empty string.
            Param.Add(DbConn.ParamSyntax + "CREW_LEAVE_CODE", sCrewLeaveCode ?? "");
            // Codes are not trimmed; "AL,SL" binds LEAVE_CODE0 and LEAVE_CODE1 and builds their
            // comma-joined names for the IN list.
            string[] arrLeaveCode = sLeaveCode.Split(',');
            String sLeaveParams = "";
            for (int i = 0; i < arrLeaveCode.Length; i++)
            {
                String sParamName = DbConn.ParamSyntax + "LEAVE_CODE" + i;
                Param.Add(sParamName, arrLeaveCode[i]);
                sLeaveParams += (i > 0 ? "," : "") + sParamName;
            }
            String strSQL = @"update CREW_EMP_CLD set 
	 ACTUAL_STATUS='F' 
 , DETAILS_STATUS=" + DbConn.ParamSyntax + @"CREW_LEAVE_CODE 
 from 
	 (SELECT EMP_NO,C.[DATE],LEAVE_CODE 
 FROM CREW_EMP_CLD AS C INNER JOIN 
	 (SELECT EMPCODE,LEAVE_CODE,[DATE] 
 FROM LEAV_TRX 
 WHERE [DATE] BETWEEN " + DbConn.ParamSyntax + @"START_DATE1 AND " + DbConn.ParamSyntax + @"END_DATE1 
	 AND LEAVE_CODE in (" + sLeaveParams + @") 
	 ) AS LV ON EMP_NO=EMPCODE AND C.[DATE]=LV.[DATE]
	 WHERE C.[DATE] BETWEEN " + DbConn.ParamSyntax + @"START_DATE2 AND " + DbConn.ParamSyntax + @"END_DATE2) as tblCon 
where tblCon.EMP_NO=CREW_EMP_CLD.EMP_NO
	and tblCon.[DATE] = CREW_EMP_CLD.[DATE]"
                                            ;
            Boolean bResult = DbConn.ExecuteNonQuery(strSQL, false, Param);
            // On failure the connection's error message is kept in ErrMsg.
            if (!bResult) this.ErrMsg = DbConn.ErrMsg;
            return bResult;
        }


    }

}
