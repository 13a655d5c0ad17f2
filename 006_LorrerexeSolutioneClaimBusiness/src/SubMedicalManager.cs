/*
 * Returns the sub-medical rows whose foreign transaction number matches, loaded through
 * SubMedicalAdapter into the connection's dataset under dtSubMedical. It returns null for a null
 * or empty number, a failed load or an empty table, so callers never receive an empty table.
 */
using System;
using System.Web;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim.Business
{
    public class SubMedicalManager
    {
        public DataTable GetSubMedicalData(ref DbConnect dbConn, string sTransNo)
        {
            if (!String.IsNullOrEmpty(sTransNo))
            {
                SubMedicalAdapter adapter = new SubMedicalAdapter();
                SubMedicalAdapter.Parameter param = new SubMedicalAdapter.Parameter();
                param.Query.TransNoFk = sTransNo;

                if (adapter.GetClaimData(ref dbConn, "dtSubMedical", param))
                {
                    var dtSubMedical = dbConn.dbDataSet.Tables["dtSubMedical"];
                    if (dtSubMedical != null && dtSubMedical.Rows.Count > 0)
                    {
                        return dtSubMedical;
                    }
                }
            }
            return null;
        }
    }
}
