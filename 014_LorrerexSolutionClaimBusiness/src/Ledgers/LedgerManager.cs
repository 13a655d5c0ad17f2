/*
 * Loads a ledger implementation by reflection and hands it control lookup, validation and report
 * output as Excel through FlexCel, text or CSV. GetLedger searches an assembly for an ILedger type
 * whose Ledger attribute name matches a client name. If none matches, it looks for the type named
 * "Standard". Each instance method resolves a ledger from NameSpace, copies CredentialToken and
 * Token onto it, and then calls it; the output methods also copy DbPointer. The output methods run
 * InitParam, then LoadData, and set ErrMsg when LoadData returns null.
 */
using System;
using System.Linq;
using System.Text;
using System.Reflection;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Claim.Core.Interfaces;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Claim.Business.Managers;
using static Lorrerex.Solution.Claim.Core.Resource;

namespace Lorrerex.Solution.Claim.Business.Ledgers
{
    public class LedgerManager : BaseHandler
    {
        #region Constructor

        public LedgerManager(CredentialToken credentialToken) : base(credentialToken) { }

        /// <summary>
        /// Only this constructor sets Token. With the other one, Token must be assigned before any
        /// instance method runs, because each of them reads it.
        /// </summary>
        public LedgerManager(CredentialToken credentialToken, BaseToken baseToken) : base(credentialToken) { Token = baseToken; }

        #endregion Constructor

        #region Property

        public BaseToken Token { get; set; }

        public virtual string NameSpace
        {
            // With Module "Claim" this gives "Lorrerex.Solution.Claim.Business", which is the
            // assembly GetLedger loads.
            get { return string.Format("{0}.{1}.Business", "Lorrerex.Solution", CredentialToken.Module); }
        }

        #endregion Property

        #region GetLedger

