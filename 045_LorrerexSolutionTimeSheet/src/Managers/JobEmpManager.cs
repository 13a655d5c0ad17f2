/*
 * Builds lists of code/description pairs for an employee's jobs. Each lookup fills a JobEmpParam
 * query, runs it through a JobEmpHandler created with the manager's credential token, and maps
 * each returned row into a CodeEntity. The two lookups differ in the query fields they set and the
 * columns they read.
 */
using System.Collections.Generic;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Interfaces;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Managers
{
    [Handler("JobEmpManager")]
    public class JobEmpManager : BaseManager, IJobEmpManager
    {
        public JobEmpManager(CredentialToken credentialToken) : base(credentialToken)
        { }

        /// <summary>
        /// Filters by Category and EmpNo and reads the CODE and DESCRIPTION columns, trimmed
        /// through ToTrim; returns an empty list when no rows come back.
        /// </summary>
        public List<CodeEntity> GetJobNo(string category, string empNo)
        {
            JobEmpParam oParam = new JobEmpParam();
            oParam.Query.Category = category;
            oParam.Query.EmpNo = empNo;
            List<CodeEntity> oLst = new List<CodeEntity>();

            JobEmpHandler oHandler = new JobEmpHandler(CredentialToken);
            foreach (System.Data.DataRow dr in oHandler.Get(oParam).Rows)
            {
                CodeEntity oEntity = new CodeEntity();
                oEntity.Code = dr["CODE"].ToTrim();
                oEntity.Description = dr["DESCRIPTION"].ToTrim();
                oLst.Add(oEntity);
            }

            return oLst;
        }

        /// <summary>
        /// Filters by EmpNo and Code instead, and reads CODE2 and DESCRIPTION2, so the handler's
        /// result must contain those columns or the DataRow indexer throws.
        /// </summary>
        public List<CodeEntity> GetJobNo2(string empNo, string jobNo)
        {
            JobEmpParam oParam = new JobEmpParam();
            oParam.Query.EmpNo = empNo;
            oParam.Query.Code=jobNo;
            List<CodeEntity> oLst = new List<CodeEntity>();

            JobEmpHandler oHandler = new JobEmpHandler(CredentialToken);
            foreach (System.Data.DataRow dr in oHandler.Get(oParam).Rows)
            {
                CodeEntity oEntity = new CodeEntity();
                oEntity.Code = dr["CODE2"].ToTrim();
                oEntity.Description = dr["DESCRIPTION2"].ToTrim();
                oLst.Add(oEntity);
            }

            return oLst;
        }
    }
}
