/*
 * Serves medical claim transactions: it reads claims and claim cards, changes approvers, syncs
 * submitted dates, and inserts, updates, deletes, imports and saves rows, each through a fresh
 * MedicalAdapter on the handler's DbPointer. Several grouped card queries first copy the claim
 * token's ViewClaimSorting into the query item, so their sorting follows the token. Each adapter
 * failure is stored in CustomException with an operation code: E10005 for reads, E10006 for insert
 * and import, E10007 for update-type work, E10008 for deletes and E10009 for save. Reads, Insert,
 * UpdateApprover and SyncSubmittedDate rethrow it, while Update, both Deletes, Import and Save
 * return -1.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Data.Adapters;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Misc;
using Lorrerex.Shared.Entities;

namespace Lorrerex.Solution.Claim.Business.Handlers
{	
	public sealed class MedicalHandler : BaseHandler
	{	
		public MedicalHandler(CredentialToken credentialToken) : base(credentialToken)
		{			
		}

		public MedicalEntity GetEntity(MedicalParam param)
		{
			return Get(param).ToClass<MedicalEntity>();
		}
		
		public IEnumerable<MedicalEntity> GetEntities(MedicalParam param)
		{
			return Get(param).ToCollection<MedicalEntity>();
		}
		
		public DataTable Get(MedicalParam param)
		{
			var ent = new MedicalAdapter(DbPointer);
			try
			{
				return param.Child != null ? ent.OpenWithChild(param) : ent.Open(param);
			}
			catch(Exception exp)
			{
				CustomException = new CustomException { Exception = exp , ExceptionType = ExceptionType.E10005};
				throw CustomException;
			}		
		}
		
		public DataTable GetApprovedClaim(TransQueryItem prm)
		{
			try
			{
				// Overwrites the caller's ViewClaimSorting with the token value before the grouped
				// approved query, so the caller's item stays changed after return.
				prm.ViewClaimSorting = ClaimToken.ViewClaimSorting;
                return new MedicalAdapter(DbPointer).GetClaimCardGroupApprove(prm);				
			}
			catch(Exception exp)
			{
				CustomException = new CustomException { Exception = exp , ExceptionType = ExceptionType.E10005};
				throw CustomException;
			}				
		}

		public DataTable GetApprovedClaimCard(TransQueryItem prm)
		{
			try
			{
				// Unlike the grouped queries, no sorting is copied here, so the item's own
				// ViewClaimSorting is passed unchanged.
				return new MedicalAdapter(DbPointer).GetClaimCardApprove(prm);				
			}
			catch(Exception exp)
			{
				CustomException = new CustomException { Exception = exp , ExceptionType = ExceptionType.E10005};
				throw CustomException;
			}				
		}
		
		public DataTable GetClaimCard(TransQueryItem prm)
		{
			try
			{
				return new MedicalAdapter(DbPointer).GetClaimCard(prm);				
			}
			catch(Exception exp)
			{
				CustomException = new CustomException { Exception = exp , ExceptionType = ExceptionType.E10005};
				throw CustomException;
			}				
		}
		
		public DataTable GetClaimCardGroup(TransQueryItem prm)
		{
			try
			{
				prm.ViewClaimSorting = ClaimToken.ViewClaimSorting;
				return new MedicalAdapter(DbPointer).GetClaimCardGroup(prm);
			}
			catch(Exception exp)
			{
				CustomException = new CustomException { Exception = exp , ExceptionType = ExceptionType.E10005};
				throw CustomException;
			}				
		}

		public DataTable GetClaimCardToApprove(TransQueryItem prm)
		{
			try
			{
				prm.ViewClaimSorting = ClaimToken.ViewClaimSorting;
				// Pending cards come from the grouped pending query, with sorting taken from the
				// token as in the other grouped reads.
				return new MedicalAdapter(DbPointer).GetClaimCardGroupPending(prm);
			}
			catch(Exception exp)
			{
				CustomException = new CustomException { Exception = exp , ExceptionType = ExceptionType.E10005};
				throw CustomException;
			}				
		}

		public ClaimCardItem GetClaimCard(string recordId, bool isTravelRequest)
		{
			try
			{
                // The table for one record id is mapped to a single ClaimCardItem; isTravelRequest
                // is passed through to the adapter.
                var dt = new MedicalAdapter(DbPointer).GetClaimCard(recordId, isTravelRequest);
				return dt.ToClass<ClaimCardItem>();
			}
			catch(Exception exp)
			{
				CustomException = new CustomException { Exception = exp, ExceptionType = ExceptionType.E10005};
				throw CustomException;
			}				
		}

		public IEnumerable<ClaimCardItem> GetClaimCardBatch(string transNo, string status, bool isTravelRequest, bool isTravelRequestDetail)
		{
			try
			{
                // Rows for the transaction number and status are mapped to a ClaimCardItem
                // collection, and both travel flags go to the adapter unchanged.
                var dt = new MedicalAdapter(DbPointer).GetClaimCardBatch(transNo, status, isTravelRequest, isTravelRequestDetail);
				return dt.ToCollection<ClaimCardItem>();
			}
			catch(Exception exp)
			{
				CustomException = new CustomException { Exception = exp, ExceptionType = ExceptionType.E10005};
				throw CustomException;
			}				
		}

		public DataTable GetByRequestId(string transNo)
		{
			try
			{
				return new MedicalAdapter(DbPointer).GetByRequestId(transNo);
			}
			catch(Exception exp)
			{
				CustomException = new CustomException { Exception = exp , ExceptionType = ExceptionType.E10005};
				throw CustomException;
			}				
		}

		public string GetEmpMedicalField(string empNo, string claimCode, string fieldName)
		{
			try
			{
				return new MedicalAdapter(DbPointer).GetEmpMedicalField(empNo, claimCode, fieldName);
			}
			catch(Exception exp)
			{
				CustomException = new CustomException { Exception = exp , ExceptionType = ExceptionType.E10005};
				throw CustomException;
			}				
		}

		public bool GetClaimEditStatus(string transNo, bool isTravelRequest)
		{
			try
			{
				return new MedicalAdapter(DbPointer).GetClaimEditStatus(transNo, isTravelRequest);
			}
			catch(Exception exp)
			{
				CustomException = new CustomException { Exception = exp , ExceptionType = ExceptionType.E10005};
				throw CustomException;
			}				
		}

		public int GetTransId(string transNo, bool isTravelRequest)
		{
			try
			{
				return new MedicalAdapter(DbPointer).GetTransId(transNo, isTravelRequest);
			}
			catch(Exception exp)
			{
				CustomException = new CustomException { Exception = exp , ExceptionType = ExceptionType.E10005};
				throw CustomException;
			}				
		}
		
		public new int Insert(MedicalEntity ent)
		{			
			var medicalAdapter = new MedicalAdapter(DbPointer);
			// Duplicate check by Id: a hit sets ErrMsg and returns -1 without calling the adapter,
			// and a lookup failure surfaces as E10005 from Get.
			var prm = new MedicalParam { Query = { Id = ent.Id } };
			var dt = Get(prm);
			if(dt.Rows.Count > 0)
			{
				ErrMsg = "Same record exists.";
				return -1;
			}
			try
			{
				return medicalAdapter.Insert(ent);
			}
			catch (Exception exp)
			{
				CustomException = new CustomException { Exception = exp , ExceptionType = ExceptionType.E10006};
				throw CustomException;
			}
		}

		public new int Update(MedicalEntity ent)
		{			
			var medicalAdapter = new MedicalAdapter(DbPointer);
			// Update needs an Id; without one, ErrMsg is set and -1 is returned before any adapter
			// call. Adapter errors also return -1, with CustomException set rather than thrown.
			if(ent.Id.HasValue == false)
			{
				ErrMsg = " ID is missing to update. ";
				return -1;
			}
			try
			{
				return medicalAdapter.Update(ent);
			}
			catch (Exception exp)
			{
				CustomException = new CustomException { Exception = exp , ExceptionType = ExceptionType.E10007};
				return -1;
			}
		}

		public int UpdateApprover(string fromSupNo, string toSupNo, string category, string mainTableName, string queryCode, string filterColumn = null, string filterValue = null, string specificEmpNo = "")
		{			
            // The from supervisor, the to supervisor and the table name are checked in that order,
            // and the first empty one sets ErrMsg and returns -1. Category and the filter
            // arguments are not checked.
            if(string.IsNullOrEmpty(fromSupNo))
            {
                ErrMsg = "From supervisor number is missing.";
                return -1;
            }

            if (string.IsNullOrEmpty(toSupNo))
            {
                ErrMsg = "To supervisor number is missing.";
                return -1;
            }

            if (string.IsNullOrEmpty(mainTableName))
            {
                ErrMsg = "Transaction table name is missing.";
                return -1;
            }

            try
            {
                var expression = "";
                if (!string.IsNullOrEmpty(queryCode))
                {
                    // The expression source depends on the database type: ReportDetailHandler when
                    // DbType is exactly SQL, otherwise QueryHandler. Both are asked for the E kind
                    // of expression.
                    var result = CredentialToken.DbType == "SQL" ? 
                        new ReportDetailHandler(CredentialToken).GetExpression(queryCode, "E") :
                        new QueryHandler(CredentialToken).GetExpression(queryCode, "E");

                    // A query code whose lookup returns null or empty becomes the SQL predicate
                    // 1=0, which is never true. With no query code at all, the expression stays an
                    // empty string.
                    expression = !string.IsNullOrEmpty(result) ? result : " 1=0 ";
                }
				
				return new MedicalAdapter(DbPointer).UpdateApprover(fromSupNo, toSupNo, category, mainTableName, expression, filterColumn, filterValue, specificEmpNo);
			}
			catch (Exception exp)
			{
				CustomException = new CustomException { Exception = exp , ExceptionType = ExceptionType.E10007};
				throw CustomException;
			}
		}

		public int SyncSubmittedDate()
		{			
			try
			{
				return new MedicalAdapter(DbPointer).SyncSubmittedDate();
			}
			catch (Exception exp)
			{
				CustomException = new CustomException { Exception = exp , ExceptionType = ExceptionType.E10007};
				throw CustomException;
			}
		}

		public int Delete(MedicalEntity ent)
		{			
			var medicalAdapter = new MedicalAdapter(DbPointer);
			try
			{
				return medicalAdapter.Delete(ent);
			}
			catch (Exception exp)
			{
				CustomException = new CustomException { Exception = exp , ExceptionType = ExceptionType.E10008};
				return -1;
			}
		}

		public int Delete(List<string> transNos, bool audit = false, MedicalEntity ent = null)
		{			
			// The audit record is prepared only when audit is on and an entity is given. audit
			// true with a null entity still passes the flag to the adapter without any
			// preparation.
			if(audit && ent != null)
			{
				PrepareRecordAudit(ent);
			}

			try
			{
				return new MedicalAdapter(DbPointer).Delete(transNos, audit, ent);
			}
			catch (Exception exp)
			{
				CustomException = new CustomException { Exception = exp , ExceptionType = ExceptionType.E10008};
				return -1;
			}
		}

		public int Import(DataTable dt, int i, bool audit = false, MedicalEntity ent = null)
		{
			if (audit && ent != null)
			{
				PrepareRecordAudit(ent);
				// After PrepareRecordAudit runs, the audit keys are set to the entity's
				// transaction number and record id before the adapter import; the table and i are
				// passed through unchanged.
				ent.Audit.Key1 = ent.TransNo;
				ent.Audit.Key2 = ent.RecordId;
			}

			try
			{				
				return new MedicalAdapter(DbPointer).Import(dt, i, audit, ent);
			}
			catch (Exception exp)
			{
				CustomException = new CustomException { Exception = exp, ExceptionType = ExceptionType.E10006 };
				return -1;
			}
		}

		public int Save(DataTable dt, int i)
		{
			try
			{				
				// Save hands the whole table and i to the adapter; a failure is stored as E10009
				// and gives -1.
				return new MedicalAdapter(DbPointer).Save(dt, i);
			}
			catch (Exception exp)
			{
				CustomException = new CustomException { Exception = exp , ExceptionType = ExceptionType.E10009};
				return -1;
			}
		}
	}
}
