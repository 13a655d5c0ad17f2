/*
 * Reads and writes event detail records through EventDetailAdapter, with audit preparation from
 * BaseHandler before most writes. Get feeds GetEntity and GetEntities, while GetByRole runs the
 * supervisor queries. Writes can be keyed by an entity Id, a bare id, a LinkId condition or a pair
 * of value and condition dictionaries. Insert and the dictionary Update rethrow as
 * CustomException, while the entity Update and all deletes return -1 on failure.
 */
using Lorrerex.Solution.CasualLabour.Adapters;
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Misc;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using System;
using System.Collections.Generic;
using System.Data;

namespace Lorrerex.Solution.CasualLabour.Handlers
{
    public class EventDetailHandler : BaseHandler
    {
        public EventDetailHandler(CredentialToken credentialToken)
            : base(credentialToken) { }

        public DataTable Get(EventDetailParam param)
        {
            var dataAdapter = new EventDetailAdapter(this.DbPointer);

            try
            {
                return dataAdapter.Open(param, null);
            }
            catch (Exception e)
            {
                this.CustomException = new CustomException()
                {
                    Exception = e,
                    ExceptionType = ExceptionType.Select
                };

                throw this.CustomException;
            }
        }

        /// <summary>
        /// Only supervisor queries are used here, whatever the caller's role; a non-null Child adds
        /// the child filter. There is no try block, so errors are not wrapped.
        /// </summary>
        public DataTable GetByRole(EventDetailParam param)
        {
            var dataAdapter = new EventDetailAdapter(this.DbPointer);

            var result = param.Child == null
                ? dataAdapter.OpenBySup(param, null)
                : dataAdapter.OpenBySupWithChild(param, null);

            return result;
        }

        public EventDetailEntity GetEntity(EventDetailParam param)
        {
            var dataset = this.Get(param);
            return dataset.ToClass<EventDetailEntity>();
        }

        public IEnumerable<EventDetailEntity> GetEntities(EventDetailParam param)
        {
            var dataset = this.Get(param);
            return dataset.ToCollection<EventDetailEntity>();
        }

        public int Insert(EventDetailEntity ent, bool audit = false)
        {
            var adapter = new EventDetailAdapter(this.DbPointer);
            int result;

            try
            {
                // Audit data is prepared on every Insert, while InsertReturnId prepares it only
                // when audit is true.
                this.PrepareRecordAudit(ent);

                result = adapter.Insert(ent, audit);
            }
            catch (Exception e)
            {
                this.CustomException = new CustomException()
                {
                    Exception = e,
                    ExceptionType = ExceptionType.Insert
                };

                throw this.CustomException;
            }

            return result;
        }

        public int InsertReturnId(EventDetailEntity ent, bool audit = false)
        {
            int result;
            var dataAdapter = new EventDetailAdapter(this.DbPointer);
            try
            {
                // With audit false, the entity goes to the adapter without PrepareRecordAudit
                // being run on it.
                if (audit)
                {
                    this.PrepareRecordAudit(ent);
                }

                result = dataAdapter.InsertReturnId(ent, audit);
            }
            catch (Exception e)
            {
                this.CustomException = new CustomException()
                {
                    Exception = e,
                    ExceptionType = ExceptionType.Insert
                };

                throw this.CustomException;
            }

            return result;
        }

        public int Update(EventDetailEntity ent, bool audit = false)
        {
            var adapter = new EventDetailAdapter(this.DbPointer);
            int result;

            try
            {
                this.PrepareRecordAudit(ent);

                result = adapter.Update(ent, audit);
            }
            catch (Exception e)
            {
                this.CustomException = new CustomException()
                {
                    Exception = e,
                    ExceptionType = ExceptionType.Update
                };

                // Failures here return -1 with CustomException set instead of throwing.
                return -1;
            }

            return result;
        }

        /// <summary>
        /// Passes the two dictionaries to the adapter as-is, with no entity and no audit
        /// preparation. Unlike the entity overload, a failure is rethrown as CustomException rather
        /// than returned as -1.
        /// </summary>
        public int Update(Dictionary<string, object> values, Dictionary<string, object> conditions)
        {
            var dataAdapter = new EventDetailAdapter(this.DbPointer);
            int result;

            try
            {
                result = dataAdapter.Update(values, conditions, null);
            }
            catch (Exception e)
            {
                this.CustomException = new CustomException()
                {
                    Exception = e,
                    ExceptionType = ExceptionType.Update
                };

                throw this.CustomException;
            }

            return result;
        }

        public int Delete(EventDetailEntity ent, bool audit = false)
        {
            var adapter = new EventDetailAdapter(this.DbPointer);
            int result;

            // A missing Id stops the delete before any adapter call and returns -1 with ErrMsg
            // set.
            if (!ent.Id.HasValue)
            {
                this.ErrMsg = "The record Id must not be blank.";
                return -1;
            }

            try
            {
                result = adapter.Delete(ent, audit);
            }
            catch (Exception e)
            {
                this.CustomException = new CustomException()
                {
                    Exception = e,
                    ExceptionType = ExceptionType.Update
                };

                return -1;
            }

            return result;
        }

        /// <summary>
        /// Builds an entity holding only the Id, so a call such as Delete(5) goes through the same
        /// Id check and adapter delete as the entity overload.
        /// </summary>
        public int Delete(int id, bool audit = false)
        {
            var ent = new EventDetailEntity()
            {
                Id = id
            };

            var result = this.Delete(ent, audit);

            return result;
        }

        public int DeleteByLinkId(int linkId, bool audit = false)
        {
            int result;
            // The entity carries a LinkId condition and no Id. Because the adapter is called
            // directly rather than through Delete(ent), the Id check is not applied here.
            var conditionItems = new ConditionItem[]
            {
                new ConditionItem(){
                    Name = "LinkId",
                     Value = linkId
                }
            };

            var ent = new EventDetailEntity()
            {
                Conditions = conditionItems
            };

            try
            {
                this.PrepareRecordAudit(ent);

                var adapter = new EventDetailAdapter(this.DbPointer);
                result = adapter.Delete(ent, audit);
            }
            catch (Exception e)
            {
                this.CustomException = new CustomException()
                {
                    Exception = e,
                    ExceptionType = ExceptionType.Update
                };

                return -1;
            }

            return result;
        }
    }
}
