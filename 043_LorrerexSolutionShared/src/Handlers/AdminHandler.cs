using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Shared;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    /// <summary>
    /// Displays the Admin detail.
    /// </summary>
    public sealed class AdminHandler : BaseHandler
    {
        /// <summary>
        /// Getting the CredentialToken.
        /// </summary>
        /// <param name="credentialToken">Credential details of the user.</param>
        public AdminHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        /// <summary>
        /// Gets the Entities.
        /// </summary>
        /// <param name="param">
        /// Input Parameter details.
        /// </param>
        /// <returns>
        /// Handled data will gets returned.
        /// </returns>
        public AdminEntity GetEntity(AdminParam param)
        {
            return Get(param).ToClass<AdminEntity>();
        }

        /// <summary>
        /// Gets the entities.
        /// </summary>
        /// <param name="param">
        /// Input Parameter details.
        /// </param>
        /// <returns>
        /// Handled data will gets returned.
        /// </returns>
        public IEnumerable<AdminEntity> GetEntities(AdminParam param)
        {
            return Get(param).ToCollection<AdminEntity>();
        }

        /// <summary>
        /// Get Input Parameter.
        /// </summary>
        /// <param name="param">
        /// Input Parameter details
        /// </param>
        /// <returns>
        /// Get Details
        /// </returns>
        public DataTable Get(AdminParam param)
        {
            AdminAdapter adapter = new AdminAdapter(DbPointer);

            DataTable dte = adapter.Open(param);

            return dte;
        }

        /// <summary>
        /// Inserting the data using with audit or not.
        /// </summary>
        /// <param name="ent">
        /// Admin Entity.
        /// </param>
        /// <param name="audit">
        /// Do need to add audit.
        /// </param>
        /// <returns>
        /// Returns the success.
        /// </returns>
        public int Insert(AdminEntity ent, bool audit = false)
        {
            AdminAdapter adapter = new AdminAdapter(DbPointer);

            // Check the audit prepare
            if (audit)
            {
                PrepareRecordAudit(ent);
            }

            return adapter.Insert(ent, audit);
        }

        /// <summary>
        /// Updating the data using with audit or not.
        /// </summary>
        /// <param name="ent">
        /// Admin Entity.
        /// </param>
        /// <param name="audit">
        /// Do need to add audit.
        /// </param>
        /// <returns></returns>
        public int Update(AdminEntity ent, bool audit = false)
        {
            AdminAdapter adapter = new AdminAdapter(DbPointer);

            // Check the audit prepare
            if (audit)
            {
                PrepareRecordAudit(ent);
            }

            return adapter.Update(ent, audit);
        }

        /// <summary>
        /// Deleting the data using the ID value.
        /// </summary>
        /// <param name="id">
        /// ID value specified to the data.
        /// </param>
        /// <param name="audit">
        /// Do need to add audit.
        /// </param>
        /// <returns>
        /// Returns the message.
        /// </returns>
        public ResultItem Delete(int id, bool audit = false)
        {
            // Only Id is set, so the audit data and the delete act on the record key alone.
            AdminEntity ent = new AdminEntity() { Id = id };

            // The record is always audited on delete, whatever the value of the audit argument.
            PrepareRecordAudit(ent);

            AdminAdapter adapter = new AdminAdapter(DbPointer);

            // The adapter result is ignored. The success message is returned even when no row was
            // deleted.
            int result = adapter.Delete(ent, true);

            return new ResultItem() { Message = "Record has been deleted.", Status = 1 };
        }

        /// <summary>
        /// Get the Email.
        /// </summary>
        /// <param name="userId">User ID.</param>
        /// <returns>Returns the email response of a user.</returns>
        public string GetEmail(string userId)
        {
            // The lookup is by UserId only, and the email comes from the first matched admin
            // record.
            AdminParam param = new AdminParam() { Query = { UserId = userId } };

            AdminEntity admin = GetEntity(param);

            // If no record matches, this dereference depends on GetEntity returning a non-null
            // instance.
            string email = admin.Email;

            return email;
        }
    }
}
