/*
 * Reads, updates, inserts and saves face records, each call building a fresh FaceAdapter over the
 * handler's DbPointer. Any adapter failure is wrapped in a CustomException marked ExecutionFailed,
 * stored on the handler's CustomException property and rethrown. Save chains Get with either
 * Update or Insert, so a face already stored for an employee number is overwritten rather than
 * joined by a second row.
 */
using System;
using System.Data;

using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Shared.Handlers;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class FaceHandler : BaseHandler
    {
        public FaceHandler(Tokens.CredentialToken credentialToken)
            : base(credentialToken) { }

        public DataTable Get(FaceParam param)
        {
            FaceAdapter adapter = new FaceAdapter(DbPointer);

            try
            {
                return adapter.Open(param, null);
            }
            catch (Exception ex)
            {
                // Storing the wrapped exception before throwing lets callers read it later through
                // CustomException as well as catch it.
                this.CustomException = new Lorrerex.Shared.Items.CustomException()
                {
                    Exception = ex,
                    ExceptionType = Lorrerex.Shared.Items.ExceptionType.ExecutionFailed
                };

                throw this.CustomException;
            }
        }

        public int Update(FaceEntity ent, bool audit = false)
        {
            int id;

            FaceAdapter adapter = new FaceAdapter(DbPointer);

            try
            {
                id = adapter.Update(ent, audit);
            }
            catch (Exception ex)
            {
                this.CustomException = new Lorrerex.Shared.Items.CustomException()
                {
                    Exception = ex,
                    ExceptionType = Lorrerex.Shared.Items.ExceptionType.ExecutionFailed
                };

                throw this.CustomException;
            }

            return id;
        }

        public int Insert(FaceEntity ent, bool audit = false)
        {
            FaceAdapter adapter = new FaceAdapter(DbPointer);

            int id;

            try
            {
                id = adapter.Insert(ent, audit);
            }
            catch (Exception ex)
            {
                this.CustomException = new Lorrerex.Shared.Items.CustomException()
                {
                    Exception = ex,
                    ExceptionType = Lorrerex.Shared.Items.ExceptionType.ExecutionFailed
                };

                throw this.CustomException;
            }

            return id;
        }

        /// <summary>
        /// 保存人脸数据.
        /// </summary>
        /// <param name="data">数据. </param>
        /// <param name="empNo">员工号. </param>
        /// <param name="photo">普通数据. </param>
        public int Save(string empNo, byte[] data, byte[] photo)
        {
            FaceParam param = new FaceParam();
            // Filter by employee number alone; the active flag stays false, so inactive rows are
            // found and reused too, not duplicated. A null or empty empNo adds no filter, so no
            // matched row is reused for it and a new row is inserted.
            param.Query.EmpNo = empNo;
            // A second handler with the same credential token does the lookup and the write, so a
            // failure is recorded on its CustomException, not on this instance's.
            FaceHandler handler = new FaceHandler(CredentialToken);
            DataTable dt = handler.Get(param);
            // Active is always true here, so an inactive row found by the lookup becomes active
            // again when updated.
            FaceEntity ent = new FaceEntity()
            {
                EmpNo = empNo,
                Data = data,
                Active = true,
                Photo = photo
            };

            // Example: for empNo "E01" with matching rows, the first row's ID is updated; with no
            // rows, or a null or empty empNo, a new row is inserted. With several matches only
            // dt.Rows[0] changes, and GetOrderBy sets no order deciding which row that is.
            if (!string.IsNullOrEmpty(empNo) && dt != null && dt.Rows.Count > 0)
            {
                ent.Id = Misc.Extensions.ToInt(dt.Rows[0]["ID"]);

                return handler.Update(ent, false);
            }

            return handler.Insert(ent, false);
        }
    }
}
