/*
 * Records user actions and reads them back. Insert writes one header row stamped from the caller's
 * CredentialToken, then one name/value detail row per dictionary entry, each linked to the header
 * by its new id. GetAction and GetActionDetail read these rows through handlers. On failure, the
 * two readers wrap the error in a CustomException typed CannotRetrieveData and rethrow it. Insert
 * stores the same wrapper but returns -1 instead of throwing.
 */
using Lorrerex.Misc;
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Managers
{
    public class ActionManager : BaseHandler
    {
        public ActionManager(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        /// <summary>
        /// Passes the caller's filter straight to ActionHandler and returns its table unchanged.
        /// </summary>
        public DataTable GetAction(ActionParam param)
        {
            var handler = new ActionHandler(CredentialToken);

            DataTable dataTable;
            try
            {
                dataTable = handler.Get(param);
            }
            catch (Exception ex)
            {
                // The wrapper is kept on the CustomException property before it is thrown, so it
                // can still be read from this manager after the catch.
                CustomException = new CustomException
                {
                    Exception = ex,
                    ExceptionType = ExceptionType.CannotRetrieveData
                };

                throw CustomException;
            }

            return dataTable;
        }

        /// <summary>
        /// Returns only the detail rows whose LinkId equals the given id, which is the id that
        /// Insert returned for the header row.
        /// </summary>
        public DataTable GetActionDetail(int linkId)
        {
            var handler = new ActionDetailHandler(CredentialToken);
            var actionDetailParam = new ActionDetailParam
            {
                Query =
                {
                    LinkId = linkId
                }
            };

            DataTable dataTable;
            try
            {
                dataTable = handler.Get(actionDetailParam);
            }
            catch (Exception ex)
            {
                CustomException = new CustomException
                {
                    Exception = ex,
                    ExceptionType = ExceptionType.CannotRetrieveData
                };

                throw CustomException;
            }

            return dataTable;
        }

        /// <summary>
        /// Returns the new header id, or -1 if any insert throws. Detail rows written before the
        /// failure are not removed, and the error stays on CustomException. With a null or empty
        /// dictionary, only the header row is written.
        /// </summary>
        public int Insert(string action, Dictionary<string, object> list = null)
        {
            var actionEntity = new ActionEntity
            {
                LoginId = CredentialToken.LoginId,
                EmpNo = CredentialToken.EmpNo,
                Role = CredentialToken.Role,
                Module = CredentialToken.Module,
                Ip = CredentialToken.Ip,
                Date = DateTime.Now,
                Time = DateTime.Now.TimeOfDay,
                Location = CredentialToken.Location,
                Action = action,
            };

            // An explicit "Key1" entry sets the header key first. An employee-number entry handled
            // in the loop below replaces it.
            if (list != null && list.ContainsKey("Key1"))
                actionEntity.Key1 = list["Key1"].ToString();


            var actionDetailEntities = new List<ActionDetailEntity>();

            // Every entry becomes a detail row, including "Key1" itself.
            if (list != null && list.Count > 0)
            {

                foreach (var item in list)
                {
                    // DateTime values are written as day/month/year text, so 5 March 2024 is
                    // stored as "05/03/2024".
                    var value = item.Value is DateTime ? $"{item.Value:dd/MM/yyyy}" : item.Value.ToTrim();

                    var actionDetailEntity = new ActionDetailEntity
                    {
                        Name = item.Key.Trim(),
                        Value = value
                    };
                    actionDetailEntities.Add(actionDetailEntity);

                    // The key is matched after upper-casing and removing underscores and spaces,
                    // so "Emp_No" and "emp no" both become "EMPNO". If several keys match, the
                    // last one in enumeration order wins.
                    if (item.Key.ToUpper().Replace("_", "").Replace(" ", "") == "EMPNO" ||
                        item.Key.ToUpper().Replace("_", "").Replace(" ", "") == "EMPLOYEENO" ||
                        item.Key.ToUpper().Replace("_", "").Replace(" ", "") == "EMPCODE" ||
                        item.Key.ToUpper().Replace("_", "").Replace(" ", "") == "EMPID")
                        actionEntity.Key1 = value;

                }
            }


            int actionId;

            try
            {
                var actionAdapter = new ActionAdapter(DbPointer);
                var actionDetailAdapter = new ActionDetailAdapter(DbPointer);

                // The header must be inserted first, because its returned id becomes LinkId on
                // every detail row.
                actionId = actionAdapter.InsertReturnId(actionEntity);

                foreach (var actionDetailEntity in actionDetailEntities)
                {
                    actionDetailEntity.LinkId = actionId;
                    actionDetailAdapter.Insert(actionDetailEntity);
                }

            }
            catch (Exception ex)
            {
                CustomException = new CustomException
                {
                    Exception = ex,
                    ExceptionType = ExceptionType.CannotRetrieveData
                };

                return -1;
            }

            return actionId;
        }
    }
}
