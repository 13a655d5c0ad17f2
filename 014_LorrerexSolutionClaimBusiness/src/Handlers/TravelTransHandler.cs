/*
 * Reads and writes travel transaction rows through TravelTransAdapter and answers queries about
 * them: approved, pending and calendar listings, whether an employee has transactions matching a
 * date-range filter, and whether a transaction number is approved. The specialised listings pass
 * their arguments unchanged to matching adapter methods. They wrap any failure as a
 * DataRetrievalError CustomException and rethrow it. The two yes/no checks build TravelTransParam
 * filters and treat any returned row as true. Insert rethrows its failures, while Update and
 * Delete store them in CustomException and return -1.
 */
using System;
using System.Data;

using System.Collections.Generic;
using Lorrerex.Shared.Items;

using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Claim.Core.Enums;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Data.Adapters;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Items;

namespace Lorrerex.Solution.Claim.Business.Handlers
{
    public sealed class TravelTransHandler : BaseHandler
    {
        #region "Constructor"

        public TravelTransHandler(
            CredentialToken credentialToken
        )
            : base(credentialToken)
        {
        }

        #endregion

        #region "Public members"

        public TravelTransEntity GetEntity(
            TravelTransParam param
        )
        {
            return Get(param).ToClass<TravelTransEntity>();
        }

        public IEnumerable<TravelTransEntity> GetEntities(
            TravelTransParam param
        )
        {
            return Get(param).ToCollection<TravelTransEntity>();
        }

