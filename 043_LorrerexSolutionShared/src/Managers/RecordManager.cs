/*
 * Reads and writes records through RecordHandler and BaseAdapter: a count, a distinct-year list
 * for a drop-down, and the insert of a master record with its detail rows linked by the new id. It
 * also builds a CredentialToken for a given company, using a fixed database user and the password
 * returned by GetCorrectPassword.
 */
using System;
using System.Data;
using Lorrerex.Shared.Entities;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared.Managers
{
    public class RecordManager : BaseHandler
    {
        public RecordManager(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }
        /// <summary>
        /// The count is read from the first cell of the first row. No rows gives 0, while a
        /// non-numeric cell or any handler error is rethrown as a database CustomException.
        /// </summary>
        public int GetCount(RecordParam param)
        {
            var recordHandler = new RecordHandler(CredentialToken);
            try
            {
                var dt = recordHandler.Get(param);
                if (dt.Rows.Count > 0) return int.Parse(dt.Rows[0][0].ToString());
            }
            catch (Exception ex)
            {
                CustomException = new Lorrerex.Shared.Items.CustomException
                {
                    Exception = ex,

                    ExceptionType = Lorrerex.Shared.Items.ExceptionType.ExceptionDataBase
                };

                throw CustomException;
            }
            return 0;
        }

        /// <summary>
        /// The master is inserted first because each detail needs its id in LinkId, and the details
        /// go through the same adapter. On any error, the write CustomException is stored but not
        /// thrown, and -1 is returned instead of an id.
        /// </summary>
        public int Insert(RecordEntity ent, List<RecordDetailEntity> ents)
        {
            int id;
            try
            {
                var masterAdapter = new BaseAdapter(DbPointer);
                id = masterAdapter.InsertAudit(ent);
                foreach (var rd in ents)
                {
                    rd.LinkId = id;
                    masterAdapter.InsertAudit(rd);
                }
            }
            catch (Exception ex)
            {
                CustomException = new Lorrerex.Shared.Items.CustomException
                {
                    Exception = ex,

                    ExceptionType = Lorrerex.Shared.Items.ExceptionType.ExceptionWrite
                };

                return -1;
            }
            return id;

        }
        
        /// <summary>
        /// Asks RecordHandler for the distinct years and returns its table unchanged.
        /// </summary>
        public DataTable GetYearDropDown()
        {
            var param = new RecordParam
            {
                Field = RecordParam.Fields.DistinctYear
            };


            var dt = new RecordHandler(CredentialToken).Get(param);
            return dt;
        }
        /// <summary>
        /// The password lookup goes through a handler built on a new empty token, so none of this
        /// manager's token is used; only Company, DbUser and DbPassword are set on the result.
        /// </summary>
        public CredentialToken GetCredentialTokenWithDbUser(string company)
        {
            var handler = new BaseHandler(new CredentialToken());
            var password = handler.GetCorrectPassword(company);

            var credentialToken = new CredentialToken
            {
                Company = company,
                DbUser = "AdsSys",
                DbPassword = password
            };

            return credentialToken;
        }
    }
}
