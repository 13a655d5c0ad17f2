/*
 * Keeps a signed-in user's eCrew settings in one ECrewToken object stored in the ASP.NET session
 * under the key "ECrewToken", and lets pages read and change them through static properties of
 * ECrewSession. An ECrewToken is built from the database: each field starts with a default,
 * matching rows of the eCrew settings table replace those defaults, and then the system date is
 * fixed. Until a token is stored under that key, every static getter returns an empty string and
 * every static setter does nothing. Every static property looks the token up again on each call,
 * so it always works on whatever token the session holds at that moment.
 */
using System.Web;
using Infragistics.WebUI.UltraWebGrid;
using static Lorrerex.eSolution.eCrew.Core.BasePage;
using FlexCel.AspNet;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.eCrew
{
	/// <summary>
	/// Each property here follows one pattern. It reads HttpContext.Current.Session["ECrewToken"]
	/// and treats null, or a value whose ToString() is empty, as no token. Otherwise it casts the
	/// value to ECrewToken and forwards to the token's property of the same name.
	/// HttpContext.Current and its Session must both be non-null, so these properties only work
	/// inside a request that has session state; outside one the lookup throws a
	/// NullReferenceException.
	/// </summary>
	public class ECrewSession 
	{
		#region static properties

        /// <summary>
        /// With no token the getter returns "", which also hides the token's own default of "RIG".
        /// Callers therefore cannot tell a missing token from a setting that is empty.
        /// </summary>
        public static string ApprovalFlowSetupBy
        {
            get
            {
                // The session entry is read twice. A non-null entry that is not an ECrewToken,
                // such as the string "x", passes this test and then makes the cast below throw an
                // InvalidCastException.
                if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
                {
                    return ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).ApprovalFlowSetupBy;
                }
                else
                    return "";
            }
            // The setter writes into the token object found in the session, so later reads through
            // this class in the same session see the new value. With no token the value is dropped
            // without error.
            set
            {
                if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
                {
                    ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).ApprovalFlowSetupBy = value;
                }
            }
        }
        /// <summary>
        /// With no token this returns "", not the BasePage.ApprovalType.Hierarchy default that a
        /// newly built ECrewToken carries.
        /// </summary>
        public static string ApprovalType
        {
            get
            {
                if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
                {
                    return ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).ApprovalType;
                }
                else
                    return "";
            }
            // This changes only the token held in the session. It is not written back to the
            // settings table.
            set
            {
                if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
                {
                    ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).ApprovalType = value;
                }
            }
        }
		/// <summary>
		/// The lookup is the same as above. With a token this gives the table value or the ""
		/// default, so "no token" and "not configured" both read as empty.
		/// </summary>
		public static string CompensateAtlText
		{
			get
			{
				if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
				{
                    return ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).CompensateAtlText;
				}
				else
					return "";
			}
			set
			{
				if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
				{
					((ECrewToken)HttpContext.Current.Session["ECrewToken"]).CompensateAtlText = value;
				}
			}
		}
		/// <summary>
		/// The value is passed through as one string, exactly as stored after trimming, and reads
		/// as "" with no token.
		/// </summary>
		public static string DetailsStatusList
		{
			get
			{
				if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
				{
					return ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).DetailsStatusList;
				}
				else
					return "";
			}
			set
			{
				if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
				{
					((ECrewToken)HttpContext.Current.Session["ECrewToken"]).DetailsStatusList = value;
				}
			}
		}
		/// <summary>
		/// The value is text, not a flag type, so callers compare the string themselves. It reads
		/// "" with no token and also under the token's own default.
		/// </summary>
		public static string ECertTrunOn
		{
			get
			{
				if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
				{
				    return ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).ECertTrunOn;
				}
				else
					return "";
			}
			set
			{
				if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
				{
				    ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).ECertTrunOn = value;
				}
			}
		}
        /// <summary>
        /// The token default is "" as well, so an empty result here does not show whether a token
        /// exists.
        /// </summary>
        public static string EmailFromEmpMisc
        {
            get
            {
                if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
                {
                    return ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).EmailFromEmpMisc;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
                {
                    ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).EmailFromEmpMisc = value;
                }
            }
        }
        /// <summary>
        /// The token default is "CHAR1". Without a token the getter returns "" instead, so a caller
        /// using this value must handle an empty string.
        /// </summary>
        public static string EmpMiscEmailCol
        {
            get
            {
                if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
                {
                    return ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).EmpMiscEmailCol;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
                {
                    ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).EmpMiscEmailCol = value;
                }
            }
        }
        /// <summary>
        /// This follows the same get/set pattern. An unconfigured setting and a missing token both
        /// read as "".
        /// </summary>
        public static string HideActiveColInCodeSetup
        {
            get
            {
                if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
                {
                    return ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).HideActiveColInCodeSetup;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
                {
                    ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).HideActiveColInCodeSetup = value;
                }
            }
        }
        /// <summary>
        /// This is a string, not a bool. Whatever trimmed text the settings table held comes back
        /// unchanged, and "" comes back with no token.
        /// </summary>
        public static string IsHR
		{
			get
			{
				if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
				{
				    return ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).IsHR;
				}
				else
					return "";
			}
			set
			{
				if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
				{
					((ECrewToken)HttpContext.Current.Session["ECrewToken"]).IsHR = value;
				}
			}
		}
		/// <summary>
		/// This has the same pass-through behaviour as IsHR. The value is raw trimmed text from the
		/// settings table, or "".
		/// </summary>
		public static string IsSup1
		{
			get
			{
				if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
				{
				    return ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).IsSup1;
				}
				else
					return "";
			}
			set
			{
				if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
				{
					((ECrewToken)HttpContext.Current.Session["ECrewToken"]).IsSup1 = value;
				}
			}
		}
		/// <summary>
		/// This has the same pass-through behaviour as IsSup1.
		/// </summary>
		public static string IsSup2
		{
			get
			{
				if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
				{
				    return ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).IsSup2;
				}
				else
					return "";
			}
			set
			{
				if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
				{
					((ECrewToken)HttpContext.Current.Session["ECrewToken"]).IsSup2 = value;
				}
			}
		}
		/// <summary>
		/// This has the same pass-through behaviour as IsSup1.
		/// </summary>
		public static string IsSup3
		{
			get
			{
				if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
				{
				    return ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).IsSup3;
				}
				else
					return "";
			}
			set
			{
				if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
				{
					((ECrewToken)HttpContext.Current.Session["ECrewToken"]).IsSup3 = value;
				}
			}
		}
        /// <summary>
        /// The token default "SICK,SICKEXT" is a single string holding two codes separated by a
        /// comma. This property passes it through without splitting it, and returns "" when there
        /// is no token.
        /// </summary>
        public static string LeaveScikCode
        {
            get
            {
                if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
                {
                    return ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).LeaveScikCode;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
                {
                    ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).LeaveScikCode = value;
                }
            }
        }
        /// <summary>
        /// The default is "". Unlike the property above, an unconfigured token and a missing token
        /// read the same.
        /// </summary>
        public static string LeaveMedicalCode
        {
            get
            {
                if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
                {
                    return ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).LeaveMedicalCode;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
                {
                    ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).LeaveMedicalCode = value;
                }
            }
        }
        /// <summary>
        /// The value is passed through unchanged. It reads "" both without a token and with the
        /// default.
        /// </summary>
        public static string ReportSpecificName
        {
            get
            {
                if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
                {
                    return ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).ReportSpecificName;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
                {
                    ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).ReportSpecificName = value;
                }
            }
        }
        /// <summary>
        /// This follows the same pattern. An empty result is ambiguous between "no token" and "not
        /// set".
        /// </summary>
        public static string ShowPermInfoInDaily
        {
            get
            {
                if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
                {
                    return ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).ShowPermInfoInDaily;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
                {
                    ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).ShowPermInfoInDaily = value;
                }
            }
        }
        /// <summary>
        /// The token default is "OCCUPATION_CODE". With no token the getter returns "", not that
        /// default.
        /// </summary>
        public static string Sup2ByRole
		{
			get
			{
				if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
				{
				    return ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).Sup2ByRole;
				}
				else
					return "";
			}
			set
			{
				if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
				{
					((ECrewToken)HttpContext.Current.Session["ECrewToken"]).Sup2ByRole = value;
				}
			}
		}
		/// <summary>
		/// This reads the date that was fixed when the token was built; when it comes from today it
		/// is text in the form yyyy-MM-dd, for example "2024-03-05". The setter can overwrite it
		/// for the rest of the session, because nothing recomputes it.
		/// </summary>
		public static string SystemDate
		{
			get
			{
				if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
				{
				    return ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).SystemDate;
				}
				else
					return "";
			}
			set
			{
				if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
				{
					((ECrewToken)HttpContext.Current.Session["ECrewToken"]).SystemDate = value;
				}
			}
		}
        /// <summary>
        /// The token default is "1". With no token this returns "", so a check for "1" fails in
        /// that case too.
        /// </summary>
        public static string SendEmail
        {
            get
            {
                if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
                {
                    return ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).SendEmail;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
                {
                    ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).SendEmail = value;
                }
            }
        }
        /// <summary>
        /// The value is text passed through unchanged, with a token default of string.Empty.
        /// </summary>
        public static string SMTPAuth
		{
			get
			{
				if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
				{
					return ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).SMTPAuth;
				}
				else
					return "";
			}
			set
			{
				if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
				{
					((ECrewToken)HttpContext.Current.Session["ECrewToken"]).SMTPAuth = value;
				}
			}
		}
		/// <summary>
		/// This has the same pass-through as SMTPAuth.
		/// </summary>
		public static string SMTPAuthID
		{
			get
			{
				if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
				{
					return ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).SMTPAuthID;
				}
				else
					return "";
			}
			set
			{
				if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
				{
					((ECrewToken)HttpContext.Current.Session["ECrewToken"]).SMTPAuthID = value;
				}
			}
		}
		/// <summary>
		/// The value is handed out as stored, with no transformation, and reads "" with no token.
		/// </summary>
		public static string SMTPAuthPwd
		{
			get
			{
				if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
				{
					return ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).SMTPAuthPwd;
				}
				else
					return "";
			}
			set
			{
				if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
				{
					((ECrewToken)HttpContext.Current.Session["ECrewToken"]).SMTPAuthPwd = value;
				}
			}
		}
		/// <summary>
		/// The port is kept as text and this property does no parsing. An unconfigured port and a
		/// missing token both give "".
		/// </summary>
		public static string SMTPPort
		{
			get
			{
				if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
				{
					return ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).SMTPPort;
				}
				else
					return "";
			}
			set
			{
				if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
				{
					((ECrewToken)HttpContext.Current.Session["ECrewToken"]).SMTPPort = value;
				}
			}
		}
        /// <summary>
        /// The token default is "Entry Sup". Without a token the getter returns "", so any label
        /// built from it comes out empty.
        /// </summary>
        public static string Sup1Desc
        {
            get
            {
                if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
                {
                    return ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).Sup1Desc;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
                {
                    ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).Sup1Desc = value;
                }
            }
        }
        /// <summary>
        /// The token default is "Sup 2". It reads "" with no token.
        /// </summary>
        public static string Sup2Desc
        {
            get
            {
                if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
                {
                    return ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).Sup2Desc;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
                {
                    ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).Sup2Desc = value;
                }
            }
        }
        /// <summary>
        /// The token default is "Sup 3". It reads "" with no token.
        /// </summary>
        public static string Sup3Desc
        {
            get
            {
                if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
                {
                    return ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).Sup3Desc;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
                {
                    ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).Sup3Desc = value;
                }
            }
        }
        /// <summary>
        /// This follows the same pass-through pattern. The default is "".
        /// </summary>
        public static string TrainingInfoByCert
		{
			get
			{
				if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
				{
				    return ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).TrainingInfoByCert;
				}
				else
					return "";
			}
			set
			{
				if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
				{
                    ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).TrainingInfoByCert = value;
				}
			}
		}
		/// <summary>
		/// The token constructor reads this choice only once. Setting it later through here does
		/// not change SystemDate.
		/// </summary>
		public static string UseLoginDate
		{
			get
			{
				if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
				{
				    return ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).UseLoginDate;
				}
				else
					return "";
			}
			set
			{
				if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
				{
				    ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).UseLoginDate = value;
				}
			}
		}
		/// <summary>
		/// The token default is "1". Without a token the getter returns "".
		/// </summary>
		public static string WeekColNameByDay
		{
			get
			{
				if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
				{
					return ((ECrewToken)HttpContext.Current.Session["ECrewToken"]).WeekColNameByDay;
				}
				else
					return "";
			}
			set
			{
				if (HttpContext.Current.Session["ECrewToken"] != null && HttpContext.Current.Session["ECrewToken"].ToString() != "")
				{
					((ECrewToken)HttpContext.Current.Session["ECrewToken"]).WeekColNameByDay = value;
				}
			}
		}

        #endregion

    }

    /// <summary>
    /// This class holds one value per setting. Every property is a plain string backed by a private
    /// or protected field, so the constructor can fill any of them by name through reflection.
    /// </summary>
    public class ECrewToken
    {
        
        /// <summary>
        /// The field initializers below are the defaults. They remain whenever the settings table
        /// has no row for a property or cannot be read.
        /// </summary>
        private string sApprovalFlowSetupBy = "RIG";
        /// <summary>
        /// This takes its default from the constant BasePage.ApprovalType.Hierarchy, not from a
        /// literal.
        /// </summary>
        private string sApprovalType = Lorrerex.eSolution.eCrew.Core.BasePage.ApprovalType.Hierarchy;
        private string sCompensateAtlText = "";
        private string sDetailsStatusList = "";
        private string sECertTrunOn = "";
        private string sEmailFromEmpMisc = "";
        /// <summary>
        /// This default is used unless a row whose PARAM is EmpMiscEmailCol replaces it.
        /// </summary>
        private string sEmpMiscEmailCol = "CHAR1";
        private string sHideActiveColInCodeSetup = "";
        private string sIsHR = "";
        private string sIsSup1 = "";
        private string sIsSup2 = "";
        private string sIsSup3 = "";
        /// <summary>
        /// This is a comma-separated default holding two codes. It is stored and returned as a
        /// single string.
        /// </summary>
        private string sLeaveScikCode = "SICK,SICKEXT";
        private string sLeaveMedicalCode = "";
        private string sReportSpecificName = "";
        private string sShowPermInfoInDaily = "";
        private string sSup2ByRole = "OCCUPATION_CODE";        
        /// <summary>
        /// This starts empty and is always replaced at the end of the database constructor, even
        /// when a table row set it first.
        /// </summary>
        private string sSystemDate = "";
        /// <summary>
        /// The default "1" applies until the settings table overrides it.
        /// </summary>
        private string sSendEmail = "1";
        /// <summary>
        /// These four start empty, and table rows named after their properties fill them like the
        /// private fields.
        /// </summary>
        protected string sSMTPAuth = string.Empty;
        protected string sSMTPAuthID = string.Empty;
        protected string sSMTPAuthPwd = string.Empty;
        protected string sSMTPPort = string.Empty;
        /// <summary>
        /// These three defaults are display text, and the table can replace them.
        /// </summary>
        private string sSup1Desc = "Entry Sup";
        private string sSup2Desc = "Sup 2";
        private string sSup3Desc = "Sup 3";
        private string sTrainingInfoByCert = "";
        /// <summary>
        /// The default "1" makes the database constructor take SystemDate from the sign-in date,
        /// unless the table sets another value first.
        /// </summary>
        private string sUseLoginDate = "1";
        private string sWeekColNameByDay = "1";

        /// <summary>
        /// This constructor reads no table and keeps every field default, so SystemDate stays ""
        /// here.
        /// </summary>
        public ECrewToken()
        {
        }

        /// <summary>
        /// The token of a sign-in: the eCrew settings (E_SETUP0, category eCrew) whose PARAM names one of the
        /// properties below replace its default (a failed read keeps every default); the system date is the
        /// sign-in's date (UseLoginDate "1"), else today.
        /// </summary>
        public ECrewToken(ref DbConnect DbConn)
        {
            // The table is filled through a ref parameter by DbConn.OpenTable. When OpenTable
            // returns false the loop is skipped and all defaults stand.
            System.Data.DataTable dt = new System.Data.DataTable();
            // The query has no ORDER BY. If two rows carry the same PARAM, the one enumerated last
            // wins, and that order is not fixed by this code.
            if (DbConn.OpenTable("select PARAM, VALUE from E_SETUP0 where CATEGORY = 'eCrew'", ref dt))
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    // The lookup covers public instance properties with IgnoreCase, so a trimmed
                    // PARAM of "sendemail" matches SendEmail. A PARAM with no matching property is
                    // ignored.
                    System.Reflection.PropertyInfo p = GetType().GetProperty(dr["PARAM"].ToString().Trim(), System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase);
                    // Every property is a string, so the trimmed text can be assigned directly. A
                    // database NULL in VALUE becomes "" through ToString() and clears that
                    // default.
                    if (p != null) p.SetValue(this, dr["VALUE"].ToString().Trim(), null);
                }
            // This runs after the loop so that a UseLoginDate row is already applied. For example,
            // a row setting UseLoginDate to "0" makes SystemDate today's date as yyyy-MM-dd, and
            // any SystemDate row is overwritten here.
            SystemDate = UseLoginDate == "1" ? Lorrerex.WebUtil.LoginSession.LoginDate : System.DateTime.Today.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// This is a plain field-backed accessor. Public instance properties like this are what the
        /// constructor's reflection lookup can set.
        /// </summary>
        public string ApprovalFlowSetupBy
        {
            get { return sApprovalFlowSetupBy; }
            set { sApprovalFlowSetupBy = value; }
        }
        public string ApprovalType
        {
            get { return sApprovalType; }
            set { sApprovalType = value; }
        }
        public string CompensateAtlText
		{
			get { return sCompensateAtlText; }
			set { sCompensateAtlText = value; }
		}
		public string DetailsStatusList
		{
            get { return sDetailsStatusList; }
            set { sDetailsStatusList = value; }
		}
		public string ECertTrunOn
		{
            get { return sECertTrunOn; }
            set { sECertTrunOn = value; }
		}
        public string EmailFromEmpMisc
        {
            get { return sEmailFromEmpMisc; }
            set { sEmailFromEmpMisc = value; }
        }
        public string EmpMiscEmailCol
        {
            get { return sEmpMiscEmailCol; }
            set { sEmpMiscEmailCol = value; }
        }
        public string HideActiveColInCodeSetup
        {
            get { return sHideActiveColInCodeSetup; }
            set { sHideActiveColInCodeSetup = value; }
        }
        public string IsHR
		{
		    get { return sIsHR; }
			set { sIsHR = value; }
		}
		public string IsSup1
		{
            get { return sIsSup1; }
            set { sIsSup1 = value; }
		}
		public string IsSup2
		{
            get { return sIsSup2; }
            set { sIsSup2 = value; }
		}
		public string IsSup3
		{
            get { return sIsSup3; }
            set { sIsSup3 = value; }
		}
        public string LeaveScikCode
        {
            get { return sLeaveScikCode; }
            set { sLeaveScikCode = value; }
        }
        public string LeaveMedicalCode
        {
            get { return sLeaveMedicalCode; }
            set { sLeaveMedicalCode = value; }
        }
        public string ReportSpecificName
        {
            get { return sReportSpecificName; }
            set { sReportSpecificName = value; }
        }
        public string ShowPermInfoInDaily
        {
            get { return sShowPermInfoInDaily; }
            set { sShowPermInfoInDaily = value; }
        }
        public string Sup2ByRole
		{
            get { return sSup2ByRole; }
            set { sSup2ByRole = value; }
		}
		/// <summary>
		/// The database constructor sets this last. Afterwards only callers change it.
		/// </summary>
		public string SystemDate
		{
            get { return sSystemDate; }
            set { sSystemDate = value; }
		}
        public string SendEmail
        {
            get { return sSendEmail; }
            set { sSendEmail = value; }
        }
        public string SMTPAuth
		{
			get { return sSMTPAuth; }
			set { sSMTPAuth = value; }
		}
		public string SMTPAuthID
		{
			get { return sSMTPAuthID; }
			set { sSMTPAuthID = value; }
		}
		public string SMTPAuthPwd
		{
			get { return sSMTPAuthPwd; }
			set { sSMTPAuthPwd = value; }
		}
		public string SMTPPort
		{
			get { return sSMTPPort; }
			set { sSMTPPort = value; }
		}
        public string Sup1Desc
        {
            get { return sSup1Desc; }
            set { sSup1Desc = value; }
        }
        public string Sup2Desc
        {
            get { return sSup2Desc; }
            set { sSup2Desc = value; }
        }
        public string Sup3Desc
        {
            get { return sSup3Desc; }
            set { sSup3Desc = value; }
        }
        public string TrainingInfoByCert
		{
            get { return sTrainingInfoByCert; }
            set { sTrainingInfoByCert = value; }
		}
		/// <summary>
		/// This is read once in the database constructor. Setting it later has no effect on
		/// SystemDate.
		/// </summary>
		public string UseLoginDate
		{
            get { return sUseLoginDate; }
            set { sUseLoginDate = value; }
		}
		public string WeekColNameByDay
		{
			get { return sWeekColNameByDay; }
			set { sWeekColNameByDay = value; }
		}
    }
}