        /// <summary>
        /// OpenWithCodeAndEmp is used only when both param.Emp and param.Code are set, and it
        /// receives null as its second argument. When either is missing the plain Open runs, so
        /// setting only one of them still goes through Open.
        /// </summary>
        public DataTable Get(
            TravelTransParam param
        )
        {
            TravelTransAdapter dataAdapter = new TravelTransAdapter(DbPointer);

            DataTable dataTable;

            try
            {
                dataTable = param.Emp != null &&
                    param.Code !=  null ? dataAdapter.OpenWithCodeAndEmp(param, null) : dataAdapter.Open(param);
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
        /// Forwards all eight arguments in order to the adapter. Nothing is filtered or defaulted
        /// here, so empty lists or null strings reach the adapter as given.
        /// </summary>
        public DataTable OpenApproved(List<string> empNos, List<string> departures, List<string> destinations,
                                       string loginUser, string likeTransNo, string approved, string year, DateTime terminationDate)
        {
            try
            {
                var adapter = new TravelTransAdapter(DbPointer);
                return adapter.OpenApproved(empNos, departures, destinations,
                                            loginUser, likeTransNo, approved, year, terminationDate);
            }
            catch (Exception e)
            {
                this.CustomException = new CustomException
                {
                    Exception = e,
                    ExceptionType = ExceptionType.DataRetrievalError
                };

                throw this.CustomException;
            }
        }

        /// <summary>
        /// Hands prmTravel to the adapter unchanged and returns the adapter's table.
        /// </summary>
        public DataTable GetTravelTrxForCalendar(TravelQueryItem prmTravel)
        {
            try
            {
                var adapter = new TravelTransAdapter(DbPointer);
                return adapter.GetTravelTrxForCalendar(prmTravel);
            }
            catch (Exception e)
            {
                this.CustomException = new CustomException
                {
                    Exception = e,
                    ExceptionType = ExceptionType.DataRetrievalError
                };

                throw this.CustomException;
            }
        }

        /// <summary>
        /// Forwards empNo and travelExpenseCode to the adapter. Any adapter failure surfaces as
        /// DataRetrievalError.
        /// </summary>
        public DataTable GetPendingClaimTravelRequest(string empNo, string travelExpenseCode)
        {
            try
            {
                var adapter = new TravelTransAdapter(DbPointer);
                return adapter.GetPendingClaimTravelRequest(empNo, travelExpenseCode);
            }
            catch (Exception e)
            {
                this.CustomException = new CustomException
                {
                    Exception = e,
                    ExceptionType = ExceptionType.DataRetrievalError
                };

                throw this.CustomException;
            }
        }


        /// <summary>
        /// Takes no filter, so whatever set the adapter returns comes back whole.
        /// </summary>
        public DataTable GetPendingTravelRequest()
        {
            try
            {
                var adapter = new TravelTransAdapter(DbPointer);
                return adapter.GetPendingTravelRequest();
            }
            catch (Exception e)
            {
                this.CustomException = new CustomException
                {
                    Exception = e,
                    ExceptionType = ExceptionType.DataRetrievalError
                };

                throw this.CustomException;
            }
        }

        /// <summary>
        /// Forwards empNo and transNo unchanged to the adapter.
        /// </summary>
        public DataTable GetApprovedTravelRequest(string empNo, string transNo)
        {
            try
            {
                var adapter = new TravelTransAdapter(DbPointer);
                return adapter.GetApprovedTravelRequest(empNo, transNo);
            }
            catch (Exception e)
            {
                this.CustomException = new CustomException
                {
                    Exception = e,
                    ExceptionType = ExceptionType.DataRetrievalError
                };

                throw this.CustomException;
            }
        }

        public int Insert(
            TravelTransEntity ent
        )
        {
            TravelTransAdapter dataAdapter = new TravelTransAdapter(DbPointer);

            TravelTransParam param = new TravelTransParam
            {
                Query = { Id = ent.Id }
            };

            int rowsAffected;

            // The duplicate check by ent.Id sits outside the try: a lookup failure is thrown as
            // DataRetrievalError from Get, and an existing row ends the call with -1 and ErrMsg
            // set.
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

        public int Update(
            TravelTransEntity ent
        )
        {
            TravelTransAdapter dataAdapter = new TravelTransAdapter(DbPointer);

            int rowsAffected;

            // A missing Id is refused with -1 and ErrMsg before any adapter call.
            if (!ent.Id.HasValue)
            {
                ErrMsg = " ID is missing to update. ";
                return -1;
            }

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

                // The update exception is kept in CustomException and not rethrown, so -1 is the
                // only signal to the caller.
                return -1;
            }

            return rowsAffected;
        }

        public int Delete(
            TravelTransEntity ent
        )
        {
            TravelTransAdapter dataAdapter = new TravelTransAdapter(DbPointer);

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

                // A delete failure is likewise kept as DataDeleteError, and the caller receives
                // -1.
                return -1;
            }

            return rowsAffected;
        }

        /// <summary>
        /// Returns true when base.Get finds at least one row for a filter built from startDate,
        /// endDate, empNo, the StatusGreaterZero and PendingOrApprovedClaim flags, and NotRecordId
        /// set to recordId. A null table or zero rows gives false. No try block wraps this lookup,
        /// so no CustomException is recorded here.
        /// </summary>
        public bool IsDateOverlapped(
            DateTime startDate,
            DateTime endDate,
            string empNo,
            string recordId
        )
        {
            var param = new TravelTransParam
            {
                Query = {
                    LesserStartDate = startDate,
                    GreaterEndDate = endDate,
                    EmpNo = empNo,
                    StatusGreaterZero = true,
                    PendingOrApprovedClaim = true,
                    NotRecordId = recordId
                }
            };

            var table = base.Get<TravelTransEntity>(param);
            return table != null && table.Rows.Count > 0;
        }

        /// <summary>
        /// Returns true when at least one row matches transNo with the ClaimApproved filter; a null
        /// or empty result gives false. If several rows share transNo, one is enough.
        /// </summary>
        public bool IsApproved(
            string transNo
        )
        {
            var param = new TravelTransParam
            {
                Query = {
                    TransNo = transNo,
                    ClaimApproved = true
                }
            };

            var table = base.Get<TravelTransEntity>(param);
            return table != null && table.Rows.Count > 0;
        }
        #endregion
    }
}
