/*
 * Reads and writes log rows through LogAdapter on the handler's inherited DbPointer. Reads return
 * a DataTable that GetEntity and GetEntities convert to LogEntity objects. Failures are wrapped in
 * a CustomException stored on the handler. Get and Insert(LogEntity) throw it, while Update and
 * Delete keep it and return -1. A second Insert turns a CacheEntity plus a status into a log row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.CasualLabour.Adapters;
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.CasualLabour.Handlers {
    public class LogHandler : BaseHandler {
        public LogHandler(CredentialToken credentialToken) : base(credentialToken) {
        }

        public LogEntity GetEntity(LogParam param) {
            return Get(param).ToClass<LogEntity>();
        }

        public IEnumerable<LogEntity> GetEntities(LogParam param) {
            return Get(param).ToCollection<LogEntity>();
        }

        public DataTable Get(LogParam param) {
            var adapter = new LogAdapter(DbPointer);
            try {
                // A non-null Child selects OpenWithChild; otherwise a plain Open runs on the same
                // param.
                return param.Child != null ? adapter.OpenWithChild(param) : adapter.Open(param);
            } catch (Exception e) {
                CustomException = new CustomException {
                    Exception = e,
                    ExceptionType = ExceptionType.Retrieving
                };

                throw CustomException;
            }
        }

        public int Insert(LogEntity ent) {
            var adapter = new LogAdapter(DbPointer);
            try {
                return adapter.Insert(ent);
            } catch (Exception e) {
                CustomException = new CustomException {
                    Exception = e,
                    ExceptionType = ExceptionType.Inserting
                };

                throw CustomException;
            }
        }

        /// <summary>
        /// Builds the log row from the cache entry: its Id becomes LinkId, its Nric fills both
        /// UserId and EmpNo, and the time is local DateTime.Now. The row goes through the base
        /// generic Insert rather than LogAdapter, so exceptions are not wrapped here.
        /// </summary>
        public int Insert(CacheEntity cache, string status, string message = null) {
            var ent = new LogEntity {
                LinkId = cache.Id,
                UserId = cache.Nric,
                EmpNo = cache.Nric,
                Location = ScannerItem.Location,
                Status = status,
                Message = message,
                DateTime = DateTime.Now
            };

            return base.Insert<LogEntity>(ent, null, true);
        }

        public int Update(LogEntity ent) {
            var adapter = new LogAdapter(DbPointer);

            // The Id check runs before the adapter call, so an entity without Id returns -1 with
            // ErrMsg set and the adapter is never called.
            if (ent.Id == null) {
                ErrMsg = " ID is missing to update. ";
                return -1;
            }
            try {
                return adapter.Update(ent);
            } catch (Exception e) {
                CustomException = new CustomException {
                    Exception = e,
                    ExceptionType = ExceptionType.Updating
                };

                return -1;
            }
        }

        public int Delete(LogEntity ent) {
            var adapter = new LogAdapter(DbPointer);
            try {
                return adapter.Delete(ent);
            } catch (Exception e) {
                CustomException = new CustomException {
                    Exception = e,
                    ExceptionType = ExceptionType.Deleting
                };

                return -1;
            }
        }
    }
}
