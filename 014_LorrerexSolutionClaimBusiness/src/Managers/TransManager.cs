/*
 * Reads and writes claim transactions held either as medical claim rows (MedicalEntity) or as
 * travel request rows (TravelTransEntity, plus TravelTransDetailEntity for renumbering). Most
 * methods pick the store from an isTravelRequest flag or TransQueryItem.IsTravelRequest. Reads
 * build a param object whose Field, Query and OrderBy are passed to the inherited Get. Updates and
 * deletes build an entity whose Conditions name the TransNo or RecordId to match. Approval routing
 * is delegated to ClaimRouteManager, built from a RouteItem shaped by ClaimToken settings such as
 * ApprovalGroup, GlobalFlow and RangeApproval2, and ActionClaimTrans is the shared path behind the
 * submit, resubmit, remove, approve and reject calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers.Approval;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Interfaces;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Params.Querys;
using static Lorrerex.Solution.Shared.Resource;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Business.Managers
{
	/// <summary>
	/// Both constructors only hand their tokens to BaseManager; the class holds no state of its
	/// own, so each call works from what the tokens and the database hold at that moment.
	/// </summary>
	[Handler("TransManager")]
	public class TransManager : BaseManager, ITransManager
	{
		public TransManager(CredentialToken credentialToken) : base(credentialToken)
		{
		}

		public TransManager(CredentialToken credentialToken, ClaimToken claimToken) : base(credentialToken, claimToken)
		{
		}

		/// <summary>
		/// True only when Get returns a non-null table with at least one row, so a null table
		/// counts as "not taken". CreatePostTransNo uses this to probe each candidate number.
		/// </summary>
		public bool IsTransNoExist(string transNo)
		{
			var medPrm = new MedicalParam { Query = { TransNo = transNo } };
			var results = Get<MedicalEntity>(medPrm);
			return results != null && results.Rows.Count > 0;
		}

		/// <summary>
		/// Builds a new transaction number for today: it counts today's other transaction numbers
		/// with status above zero in both stores, appends the padded next sequence to a yyMMdd
		/// prefix, then steps forward until a number with no medical row is found. The old number
		/// is excluded from both counts, so renumbering a transaction does not count the
		/// transaction itself.
		/// </summary>
		public string CreatePostTransNo(string oldTransNo)
		{
			//generate new seq
			var medPrm = new MedicalParam
			{
				Field = MedicalParam.Fields.CountDistinctTransNo,
				Query =
				{
					GreaterEqualReceiptDate = DateTime.Now.Date,
					LessEqualReceiptDate = DateTime.Now.Date,
					NotTransNo = oldTransNo,
					StatusGreaterZero = true
				}
			};
			var medTable = Get<MedicalEntity>(medPrm);

			// The medical count is read outside the try block, so a failure here propagates to the
			// caller, unlike the travel count below.
			var seq = medTable.Rows[0]["COUNT_TRANS_NO"].ToInt();

			//get max tranno in current date
			try
			{
				var ttPrm = new TravelTransParam
				{
					Field = TravelTransParam.Fields.CountTransNo,
					Query = {
						GreaterEqualApplyDate = DateTime.Now.Date,
						LessEqualApplyDate = DateTime.Now.Date,
						NotTransNo = oldTransNo,
						StatusGreaterZero = true
					}
				};
				var ttTable = Get<TravelTransEntity>(ttPrm);
				seq += ttTable.Rows[0]["COUNT_TRANS_NO"].ToInt();
			}
			catch { }

			var datePrefix = DateTime.Now.ToString("yyMMdd");
			// Worked example: 3 medical numbers and 2 travel numbers today give seq 5, so the
			// suffix is AppUtil.ReturnId(4, 6); a seq of 0 gives ReturnId(4, 1).
			var newSeq = datePrefix + AppUtil.ReturnId(4, seq < 1 ? 1 : seq + 1);

			// At most 100 candidates are probed; each taken candidate is replaced by its numeric
			// successor.
			for (var i = 0; i < 100; i++)
			{
				if (!IsTransNoExist(newSeq))
					return newSeq;

				long seqNo;
				// The whole candidate, date prefix included, is parsed as one number and
				// incremented, so the next candidate is the previous value plus one. If parsing
				// fails, seqNo stays 0 and the next candidate is "1".
				long.TryParse(newSeq, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out seqNo);
				newSeq = (seqNo + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
			}

			// An empty string means all 100 candidates already exist; callers must check for it
			// before using the result.
			return string.Empty;
		}

		/// <summary>
		/// Moves every row of oldTransNo to newTransNo. For travel, the header rows and the detail
		/// rows are both renamed, and the detail RequestId is also set to the new number. The
		/// result is true only when the header update changes rows and then the detail update does
		/// too; because of the short-circuit, the detail update is skipped when the header update
		/// changes nothing. For medical, the result is true when at least one row changed.
		/// </summary>
		public bool UpdatePostData(string oldTransNo, string newTransNo, bool isTravelRequest)
		{
			if (isTravelRequest)
			{
				var ttEnt = new TravelTransEntity { TransNo = newTransNo, Conditions = new[] { new ConditionItem { Name = "TransNo", Value = oldTransNo } } };
				var ttdEnt = new TravelTransDetailEntity { TransNo = newTransNo, RequestId = newTransNo, Conditions = new[] { new ConditionItem { Name = "TransNo", Value = oldTransNo } } };

				return Update<TravelTransEntity>(ttEnt, returnCount: true) > 0 && Update<TravelTransDetailEntity>(ttdEnt, returnCount: true) > 0;
			}
			var medEnt = new MedicalEntity { TransNo = newTransNo, Conditions = new[] { new ConditionItem { Name = "TransNo", Value = oldTransNo } } };

			return Update<MedicalEntity>(medEnt, returnCount: true) > 0;
		}

		/// <summary>
		/// Looks for medical rows of the same employee with the same receipt number, a receipt date
		/// after expiredDate and a pending or approved state, in transactions other than transNo.
		/// Any such row makes the result true.
		/// </summary>
		public bool IsReceiptNoExist(string empNo, string transNo, string receiptNo, DateTime? expiredDate)
		{
			var medPrm = new MedicalParam
			{
				Field = MedicalParam.Fields.Id,
				Query =
				{
					EmpNo = empNo,
					ReceiptNo = receiptNo,
					GreaterReceiptDate = expiredDate,
					PendingOrApprovedClaim = true,
					NotTransNo = transNo
				}
			};
			var results = Get<MedicalEntity>(medPrm);
			return results != null && results.Rows.Count > 0;
		}

		/// <summary>
		/// True when any medical row carries this record id; a null table counts as false.
		/// </summary>
		public bool IsRecordIdExist(string recordId)
		{
			var medPrm = new MedicalParam { Query = { RecordId = recordId } };
			var results = Get<MedicalEntity>(medPrm);
			return results != null && results.Rows.Count > 0;
		}

		/// <summary>
		/// Returns the trimmed REC_ID of each matching row in ascending id order. The
		/// ClaimToken.EnableRejectApprovedClaim setting is passed as the travel IsNullClaimApproved
		/// filter and as the medical PendingClaim filter, so that setting changes which records are
		/// returned. No rows or a null table give an empty list.
		/// </summary>
		public List<string> GetClaimRecordId(TransQueryItem prm)
		{
			DataTable results;
			if (prm.IsTravelRequest)
			{
				var ttPrm = new TravelTransParam
				{
					Field = TravelTransParam.Fields.Id,
					Query =
					{
						TransNo = prm.TransNo,
						IsNullClaimApproved = ClaimToken.EnableRejectApprovedClaim,
						Level = prm.Level
					},
					OrderBy = TravelTransParam.OrderBys.IdAsc
				};
				results = Get<TravelTransEntity>(ttPrm, "ClaimData");
			}
			else
			{
				var medPrm = new MedicalParam
				{
					Field = MedicalParam.Fields.Id,
					Query =
					{
						TransNo = prm.TransNo,
						PendingClaim = ClaimToken.EnableRejectApprovedClaim,
						Level = prm.Level
					},
					OrderBy = MedicalParam.OrderBys.IdAsc
				};
				results = Get<MedicalEntity>(medPrm, "ClaimData");
			}

			var list = new List<string>();
			if (results != null && results.Rows.Count > 0)
				list.AddRange(from DataRow dr in results.Rows select dr["REC_ID"].ToTrim());

			return list;
		}

		/// <summary>
		/// Same shape as GetClaimRecordId, but selects draft records: travel rows with a null
		/// status, or medical rows matched by the DraftClaim filter.
		/// </summary>
		public List<string> GetDraftClaimRecordId(TransQueryItem prm)
		{
			DataTable results;
			if (prm.IsTravelRequest)
			{
				var ttPrm = new TravelTransParam
				{
					Field = TravelTransParam.Fields.Id,
					Query =
					{
						TransNo = prm.TransNo,
						IsNullStatus = true
					},
					OrderBy = TravelTransParam.OrderBys.IdAsc
				};
				results = Get<TravelTransEntity>(ttPrm, "DraftClaimData");
			}
			else
			{
				var medPrm = new MedicalParam
				{
					Field = MedicalParam.Fields.Id,
					Query =
					{
						TransNo = prm.TransNo,
						DraftClaim = true
					},
					OrderBy = MedicalParam.OrderBys.IdAsc
				};
				results = Get<MedicalEntity>(medPrm, "DraftClaimData");
			}

			var list = new List<string>();
			if (results != null && results.Rows.Count > 0)
				list.AddRange(from DataRow dr in results.Rows select dr["REC_ID"].ToTrim());

			return list;
		}

		/// <summary>
		/// Same shape again, selecting records that are not approved (ClaimApproved or Approved set
		/// to false in the query) for a resubmission.
		/// </summary>
		public List<string> GetResubmitClaimRecordId(TransQueryItem prm)
		{
			DataTable results;
			if (prm.IsTravelRequest)
			{
				var ttPrm = new TravelTransParam
				{
					Field = TravelTransParam.Fields.Id,
					Query =
					{
						TransNo = prm.TransNo,
						ClaimApproved = false
					},
					OrderBy = TravelTransParam.OrderBys.IdAsc
				};
				results = Get<TravelTransEntity>(ttPrm, "ResubmitClaimData");
			}
			else
			{
				var medPrm = new MedicalParam
				{
					Field = MedicalParam.Fields.Id,
					Query =
					{
						TransNo = prm.TransNo,
						Approved =  false
					},
					OrderBy = MedicalParam.OrderBys.IdAsc
				};
				results = Get<MedicalEntity>(medPrm, "ResubmitClaimData");
			}

			var list = new List<string>();
			if (results != null && results.Rows.Count > 0)
				list.AddRange(from DataRow dr in results.Rows select dr["REC_ID"].ToTrim());

			return list;
		}

		/// <summary>
		/// Loads the rows of a transaction that are limited to the given record ids. Travel rows
		/// are always in id order and ignore isTravelExpense. Medical rows are ordered by sub-code
		/// when isTravelExpense is set, and by id otherwise.
		/// </summary>
		public DataTable GetTrans(string transNo, List<string> recordIds, bool isTravelRequest, bool isTravelExpense)
		{
			if (isTravelRequest)
			{
				var ttPrm = new TravelTransParam
				{
					Query =
					{
						TransNo = transNo,
						InRecordId = recordIds
					},
					OrderBy = TravelTransParam.OrderBys.IdAsc
				};
				
				return Get<TravelTransEntity>(ttPrm, "ClaimData");
			}
			else
			{
				var medPrm = new MedicalParam
				{
					Query =
					{
						TransNo = transNo,
						InRecordId = recordIds
					},
					OrderBy = isTravelExpense ? 
						MedicalParam.OrderBys.SubCodeAsc 
						: MedicalParam.OrderBys.IdAsc
				};

				return Get<MedicalEntity>(medPrm, "ClaimData");
			}
		}

		/// <summary>
		/// Overload without a record filter: returns every row of the transaction, with the same
		/// ordering rules as the filtered overload.
		/// </summary>
		public DataTable GetTrans(string transNo, bool isTravelRequest = false, bool isTravelExpense = false)
		{
			if (isTravelRequest)
			{
				var ttPrm = new TravelTransParam
				{
					Query = { TransNo = transNo },
					OrderBy = TravelTransParam.OrderBys.IdAsc
				};

				return Get<TravelTransEntity>(ttPrm, "ClaimData");
			}
			else
			{
				var medPrm = new MedicalParam
				{
					Query = { TransNo = transNo },
					OrderBy = isTravelExpense ?
						MedicalParam.OrderBys.SubCodeAsc
						: MedicalParam.OrderBys.IdAsc
				};

				return Get<MedicalEntity>(medPrm, "ClaimData");
			}
		}

		/// <summary>
		/// Loads all travel rows of a transaction in id order, using the "RequestData" name rather
		/// than the "ClaimData" name the GetTrans overloads use.
		/// </summary>
		public DataTable GetTravelRequest(string transNo)
		{
			var ttPrm = new TravelTransParam
			{
				Query = { TransNo = transNo },
				OrderBy = TravelTransParam.OrderBys.IdAsc
			};

			return Get<TravelTransEntity>(ttPrm, "RequestData");
		}

		/// <summary>
		/// Unlike GetTrans, no OrderBy is set, so row order is left to the query. Travel uses the
		/// "RequestData" name and medical uses "ClaimData".
		/// </summary>
		public DataTable GetClaimData(TransQueryItem prm)
		{
			if (prm.IsTravelRequest)
			{
				var ttPrm = new TravelTransParam
				{
					Query = { TransNo = prm.TransNo }
				};

				return Get<TravelTransEntity>(ttPrm, "RequestData");
			}
			var medPrm = new MedicalParam
			{
				Query = { TransNo = prm.TransNo }
			};

			return Get<MedicalEntity>(medPrm, "ClaimData");
		}

		/// <summary>
		/// Delegates to MedicalHandler whatever the travel flag in prm says; only the credential
		/// token is passed on.
		/// </summary>
		public DataTable GetClaimCardGroup(TransQueryItem prm)
		{
			var medHdr = new MedicalHandler(CredentialToken);
			return medHdr.GetClaimCardGroup(prm);
		}

		public int UpdateClaimCard(TransQueryItem prm, ClaimCardItem item)
		{
			if (prm.IsAdminApprove)
				return UpdateClaimCardAdminApprove(prm, item);

			if (prm.IsTravelRequest)
			{
				var ttEnt = new TravelTransEntity
				{
					CurrentSupervisor = item.CurrentSupNo,
					Approved = item.IsApproved,
					Level = item.Level,
					Conditions = new[] { new ConditionItem { Name = "RecordId", Value = item.RecordId } }
				};

				if (!string.IsNullOrEmpty(item.ReasonAmendment))
					ttEnt.ReasonAmendment = item.ReasonAmendment;

				if (!string.IsNullOrEmpty(item.ReasonRejection))
					ttEnt.ReasonRejection = item.ReasonRejection;

				if (prm.IsEnableStandIn)
				{
					ttEnt.CurrentStandIn = item.CurrentStandIn;
				}

				var apps = item.Approvers;
				var curAppCount = apps.Count;

				// Travel rows get today's approved date when the card is not a draft ("D"), its
				// level is above 1 and more than one approver exists, or when the level is exactly
				// "100". For example, level "2", status "P" and 3 approvers set the date; level
				// "1" with 2 approvers does not.
				if (((!item.Status.Equals("D") && item.Level.ToInt() > 1 && curAppCount > 1) || item.Level.Equals("100")))
					ttEnt.ApprovedDate = DateTime.Now.Date;

				// With a single approver that has an employee number, the date is stamped if the
				// rule above did not already stamp it.
				if (curAppCount == 1)
				{
					var app = apps[0];
					if (!string.IsNullOrEmpty(app.EmpNo))
					{
						if (ttEnt.ApprovedDate == null)
							ttEnt.ApprovedDate = DateTime.Now.Date;
					}
				}

				if (item.SubmittedBy != null)
					ttEnt.SubmittedBy = item.SubmittedBy;

				if (item.SubmittedDate != null)
					ttEnt.SubmittedDate = item.SubmittedDate;

				// Update is called without returnCount here, unlike most updates in this class.
				return Update<TravelTransEntity>(ttEnt);
			}
			else
			{
				{
					var medEnt = new MedicalEntity
					{
						CurrentSupervisor = item.CurrentSupNo,
						Approved = item.IsApproved,
						Level = item.Level,
						Conditions = new[] { new ConditionItem { Name = "RecordId", Value = item.RecordId } }
					};

					if (!string.IsNullOrEmpty(item.ReasonAmendment))
						medEnt.ReasonAmendment = item.ReasonAmendment;

					if (!string.IsNullOrEmpty(item.RejectedLevel))
						medEnt.RejectedLevel = item.RejectedLevel;

					// On medical rows a rejection reason also stamps today's date and records the
					// current user as the last actor.
					if (!string.IsNullOrEmpty(item.ReasonRejection))
					{
						medEnt.ApprovedDate = DateTime.Now.Date;
						medEnt.LastActionBy = CredentialToken.UserId;
						medEnt.ReasonRejection = item.ReasonRejection;
					}

					if (prm.IsEnableStandIn)
						medEnt.CurrentStandIn = item.CurrentStandIn;

					var apps = item.Approvers;
					var curAppCount = apps.Count;

					// Medical rows are stamped whenever the card is approved or is not a draft, so
					// only an unapproved "D" card without a rejection reason leaves the date and
					// last actor unset.
					if (item.IsApproved.ToBoolean() || !item.Status.Equals("D"))
					{
						medEnt.ApprovedDate = DateTime.Now.Date;
						medEnt.LastActionBy = CredentialToken.UserId;
					}

					if (item.SubmittedBy != null)
						medEnt.SubmittedBy = item.SubmittedBy;

					if (item.SubmittedDate != null)
						medEnt.SubmittedDate = item.SubmittedDate;

					return Update<MedicalEntity>(medEnt);
				}
			}
		}

		/// <summary>
		/// Approves every row of the card's TransNo at once. The supervisor and level are taken
		/// from the last approver in item.Approvers, so the list must hold at least one entry;
		/// Enumerable.Last throws on an empty list. Only the medical branch records LastActionBy.
		/// </summary>
		public int UpdateClaimCardAdminApprove(TransQueryItem prm, ClaimCardItem item)
		{
			if (prm.IsTravelRequest)
			{
				var ttEnt = new TravelTransEntity
				{
					CurrentSupervisor = item.Approvers.Last().EmpNo,
					Level = item.Approvers.Last().Level.ToString(System.Globalization.CultureInfo.InvariantCulture),
					Approved = item.IsApproved,
					ApprovedDate = DateTime.Now.Date,
					ReasonRejection = item.ReasonRejection,
					Conditions = new[] {new ConditionItem{Name = "TransNo", Value = item.TransNo}}
				};

				return Update<TravelTransEntity>(ttEnt);
			}
			else
			{
				var medEnt = new MedicalEntity
				{
					CurrentSupervisor = item.Approvers.Last().EmpNo,
					Level = item.Approvers.Last().Level.ToString(System.Globalization.CultureInfo.InvariantCulture),
					Approved = item.IsApproved,
					ApprovedDate = DateTime.Now.Date,
					ReasonRejection = item.ReasonRejection,
					Conditions = new[] { new ConditionItem { Name = "TransNo", Value = item.TransNo } },
					LastActionBy = CredentialToken.UserId
				};

				return Update<MedicalEntity>(medEnt);
			}
		}

		/// <summary>
		/// Deletes all rows of a transaction from the chosen store, but only after a handler read
		/// finds at least one row. It returns the deleted count, or 0 when nothing matched. In the
		/// travel branch, only TravelTransEntity rows are deleted here.
		/// </summary>
		public int RemoveClaimCardBatch(string transNo, bool isTravelRequest)
		{
			if (isTravelRequest)
			{
				var handler = new TravelTransHandler(CredentialToken);
				var transTable = handler.Get(new TravelTransParam() { Query = { TransNo = transNo } });
				if (transTable.Rows.Count > 0)
				{
					var ttEnt = new TravelTransEntity
					{
						Conditions = new[] { new ConditionItem { Name = "TransNo", Value = transNo } }
					};

					return Delete<TravelTransEntity>(ttEnt, returnCount: true);
				}
			}
			else
			{
				var handler = new MedicalHandler(CredentialToken);
				var transTable = handler.Get(new MedicalParam() { Query = { TransNo = transNo } });

				if (transTable.Rows.Count > 0)
				{
					var medEnt = new MedicalEntity
					{
						Conditions = new[] { new ConditionItem { Name = "TransNo", Value = transNo } }
					};

					return Delete<MedicalEntity>(medEnt, returnCount: true);
				}
			}

			return 0;
		}

		/// <summary>
		/// Counts the employee's pending or approved medical claims for a claim code and sub-claim
		/// with receipt dates within startDate to endDate, excluding recordId, so a record being
		/// edited is not counted against itself. It returns 0.0 when no row comes back.
		/// </summary>
		public double GetClaimBatchCountExceptCurrentClaim(string empNo, string recordId, string claimCode, string subClaim, DateTime startDate, DateTime endDate)
		{
			var medPrm = new MedicalParam
			{
				Field = MedicalParam.Fields.CountTransNo
                , Query =
				{
					GreaterEqualReceiptDate = startDate,
					LessEqualReceiptDate = endDate,
					EmpNo = empNo,
					ClaimCode = claimCode,
					SubClaim = subClaim,
					NotRecordId = recordId,
					PendingOrApprovedClaim = true
				}
			};
			var results = Get<MedicalEntity>(medPrm);
			if (results != null && results.Rows.Count > 0)
				return results.Rows[0]["COUNT_TRANS_NO"].ToDouble();

			return 0.0;
		}

		/// <summary>
		/// Inserts one medical row only (there is no travel branch) and returns the inserted count.
		/// CreationDate is mapped onto the entity's CreadtionDate property.
		/// </summary>
		public int InsertClaimRecord(ClaimRecordItem record)
		{
			var medEnt = new MedicalEntity
			{
				EmpNo = record.EmpNo,
				TransNo = record.TransNo,
				RecordId = record.RecordId,
				ClaimCode = record.ClaimCode,
				Level = record.Level,
				String1 = record.String1,
				EnteredBy = record.EnteredBy,
				CurrentYear = record.CurrentYear,
				AllowanceCode = record.AllowanceCode,
				Note = record.Note,
				Remark = record.Remark,
				ReceiptAmount = record.ReceiptAmount,
				ClaimAmount = record.ClaimAmount,
				EmployerAmount = record.EmployerAmount,
				ReceiptDate = record.ReceiptDate,
				CreadtionDate = record.CreationDate,
				IsReimbursementAndTransferToPayroll = record.IsReimbursementAndTransferToPayroll
			};
			return Insert<MedicalEntity>(medEnt, returnCount: true);
		}

		/// <summary>
		/// Sets the level and clears Approved on every row of the transaction, returning the number
		/// of rows changed.
		/// </summary>
		public int UpdateResubmitRecord(TransQueryItem prm)
		{
			if (prm.IsTravelRequest)
			{
				var ttEnt = new TravelTransEntity
				{
					Level = prm.Level,
					Approved = false,
					Conditions = new[] { new ConditionItem { Name = "TransNo", Value = prm.TransNo } }
				};

				return Update<TravelTransEntity>(ttEnt, returnCount: true);
			}
			else
			{
				var medEnt = new MedicalEntity
				{
					Level = prm.Level,
					Approved = false,
					Conditions = new[] { new ConditionItem { Name = "TransNo", Value = prm.TransNo } }
				};

				return Update<MedicalEntity>(medEnt, returnCount: true);
			}
		}

		/// <summary>
		/// Same reset as UpdateResubmitRecord(prm), but limited to the single row with
		/// prm.RecordId.
		/// </summary>
		public int UpdateResubmitRecordByRecId(TransQueryItem prm)
		{
			if (prm.IsTravelRequest)
			{
				var ttEnt = new TravelTransEntity
				{
					Level = prm.Level,
					Approved = false,
					Conditions = new[] { new ConditionItem { Name = "RecordId", Value = prm.RecordId } }
				};

				return Update<TravelTransEntity>(ttEnt, returnCount: true);
			}
			else
			{
				var medEnt = new MedicalEntity
				{
					Level = prm.Level,
					Approved = false,
					Conditions = new[] { new ConditionItem { Name = "RecordId", Value = prm.RecordId } }
				};

				return Update<MedicalEntity>(medEnt, returnCount: true);
			}
		}

		/// <summary>
		/// Per-record reset that also rewrites the creation date; it is called without returnCount,
		/// unlike the other two resubmit updates.
		/// </summary>
		public int UpdateResubmitRecord(string recordId, string level, bool isTravelRequest, DateTime creationDate)
		{
			if (isTravelRequest)
			{
				var ttEnt = new TravelTransEntity
				{
					Level = level,
					Approved = false,
					CreadtionDate = creationDate,
					Conditions = new[] { new ConditionItem { Name = "RecordId", Value = recordId } }
				};

				return Update<TravelTransEntity>(ttEnt);
			}
			else
			{
				var medEnt = new MedicalEntity
				{
					Level = level,
					Approved = false,
					CreadtionDate = creationDate,
					Conditions = new[] { new ConditionItem { Name = "RecordId", Value = recordId } }
				};

				return Update<MedicalEntity>(medEnt);
			}
		}

		/// <summary>
		/// Writes the payroll period and cycle onto every medical row of the transaction; travel
		/// rows are not touched.
		/// </summary>
		public int UpdatePayPeriod(string transNo, string period, string cycle)
		{
			var medEnt = new MedicalEntity
			{
				Period = period,
				Cycle = cycle,
				Conditions = new[] { new ConditionItem { Name = "TransNo", Value = transNo } }
			};

			return Update<MedicalEntity>(medEnt, returnCount: true);
		}

		public int UpdateBatchAfterApproved(ClaimCardItem itm)
		{
			return 1;
		}

		/// <summary>
		/// Reads the STATUS column of a StatusMAX query and returns it as the current level, or 0
		/// when nothing is found. A non-empty recordId takes precedence, and transNo is used only
		/// when recordId is null or empty.
		/// </summary>
		public int GetCurrentApproverLevel(string recordId, string transNo, bool isTravelRequest = false)
		{
			DataTable table;
			if (isTravelRequest)
			{
				var ttPrm = new TravelTransParam
				{
					Field = TravelTransParam.Fields.StatusMAX,
					Query = {}
				};

				if (!string.IsNullOrEmpty(recordId))
					ttPrm.Query.RecordId = recordId;

				else
					ttPrm.Query.TransNo = transNo;

				table = Get<TravelTransEntity>(ttPrm);
			}
			else
			{
				var medPrm = new MedicalParam
				{
					Field = MedicalParam.Fields.StatusMAX,
					Query = {}
				};

				if (!string.IsNullOrEmpty(recordId))
					medPrm.Query.RecordId = recordId;

				else
					medPrm.Query.TransNo = transNo;

				table = Get<MedicalEntity>(medPrm);
			}

			if (table != null && table.Rows.Count > 0)
			{
				return table.Rows[0]["STATUS"].ToInt();
			}

			return 0;
		}

		/// <summary>
		/// Builds the full approval route for the employee and returns the approver whose Level
		/// equals level, or null when no such level exists. When ClaimToken.ApprovalGroup is set,
		/// the employee field named by EmpCodes for that group becomes the route's GroupCode;
		/// otherwise GroupCode is empty.
		/// </summary>
		public Approver GetApprover(string role, string claimCode, string empNo, int? id, int level, bool isTravelRequest)
		{
			var groupCode = !string.IsNullOrEmpty(ClaimToken.ApprovalGroup)
				? new EmployeeHandler(CredentialToken).GetField(empNo, EmpCodes[ClaimToken.ApprovalGroup])
				: "";
			var ur = new ClaimRouteManager(CredentialToken, ClaimToken
				, new RouteItem
				  {
					  Role = role
					  , TransId = id
					  , EmpNo = empNo
					  , Category = claimCode
					  , FlowType = isTravelRequest ? "travelrequest" : "claim"
					  , Global = ClaimToken.GlobalFlow == "1"
					  , GroupCode = groupCode
				  });
			return ur.Approvers.FirstOrDefault(o => o.Level == level);
		}

		/// <summary>
		/// Without transApproval, the route is computed from the RouteItem by the constructor. With
		/// it, an empty route manager is seeded by InitPredefine from that table. This overload
		/// sets no GroupCode.
		/// </summary>
		public List<Approver> GetApprovers(string role, string claimCode, string empNo, int? id, bool isTravelRequest, DataTable transApproval = null)
		{

			var adhocItem = new RouteItem
							{
								Role = role
								, TransId = id
								, EmpNo = empNo
								, Category = claimCode
								, FlowType = isTravelRequest ? "travelrequest" : "claim"
								, Global = ClaimToken.GlobalFlow == "1"
							};
			var ur = transApproval == null ? new ClaimRouteManager(CredentialToken, ClaimToken, adhocItem) : new ClaimRouteManager(CredentialToken);
			if (transApproval != null) ur.InitPredefine(ClaimToken, adhocItem, transApproval);
			return ur.Approvers;
		}

		/// <summary>
		/// Approvers already supplied win: a non-empty list is returned unchanged, and only a null
		/// or empty list triggers computing the route.
		/// </summary>
		public List<Approver> GetApprovers(string role, ClaimCardItem card, bool isTravelRequest = false, List<Approver> approvers = null)
		{
			if (approvers != null && approvers.Any())
				return approvers;

			var groupCode = !string.IsNullOrEmpty(ClaimToken.ApprovalGroup)
				? new EmployeeHandler(CredentialToken).GetField(card.EmpNo, EmpCodes[ClaimToken.ApprovalGroup])
				: "";
			var ur = new ClaimRouteManager(CredentialToken, ClaimToken
									, new RouteItem
										{
											Role = role
											,
											TransId = card.Id
											,
											EmpNo = card.EmpNo
											,
											Category =
										  card.ClaimCode
											,
											FlowType  = isTravelRequest ? "travelrequest" : "claim"
											,
											Global = ClaimToken.GlobalFlow == "1"
											, GroupCode = groupCode
										});
			
			return ur.Approvers;
		}

		/// <summary>
		/// Same as GetApprovers, except that with RangeApproval2 the route also receives the
		/// transaction's claimable amount as RangeValue.
		/// </summary>
		public List<Approver> GetRangeApprovers(string role, ClaimCardItem card, bool isTravelRequest, List<Approver> approvers = null)
		{
			if (approvers != null && approvers.Any())
				return approvers;

			var groupCode = !string.IsNullOrEmpty(ClaimToken.ApprovalGroup)
				? new EmployeeHandler(CredentialToken).GetField(card.EmpNo, EmpCodes[ClaimToken.ApprovalGroup])
				: "";
			var routeItem = new RouteItem
			{
				Role = role
							, TransId = card.Id
							, EmpNo = card.EmpNo
							, Category = card.ClaimCode
							, FlowType = isTravelRequest ? "travelrequest" : "claim"
							, Global = ClaimToken.GlobalFlow == "1"
							, GroupCode = groupCode
			};
			if (ClaimToken.RangeApproval2)
				routeItem.RangeValue = GetClaimableAmount(card.TransNo);

			var ur = new ClaimRouteManager(CredentialToken, ClaimToken, routeItem);

			return ur.Approvers;
		}

		/// <summary>
		/// Always computes the route, then merges it with the supplied approvers. A null list
		/// returns the route as is. SelfSelectApprover appends route approvers missing from the
		/// chosen list after it. RangeApproval appends chosen approvers missing from the route
		/// after the route. Example: chosen [A level 1, B level 2] with route [B, C] under
		/// SelfSelectApprover gives [A, B, C], with C renumbered to level 3.
		/// </summary>
		public List<Approver> GetStaticApprovers(string role, ClaimCardItem card, bool isTravelRequest, List<Approver> approvers = null)
		{
			var groupCode = !string.IsNullOrEmpty(ClaimToken.ApprovalGroup)
				? new EmployeeHandler(CredentialToken).GetField(card.EmpNo, EmpCodes[ClaimToken.ApprovalGroup])
				: "";
			var ur = new ClaimRouteManager(CredentialToken, ClaimToken
									, new RouteItem
									{
										Role = role
										,
										TransId = card.Id
										,
										EmpNo = card.EmpNo
										,
										Category =
									  card.ClaimCode
										,
										FlowType = isTravelRequest ? "travelrequest" : "claim"
										,
										Global = ClaimToken.GlobalFlow == "1"
										, GroupCode = groupCode
									});

			var list = ur.Approvers.ToList();

			if (approvers == null)
				return list;

			else if (ClaimToken.SelfSelectApprover)
				return GetSelfSelectApprover(list, approvers, approvers.Count);

			else if(ClaimToken.RangeApproval)
				return GetSelfSelectApprover(approvers, list, list.Count);

			return list;
		}

		public ResultItem ValidateApprovers(List<Approver> approvers, string empNo)
		{
			// With self-select or range approval and a non-empty list, the first chosen
			// approver must not already appear in the employee's predefined supervisor route for
			// that category. Status -1 with a message rejects the list, and 1 accepts it.
			if ((ClaimToken.SelfSelectApprover || ClaimToken.RangeApproval) && approvers != null && approvers.Count > 0)
			{
				if (ClaimToken.SelfOrMainApprover && !(approvers.Count > 0))
					return new ResultItem { Status = 1 };

				// The predefined route is built with role "sup" and the first approver's category
				// only; no flow type, global flag or group code is set here.
				var ur = new ClaimRouteManager(CredentialToken, ClaimToken,
										new RouteItem
										{
											Role = "sup"
											,
											EmpNo = empNo
											, Category =
										  approvers[0].Category
										});
				
				var predefines = ur.Approvers.ToList();
				foreach (var ap in predefines)
				{
					// Employee numbers are compared exactly, without trimming, while the message
					// shows the trimmed number.
					if (ap.EmpNo == approvers[0].EmpNo)
						return new ResultItem { Status = -1, Message = "Please do not set the same supervisor consecutively. [" + approvers[0].EmpNo.ToTrim() + "]" };
				}
			}
			return new ResultItem { Status = 1 };
		}

		/// <summary>
		/// Merges two approver lists and returns apps2. With SelfOrMainApprover, apps2 is returned
		/// unless it is empty, in which case apps1 is returned. Otherwise each apps1 approver whose
		/// EmpNo is absent from apps2 gets the next level after level and is appended. This changes
		/// both apps2 and the Level of the appended approver objects, which are shared, not copied.
		/// </summary>
		public List<Approver> GetSelfSelectApprover(List<Approver> apps1, List<Approver> apps2, int level)
		{
			if (ClaimToken.SelfOrMainApprover)
			{
				if (!(apps2.Count > 0))
					apps2 = apps1;

				return apps2;
			}
			else
			{
				foreach (var app in apps1)
				{

					if (!apps2.Any(a => a.EmpNo == app.EmpNo))
					{
						level += 1;
						app.Level = level;
						apps2.Add(app);
					}
				}

				return apps2;
			}
		}

		/// <summary>
		/// Builds the employee's route the same way as the approver lookups do, then asks it
		/// whether empNo is on leave.
		/// </summary>
		public bool IsUserOnLeave(string role, string claimCode, string empNo, bool isTravelRequest)
		{
			var groupCode = !string.IsNullOrEmpty(ClaimToken.ApprovalGroup)
				? new EmployeeHandler(CredentialToken).GetField(empNo, EmpCodes[ClaimToken.ApprovalGroup])
				: "";
			var ur = new ClaimRouteManager(CredentialToken, ClaimToken,
					new RouteItem
					{ 
						Role = role,
						EmpNo = empNo,
						Category = claimCode,
						FlowType = isTravelRequest ? "travelrequest" : "claim",
						Global = ClaimToken.GlobalFlow == "1",
						GroupCode = groupCode
					});
			return ur.IsUserIsOnLeave(empNo);
		}

		/// <summary>
		/// Each of these five wrappers only names the action handed to ActionClaimTrans.
		/// </summary>
		public bool SubmitClaimTrans(string role, ClaimCardItem card, bool isTravelRequest)
		{
			return ActionClaimTrans(role, card, "SUBMIT", isTravelRequest);
		}

		public bool ResubmitClaimTrans(string role, ClaimCardItem card, bool isTravelRequest)
		{
			return ActionClaimTrans(role, card, "RESUBMIT", isTravelRequest);
		}

		public bool RemoveClaimTrans(string role, ClaimCardItem card, bool isTravelRequest)
		{
			return ActionClaimTrans(role, card, "REMOVE", isTravelRequest);
		}

		public bool ApproveClaimTrans(string role, ClaimCardItem card, bool isTravelRequest)
		{
			return ActionClaimTrans(role, card, "APPROVE", isTravelRequest);
		}

		public bool RejectClaimTrans(string role, ClaimCardItem card, bool isTravelRequest)
		{
			return ActionClaimTrans(role, card, "REJECT", isTravelRequest);
		}

		/// <summary>
		/// Builds the route for the card (with RangeValue when RangeApproval2 is set) and runs one
		/// action on it. SUBMIT and RESUBMIT store the approvers and move the route to draft,
		/// REMOVE clears it, and APPROVE and REJECT first require the route to be pending with the
		/// current user. It returns false only when that check fails, after setting ErrMsg. An
		/// action string not listed here that passes the check does nothing and returns true.
		/// </summary>
		private bool ActionClaimTrans(string role, ClaimCardItem card, string action, bool isTravelRequest)
		{
			var groupCode = !string.IsNullOrEmpty(ClaimToken.ApprovalGroup)
				? new EmployeeHandler(CredentialToken).GetField(card.EmpNo, EmpCodes[ClaimToken.ApprovalGroup])
				: "";
			var routeItem = new RouteItem
			{
							Role = role
							, TransId = card.Id
							, EmpNo = card.EmpNo
							, Category = card.ClaimCode
							, FlowType = isTravelRequest ? "travelrequest" : "claim"
							, Global = ClaimToken.GlobalFlow == "1"
							, GroupCode = groupCode
					};
			if (ClaimToken.RangeApproval2)
				routeItem.RangeValue = GetClaimableAmount(card.TransNo);
			var ur = new ClaimRouteManager(CredentialToken, ClaimToken, routeItem);

			switch (action)
			{
				case "SUBMIT":
					// Approvers chosen on the card replace the computed route only when a
					// self-select or range setting is active and the card has at least one
					// approver.
					if ((ClaimToken.SelfSelectApprovalLevel > 0 || ClaimToken.SelfSelectApprover || ClaimToken.RangeApproval || ClaimToken.RangeApproval2) && card.Approvers != null &&
						card.Approvers.Count > 0)
						ur.Approvers = card.Approvers;
					ur.RouteItem.TransId = card.Id;
					ur.InsertApprovers();
					ur.Draft();
					if (ur.PendingApprover != null && ur.PendingApprover.EmpNo == CredentialToken.EmpNo)
					{
						ur.RouteItem.Role = "sup";
						// choose next approver when sender is first approver
						ur.SetCurrentLevel();

						ur.Approve();
					}
					break;
				case "RESUBMIT":
					if ((ClaimToken.SelfSelectApprovalLevel > 0 || ClaimToken.SelfSelectApprover || ClaimToken.RangeApproval || ClaimToken.RangeApproval2) && card.Approvers != null &&
						card.Approvers.Count > 0)
						ur.Approvers = card.Approvers;
					if (card.Status == "P" )
					{
						ur.Approvers = card.Approvers;
						ur.SetCurrentLevel();
						ur.CurrentStandInLevel = null;
					}

					ur.RouteItem.TransId = card.Id;
					ur.InsertApprovers();
					ur.Draft();
					break;
				case "REMOVE":
					ur.Remove();
					break;
				default:
					if (ur.IsPendingByUser())
					{
						switch (action)
						{
							case "APPROVE":
								// Admin and hr users approve through AdhocApprove("admin"). With
								// RangeApproval2, the route is first replaced by a single level-1
								// approver entry for the current user, already marked "A".
								if (role == "admin" || role=="hr")
								{
									if (ClaimToken.RangeApproval2)
									{
										var ap1 = new Approver
										{
											EmpNo = CredentialToken.UserId,
											Role = role,
											Status = "A",
											Level = 1,
											Category = card.ClaimCode,
											IsAdhocApprover = false,
											Date = DateTime.Now.ToDateTimeNull(),
											Time = DateTime.Now.ToTimeNull(),
											Remark = ""
										};
										ur.Approvers = new List<Approver> { ap1 };	
									}

									ur.AdhocApprove("admin");
								}
								else
									ur.Approve();
								break;
							case "REJECT":
								if (role == "admin" || role == "hr")
									ur.AdhocReject("admin");
								else
								{
									{
										// Revert flow: when enabled, the card's claim code occurs
										// as a substring of RevertFlowClaimCode, and the card
										// level is above 1, the previous level is set back to
										// pending and the route is rebuilt instead of being
										// rejected. Example: level "3" resets approvers at level 2
										// to "P", then removes, reinserts and drafts the route.
										if (ClaimToken.EnableRevertFlow && !string.IsNullOrEmpty(ClaimToken.RevertFlowClaimCode) &&
											ClaimToken.RevertFlowClaimCode.Contains(card.ClaimCode) &&
											card.Level.ToInt() > 1)
										{
											ur.Approvers = ResetApprovalStatus(card.Approvers, card.Level.ToInt() - 1);
											ur.Remove();
											ur.RouteItem.TransId = card.Id;
											ur.InsertApprovers();
											ur.Draft();
										}
										else
											ur.Reject();
									}
								}
								break;
						}
					}
					else
					{
						ErrMsg = "Not allowed to perform this action.";

						return false;
					}
					break;
			}

			return true;
		}

		/// <summary>
		/// True when a medical row of transNo is linked to the travel request requestTransNo and
		/// matches the Copied filter.
		/// </summary>
		public bool IsCopied(string transNo, string requestTransNo)
		{
			var medPrm = new MedicalParam
			{
				Field = MedicalParam.Fields.Id,
				Query = { TransNo = transNo, TravelExpenseId = requestTransNo, Copied =  true }
			};
			var results = Get<MedicalEntity>(medPrm);
			return results != null && results.Rows.Count > 0;
		}

		/// <summary>
		/// Returns id and status columns for the travel rows of a transaction.
		/// </summary>
		public DataTable GetTravelRequestIdStatus(string transNo)
		{
			var ttPrm = new TravelTransParam
						{
					        Field = TravelTransParam.Fields.IdStatus,
							Query = { TransNo = transNo }
			            };
			return Get<TravelTransEntity>(ttPrm, "RequestIdStatusData");
		}

		/// <summary>
		/// Finds medical rows whose TravelExpenseId equals the given travel transaction number and
		/// returns their id and status columns.
		/// </summary>
		public DataTable GetTravelExpenseIdStatus(string transNo)
		{
			var medPrm = new MedicalParam
						{
					        Field = MedicalParam.Fields.TtrIdStatus,
							Query = { TravelExpenseId = transNo }
			            };
			return Get<MedicalEntity>(medPrm, "ExpenseIdStatusData");
		}

		/// <summary>
		/// Lists other pending or approved medical transactions, with status above zero, that point
		/// at the same travel request; transNo itself is excluded.
		/// </summary>
		public DataTable GetMultipleTravelRequestTransNo(string transNo, string requestId)
		{
			var medPrm = new MedicalParam
			{
				Field = MedicalParam.Fields.IdsStatusTtrTransNo,
				Query = { TravelExpenseId = requestId, PendingOrApprovedClaim = true, StatusGreaterZero = true, NotTransNo = transNo }
			};
			return Get<MedicalEntity>(medPrm, "TransData");
		}

		/// <summary>
		/// Returns the travel request number stored on the first medical row of the transaction. An
		/// empty input or no row gives an empty string.
		/// </summary>
		public string GetRequestId(string transNo)
		{
			if (string.IsNullOrEmpty(transNo))
				return string.Empty;

			var medPrm = new MedicalParam
			{
				Field = MedicalParam.Fields.TtrTransNo,
				Query = { TransNo = transNo }
			};

			var table = Get<MedicalEntity>(medPrm);
			if (table != null && table.Rows.Count > 0)
				return table.Rows[0]["TRAVEL_REQ_TRANS_NO"].ToTrim();

			return string.Empty;
		}

		/// <summary>
		/// MEDICAL, TRV_TRANS and TRV_TRANS_DTL are keyed by TRANS_NO plus REC_ID; any other name,
		/// null included, falls to a single ID column. A new list is built on each call.
		/// </summary>
		public List<string> GetPrimaryColumns(string tableName)
		{
			switch (tableName)
			{
				case "MEDICAL":
				case "TRV_TRANS":
				case "TRV_TRANS_DTL":
					return new List<string> { "TRANS_NO", "REC_ID" };
				default:
					return new List<string> { "ID" };
			}
		}

		/// <summary>
		/// Looks the code up in category "MED" and maps the result onto a ClaimCodeItem.
		/// </summary>
		public ClaimCodeItem GetClaimCodeDetail(string code)
		{
			var codePrm = new CodeParam { Field = CodeParam.Fields.MedicalDetail, Query = { Code = code, Category = "MED" } };
			return Get<CodeEntity, CodeParam>(codePrm).ToClass<ClaimCodeItem>(false, true, false);
		}

		/// <summary>
		/// Returns the trimmed MEDICAL_CODE of the first medical row of the transaction, or an
		/// empty string.
		/// </summary>
		public string GetClaimCode(string transNo)
		{
			var medPrm = new MedicalParam
			{
				Field = MedicalParam.Fields.ClaimCode,
				Query = { TransNo = transNo }
			};

			var table = Get<MedicalEntity>(medPrm);
			if (table != null && table.Rows.Count > 0)
				return table.Rows[0]["MEDICAL_CODE"].ToTrim();

			return string.Empty;
		}

		/// <summary>
		/// Returns TOTAL_EMPLOYER_AMOUNT from the ExistsUpdate query, or 0.0 when no row comes
		/// back. The route builders feed this value into RangeValue.
		/// </summary>
		public double GetClaimableAmount(string transNo)
		{
			var medPrm = new MedicalParam
			{
				Field = MedicalParam.Fields.ExistsUpdate,
				Query = { TransNo = transNo }
			};
			var results = Get<MedicalEntity>(medPrm);
			if (results != null && results.Rows.Count > 0)
				return results.Rows[0]["TOTAL_EMPLOYER_AMOUNT"].ToDouble();

			return 0.0;
		}

		/// <summary>
		/// Same count as GetClaimBatchCountExceptCurrentClaim, but bounded by the receipt's year
		/// and month instead of a date range. For example, a receipt date in March 2024 counts the
		/// other claims with receipts in that month.
		/// </summary>
		public double GetMonthlyClaimCount(string empNo, string recordId, string claimCode, string subClaim, DateTime receiptDate)
		{
			var medPrm = new MedicalParam
			{
				Field = MedicalParam.Fields.CountTransNo
				,
				Query =
				{
					ReceiptYear = receiptDate.Year,
					ReceiptMonth = receiptDate.Month,
					EmpNo = empNo,
					ClaimCode = claimCode,
					SubClaim = subClaim,
					NotRecordId = recordId,
					PendingOrApprovedClaim = true
				}
			};
			var results = Get<MedicalEntity>(medPrm);
			if (results != null && results.Rows.Count > 0)
				return results.Rows[0]["COUNT_TRANS_NO"].ToDouble();

			return 0.0;
		}

		/// <summary>
		/// An empty employee number short-circuits to 0.0 without a query. Otherwise CURRENCY2 of
		/// the first row matched with IsEqualServerDate is returned.
		/// </summary>
		public double GetEmpMonthlyOtHours(string empNo, string claimCode)
		{
			if (string.IsNullOrEmpty(empNo))
				return 0.0;

			var medPrm = new MedicalParam
			{
				Field = MedicalParam.Fields.Currency2,
				Query =
				{
					EmpNo = empNo, 
					ClaimCode = claimCode,
					IsEqualServerDate = true
				}
			};
			var results = Get<MedicalEntity>(medPrm);
			return results != null && results.Rows.Count > 0 ? results.Rows[0]["CURRENCY2"].ToDouble() : 0.0;
		}

		/// <summary>
		/// Builds a dictionary of the transaction's fields and records it through
		/// ActionManager.Insert under the given action. The employee, claim code and trans number
		/// come from the first row, so the transaction must have at least one row or the indexer
		/// throws. The travel path reloads the whole request and ignores recordIds.
		/// </summary>
		public int LogAction(string action, string transNo, List<string> recordIds, bool isTravelRequest, bool isTravelExpense)
		{
			var trans = isTravelRequest ? GetTravelRequest(transNo) : GetTrans(transNo, recordIds, false, isTravelExpense);
			var values = new Dictionary<string, object>
						{
							{ "Employee No" , trans.Rows[0]["EMPCODE"].ToTrim() },
							{ "Claim Code" , trans.Rows[0]["MEDICAL_CODE"].ToTrim() },
							{ "Trans No" , trans.Rows[0]["TRANS_NO"].ToTrim() }
						};
			for (var i = 0; i < trans.Rows.Count; i++)
			{
				// Medical keys are prefixed with the 1-based row number, for example "2 Receipt
				// No", which keeps every row's values. Travel keys carry no prefix on the first
				// row and the 1-based row number on later rows.
				var tp = i == 0 ? "" : (i + 1) + " ";
				// Empty column values are skipped rather than logged as blank entries. Dates are
				// written as dd/MM/yyyy and amounts go through FormatUtil.GetDoubleFormat.
				if (!isTravelRequest && !string.IsNullOrEmpty(trans.Rows[i]["REC_ID"].ToTrim())) values.Add((i + 1) + " Record Id", trans.Rows[i]["REC_ID"].ToTrim());
				if (!isTravelRequest && !string.IsNullOrEmpty(trans.Rows[i]["SUBCODE"].ToTrim())) values.Add((i + 1) + " Sub Claim", trans.Rows[i]["SUBCODE"].ToTrim());
				if (!isTravelRequest && !string.IsNullOrEmpty(trans.Rows[i]["MEDICAL_DATE"].ToTrim())) values.Add((i + 1) + " Receipt Date", FormatUtil.GetDateTimeFormat(trans.Rows[i]["MEDICAL_DATE"].ToDateTime(), "dd/MM/yyyy"));
				if (!isTravelRequest && !string.IsNullOrEmpty(trans.Rows[i]["BILL_NO"].ToTrim())) values.Add((i + 1) + " Receipt No", trans.Rows[i]["BILL_NO"].ToTrim());
				if (!isTravelRequest && !string.IsNullOrEmpty(trans.Rows[i]["RECEIPT_AMOUNT"].ToTrim())) values.Add((i + 1) + " Receipt Amount", FormatUtil.GetDoubleFormat(trans.Rows[i]["RECEIPT_AMOUNT"].ToTrim()));
				if (!isTravelRequest && !string.IsNullOrEmpty(trans.Rows[i]["EMPLOYER_AMOUNT"].ToTrim())) values.Add((i + 1) + " Claimable Amount", FormatUtil.GetDoubleFormat(trans.Rows[i]["EMPLOYER_AMOUNT"].ToTrim()));
				if (isTravelRequest && !string.IsNullOrEmpty(trans.Rows[i]["REC_ID"].ToTrim())) values.Add(tp + "Record Id", trans.Rows[i]["REC_ID"].ToTrim());
				if (isTravelRequest && !string.IsNullOrEmpty(trans.Rows[i]["START_DATE"].ToTrim())) values.Add(tp + "Start Date", FormatUtil.GetDateTimeFormat(trans.Rows[i]["START_DATE"].ToDateTime(), "dd/MM/yyyy"));
				if (isTravelRequest && !string.IsNullOrEmpty(trans.Rows[i]["END_DATE"].ToTrim())) values.Add(tp + "End Date", FormatUtil.GetDateTimeFormat(trans.Rows[i]["END_DATE"].ToDateTime(), "dd/MM/yyyy"));
				if (isTravelRequest && !string.IsNullOrEmpty(trans.Rows[i]["DEPARTURE"].ToTrim())) values.Add(tp + "Departure", trans.Rows[i]["DEPARTURE"].ToTrim());
				if (isTravelRequest && !string.IsNullOrEmpty(trans.Rows[i]["DESTINATION"].ToTrim())) values.Add(tp + "Destination", trans.Rows[i]["DESTINATION"].ToTrim());
			}
			return new ActionManager(CredentialToken).Insert(action, values);
		}

		/// <summary>
		/// Sets every approver at resetLevel back to "P" in place and returns the same list object;
		/// approvers at other levels are untouched.
		/// </summary>
		public List<Approver> ResetApprovalStatus(List<Approver> approvers, int resetLevel)
		{
			foreach (var ap in approvers)
			{
				if (ap.Level == resetLevel)
					ap.Status = "P";
			}

			return approvers;
		}
	}
}
