/*
 * Tests TryLogin on a fresh company database that holds only the sign-in tables and one ACME
 * employee, E001. xUnit makes a new instance for each test, so each test gets its own database
 * from the field initialiser and adds its own INTPASS row; Dispose deletes the folder afterwards.
 * Login makes one attempt from the login page. The forgot-password test uses the shipped database
 * instead.
 */
using System;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Tokens;
using Xunit;

namespace Lorrerex.Tests.SolutionShared
{
    /// <summary>
    /// SignInHandler's password and lock-out rules for a company employee (INTPASS password),
    /// with the default five tries.
    /// </summary>
    [Collection(SolutionSharedDb.Collection)]
    public class SignInTests : IDisposable
    {
        /// <summary>
        /// Only the tables and columns the sign-in path reads are created, and INTPASS starts empty
        /// for each test.
        /// </summary>
        readonly SolutionSharedDb db = new SolutionSharedDb(
            "CREATE TABLE CFG_PARAM (ID INTEGER PRIMARY KEY, MODULE TEXT, CODE TEXT, CATEGORY TEXT, GROUPING TEXT, SORT_NO INTEGER, ROLE TEXT, GENRE TEXT, VALUE1 TEXT, VALUE2 TEXT, VALUE3 TEXT)",
            "CREATE TABLE EMPLOYEE (ID INTEGER PRIMARY KEY, EMP_NO TEXT, EMP_NAME TEXT, EMP_ALIAS TEXT, NEW_IC TEXT, PASSPORT_NO TEXT, WIN_ID TEXT, DOB DATETIME, EMAIL_AC_NO TEXT, HIRED_DATE DATETIME, TERMINATION_DATE DATETIME, COMPANY_CODE TEXT, DEPARTMENT_CODE TEXT, SECTION_CODE TEXT, COST_CENTRE_CODE TEXT, DIVISION_CODE TEXT, CATEGORY_CODE TEXT, JOB_GRADE_CODE TEXT, OCCUPATION_CODE TEXT, LOCATION_CODE TEXT, BRANCH_CODE TEXT, CLASSIFICATION_CODE TEXT, PAY_GROUP TEXT)",
            "CREATE TABLE INTPASS (GID INTEGER PRIMARY KEY, ID TEXT, PASSWORD TEXT, COMPANY TEXT, ROLE TEXT, CHANGE_DATE DATETIME, LOCK_DATETIME DATETIME, REPASSWORD TEXT, CHKLVREP TEXT, TEMP TEXT, TEMP_DATETIME DATETIME, LAST_LOGIN_DATETIME DATETIME, MFA TEXT)",
            "CREATE TABLE LOG_LOCATION (ID INTEGER PRIMARY KEY, MODULE TEXT, USER_ID TEXT, EMP_NO TEXT, LOCATION TEXT, ACTION TEXT, RESULT TEXT, IP TEXT, DATE DATETIME, TIME TEXT)",
            "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, COMPANY_CODE) VALUES ('E001', 'Tan Ah Kow', '2020-01-01 00:00:00', 'ACME')");

        public void Dispose() { db.Dispose(); }

        /// <summary>
        /// failRetry goes straight to TryLogin; the tests pass null, or "4" so that the wrong try
        /// counts as the fifth of the default five.
        /// </summary>
        SignInEntity.Result Login(string pwd, string failRetry)
        {
            var handler = new SignInHandler(new SignInToken());
            handler.Param.Company = SolutionSharedDb.Company;
            handler.Param.LoginId = "E001";
            handler.Param.Pwd = pwd;
            handler.Param.Method = "LoginPage";
            handler.Param.Language = "En";
            return handler.TryLogin(failRetry);
        }

        [Fact]
        public void TheRightPasswordSignsInAndAWrongOneIsRefused()
        {
            // The password is stored encrypted with the same AES helper the application uses, so
            // the right password matches it.
            db.Run("INSERT INTO INTPASS (ID, PASSWORD) VALUES ('E001', '" + EncryptUtil.AesEncrypt("s3cret") + "')");

            var ok = Login("s3cret", null);
            Assert.True(ok.IsLogin, ok.Message);

            var wrong = Login("guess", null);
            Assert.False(wrong.IsLogin);
            Assert.False(wrong.IsLock);
            Assert.Equal("Invalid user id or password.", wrong.Message);
            // Only the wrong attempt logs a Fail row; COUNT(*) comes back from SQLite as a 64-bit
            // integer, so it is compared with 1L.
            Assert.Equal(1L, db.Scalar("SELECT COUNT(*) FROM LOG_LOCATION WHERE USER_ID = 'E001' AND RESULT = 'Fail'"));
        }

        [Fact]
        public void TheFifthWrongPasswordLocksTheUserOutEvenWithTheRightOne()
        {
            db.Run("INSERT INTO INTPASS (ID, PASSWORD) VALUES ('E001', 's3cret')");

            var fifth = Login("guess", "4");
            Assert.False(fifth.IsLogin);
            Assert.True(fifth.IsLock);

            // Once the user is locked, even the right password is refused, and the result carries
            // the code PwdIsLock.
            var locked = Login("s3cret", null);
            Assert.False(locked.IsLogin);
            Assert.Equal("PwdIsLock", locked.Code);
        }

        [Fact]
        public void TheForgotPasswordAnswerDoesNotHoldThePassword()
        {
            // The mobile sign-in's forgot password (043 m.SignInHandler.ForgetPwd) with E001's number and IC number.
            using (var shipped = SolutionSharedDb.Shipped())
            {
                // Sets the company on every INTPASS row to ACME, so E001's row belongs to the
                // company that the call names.
                shipped.Run("UPDATE INTPASS SET COMPANY = '" + SolutionSharedDb.Company + "'");
                // The stored value is trimmed, so the check looks for the password text without
                // any column padding.
                var stored = shipped.Scalar("SELECT PASSWORD FROM INTPASS WHERE ID = 'E001'").ToString().Trim();
                // Item2 of the answer is its message text, which is checked below.
                var answer = new Lorrerex.Solution.Shared.Core.Handlers.m.SignInHandler().ForgetPwd(SolutionSharedDb.Company, "E001", "S0000001A");
                Assert.DoesNotContain(stored, answer.Item2); // it is mailed to E001 (no mail server here: the answer says why it failed)
            }
        }
    }
}