        /// <summary>
        /// Returns a new instance of the first matching type, in the order GetTypes lists them, or
        /// null when neither the client name nor "Standard" matches.
        /// </summary>
        public static ILedger GetLedger(string nameSpace, string clientName, string customKey)
        {
            ILedger ledger = null;
            try
            {
                Assembly assembly;

                // With nameSpace "Lorrerex.Solution.Claim.Business" and customKey "Acme", this
                // first tries the assembly "Lorrerex.Solution.Claim.Business.Acme". If that load
                // throws, it falls back to the base assembly.
                if (!string.IsNullOrEmpty(customKey))
                {
                    try
                    {
                        assembly = Assembly.Load(nameSpace + "." + customKey);
                    }
                    catch(Exception)
                    {
                        assembly = Assembly.Load(nameSpace);
                    }
                }
                else
                {
                    assembly = Assembly.Load(nameSpace);
                }

                // GetTypes can throw ReflectionTypeLoadException when some types in the assembly
                // cannot be loaded; the catch below logs the loader errors in that case.
                var assemblyTypes = assembly.GetTypes();
                var args = new object[] { };
                foreach (var assemblyType in assemblyTypes)
                {
                    // The interface is matched by its simple name, and the attribute name is
                    // compared without regard to case.
                    if (assemblyType.GetInterface("ILedger") != null)
                    {
                        var attrib = Attribute.GetCustomAttribute(assemblyType, typeof(Core.Attribute.Ledger)) as Core.Attribute.Ledger;
                        if (attrib != null)
                        {
                            if (attrib.Name.Equals(clientName, StringComparison.CurrentCultureIgnoreCase))
                            {
                                ledger = (ILedger)Activator.CreateInstance(assemblyType, args);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // catch class inherit from ILedger that missing dll.
                var reflectionTypeLoadException = ex as ReflectionTypeLoadException;
                // Any other exception is logged with a fixed message only, and the method then
                // goes on to the default lookup.
                if (reflectionTypeLoadException == null)
                {
                    LogManager.Log("Not a ReflectionTypeLoadException ex.", LogType.Error);
                }
                else
                {
                    // Joins the message and stack trace of each loader exception, each followed by
                    // a newline, into one log entry.
                    var msg = reflectionTypeLoadException.LoaderExceptions.Aggregate(string.Empty,
                                                        (current, loaderException) => current + loaderException.Message + Environment.NewLine
                                                        + loaderException.StackTrace + Environment.NewLine);
                    LogManager.Log(msg, LogType.Error);
                }
            }
            // Runs after a failed match or after a caught exception. It always loads the base
            // nameSpace assembly, never the custom-key one, and it sits outside the try, so a load
            // failure here reaches the caller.
            if (ledger == null)//for Report Manager default
            {
                var assembly = Assembly.Load(nameSpace);
                var assemblyTypes = assembly.GetTypes();
                var args = new object[] { };
                foreach (var assemblyType in assemblyTypes)
                {
                    if (assemblyType.GetInterface("ILedger") != null)
                    {
                        var attrib = Attribute.GetCustomAttribute(assemblyType, typeof (Core.Attribute.Ledger)) as Core.Attribute.Ledger;
                        if (attrib != null)
                        {
                            if (attrib.Name.Equals("Standard", StringComparison.CurrentCultureIgnoreCase))
                            {
                                ledger = (ILedger)Activator.CreateInstance(assemblyType, args);
                                break;
                            }
                        }
                    }
                }
            }
            return ledger;
        }

        #endregion GetLedger

        #region GetControls

        public virtual IControl GetControls<T>()
        {
            // Token must be a ClaimToken here. Its GlCompanyCode acts as the client name for the
            // ledger lookup.
            ILedger ledger = GetLedger(NameSpace, ((ClaimToken)Token).GlCompanyCode, ((ClaimToken)Token).CustomKey);
            if (ledger != null)
            {
                ledger.CredentialToken = CredentialToken;
                ledger.Token = Token;
                return ledger.GetControls<T>();
            }
            return null;
        }

        #endregion GetControls

        #region Validate

        public virtual Lorrerex.Solution.Shared.Items.ResultItem Validate(IParam iparam)
        {
            ILedger ledger = GetLedger(NameSpace, ((ClaimToken) Token).GlCompanyCode, ((ClaimToken)Token).CustomKey);
            if (ledger != null)
            {
                ledger.CredentialToken = CredentialToken;
                ledger.Token = Token;
                return ledger.Validate(iparam);
            }
            // When no ledger is found, validation is reported as a success.
            return new Lorrerex.Solution.Shared.Items.ResultItem { Status = (int)VpStatus.Success };
        }

        #endregion Validate

        #region GetReport

        public XlsFile GetXls(string path, dynamic param) //IParam is not allow to use dynamic.
        {
            // param and ledger are dynamic, so ClientName, DbPointer, InitParam and the other
            // members are bound at runtime against the concrete objects.
            dynamic ledger = GetLedger(NameSpace, param.ClientName, Token.CustomKey);
            ledger.DbPointer = DbPointer;
            ledger.CredentialToken = CredentialToken;
            ledger.Token = Token;
            // InitParam takes param by ref, so it may replace it. Template and LoadData below then
            // read the updated object.
            ledger.InitParam(ref param);
            var xlsFile = new XlsFile(true);
            // The template path is path and Template joined with no separator, so path must
            // already end with one.
            xlsFile.Open(path + param.Template);
            var report = new FlexCelReport();
            dynamic dataList = ledger.LoadData(param);
            if (dataList != null)
            {
                // AddTable registers the loaded data, and the ledger can then add further objects
                // before Run fills the opened template in place.
                report.AddTable(dataList);
                ledger.AddObjectToFlexcell(param, ref report, dataList);
                report.Run(xlsFile);
                report.Dispose();
                return xlsFile;
            }
            // A null data list yields a null result. ErrMsg carries the reason for the caller.
            ErrMsg = "No records.";
            return null;
        }

        #endregion GetReport

        #region GetTxt

        public StringBuilder GetTxt(string path, dynamic param)
        {
            // Follows the same order as GetXls: resolve, copy state, InitParam, LoadData. The
            // ledger then writes text into the builder passed by ref.
            dynamic ledger = GetLedger(NameSpace, param.ClientName, Token.CustomKey);
            ledger.DbPointer = DbPointer;
            ledger.CredentialToken = CredentialToken;
            ledger.Token = Token;
            ledger.InitParam(ref param);
            var txtFile = new StringBuilder();
            dynamic dataList = ledger.LoadData(param);
            if (dataList != null)
            {
                ledger.GenerateText(ref txtFile, dataList);
                return txtFile;
            }
            ErrMsg = "No records.";
            return null;
        }

        #endregion GetTxt

        #region GetCsv

        public StringBuilder GetCsv(string path, dynamic param)
        {
            // Same order as GetTxt, except that GenerateCsv fills the builder.
            dynamic ledger = GetLedger(NameSpace, param.ClientName, Token.CustomKey);
            ledger.DbPointer = DbPointer;
            ledger.CredentialToken = CredentialToken;
            ledger.Token = Token;
            ledger.InitParam(ref param);
            var csvFile = new StringBuilder();
            dynamic dataList = ledger.LoadData(param);
            if (dataList != null)
            {
                ledger.GenerateCsv(ref csvFile, dataList);
                return csvFile;
            }
            ErrMsg = "No records.";
            return null;
        }

        #endregion GetCsv

    }
}
