/*
 * Reads and updates applicant records through ApplicantAdapter, and registers and activates
 * applicants. Failed input checks set ErrMsg and return -1 before any adapter is built.
 */
using System;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared.Entities;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class ApplicantHandler : BaseHandler

	{
		public ApplicantHandler(CredentialToken credentialToken) : base(credentialToken) { }

		#region Common methods

		public DataTable Get(ApplicantParam param)
		{
			DataTable dt = new ApplicantAdapter(DbPointer).Open(param);
			return dt;
		}

		/// <summary>
		/// Unlike the other writes in these handlers, audit defaults to true here.
		/// </summary>
		public int Update(ApplicantEntity ent, bool audit = true)
		{
			PrepareRecordAudit(ent);
			int ret = new ApplicantAdapter(DbPointer).Update(ent, audit);
			return ret;
		}

		/// <summary>
		/// Checks name, phoneNo, email, password and empNo in that order. The first null or empty
		/// one sets its own ErrMsg and returns -1, so only one message is reported.
		/// </summary>
		public int InitializeNewApplicant(string name, string phoneNo, string email, string password, string empNo, bool isAgreeCondition)
		{
			if (string.IsNullOrEmpty(name))
			{
				this.ErrMsg = "Applicant name is missing.";
				return -1;
			}

			if (string.IsNullOrEmpty(phoneNo))
			{
				this.ErrMsg = "Nric info is missing.";
				return -1;
			}

			if (string.IsNullOrEmpty(email))
			{
				this.ErrMsg = "Email info is missing.";
				return -1;
			}

			if (string.IsNullOrEmpty(password))
			{
				this.ErrMsg = "Password is empty.";
				return -1;
			}

			if (string.IsNullOrEmpty(empNo))
			{
				this.ErrMsg = "Applicant no is missing.";
				return -1;
			}

			// The password is AES-encrypted with EncryptUtil first, so the later Trim applies to
			// the encrypted text, not the raw input.
			password = EncryptUtil.AesEncrypt(password);

			int ret = new ApplicantAdapter(DbPointer).InitializeNewApplicant(name.Trim(), phoneNo.Trim(), email.Trim(), password.Trim(), empNo.Trim(), isAgreeCondition);
			return ret;
		}

		/// <summary>
		/// Follows the same convention: an empty empNo sets ErrMsg and returns -1, and anything
		/// else goes straight to the adapter.
		/// </summary>
		public int ActivateApplicant(string empNo)
		{
			if (string.IsNullOrEmpty(empNo))
			{
				this.ErrMsg = "Applicant number is missing.";
				return -1;
			}

			int ret = new ApplicantAdapter(DbPointer).ActivateApplicant(empNo);
			return ret;
		}
		#endregion
	}
}
