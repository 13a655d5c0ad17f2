/*
 * Handles setup rows through SetupAdapter and offers employee lookups by EmpNo for the EMPNAME and
 * REPEMAIL columns, plus a query filtered by NotEmpCompany. Get maps adapter failures to
 * DataRetrievalError and rethrows them. Insert uses Get to refuse a second row with the same
 * EmpNo, while Update and Delete record failures in CustomException and return -1. The two
 * single-value lookups read only the first matching row and return null when nothing matches.
 */
using System;
using System.Data;

using System.Collections.Generic;
using Lorrerex.Shared.Items;

using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Claim.Business.Handlers
{
    public sealed class SetupHandler : BaseHandler
    {
        #region "Constructor"

        public SetupHandler(
            CredentialToken credentialToken
        )
            : base(credentialToken)
        {
        }

        #endregion

        #region "Public members"

        public SetupEntity GetEntity(
            SetupParam param
        )
        {
            return Get(param).ToClass<SetupEntity>();
        }

        public IEnumerable<SetupEntity> GetEntities(
            SetupParam param
        )
        {
            return Get(param).ToCollection<SetupEntity>();
        }

        /// <summary>
        /// Uses OpenWithChild when param.Child is set, else Open. Exceptions become a
        /// DataRetrievalError CustomException and are rethrown.
        /// </summary>
        public DataTable Get(
            SetupParam param
        )
        {
            SetupAdapter dataAdapter = new SetupAdapter(DbPointer);

            DataTable dataTable;

            try
            {
                dataTable = param.Child != null ? dataAdapter.OpenWithChild(param) : dataAdapter.Open(param);
            }
            catch (Exception exception)
            {
                this.CustomException = new CustomException
                {
                    Exception = exception,
                    ExceptionType = ExceptionType.DataRetrievalError
                };

                throw this.CustomException;
            }

            return dataTable;
        }

        /// <summary>
        /// Returns the EMPNAME value of the first matching row after ToTrim, or null when there is
        /// no table or no rows.
        /// </summary>
        public string GetEmpName(string empNo) {
            var param = new SetupParam {
                Query = { EmpNo = empNo }};

            var dataTable = base.Get<SetupEntity>(param);
            if (dataTable != null && dataTable.Rows.Count > 0)
                return dataTable.Rows[0]["EMPNAME"].ToTrim();
            else
                return null;
        }

        /// <summary>
        /// Follows the same path as GetEmpName but reads REPEMAIL. An employee with several rows
        /// gets the first row's value.
        /// </summary>
        public string GetEmpMail(string empNo)
        {
            var param = new SetupParam
            {
                Query = { EmpNo = empNo }
            };

            var dataTable = base.Get<SetupEntity>(param);
            if (dataTable != null && dataTable.Rows.Count > 0)
                return dataTable.Rows[0]["REPEMAIL"].ToTrim();
            else
                return null;
        }

        /// <summary>
        /// Returns the table from base.Get as is, without the null or row-count checks the other
        /// lookups make, so callers must handle both cases.
        /// </summary>
        public DataTable GetCrossSup(string notCompany) {
            var param = new SetupParam {
                Query = { NotEmpCompany = notCompany }};

            var dataTable = base.Get<SetupEntity>(param);
            return dataTable;
        }

        public int Insert(
            SetupEntity ent
        )
        {
            SetupAdapter dataAdapter = new SetupAdapter(DbPointer);
            SetupParam param = new SetupParam
            {
                Query = { EmpNo = ent.EmpNo }
            };

            int rowsAffected;

            // EmpNo, not Id, is the duplicate key here. A match returns -1 with ErrMsg set, and a
            // failed lookup throws from Get before the insert is tried.
            DataTable dataTable = Get(param);

            if (dataTable.Rows.Count > 0)
            {
                ErrMsg = "Same record exists.";
                return -1;
            }

            try
            {
                rowsAffected = dataAdapter.Insert(ent);
            }
            catch (Exception exception)
            {
                this.CustomException = new CustomException
                {
                    Exception = exception,
                    ExceptionType = ExceptionType.DataInsertError
                };

                throw this.CustomException;
            }

            return rowsAffected;
        }

        /// <summary>
        /// Passes ent straight to the adapter without checking Id. An adapter failure is stored as
        /// DataUpdateError, and -1 is returned instead of the exception being thrown.
        /// </summary>
        public int Update(
            SetupEntity ent
        )
        {
            SetupAdapter dataAdapter = new SetupAdapter(DbPointer);

            int rowsAffected;

            try
            {
                rowsAffected = dataAdapter.Update(ent);
            }
            catch (Exception exception)
            {
                this.CustomException = new CustomException
                {
                    Exception = exception,
                    ExceptionType = ExceptionType.DataUpdateError
                };

                return -1;
            }

            return rowsAffected;
        }

        /// <summary>
        /// As in Update, a failure is kept in CustomException as DataDeleteError and reported to
        /// the caller only as -1.
        /// </summary>
        public int Delete(
            SetupEntity ent
        )
        {
            SetupAdapter dataAdapter = new SetupAdapter(DbPointer);

            int rowsAffected;

            try
            {
                rowsAffected = dataAdapter.Delete(ent);
            }
            catch (Exception exception)
            {
                this.CustomException = new CustomException
                {
                    Exception = exception,
                    ExceptionType = ExceptionType.DataDeleteError
                };

                return -1;
            }

            return rowsAffected;
        }
        #endregion
    }
}
