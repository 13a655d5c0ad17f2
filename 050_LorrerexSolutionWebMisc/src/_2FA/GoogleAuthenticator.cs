/*
 * Enrols an employee in authenticator-app login and checks their codes with the
 * Google.Authenticator library. GenerateKey derives a secret and stores it in the employee's
 * IntPass record with the manual entry key and QR image URL, then returns both. Match and GetPins
 * later read that same stored secret back from the record. Every method runs its lookups under the
 * Credential given at construction.
 */
using System;
using System.Data;
using System.Text;
using Google.Authenticator;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Web.Misc._2FA
{
    public class GoogleAuthenticator
    {
        protected CredentialToken Credential { get; set; }
        
        public GoogleAuthenticator(CredentialToken credential) {
            Credential = credential;
        }
        
        /// <summary>
        /// Base32 secrets are decoded; any other string is taken as its UTF-8 bytes. GenerateKey
        /// uses the UTF-8 form, which matches the non-Base32 flag that Match and GetPins pass.
        /// </summary>
        private static byte[] ConvertSecretToBytes(string secret, bool secretIsBase32) =>
            secretIsBase32 ? Base32Encoding.ToBytes(secret) : Encoding.UTF8.GetBytes(secret);
        public ResultItem GenerateKey(string empNo)
        {
            string otp = Misc2.Utils.ScrambleUtil.Get2FA(empNo, Credential.Company, 12);
            IntPassParam param2 = new IntPassParam();
            param2.Query.EmpNo = empNo;
            IntPassHandler handler2 = new IntPassHandler(Credential);
            IntPassEntity entity2 = handler2.GetEntity(param2);
            entity2.Company = Credential.Company;
            
            //获取QrCode
            EmpParam param = new EmpParam();
            param.Query.EmpNo = empNo;
            EmpHandler handler = new EmpHandler(Credential);
            EmpEntity empEntity = handler.GetEntity(param);
            string label = !string.IsNullOrEmpty(empEntity.EmpName) ? empEntity.EmpName : empNo;

            PayPara1Handler payParaHandler = new PayPara1Handler(Credential);
            DataTable dt = payParaHandler.Get("");
            // The issuer shown in the app is the COMPANY column of the first payroll parameter row
            // when that value is non-blank, otherwise the credential's company code. The issuer is
            // also returned as the result Message.
            string mayBeIssure = dt.Rows.Count > 0 && !string.IsNullOrEmpty(dt.Rows[0]["COMPANY"].ToTrim()) ? dt.Rows[0]["COMPANY"].ToTrim() : Credential.Company;

            var authenticator = new TwoFactorAuthenticator();
            SetupCode setupCode = authenticator.GenerateSetupCode(label, mayBeIssure, 
                ConvertSecretToBytes(otp, secretIsBase32: false), 300, true);
            // The raw secret is saved as GoogleCode, and Match and GetPins hand it straight back
            // to the library, so changing how it is stored would break every enrolled app.
            entity2.GoogleCode = otp;
            entity2.GoogleKey = setupCode.ManualEntryKey;
            entity2.GoogleKeyQR = setupCode.QrCodeSetupImageUrl;

            // A record without an Id is new, so it gets an initial password from the employee's
            // NewIc before insert. An existing record is updated with its loaded values plus the
            // new key fields.
            if (!entity2.Id.HasValue)
            {
                entity2.EmpNo = empNo;
                entity2.Password = empEntity.NewIc;
                entity2.RepPassword = "1";

                handler2.Insert(entity2, false);
            }
            else
            {
                handler2.Update(entity2, false);
            }
            return new ResultItem { Status = 1, Message = mayBeIssure, Data = setupCode.ManualEntryKey, Data2 = setupCode.QrCodeSetupImageUrl };
        }

        /// <summary>
        /// 验证OTP
        /// </summary>
        /// <param name="empNo"></param>
        /// <param name="otp"></param>
        /// <returns></returns>
        public ResultItem Match(string empNo, string otp)
        {
            IntPassParam param = new IntPassParam();
            param.Query.EmpNo = empNo;
            IntPassHandler handler = new IntPassHandler(Credential);
            IntPassEntity entity = handler.GetEntity(param);
            string otp2 = entity.GoogleCode;
            var authenticator = new TwoFactorAuthenticator();
            // The five-minute tolerance accepts codes from nearby time steps within that drift,
            // not only the current one.
            bool isValid = authenticator.ValidateTwoFactorPIN(otp2, otp, TimeSpan.FromMinutes(5), false);
            var rItem = new ResultItem{Status = isValid ? 1 : -1};
            if (!isValid) return new ResultItem{ Status = -1, Message = "Invalid OTP." };
            return rItem;
        }

        public string[] GetPins(string empNo)
        {
            IntPassParam param = new IntPassParam();
            param.Query.EmpNo = empNo;
            IntPassHandler handler = new IntPassHandler(Credential);
            IntPassEntity entity = handler.GetEntity(param);
            var pins = entity.GoogleCode;
            var authenticator = new TwoFactorAuthenticator();
            // Returns every PIN the library would accept now, under the same five-minute tolerance
            // that Match uses.
            return authenticator.GetCurrentPINs(pins, TimeSpan.FromMinutes(5), false);
        }
    }
}
