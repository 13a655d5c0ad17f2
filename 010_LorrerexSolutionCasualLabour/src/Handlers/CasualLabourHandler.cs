/*
 * Loads, inserts, updates and deletes casual labour records through CasualLabourAdapter, using the
 * database handle and role data inherited from BaseHandler. Get picks one adapter query from
 * whichever of Route, Emp and Child the parameter carries, and GetEntity, GetEntities and ToEntity
 * map that table to entities. GetByRole instead picks its query from the caller's credential role.
 * Select and insert failures are rethrown as CustomException, while Update and Delete set
 * CustomException or ErrMsg and return -1.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Generic = Lorrerex.Solution.CasualLabour.Adapters;
using Entities = Lorrerex.Solution.CasualLabour.Entities;
using Params = Lorrerex.Solution.CasualLabour.Params;
using CodeGeneric = Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.Shared.Tokens;
using Tokens = Lorrerex.Solution.CasualLabour.Tokens;
using Lorrerex.Misc;
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.Shared.Handlers;
using LabourEntity = Lorrerex.Solution.CasualLabour.Entities;

namespace Lorrerex.Solution.CasualLabour.Handlers
{
    public class CasualLabourHandler : BaseHandler
    {
        public CasualLabourHandler(CredentialToken credentialToken)
            : base(credentialToken) { }

        /// <summary>
        /// The checks run in a fixed order, so the first matching pair wins: with Route, Emp and
        /// Child all set, OpenWithRouteAndChild is used and Emp is not looked at by this method.
        /// With only Emp and Child set, the third check matches and OpenWithChildAndEmp runs. With
        /// none set, the plain Open query runs.
        /// </summary>
        public DataTable Get(Params.CasualLabourParam param)
        {
            var dataAdapter = new Generic.CasualLabourAdapter(this.DbPointer);

            try
            {
                if (param.Route != null && param.Child != null)
                    return dataAdapter.OpenWithRouteAndChild(param, null);

                if (param.Route != null && param.Emp != null)
                    return dataAdapter.OpenWithRouteAndEmp(param, null);

                if (param.Emp != null && param.Child != null)
                    return dataAdapter.OpenWithChildAndEmp(param, null);

                if (param.Emp != null)
                    return dataAdapter.OpenWithEmp(param, null);

                if (param.Route != null)
                    return dataAdapter.OpenWithRoute(param, null);

                if (param.Child != null)
                    return dataAdapter.OpenWithChild(param, null);

                return dataAdapter.Open(param, null);
            }
            catch (Exception e)
            {
                // The wrapped exception is kept on the handler before it is thrown, so the caller
                // can read it from CustomException after catching.
                this.CustomException = new CustomException()
                {
                    Exception = e,
                    ExceptionType = ExceptionType.Select
                };

                throw this.CustomException;
            }
        }

        /// <summary>
        /// OpenByRole runs when the role check on CasualLabourToken accepts the credential role;
        /// otherwise the literal roles "sup" and "emp" pick their own queries. Any other role
        /// leaves dt null, and the caller gets null. No try block wraps these calls, so adapter
        /// errors reach the caller unwrapped.
        /// </summary>
        public DataTable GetByRole(Params.CasualLabourParam param)
        {
            var generic = new Generic.CasualLabourAdapter(this.DbPointer);
            DataTable dt = null;

            if (this.CasualLabourToken.Role.IsValidRole(this.CredentialToken.Role))
            {
                dt = generic.OpenByRole(param, null);
            }
            else if (this.CredentialToken.Role == "sup")
            {
                dt = generic.OpenBySup(param, null);
            }
            else if(this.CredentialToken.Role == "emp")
            {
                dt = generic.OpenByEmp(param, null);
            }

            return dt;
        }

        /// <summary>
        /// Unlike GetEntities, this maps the first result to a single entity and runs
        /// PrepareRecordAudit on it before returning.
        /// </summary>
        public Entities.CasualLabourEntity GetEntity(Params.CasualLabourParam param, bool enableCache = false)
        {
            var dataset = this.Get(param);
            var model = dataset.ToClass<Entities.CasualLabourEntity>(false, enableCache: enableCache);

            this.PrepareRecordAudit(model);

            return model;
        }

        public IEnumerable<Entities.CasualLabourEntity> GetEntities(Params.CasualLabourParam param)
        {
            var dataset = this.Get(param);
            return dataset.ToCollection<Entities.CasualLabourEntity>();
        }

        /// <summary>
        /// The stored TimeIn and TimeOut are copied into the Original fields, so the entity keeps
        /// the loaded times even if TimeIn or TimeOut are edited later.
        /// </summary>
        public Entities.CasualLabourEntity ToEntity(Params.CasualLabourParam param, bool enableCache = false)
        {
            var ent = this.GetEntity(param, enableCache);

            ent.TimeInOriginal = ent.TimeIn;
            ent.TimeOutOriginal = ent.TimeOut;

            return ent;
        }

        public int InsertReturnId(Entities.CasualLabourEntity ent, bool audit = false)
        {
            var dataAdapter = new Generic.CasualLabourAdapter(this.DbPointer);
            try
            {
                // Audit data is prepared on every insert, whatever the value of the audit flag
                // passed through to the adapter.
                this.PrepareRecordAudit(ent);

                return dataAdapter.InsertReturnId(ent, audit);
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
        }

        public int Update(Entities.CasualLabourEntity ent, bool audit = false)
        {
            var dataAdapter = new Generic.CasualLabourAdapter(this.DbPointer);
            int result;

            try
            {
                result = dataAdapter.Update(ent, audit);
            }
            catch (Exception e)
            {
                this.CustomException = new CustomException()
                {
                    Exception = e,
                    ExceptionType = ExceptionType.Update
                };

                // The failure is not rethrown: the caller receives -1 and must read
                // CustomException for the cause.
                return -1;
            }

            return result;
        }

        public int Delete(Entities.CasualLabourEntity ent, bool audit = false)
        {
            var dataAdapter = new Generic.CasualLabourAdapter(this.DbPointer);
            int result;

            // The Id is checked before the adapter is called, so a record with no Id returns -1
            // with ErrMsg set and reaches no database call.
            if (!ent.Id.HasValue)
            {
                this.ErrMsg = "The record Id must not be blank.";
                return -1;
            }

            try
            {
                this.PrepareRecordAudit(ent);

                result = dataAdapter.Delete(ent, audit);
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
