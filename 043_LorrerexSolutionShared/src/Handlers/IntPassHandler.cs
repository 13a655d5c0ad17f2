/*
 * Manages per-employee login records through IntPassAdapter, reading them plainly or with an
 * employee filter and writing them back. Most write methods follow one pattern: load the row for
 * an EmpNo with GetEntity, copy selected fields onto it, then insert when the loaded entity has no
 * Id and update otherwise. Fields that are not copied keep their stored values. Lock also builds a
 * default password for new rows from EmpHandler data and sign-in token settings, and MatchOtp
 * checks a one-time code against the stored code and its expiry. Each method creates its own
 * adapter on the DbPointer inherited from BaseHandler.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Cryptography;
using Lorrerex.Misc;
using Lorrerex.Shared.Entities;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class IntPassHandler : BaseHandler
    {
        #region Contructor
        public IntPassHandler(CredentialToken credentialToken) : base(credentialToken) { }
        #endregion

        #region Public Methods
        public DataTable Get(IntPassParam param)
        {
            var adapter = new IntPassAdapter(DbPointer);

            // The query depends on the employee filter: a null Emp uses Open, and any other value
            // uses OpenWithEmp.
            var dt = param.Emp == null ? adapter.Open(param) : adapter.OpenWithEmp(param);
            return dt;
        }

        public IntPassEntity GetEntity(IntPassParam param)
        {
            var dt = Get(param);
            // Other methods rely on this returning an entity even when nothing matched, and they
            // read an empty Id as "no stored row for this EmpNo".
            return dt.ToClass<IntPassEntity>();
        }

        public int Insert(IntPassEntity ent, bool audit = false)
        {
            // Audit fields are filled by PrepareRecordAudit before the adapter writes, and the
            // audit flag goes straight to the adapter.
            PrepareRecordAudit(ent);
            var result = new IntPassAdapter(DbPointer).Insert(ent, audit);
            return result;
        }
        public int Update(IntPassEntity ent, bool audit = false)
        {
            PrepareRecordAudit(ent);
            var result = new IntPassAdapter(DbPointer).Update(ent, audit);
            return result;
        }
        public int Delete(IntPassEntity ent)
        {
            return new IntPassAdapter(DbPointer).Delete(ent);
        }
        public int Delete(Dictionary<string, object> conditions, IDbTransaction trans = null)
        {
            // Deletes by column/value conditions and can join a caller's transaction when one is
            // passed.
            return new IntPassAdapter(DbPointer).Delete(conditions, trans: trans);
        }
        public int Save(IntPassEntity ent, bool resetMFA = false)
        {
            var adapter = new IntPassAdapter(DbPointer);
            var param = new IntPassParam
            {
                Query = { EmpNo = ent.EmpNo }
            };
            var existingEnt = GetEntity(param);
            // The incoming values replace the loaded ones, so this upsert carries EmpNo, Company,
            // Password, ChangeDate, RepPassword and Otp for both new and existing rows.
            existingEnt.EmpNo = ent.EmpNo;
            existingEnt.Company = ent.Company;
            existingEnt.Password = ent.Password;
            existingEnt.ChangeDate = ent.ChangeDate;
            existingEnt.RepPassword = ent.RepPassword;
            existingEnt.Otp = ent.Otp;
            // MFA is blanked only on request. Role and OldPassword are replaced only by non-empty
            // values, so a caller can leave them empty to keep the stored ones.
            if (resetMFA) existingEnt.MFA = "";
            if (!string.IsNullOrEmpty(ent.Role)) existingEnt.Role = ent.Role;
            if (!string.IsNullOrEmpty(ent.OldPassword)) existingEnt.OldPassword = ent.OldPassword;
            // With no Id loaded the merged entity is inserted; otherwise the existing row is
            // updated.
            var result = !existingEnt.Id.HasValue ? adapter.Insert(existingEnt) : adapter.Update(existingEnt);
            return result;
        }

        public int ResetMFA(string empNo)
        {
            var adapter = new IntPassAdapter(DbPointer);
            var param = new IntPassParam
            {
                Query = { EmpNo = empNo }
            };
            var existingEnt = GetEntity(param);
            // Clears the MFA value together with the Google code, key and QR fields in one update.
            existingEnt.MFA = "";
            existingEnt.GoogleCode = null;
            existingEnt.GoogleKey = null;
            existingEnt.GoogleKeyQR = null;
            var result = adapter.Update(existingEnt);
            return result;
        }

        public ResultItem MatchOtp(string empNo, string otp)
        {
            var param = new IntPassParam
            {
                Query = { EmpNo = empNo }
            };
            var intPass = Get(param).ToClass<IntPassEntity>();
            // Checks run in order: missing record, then expiry against local time, then code
            // comparison. A stored code that has expired fails as "Password expired." even when
            // the code matches. Status 1 means a match and -1 means any failure.
            if (intPass.Id == null)
                return new ResultItem { Message = "Fail to load data from excel.", Status = -1 };

            var now = DateTime.Now;
            if (now > intPass.OtpExpiredDate)
                return new ResultItem { Message = "Password expired.", Status = -1 };

            // An empty or null otp never matches, even when the stored Otp is also empty.
            if (!string.IsNullOrEmpty(otp) && intPass.Otp == otp)
                return new ResultItem { Message = "Password matched.", Status = 1 };

            return new ResultItem { Message = "Invalid password.", Status = -1 };
        }
        /// <summary>
        /// Records a lock time for the employee. When no login row exists yet, a new row is created
        /// with a generated default password; an existing row only gets EmpNo and LockDateTime
        /// updated.
        /// </summary>
        public int Lock(IntPassEntity ent)
        {
            var adapter = new IntPassAdapter(DbPointer);
            var param = new IntPassParam
            {
                Query = { EmpNo = ent.EmpNo }
            };
            var existingEnt = GetEntity(param);
            existingEnt.EmpNo = ent.EmpNo;
            existingEnt.LockDateTime = ent.LockDateTime;
            int result;
            if (existingEnt.Id == null)
            {
                var token = new BaseHandler(CredentialToken).InitializeSigninToken();
                var empEnt = new EmpHandler(CredentialToken).GetEntity(ent.EmpNo);
                // Returns 0 without writing when the employee cannot be found or has a blank
                // EmpNo.
                if (empEnt == null || empEnt.EmpNo == "") return 0;
                var defaultPwd = empEnt.NewIc;
                // The base default is the last four NewIc characters followed by the date of
                // birth. For example, NewIc ending "1234" with Dob 1 Jan 1999 gives "1234" plus
                // the ddMMMyyyy text. The month abbreviation comes from the current culture.
                if (!string.IsNullOrEmpty(empEnt.NewIc) && empEnt.NewIc.Length >= 4 && !string.IsNullOrEmpty(empEnt.Dob.ToString()))
                {
                    string first = empEnt.NewIc;
                    string second = empEnt.Dob.Value.ToString("ddMMMyyyy");//dob in format 01jan1999
                    defaultPwd = first.Substring(first.Length - 4) + second;
                }
                else
                {
                    var bytes = new byte[4];
                    using (var rng = RandomNumberGenerator.Create())
                        rng.GetBytes(bytes);
                    // The remainder falls in 0..89999998, so the result is always an eight-digit
                    // number from 10000000 to 99999998.
                    defaultPwd = (10000000 + BitConverter.ToUInt32(bytes, 0) % 89999999).ToString();
                }
                // The token setting overrides the base default. For Dob 31 Jan 1999, "dob" gives
                // "19990131" and "dob2" gives "31011999". "nric" uses the whole NewIc as it is.
                if (token.DefaultPwd == "dob" && empEnt.Dob.IsDateTime())
                {
                    defaultPwd = empEnt.Dob.Value.ToString("yyyyMMdd");
                }
                else if (token.DefaultPwd == "dob2" && empEnt.Dob.IsDateTime())
                {
                    defaultPwd = empEnt.Dob.Value.ToString("ddMMyyyy");
                }
                else if (token.DefaultPwd == "nric")
                    defaultPwd = empEnt.NewIc;
                // PwdEncrypt "1" stores a Rijndael-encrypted value and "2" an AES-encrypted one.
                // Any other setting stores the generated text unchanged.
                if (token.PwdEncrypt == "1")
                    defaultPwd = new Misc.Encryption.RijndaelEncrypt().Encrypting(defaultPwd);
                else if (token.PwdEncrypt == "2")
                    defaultPwd = Misc.Utils.EncryptUtil.AesEncrypt(defaultPwd);
                existingEnt.Password = defaultPwd;
                existingEnt.RepPassword = "1";
                result = adapter.Insert(existingEnt);
            }
            else result = adapter.Update(existingEnt);
            return result;
        }
        /// <summary>
        /// Works like Lock, but a missing row is inserted with only EmpNo and LockDateTime and no
        /// generated password.
        /// </summary>
        public int LockAdmin(IntPassEntity ent)
        {
            var adapter = new IntPassAdapter(DbPointer);
            var param = new IntPassParam
            {
                Query = { EmpNo = ent.EmpNo }
            };
            var existingEnt = Get(param).ToClass<IntPassEntity>();
            existingEnt.EmpNo = ent.EmpNo;
            existingEnt.LockDateTime = ent.LockDateTime;
            var result = !existingEnt.Id.HasValue ? adapter.Insert(existingEnt) : adapter.Update(existingEnt);
            return result;
        }
        public int LockUser(IntPassEntity ent)
        {
            var adapter = new IntPassAdapter(DbPointer);
            var param = new IntPassParam
            {
                Query = { EmpNo = ent.EmpNo }
            };
            var existingEnt = GetEntity(param);
            existingEnt.EmpNo = ent.EmpNo;
            existingEnt.LockDateTime = ent.LockDateTime;
            // Role is forced to "PayrollLogin" on both insert and update, replacing any stored
            // role.
            existingEnt.Role = "PayrollLogin";
            int result;
            if (existingEnt.Id == null)
            {
                result = adapter.Insert(existingEnt);
            }
            else result = adapter.Update(existingEnt);
            return result;
        }
        public void ClearTemp(IntPassEntity ent)
        {
            var adapter = new IntPassAdapter(DbPointer);

            var param = new IntPassParam
            {
                Query = { EmpNo = ent.EmpNo }
            };
            var existingEnt = GetEntity(param);

            // Does nothing when the employee has no login row.
            if (!existingEnt.Id.HasValue) return;
            existingEnt.Temp = string.Empty;
            existingEnt.TempDatetime = null;

            adapter.Update(existingEnt);
        }
        public void UpdateLastLogin(IntPassEntity ent)
        {
            // Skips the lookup entirely for a blank EmpNo, and writes only when a row exists, so
            // it never creates records.
            if (!string.IsNullOrEmpty(ent.EmpNo))
            {
                var adapter = new IntPassAdapter(DbPointer);
                var param = new IntPassParam
                {
                    Query = { EmpNo = ent.EmpNo }
                };
                var existingEnt = GetEntity(param);
                if (existingEnt.Id.HasValue)
                {
                    // Uses local server time.
                    existingEnt.LastLoginDateTime = DateTime.Now;
                    adapter.Update(existingEnt);
                }
            }
        }
        public int Save(Dictionary<string, object> values, Dictionary<string, object> conditions)
        {
            var adapter = new IntPassAdapter(DbPointer);
            // Column-level update: only the keys in values are written, on rows matching
            // conditions.
            var result = adapter.Update(values, conditions);
            return result;
        }
        public int Save2(IntPassEntity ent, Dictionary<string, object> values, Dictionary<string, object> conditions)
        {
            var adapter = new IntPassAdapter(DbPointer);
            var param = new IntPassParam
            {
                Query = { EmpNo = ent.EmpNo }
            };
            var existingEnt = Get(param).ToClass<IntPassEntity>();
            // Makes sure a row exists for the EmpNo before the conditional update runs. The
            // insert's result is discarded, and the returned value comes from the update.
            if (!existingEnt.Id.HasValue)
            {
                existingEnt.EmpNo = ent.EmpNo;
                adapter.Insert(existingEnt);
            }
            var result = adapter.Update(values, conditions);
            return result;
        }
        #endregion
    }
}
