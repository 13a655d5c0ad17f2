/*
 * Handles withdrawal and cancellation of employee leave applications, plus two lookups: a summed
 * balance over a year window, and a per-employee credential value read from that employee's
 * company database. Every public method returns a bool; on failure it leaves a message in the
 * shared ErrMsg field with a numeric tag appended, so the failing step can be told apart.
 * Withdrawal works on a whole application (header) or on checked day rows (detail), which are
 * first moved onto a newly inserted application row. Cancellation either rolls back the approval
 * chain when GetCancelFlag reports a pending cancellation, or backs up and removes approved leave,
 * marks it cancelled and recalculates entitlement. The shared adapters (adpEmpleave, adpLeaveTrx
 * and others), SendEmail and the calculation helpers do all database and mail work.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.Engine.Leave.Adapter;
using Lorrerex.Engine.Leave.Class;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;

namespace Lorrerex.Engine.Leave
{
	public partial class Leave_Handler : EngineLeavePage
	{
		#region Get balance
		/// <summary>
		/// Sums SUM_BAL for the employee and leave code over a year window, using the expiry,
		/// balance and adjustment filters set below. It returns false only when the adapter query
		/// fails; no rows or a blank sum leave Balance at 0.
		/// </summary>
		public bool GetOilBalance(
			TokenItem itmToken,
			MiscItem itmMisc,
			out double Balance
			)
		{
			Balance = 0;
			// The window start defaults to the token year, and a non-empty OILStartYear replaces
			// it.
			string oilStartYear = itmToken.Year;
			if (itmToken.OILStartYear != "")
				oilStartYear = itmToken.OILStartYear;

			EmpLieuAdapter.Parameter p = new EmpLieuAdapter.Parameter();
			p.Field = EmpLieuAdapter.Field.SUMBALANCE;
			p.Query.EmpNo = itmMisc.EmpNo;
			p.Query.LeaveCode = itmMisc.LeaveCode;
			// Example: OILStartYear S and Year Y give S-01-01 through Y-12-31. When OILEffective
			// is "1", the upper bound becomes today instead.
			p.Query.geLeaveDate = oilStartYear + "-01-01";
			p.Query.leLeaveDate = itmToken.Year + "-12-31";
			if (itmToken.OILEffective == "1")
				p.Query.leLeaveDate = DateTime.Now.Date.ToString("yyyy-MM-dd");
			p.Query.nullgeExpiredDate = DateUtil.GetAdsDate(itmMisc.Date);
			p.Query.gBalance = "0";
			p.Query.AdjuType = "OneNull";

			DataTable dt = new DataTable();

			if (!adpEmpLieu.Open(ref dt, p))
			{
				ErrMsg = adpEmpLieu.ErrMsg + "-08238";
				return false;
			}
			else
			{
				if (dt.Rows.Count > 0)
				{
					if (dt.Rows[0]["SUM_BAL"].ToString().Trim() != "")
						Balance = Convert.ToDouble(dt.Rows[0]["SUM_BAL"].ToString().Trim());
				}

				p = null;
				dt.Clear();
				dt.Dispose();
				return true;
			}
		}
		#endregion

		#region Get empNoPwd
		/// <summary>
		/// Looks up the employee's company code in the setup table first. It then opens a
		/// cross-database connection to that company, or to the token's company when none is
		/// recorded. On that connection it reads PASSWORD from the password table, and reads the
		/// employee's NEW_IC instead when no password row exists. sEmpPwdReturn is still empty
		/// before the final encoding step when neither lookup finds a row.
		/// </summary>
		public bool GetEmpPwd(
			TokenItem itmToken,
			string sEmpNo,
			out string sEmpPwdReturn)
		{
			sEmpPwdReturn = "";

			SetupAdapter.Parameter p = new SetupAdapter.Parameter();
			p.Field = SetupAdapter.Field.EMPCOM;
			p.Query.EmpNo = sEmpNo;

			DataTable dtEC = new DataTable();

			if (!adpSetup.Open(ref dtEC, p))
			{
				ErrMsg = adpSetup.ErrMsg + "-08266";
				return false;
			}
			else
			{
				string sEC = string.Empty;
				if (dtEC.Rows.Count > 0)
				{
					sEC = dtEC.Rows[0]["EMPCOM"].ToString().Trim();
				}

				p = null;
				dtEC.Clear();
				dtEC.Dispose();

				// An empty EMPCOM falls back to the token's company, so the cross-database lookups
				// below run in both cases.
				if (sEC != "")
					base.OpenCrossDB(sEC);
				else
					base.OpenCrossDB(itmToken.Company);

				LvIntPassAdapter.Parameter pLIP = new LvIntPassAdapter.Parameter();
				pLIP.Field = LvIntPassAdapter.Field.EmpNoCompPass;
				pLIP.Query.EmpNo = sEmpNo;

				// Every return after OpenCrossDB is preceded by CloseCrossDB, including both
				// failure paths; keep that pairing when adding exits.
				if (!adpIntPass.Open(ref CrossDbConn, "dtIntPassHandler", pLIP))
				{
					ErrMsg = adpIntPass.ErrMsg + "-08290";
					base.CloseCrossDB();
					return false;
				}
				else
				{
					if (CrossDbConn.dbDataSet.Tables["dtIntPassHandler"].Rows.Count > 0)
					{
						sEmpPwdReturn = CrossDbConn.dbDataSet.Tables["dtIntPassHandler"].Rows[0]["PASSWORD"].ToString().Trim();
					}
					else
					{
						// With no password row for the employee, NEW_IC from the employee table is
						// read over the same cross connection and used instead.
						EmployeeAdapter.Parameter pE = new EmployeeAdapter.Parameter();
						pE.Field = EmployeeAdapter.Field.NewIc;
						pE.Query.EmpNo = sEmpNo;
						DataTable dtEmp = new DataTable();

						if (!adpEmployee.Open(ref CrossDbConn, ref dtEmp, pE))
						{
							ErrMsg = adpEmployee.ErrMsg + "-08305";
							base.CloseCrossDB();
							return false;
						}

						if (dtEmp.Rows.Count > 0)
						{
							sEmpPwdReturn = dtEmp.Rows[0]["NEW_IC"].ToString().Trim();
						}
						pE = null;
						dtEmp.Clear();
						dtEmp.Dispose();
					}

					pLIP = null;
					// The named result table is cleared and disposed before CloseCrossDB.
					CrossDbConn.dbDataSet.Tables["dtIntPassHandler"].Clear();
					CrossDbConn.dbDataSet.Tables["dtIntPassHandler"].Dispose();
					base.CloseCrossDB();

					// The value goes through Misc.HexEncrypt unless RijndaelPwdEncrypt is "1"; in
					// that case it is returned exactly as read.
					if (itmToken.RijndaelPwdEncrypt != "1")
					{
						sEmpPwdReturn = Misc.HexEncrypt(sEmpPwdReturn);
					}

					return true;
				}
			}
		}
		#endregion

		#region Process withdraw
		/// <summary>
		/// Withdraws a whole application. Only Pending applications qualify, or Recommended ones
		/// when WithdrawLevel is "2", and any with a CAnnuID is refused. Depending on WithdrawAppr
		/// and whether the leave has started, the application is either flagged Approved "X" or has
		/// its transaction rows, application row and (when TravelSubSql is set) travel rows
		/// deleted. Any exception becomes a false return with its message in ErrMsg.
		/// </summary>
		public bool ProcessWithdrawLeaveHeader(
			TokenItem itmToken,
			ConfigItem itmConfig,
			MiscItem itmMisc)
		{
			try
			{
				// Example: with WithdrawLevel "2" a Recommended application can be withdrawn; with
				// any other level only Pending can.
				bool isPendingWithdraw = false;
				if (itmMisc.Approved == "Pending")
					isPendingWithdraw = true;
				if (itmToken.WithdrawLevel == "2" && itmMisc.Approved == "Recommended")
					isPendingWithdraw = true;

				if (isPendingWithdraw)
				{
					if (string.IsNullOrEmpty(itmMisc.CAnnuID))
					{
						bool isMailWthdrw = false;
						// Admin-type callers (the ADMIN or ADMINISTRATOR accounts, profile admins,
						// or sa users with IsSA and SaAutoAppr set) trigger mail only when
						// MailByAdm is "1", and their reason is not stored. All other callers
						// always trigger mail, and any reason they give is saved first.
						if (itmToken.EmpNo.ToUpper() == "ADMIN" || itmToken.EmpNo.ToUpper() == "ADMINISTRATOR" || itmToken.IsProfileAdmin == "1" ||
							//LeaveAdmin
							(itmToken.ELeaveAccess == "sa" && itmToken.IsSA == "1" && itmToken.SaAutoAppr == "1")) //if TM admin
						{
							if (itmToken.MailByAdm == "1")
								isMailWthdrw = true;
						}
						else
						{
							isMailWthdrw = true;
							if (!string.IsNullOrEmpty(itmMisc.Reason))
							{
								EmpleaveAdapter.Parameter pleave = new EmpleaveAdapter.Parameter();
								pleave.Query.ModifiedDate = DateTime.Now.ToString("yyyy-MM-dd");
								// The reason goes to Remarks2 when ELeaveAccess is "sup" and to
								// Remarks otherwise; either way it passes through
								// GetStrValidationSql.
								if (itmToken.ELeaveAccess == "sup")
									pleave.Query.Remarks2 = hdlrControl.GetStrValidationSql(itmMisc.Reason);
								else
									pleave.Query.Remarks = hdlrControl.GetStrValidationSql(itmMisc.Reason);

								pleave.Query.Id = itmMisc.ID;

								if (!adpEmpleave.Update(pleave))
								{
									ErrMsg = adpEmpleave.ErrMsg + "-08381";
									return false;
								}
								pleave = null;
							}
						}

						if (isMailWthdrw)
						{
							string action = "AutoApproved";

							// "Pending" applies when WithdrawAppr is "1" and StartDate is not
							// after now; otherwise the mail action is "AutoApproved". The mail is
							// sent before any row below is flagged or deleted.
							if (itmToken.WithdrawAppr == "1" && itmMisc.StartDate <= DateTime.Now) //if pending withdraw, leave will not remove model
							{
								action = "Pending";
							}

							MiscItem itmM = new MiscItem();
							itmM.ID = itmMisc.ID;
							itmM.Action = action;
							itmM.Page = "View Leave";
							itmM.ApplPhysicalPath = itmMisc.ApplPhysicalPath;
							itmM.Cancel = false;
							itmM.Withdraw = true;

							if (!SendEmail(itmToken, itmConfig, itmM))
							{
								ErrMsg += "-08406";
								return false;
							}
							itmM = null;
						}

						#region Pending Withdraw

						// This is the same test as the mail action above. When it holds, the row
						// is kept with Approved "X" and CancelFlag "0" instead of being deleted.
						if (itmToken.WithdrawAppr == "1" && itmMisc.StartDate <= DateTime.Now) //if pending withdraw, leave will not remove model
						{
							EmpleaveAdapter.Parameter pleave = new EmpleaveAdapter.Parameter();
							pleave.Query.ModifiedDate = DateTime.Now.ToString("yyyy-MM-dd");
							pleave.Query.Approved = "X";
							pleave.Query.CancelFlag = "0";
							pleave.Query.Id = itmMisc.ID;

							if (!adpEmpleave.Update(pleave))
							{
								ErrMsg = adpEmpleave.ErrMsg + "-08424";
								return false;
							}
							pleave = null;
						}
						#endregion

						#region Delete from databases

						else
						{
							//delete from lvtrx
							LeaveTrxAdapter.Parameter pLT = new LeaveTrxAdapter.Parameter();
							// Day transaction rows are deleted before the application row; both
							// deletes use the application ID.
							pLT.Query.Id = itmMisc.ID;

							if (!adpLeaveTrx.Delete(pLT))
							{
								ErrMsg = adpLeaveTrx.ErrMsg + "-08437";
								return false;
							}
							pLT = null;

							//delete from empleave
							EmpleaveAdapter.Parameter pleave = new EmpleaveAdapter.Parameter();
							pleave.Query.Id = itmMisc.ID;

							if (!adpEmpleave.Delete(pleave))
							{
								ErrMsg = adpEmpleave.ErrMsg + "-08448";
								return false;
							}
							pleave = null;

							//delete from Leave_TravelInfo table
							if (!string.IsNullOrEmpty(itmToken.TravelSubSql)) //if company have leave travel info module
							{
								LeaveTravelInfoAdapter.Parameter pLvTravel = new LeaveTravelInfoAdapter.Parameter();
								pLvTravel.Query.Id = itmMisc.ID;

								if (!adpLeaveTravel.Delete(pLvTravel))
								{
									ErrMsg = adpLeaveTravel.ErrMsg + "-08461";
									return false;
								}
								pLvTravel = null;
							}
						}
						#endregion

					}
					else
					{
						// A non-empty CAnnuID blocks withdrawal, and the message refers to a
						// linked child care leave record.
						ErrMsg = "Delete denied! This record has a linkage with child care leave record.\\n #LeaveHdlr08471";
						return false;
					}
				}
				else
				{
					ErrMsg = "Only " + itmToken.PendingText.ToLower() + " leave can be withdrawn.\\n #LeaveHdlr08477";
					return false;
				}
			}
			catch (Exception ex)
			{
				ErrMsg = "error : withdrawal failed.\\n" + ex.Message + ".#LeaveHdlr08483";
				return false;
			}
			return true;
		}

		/// <summary>
		/// Withdraws only the checked day rows of an application. The first checked row causes a
		/// copy of the application to be inserted, and the newest matching row's AUTOINC becomes
		/// the new ID. Every checked day row is then moved onto that ID with HrRecommend "0". The
		/// new application gets the summed days and the first and last checked dates, is mailed
		/// about, and is then either flagged "X" or deleted. The original is deleted when all its
		/// days were withdrawn, or has its Day reduced otherwise. With nothing checked, nothing
		/// after the reason update is written and the method returns true.
		/// </summary>
		public bool ProcessWithdrawLeaveDetail(
			TokenItem itmToken,
			ConfigItem itmConfig,
			MiscItem itmMisc,
			LeavTrxItemList liLeavTrx)
		{
			try
			{
				bool isPendingWithdraw = false;
				if (itmMisc.Approved == "Pending")
					isPendingWithdraw = true;
				if (itmToken.WithdrawLevel == "2" && itmMisc.Approved == "Recommended")
					isPendingWithdraw = true;

				if (isPendingWithdraw)
				{
					if (string.IsNullOrEmpty(itmMisc.CAnnuID))
					{
						// These values carry across loop iterations: sNewID and sNewSD are set
						// only on the first checked row, while sNewED and sTotWd advance on every
						// checked row.
						string sLvID = ""; string sEmpNo = ""; string sDate = ""; string sAmPm = "";
						string sStartD = ""; string sEndD = ""; string sNewSD = ""; string sNewED = "";
						string sNewID = "";
						double sLvDay = 0.0; double sTotWd = 0.0;
						bool isSelected = false;

						bool isMailWthdrw = false;
						if (itmToken.EmpNo.ToUpper() == "ADMIN" || itmToken.EmpNo.ToUpper() == "ADMINISTRATOR" || itmToken.IsProfileAdmin == "1" ||
							//LeaveAdmin
							(itmToken.ELeaveAccess == "sa" && itmToken.IsSA == "1" && itmToken.SaAutoAppr == "1")) //if TM admin
						{
							if (itmToken.MailByAdm == "1")
								isMailWthdrw = true;
						}
						else
						{
							isMailWthdrw = true;

							if (!string.IsNullOrEmpty(itmMisc.Reason))
							{
								EmpleaveAdapter.Parameter pleave = new EmpleaveAdapter.Parameter();
								pleave.Query.ModifiedDate = DateTime.Now.ToString("yyyy-MM-dd");
								if (itmToken.ELeaveAccess == "sup")
									pleave.Query.Remarks2 = hdlrControl.GetStrValidationSql(itmMisc.Reason);
								else
									pleave.Query.Remarks = hdlrControl.GetStrValidationSql(itmMisc.Reason);

								pleave.Query.Id = itmMisc.ID;

								if (!adpEmpleave.Update(pleave))
								{
									ErrMsg = adpEmpleave.ErrMsg + "-08550";
									return false;
								}
								pleave = null;
							}
						}

						foreach (LeavTrxItem itmLvTrx in liLeavTrx)
						{
							if (itmLvTrx.Checked)
							{
								isSelected = true;
								sLvID = itmMisc.ID.ToString();
								sEmpNo = itmMisc.EmpNo;
								sDate = DateUtil.GetAdsDate(itmLvTrx.Date);
								sAmPm = itmLvTrx.AmPm;
								sStartD = DateUtil.GetAdsDate(itmMisc.StartDate.ToString());
								sEndD = DateUtil.GetAdsDate(itmMisc.EndDate.ToString());
								sLvDay = itmMisc.Day;

								// Example: checked rows D1 (1 day), D2 (0.5) and D3 (1), in list
								// order, give sNewSD D1, sNewED D3 and sTotWd 2.5. The dates
								// follow list order; they are not sorted.
								if (string.IsNullOrEmpty(sNewSD))
									sNewSD = DateUtil.GetAdsDate(itmLvTrx.Date);
								sNewED = DateUtil.GetAdsDate(itmLvTrx.Date);
								sTotWd = sTotWd + itmLvTrx.Day;

								if (string.IsNullOrEmpty(sNewID))
								{
									// CustomInsert "ProcessDetail" with the original ID goes to
									// the adapter's Insert. The new row's ID is not returned, so
									// it is looked up next.
									EmpleaveAdapter.Parameter pleave = new EmpleaveAdapter.Parameter();
									pleave.Query.Id = sLvID.ToInt();
									pleave.Query.CustomInsert = "ProcessDetail";

									if (!adpEmpleave.Insert(pleave))
									{
										ErrMsg = adpEmpleave.ErrMsg + "-08584";
										return false;
									}
									pleave = null;

									//get null rows id
									pleave = new EmpleaveAdapter.Parameter();
									// Top1Id with DescId order takes the highest AUTOINC for this
									// employee with the original start and end dates and the
									// "NotCancelReject" filter. That value is used as the new
									// application ID from here on.
									pleave.Field = EmpleaveAdapter.Field.Top1Id;
									pleave.Query.EmpNo = sEmpNo;
									pleave.Query.StartDate = sStartD;
									pleave.Query.EndDate = sEndD;
									pleave.Query.Approved = "NotCancelReject";
									pleave.OrderBy = EmpleaveAdapter.OrderBy.DescId;
									DataTable dt = new DataTable();

									if (!adpEmpleave.Open(ref dt, pleave))
									{
										ErrMsg = adpEmpleave.ErrMsg + "-08601";
										return false;
									}
									if (dt.Rows.Count > 0)
										sNewID = dt.Rows[0]["AUTOINC"].ToString().Trim();
									pleave = null;
									dt.Clear();
									dt.Dispose();

									// A missing or non-numeric AUTOINC aborts the withdrawal, and
									// the message carries the original ID. A valid one is passed
									// to an update with _Id set to "AUTOINC".
									if (Misc.IsInteger(sNewID))
									{
										pleave = new EmpleaveAdapter.Parameter();
										pleave.Query._Id = "AUTOINC";
										pleave.Query.Id = sNewID.ToInt();

										if (!adpEmpleave.Update(pleave))
										{
											ErrMsg = adpEmpleave.ErrMsg + "-08620";
											return false;
										}
										pleave = null;
									}
									else
									{
										ErrMsg = "error : Process withdraw leave detail. Failed to get ID (" + sLvID + "). #LeaveHdlr08628";
										return false;
									}
								}

								// Each checked day row, identified by its own AutoInc, is
								// reassigned to the new application ID with HrRecommend "0".
								LeaveTrxAdapter.Parameter pLT = new LeaveTrxAdapter.Parameter();
								pLT.Query.Id = sNewID.ToInt();
								pLT.Query.HrRecommend = "0"; //withdraw
								pLT.Query.AutoInc = itmLvTrx.Id;

								if (!adpLeaveTrx.Update(pLT))
								{
									ErrMsg = adpLeaveTrx.ErrMsg + "-08640";
									return false;
								}
								pLT = null;
							}
						}

						// The new application's Day, StartDate and EndDate are overwritten with
						// the totals and dates gathered from the checked rows.
						if (isSelected)
						{
							EmpleaveAdapter.Parameter pleave = new EmpleaveAdapter.Parameter();
							pleave.Query.Id = sNewID.ToInt();
							pleave.Query.ModifiedDate = DateTime.Now.ToString("yyyy-MM-dd");
							pleave.Query.Day = sTotWd;
							pleave.Query.StartDate = sNewSD;
							pleave.Query.EndDate = sNewED;
							if (!string.IsNullOrEmpty(itmMisc.Reason))
							{
								if (itmToken.ELeaveAccess == "sup")
									pleave.Query.Remarks2 = hdlrControl.GetStrValidationSql(itmMisc.Reason);
								else
									pleave.Query.Remarks = hdlrControl.GetStrValidationSql(itmMisc.Reason);
							}

							if (!adpEmpleave.Update(pleave))
							{
								ErrMsg = adpEmpleave.ErrMsg + "-08667";
								return false;
							}
							pleave = null;

							if (isMailWthdrw)
							{
								// Unlike the header withdrawal, the non-pending mail action here
								// is "Approved", and the mail refers to the new application ID.
								string action = "Approved";

								if (itmToken.WithdrawAppr == "1" && itmMisc.StartDate <= DateTime.Now) //if pending withdraw, leave will not remove model
								{
									action = "Pending";
								}

								MiscItem itmM = new MiscItem();
								itmM.ID = sNewID.ToInt();
								itmM.Action = action;
								itmM.Page = "View Leave";
								itmM.ApplPhysicalPath = itmMisc.ApplPhysicalPath;
								itmM.Cancel = false;
								itmM.Withdraw = true;

								if (!SendEmail(itmToken, itmConfig, itmM))
								{
									ErrMsg += "-08690";
									return false;
								}
								itmM = null;
							}

							#region Pending Withdraw

							// The flag-or-delete choice applies only to the new application; the
							// original is handled below in both cases.
							if (itmToken.WithdrawAppr == "1" && itmMisc.StartDate <= DateTime.Now) //if pending withdraw, leave will not remove model
							{
								pleave = new EmpleaveAdapter.Parameter();
								pleave.Query.Id = sNewID.ToInt();
								pleave.Query.Approved = "X";
								pleave.Query.CancelFlag = "0";
								pleave.Query.ModifiedDate = DateTime.Now.ToString("yyyy-MM-dd");

								if (!adpEmpleave.Update(pleave))
								{
									ErrMsg = adpEmpleave.ErrMsg + "-08707";
									return false;
								}
								pleave = null;
							}
							#endregion

							#region Delete from databases

							else
							{
								//delete from lvtrx
								LeaveTrxAdapter.Parameter pLT = new LeaveTrxAdapter.Parameter();
								pLT.Query.Id = sNewID.ToInt();

								if (!adpLeaveTrx.Delete(pLT))
								{
									ErrMsg = adpLeaveTrx.ErrMsg + "-08720";
									return false;
								}
								pLT = null;

								//delete from empleave
								pleave = new EmpleaveAdapter.Parameter();
								pleave.Query.Id = sNewID.ToInt();
								if (!adpEmpleave.Delete(pleave))
								{
									ErrMsg = adpEmpleave.ErrMsg + "-08731";
									return false;
								}
								pleave = null;
							}
							#endregion

							// Example: an original of 3 days with 3 days checked is deleted,
							// matched also by EmpNo and its start and end dates. With 2 days
							// checked, its Day becomes 1.
							if (sLvDay == sTotWd)
							{
								pleave = new EmpleaveAdapter.Parameter();
								pleave.Query.Id = sLvID.ToInt();
								pleave.Query.EmpNo = sEmpNo;
								pleave.Query.StartDate = sStartD;
								pleave.Query.EndDate = sEndD;

								if (!adpEmpleave.Delete(pleave))
								{
									ErrMsg = adpEmpleave.ErrMsg + "-08748";
									return false;
								}
								pleave = null;
							}
							else
							{
								pleave = new EmpleaveAdapter.Parameter();
								pleave.Query.Id = sLvID.ToInt();
								// Only Day changes here; the original keeps its own start and end
								// dates.
								pleave.Query.Day = sLvDay - sTotWd;
								if (!adpEmpleave.Update(pleave))
								{
									ErrMsg = adpEmpleave.ErrMsg + "-08762";
									return false;
								}
								pleave = null;
							}
						}
					}
					else
					{
						ErrMsg = "Delete denied! This record has a linkage with child care leave record. #LeaveHdlr08772";
						return false;
					}
				}
				else
				{
					ErrMsg = "Only " + itmToken.PendingText.ToLower() + " leave can be withdrawn.\\n #LeaveHdlr08778";
					return false;
				}
			}
			catch (Exception ex)
			{
				ErrMsg = "error : withdrawal failed.\\n" + ex.Message + ".#LeaveHdlr08784";
				return false;
			}
			return true;
		}
		#endregion

		#region  Cancel Leave
		/// <summary>
		/// Cancels an application that is Approved, or one that is Recommended, Verified, Endorsed
		/// or Finalized when CancelPreAppr is "1". GetCancelFlag decides whether cancellation is
		/// permitted and which path it takes. The pending path clears the later supervisor levels,
		/// sets the approval level from the current user's place in the chain and sends mail. The
		/// approved path backs up and removes the day rows, marks the application "Z" and
		/// recalculates entitlement. Exceptions from these calls are not caught in this method.
		/// </summary>
		public bool ProcessCancelLeaveHeader(
			LvCodeItem itmCode,
			EmployeeItem itmEmployee,
			TokenItem itmToken,
			ConfigItem itmConfig,
			MiscItem itmMisc)
		{
			//Cancellation of pending leave app
			#region Process pending

			bool isProcCancel = false;
			if (itmMisc.Approved == "Approved")
				isProcCancel = true;
			else if (
				itmMisc.Approved == "Recommended"
				|| itmMisc.Approved == "Verified"
				|| itmMisc.Approved == "Endorsed"
				|| itmMisc.Approved == "Finalized")
			{
				if (itmToken.CancelPreAppr == "1")
					isProcCancel = true;
			}

			if (isProcCancel)
			{
				string sAction = string.Empty;
				string sSupCncl = string.Empty;
				string sSetWho = string.Empty;
				// These defaults remain if GetCancelFlag leaves a flag untouched: permitted, not
				// pending, no approved cancellation and no mail.
				bool isCancelPending = false;
				bool isCancelLeaveApproved = false;
				bool isMailCancel = false;
				bool isCancelPermitted = true;
				string sCancelErrMsg = string.Empty;
				GetCancelFlag(
					itmToken,
					itmMisc,
					ref isCancelPending,
					ref isCancelLeaveApproved,
					ref isMailCancel,
					ref isCancelPermitted,
					ref sCancelErrMsg);

				#region if pending is cancelled
				if (isCancelPermitted)
				{
					if (isCancelPending)
					{
						sAction = "Pending";
						// GetCancelUpdSup runs before the application parameter is built.
						GetCancelUpdSup(itmCode, itmToken, itmMisc);
						EmpleaveAdapter.Parameter pleave = new EmpleaveAdapter.Parameter();

						#region Update one level only

						// Supervisor levels above the current status are set to the "EMPTY"
						// marker. Recommended clears levels 2 to 5, Verified 3 to 5, Endorsed 4
						// and 5, and Finalized 5. Cancel1stLvl "1" clears 2 to 5 for any status,
						// and Approved with Cancel1stLvl off clears nothing.
						if (itmToken.Cancel1stLvl == "1")
						{
							//remove subsequent levels if required
							pleave.Query.SupervisorCode2 = "EMPTY";
							pleave.Query.SupervisorCode3 = "EMPTY";
							pleave.Query.SupervisorCode4 = "EMPTY";
							pleave.Query.SupervisorCode5 = "EMPTY";
							pleave.Query.Stin2 = "EMPTY";
							pleave.Query.Stin3 = "EMPTY";
							pleave.Query.Stin4 = "EMPTY";
							pleave.Query.Stin5 = "EMPTY";
						}
						else if (itmMisc.Approved == "Recommended")
						{
							//update empleave
							pleave.Query.SupervisorCode2 = "EMPTY";
							pleave.Query.SupervisorCode3 = "EMPTY";
							pleave.Query.SupervisorCode4 = "EMPTY";
							pleave.Query.SupervisorCode5 = "EMPTY";
							pleave.Query.Stin2 = "EMPTY";
							pleave.Query.Stin3 = "EMPTY";
							pleave.Query.Stin4 = "EMPTY";
							pleave.Query.Stin5 = "EMPTY";
						}
						else if (itmMisc.Approved == "Verified")
						{
							//update empleave
							pleave.Query.SupervisorCode3 = "EMPTY";
							pleave.Query.SupervisorCode4 = "EMPTY";
							pleave.Query.SupervisorCode5 = "EMPTY";
							pleave.Query.Stin3 = "EMPTY";
							pleave.Query.Stin4 = "EMPTY";
							pleave.Query.Stin5 = "EMPTY";
						}
						else if (itmMisc.Approved == "Endorsed")
						{
							pleave.Query.SupervisorCode4 = "EMPTY";
							pleave.Query.SupervisorCode5 = "EMPTY";
							pleave.Query.Stin4 = "EMPTY";
							pleave.Query.Stin5 = "EMPTY";
						}
						else if (itmMisc.Approved == "Finalized")
						{
							pleave.Query.SupervisorCode5 = "EMPTY";
							pleave.Query.Stin5 = "EMPTY";
						}
						#endregion

						if (!string.IsNullOrEmpty(itmMisc.Reason))
							pleave.Query.Remarks = hdlrControl.GetStrValidationSql(itmMisc.Reason);

						// set leave status //
						pleave.Query.HrRecommend = "0";

						// Levels are checked from the highest down, and the first match wins. A
						// level matches when the current user (by EmpNo or membership of the
						// comma-separated EmpSupGrp) is the supervisor at index n and index n+1 is
						// non-empty. Example: the user equals SupList[0,1], SupList[0,2] is set,
						// and [0,3] and [0,4] are empty; this gives "Verified" and HrRecommend
						// "2".
						if (((itmMisc.SupList[0, 4] != "" && (itmMisc.SupList[0, 3] == itmToken.EmpNo
							|| Str.Contains(itmToken.EmpSupGrp, itmMisc.SupList[0, 3], ',')))))
						{
							sAction = "Finalized";
							pleave.Query.HrRecommend = "4";
						}
						else if (((itmMisc.SupList[0, 3] != "" && (itmMisc.SupList[0, 2] == itmToken.EmpNo
								|| Str.Contains(itmToken.EmpSupGrp, itmMisc.SupList[0, 2], ',')))))
						{
							sAction = "Endorsed";
							pleave.Query.HrRecommend = "3";
						}
						else if (((itmMisc.SupList[0, 2] != "" && (itmMisc.SupList[0, 1] == itmToken.EmpNo
								|| Str.Contains(itmToken.EmpSupGrp, itmMisc.SupList[0, 1], ',')))))
						{
							sAction = "Verified";
							pleave.Query.HrRecommend = "2";
						}
						else if (((itmMisc.SupList[0, 1] != "" && (itmMisc.SupList[0, 0] == itmToken.EmpNo
								|| Str.Contains(itmToken.EmpSupGrp, itmMisc.SupList[0, 0], ',')))))
						{
							sAction = "Recommended";
							pleave.Query.HrRecommend = "1";
						}

						// Approved is set to "Y" and CancelFlag to "0" whichever level was chosen.
						pleave.Query.Approved = "Y";
						pleave.Query.CancelFlag = "0";
						pleave.Query.ModifiedDate = DateTime.Now.ToString("yyyy-MM-dd");

						pleave.Query.Id = itmMisc.ID;
						if (!adpEmpleave.Update(pleave))
						{
							ErrMsg = adpEmpleave.ErrMsg + "-08910";
							return false;
						}

						// update leavetrx //
						LeaveTrxAdapter.Parameter pLT = new LeaveTrxAdapter.Parameter();
						// The day transaction rows receive the same HrRecommend as the
						// application, so both tables carry the same level.
						pLT.Query.HrRecommend = pleave.Query.HrRecommend;
						pLT.Query.Id = itmMisc.ID;

						if (!adpLeaveTrx.Update(pLT))
						{
							ErrMsg = adpLeaveTrx.ErrMsg + "-08920";
							return false;
						}
						pleave = null;
						pLT = null;

						//send email//
						MiscItem itmM = new MiscItem();
						itmM.ID = itmMisc.ID;
						itmM.Action = sAction;
						itmM.Page = "View Leave";
						itmM.ApplPhysicalPath = itmMisc.ApplPhysicalPath;
						itmM.Cancel = true;
						itmM.Withdraw = false;

						if (!SendEmail(itmToken, itmConfig, itmM))
						{
							ErrMsg += "-09837";
							return false;
						}
						itmM = null;

					}
					#endregion

					#region if approved is cancelled

					else
					{
						// Removal of approved leave proceeds only if the leave code is
						// auto-approved or GetCancelFlag set isCancelLeaveApproved or
						// isMailCancel. Otherwise the record is refused as backend-entered.
						if (itmCode.AutoApproved == "1" | isCancelLeaveApproved | isMailCancel)
						{
							// Even when removal is allowed above, UndelAutoLv "1" refuses it
							// before anything is written.
							if (itmToken.UndelAutoLv == "1")
							{
								ErrMsg = "Cancellation of approved leave is denied.\\n #LeaveHdlr08949";
								return false;
							}
							#region copy leavetrx to lvtrxbak
							// With StoreLvTrxBak "1", the day rows are copied to the backup table
							// via CustomInsert "CopyLeavTrx", and the copy is then updated to
							// Approved "Z" by the application ID. Both steps happen before the
							// originals are deleted below.
							if (itmToken.StoreLvTrxBak == "1")
							{
								LeavTrxBakAdapter.Parameter pLTB = new LeavTrxBakAdapter.Parameter();
								pLTB.Query.CustomInsert = "CopyLeavTrx";
								pLTB.Query.CustomId = itmMisc.ID;

								if (!adpLeavTrxBak.Insert(pLTB))
								{
									ErrMsg = adpLeavTrxBak.ErrMsg + "-08962";
									return false;
								}
								pLTB = null;

								// update new record to Z //
								pLTB = new LeavTrxBakAdapter.Parameter();
								pLTB.Query.Approved = "Z";
								pLTB.Query.AutoInc = itmMisc.ID;

								if (!adpLeavTrxBak.Update(pLTB))
								{
									ErrMsg = adpLeavTrxBak.ErrMsg + "-08974";
									return false;
								}
								pLTB = null;
							}
							#endregion

							#region keep log
							// With LeaveLog "1", a log entry with action "3" and button
							// "btnCancel" is saved through SaveLeaveLog before the rows are
							// deleted.
							if (itmToken.LeaveLog == "1")
							{
								MiscItem itmMisc2 = new MiscItem();
								itmMisc2.ID = itmMisc.ID;
								itmMisc2.Action = "3";
								itmMisc2.Page = "Leave View";
								itmMisc2.IpAddress = itmMisc.IpAddress;
								itmMisc2.Button = "btnCancel";

								if (!SaveLeaveLog(itmToken, itmMisc2))
								{
									ErrMsg += "-08992";
									return false;
								}
								itmMisc2 = null;
							}
							#endregion

							//delete from lvtrx
							LeaveTrxAdapter.Parameter pLT = new LeaveTrxAdapter.Parameter();
							pLT.Query.Id = itmMisc.ID;

							if (!adpLeaveTrx.Delete(pLT))
							{
								ErrMsg = adpLeaveTrx.ErrMsg + "-09004";
								return false;
							}
							pLT = null;

							//update empleave to Z
							EmpleaveAdapter.Parameter pleave = new EmpleaveAdapter.Parameter();
							// The application row is kept and marked "Z" with CancelFlag "Empty".
							// SendWho records the cancelling user, and ApprovedDate records the
							// cancellation day. An empty or null reason is passed through
							// unchanged rather than through GetStrValidationSql.
							pleave.Query.Id = itmMisc.ID;
							pleave.Query.Approved = "Z";
							pleave.Query.CancelFlag = "Empty";
							pleave.Query.Remarks = !string.IsNullOrEmpty(itmMisc.Reason) ? hdlrControl.GetStrValidationSql(itmMisc.Reason) : itmMisc.Reason;
							pleave.Query.SendWho = itmToken.EmpNo;
							pleave.Query.ApprovedDate = DateTime.Now.ToString("yyyy-MM-dd");
							pleave.Query.ModifiedDate = DateTime.Now.ToString("yyyy-MM-dd");

							if (!adpEmpleave.Update(pleave))
							{
								ErrMsg = adpEmpleave.ErrMsg + "-09021";
								return false;
							}
							pleave = null;

							//get cycle year and month
							string cycleYear = "";
							string cycleMonth = "";
							string startDate = "";
							string endDate = "";

							// Only cycleYear is used afterwards; GetYearMonth derives it from the
							// application, leave code and employee.
							if (!GetYearMonth(
									ref cycleYear,
									ref cycleMonth,
									ref startDate,
									ref endDate,
									itmMisc,
									itmToken,
									itmCode,
									itmEmployee))
							{
								ErrMsg += "-09032";
								return false;
							}

							// Entitlement for that cycle year is recomputed after the rows are
							// gone: by LeaveRecalculation when SetEntpLvl is set, and by
							// CalculateEntitlement otherwise.
							if (itmToken.SetEntpLvl != "") //if company have multiple entitlement
							{
								if (!LeaveRecalculation(
										itmToken,
										itmCode,
										itmEmployee,
										cycleYear))
								{
									ErrMsg += "-09040";
									return false;
								}
							}
							else
							{
								if (!CalculateEntitlement(
										itmToken,
										itmCode,
										itmEmployee,
										cycleYear))
								{
									ErrMsg += "-09048";
									return false;
								}
							}

							// CalculateOIL runs when the leave code equals ROLvCode (with both
							// OILLvCode and ROLvCode set), or when it appears in the
							// comma-separated OILLvCode list.
							if (
								(
								(itmToken.OILLvCode != "" && itmToken.ROLvCode != "") //if company have replacement on off-in-lieu leave
								&& (itmCode.Code == itmToken.ROLvCode)
								)
								|| (itmToken.OILLvCode != "" && Str.Contains(itmToken.OILLvCode, itmCode.Code, ','))
							)
							{
								if (!CalculateOIL(
										itmToken,
										itmCode,
										itmEmployee,
										cycleYear))
								{
									ErrMsg += "-09058";
									return false;
								}
							}

							// Mail is sent when MailOnLvCncl is "1", or when MailByAdm is "1" and
							// GetCancelFlag set isMailCancel.
							if (((itmToken.MailByAdm == "1" & isMailCancel) || itmToken.MailOnLvCncl == "1")) //if sent by TM admin
							{
								//send email
								MiscItem itmM = new MiscItem();
								itmM.ID = itmMisc.ID;
								itmM.Action = "Approved";
								itmM.Page = "View Leave";
								itmM.ApplPhysicalPath = itmMisc.ApplPhysicalPath;
								itmM.Cancel = true;
								itmM.Withdraw = false;

								if (!SendEmail(itmToken, itmConfig, itmM))
								{
									ErrMsg += "-09075";
									return false;
								}
								itmM = null;
							}
						}
						else
						{
							ErrMsg = "Cancellation of approved leave is denied because the record(s) is input from backend program.\\n #LeaveHdlr09086";
							return false;
						}
					}
				}
				else
				{
					ErrMsg = "Cancellation of approved leave is denied.\\n #LeaveHdlr09093";
					return false;
				}
				#endregion
			}
			else
			{
				// Statuses other than Approved end here, as do the intermediate ones when
				// CancelPreAppr is not "1".
				ErrMsg = "Cancellation is only for approved leave.\\n #LeaveHdlr09099";
				return false;
			}
			#endregion

			return true;
		}
		#endregion
	}
}
