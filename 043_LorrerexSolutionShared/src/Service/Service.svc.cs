/*
 * Service operations that first rebuild a CredentialToken from a comma-separated auth token, which
 * may arrive AES-encrypted as Base64. Both TryLogin and Send start from that credential.
 */
using System;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Notify;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Service
{
  public class Service : IService
  {
    public CredentialToken GetCredential(string authToken)
    {
      // Every space becomes '+', a Base64 character, before the Base64 check and decryption.
      authToken = authToken.Replace(" ", "+");
      if (EncryptUtil.IsBase64String(authToken))
        authToken = EncryptUtil.AesDecrypt(authToken);
      // The token needs at least six fields in the order company, login, employee, role, period,
      // module. With fewer fields, indexing throws.
      var arr = authToken.Split(',');
      return new CredentialToken
      {
        Company = arr[0],
        LoginId = arr[1],
        EmpNo = arr[2],
        Role = arr[3],
        Period = arr[4],
        Module = arr[5],
        DbType = ConfigUtil.Key("ConnectionType"),
      };
    }

    /// <summary>
    /// 透過 LoginPage 登入檢查
    /// </summary>
    public bool TryLogin(string authToken, string empNo, string password)
    {
      var credential = this.GetCredential(authToken);
      var signInToken = new SignInToken
      {
        LoginId = empNo,
        Company = credential.Company,
        EmpNo = empNo,
        Period = credential.Period
      };

      var company = signInToken.Company;
      // Period must have at least six characters. Characters 0–3 give the year and 4–5 give the
      // month, and a shorter value throws.
      var year = signInToken.Period.Substring(0, 4);
      var month = signInToken.Period.Substring(4, 2);
      var cycle = "E"; //週                      
      // The sign-in keeps the credential's company and period but uses the supplied empNo as login
      // ID. Only the IsLogin flag is returned.
      return new SignInHandler(signInToken)
      {
        Param =
        {
          LoginId = empNo,
          Pwd=password,
          Year = year,
          Month = month,
          Cycle = cycle,
          Company = company,
          Method = "LoginPage",
          Language = "En",
        }
      }.TryLogin(string.Empty).IsLogin;

    }

    public bool Send(string authToken, MailItem mail)
    {
      // The token's credential scopes the MailManager, and its success flag is returned unchanged.
      var credential = this.GetCredential(authToken);
      var model = new MailManager(credential);
      var isOk = model.Send(mail);
      return isOk;
    }
  }
}
