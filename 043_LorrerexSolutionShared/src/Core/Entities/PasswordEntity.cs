/*
 * Plain value types for a password check: Param carries the user's identifiers, the supplied
 * password and login policy settings, and Result carries an outcome flag, messages and a lock
 * flag.
 */
using System;
using Lorrerex.Shared;

namespace Lorrerex.Solution.Shared.Core.Entities
{
  public class PasswordEntity
  {
    public PasswordEntity() { }
    public struct Param
    {
      public string Company;
      public string UserId;
      public string EmpNo;
      public string EmpName;
      public string EmpAlias;
      public string IcNo;
      public string Pwd;
      public bool NonCaseSensitiveLogin;
      public string LoginIdField;
      public DateTime LoginGraceDate;
      public string PasswordType;
      /// <summary>
      /// Both retry settings are strings, so any arithmetic on them needs parsing first.
      /// </summary>
      public string FailRetryMax;
      public string FailRetryInterval;
    }
    public struct Result
    {
      public bool Ok;
      public string Message;
      public string Details;
      public bool IsLock;
    }
  }
}
