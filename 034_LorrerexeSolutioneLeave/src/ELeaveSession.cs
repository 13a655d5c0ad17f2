/*
 * Exposes members of one ELeaveToken object, kept in the ASP.NET session under the key
 * "ELeaveToken", as static string properties, so page code can read and write them without
 * fetching the token. Each property here follows one pattern. The getter treats the entry as
 * present only when it is non-null and its ToString() result is non-empty, then casts it and
 * returns the matching member; otherwise it returns an empty string. The setter applies the same
 * test and assigns into the stored token, doing nothing when the token is absent. Nothing here
 * creates, replaces or removes the token, so it must be stored before any setter takes effect.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Lorrerex.eSolution.eLeave
{
    public partial class ELeaveSession
    {
        /// <summary>
        /// AcceptText reads and writes the token's AcceptText member. The property is static, but
        /// the value behind it sits in HttpContext.Current.Session, so every caller handling
        /// requests of one session resolves to the same stored object.
        /// </summary>
        public static string AcceptText
        {
            get
            {
                // The presence test has two parts. A null entry (key missing or set to null) is
                // absent. A non-null entry whose ToString() returns an empty string is also
                // treated as absent. Both cases fall through to the empty-string result below.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    // The cast assumes the entry is an ELeaveToken. Any other non-null object
                    // whose ToString() is non-empty, such as a plain string stored under the same
                    // key, makes this line throw InvalidCastException instead of returning an
                    // empty string.
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AcceptText;
                }
                else return "";
            }
            // Writes are silently dropped when the presence test fails. No exception is raised, no
            // token is created and no session entry is added, so a value set before the token
            // exists is lost.
            set
            {
                // The test is re-run on every assignment rather than remembered. A token stored or
                // removed between two calls therefore changes whether the next write lands.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AcceptText = value;
                }
            }
        }
        /// <summary>
        /// Example with no token in the session: reading AccessCompany gives an empty string,
        /// assigning "X" does nothing, and reading again still gives an empty string.
        /// </summary>
        public static string AccessCompany
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    // With a token present, the member is returned as the token holds it, with no
                    // trimming, parsing or substitution here. The empty-string fallback covers
                    // only a missing token, not an empty member.
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AccessCompany;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AccessCompany = value;
                }
            }
        }
        /// <summary>
        /// Example with a token whose AccessView is "Y": the getter returns "Y". After AccessView =
        /// "Z", the next read returns "Z", because the setter changed the same object the getter
        /// reads.
        /// </summary>
        public static string AccessView
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AccessView;
                }
                else return "";
            }
            set
            {
                // The assignment goes into the object that the session entry refers to, changing
                // it in place. Nothing is written back to the session by this code.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AccessView = value;
                }
            }
        }
        /// <summary>
        /// Each get or set indexes HttpContext.Current.Session up to three times: twice for the
        /// presence test and once more for the cast. The cost per access is a few keyed reads of
        /// session state.
        /// </summary>
        public static string AccStpCopySup
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AccStpCopySup;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AccStpCopySup = value;
                }
            }
        }
        /// <summary>
        /// HttpContext.Current is null outside an ASP.NET request, for example on a background
        /// thread. Calling this property there throws NullReferenceException before the presence
        /// test can run.
        /// </summary>
        public static string ActionMailEmp
        {
            get
            {
                // Session is also null when the current handler has no session state enabled. That
                // likewise throws here rather than falling back to an empty string.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ActionMailEmp;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ActionMailEmp = value;
                }
            }
        }
        /// <summary>
        /// ActualBal is passed as a string in both directions, and any conversion to a number is
        /// left to the caller. Because of the fallback, a caller that parses it must handle an
        /// empty value when no token is stored.
        /// </summary>
        public static string ActualBal
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ActualBal;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ActualBal = value;
                }
            }
        }
        /// <summary>
        /// The getter returns an empty string both for a missing token and for a token whose
        /// AdjustLvCode is empty. A caller cannot use the result to tell those two cases apart.
        /// </summary>
        public static string AdjustLvCode
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AdjustLvCode;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AdjustLvCode = value;
                }
            }
        }
        public static string AdjustMail
        {
            get
            {
                // The null check runs first and && short-circuits, so ToString() is never called
                // on a null entry. Swapping the two operands would make a missing token throw
                // NullReferenceException.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AdjustMail;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AdjustMail = value;
                }
            }
        }
        /// <summary>
        /// AdmAppBehalf keeps no static state of its own. The value lives in the per-user session,
        /// so different sessions see different values while sharing this code.
        /// </summary>
        public static string AdmAppBehalf
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AdmAppBehalf;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AdmAppBehalf = value;
                }
            }
        }
        /// <summary>
        /// The setter returns silently whether or not it stored anything. A caller that needs to
        /// know if AdmApprEMail was saved must check for the token itself before assigning.
        /// </summary>
        public static string AdmApprEMail
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AdmApprEMail;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AdmApprEMail = value;
                }
            }
        }
        /// <summary>
        /// Once the "ELeaveToken" entry is removed from the session, reading AdmEMail returns an
        /// empty string, even if an earlier call had set it.
        /// </summary>
        public static string AdmEMail
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AdmEMail;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AdmEMail = value;
                }
            }
        }
        /// <summary>
        /// AdminMenu is passed through as text. No format or allowed set of values is checked or
        /// imposed by this property.
        /// </summary>
        public static string AdminMenu
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AdminMenu;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AdminMenu = value;
                }
            }
        }
        public static string AdvanceEdit
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AdvanceEdit;
                }
                else return "";
            }
            // A value assigned to AdvanceEdit is handed to the token as given. This setter
            // performs no validation, trimming or null replacement of its own.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AdvanceEdit = value;
                }
            }
        }
        /// <summary>
        /// Reading AdvCheckAppr only indexes the session and reads the member, changing no state.
        /// Repeated reads return the same result as long as nothing writes in between.
        /// </summary>
        public static string AdvCheckAppr
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AdvCheckAppr;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AdvCheckAppr = value;
                }
            }
        }
        /// <summary>
        /// The getter and setter each repeat the full presence test instead of sharing a helper. A
        /// change to the rule, such as the key or the emptiness check, must be made in both
        /// accessors of every property in this part of the class.
        /// </summary>
        public static string AdvCheckSupCncl
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AdvCheckSupCncl;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AdvCheckSupCncl = value;
                }
            }
        }
        /// <summary>
        /// The session key is the literal "ELeaveToken", repeated in each accessor. The code that
        /// stores the token must use this same key, or every property here behaves as if no token
        /// exists.
        /// </summary>
        public static string AdvEntLv
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AdvEntLv;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AdvEntLv = value;
                }
            }
        }
        /// <summary>
        /// Sequence example: with no token, AdvLvCdSetup = "A" is dropped. After a token is stored,
        /// AdvLvCdSetup = "B" lands. A read then returns "B", never "A".
        /// </summary>
        public static string AdvLvCdSetup
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AdvLvCdSetup;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AdvLvCdSetup = value;
                }
            }
        }
        /// <summary>
        /// AdvMapField and the following AdvMapValue are separate token members. Nothing here keeps
        /// the two in step, and each accessor touches only its own member.
        /// </summary>
        public static string AdvMapField
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AdvMapField;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AdvMapField = value;
                }
            }
        }
        public static string AdvMapValue
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AdvMapValue;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AdvMapValue = value;
                }
            }
        }
        /// <summary>
        /// The presence test runs on every access. A token stored midway through a request is
        /// therefore seen by later reads of AdvViewLv in that same request, with no refresh step.
        /// </summary>
        public static string AdvViewLv
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AdvViewLv;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AdvViewLv = value;
                }
            }
        }
        /// <summary>
        /// AjaxRefresh, like the others, is a string. A caller treating it as a flag must compare
        /// the text itself, because no boolean conversion happens here.
        /// </summary>
        public static string AjaxRefresh
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AjaxRefresh;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AjaxRefresh = value;
                }
            }
        }
        /// <summary>
        /// Any numeric meaning of AlertPendDay lies outside this code. A caller converting it with
        /// int.Parse would get a FormatException on the empty string returned when no token is
        /// stored.
        /// </summary>
        public static string AlertPendDay
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AlertPendDay;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AlertPendDay = value;
                }
            }
        }
        /// <summary>
        /// The AlgnCol properties map one-to-one onto same-named members of the token. Renaming
        /// such a member in ELeaveToken requires renaming the matching cast expressions here, and
        /// the compiler reports any mismatch.
        /// </summary>
        public static string AlgnColAmpm
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AlgnColAmpm;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AlgnColAmpm = value;
                }
            }
        }
        public static string AlgnColAppDate
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AlgnColAppDate;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AlgnColAppDate = value;
                }
            }
        }
        public static string AlgnColApprDate
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AlgnColApprDate;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AlgnColApprDate = value;
                }
            }
        }
        public static string AlgnColDay
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AlgnColDay;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AlgnColDay = value;
                }
            }
        }
        /// <summary>
        /// With a token present, AliasSurname = "" stores an empty string, which a later read
        /// returns. That result equals the no-token fallback, so a read cannot show whether the
        /// assignment took place.
        /// </summary>
        public static string AliasSurname
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AliasSurname;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AliasSurname = value;
                }
            }
        }
        /// <summary>
        /// The AllIsCDO, AllIsEntry and AllIsSup properties are independent strings. Setting one
        /// does not touch the others here, and each getter falls back to an empty string on its
        /// own.
        /// </summary>
        public static string AllIsCDO
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AllIsCDO;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AllIsCDO = value;
                }
            }
        }
        public static string AllIsEntry
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AllIsEntry;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AllIsEntry = value;
                }
            }
        }
        public static string AllIsSup
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AllIsSup;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AllIsSup = value;
                }
            }
        }
        /// <summary>
        /// AmPHEve and the following AmPHEveLv are distinct token members. This code reads and
        /// writes them the same way and sets up no relation between them.
        /// </summary>
        public static string AmPHEve
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AmPHEve;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AmPHEve = value;
                }
            }
        }
        public static string AmPHEveLv
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AmPHEveLv;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AmPHEveLv = value;
                }
            }
        }
        public static string AmPmLess1
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    // Each call re-reads AmPmLess1 from the token. A value changed through the
                    // setter, or directly on the token object, shows up on the next read because
                    // nothing is cached in a static field here.
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AmPmLess1;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AmPmLess1 = value;
                }
            }
        }
        /// <summary>
        /// Static access means AmText can be used from code that has no Page instance, as long as
        /// that code runs inside a request with session state.
        /// </summary>
        public static string AmText
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AmText;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AmText = value;
                }
            }
        }
        /// <summary>
        /// Two reads of ANNUPriorBal in one request return the same string unless a setter runs in
        /// between, since both reads go to the same token object.
        /// </summary>
        public static string ANNUPriorBal
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ANNUPriorBal;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ANNUPriorBal = value;
                }
            }
        }
        public static string ANNUPriorNPL
        {
            get
            {
                // Outcomes of this getter, in the order the checks run: a null HttpContext.Current
                // or Session throws NullReferenceException. A missing entry, or one with empty
                // ToString() text, yields an empty string. A non-ELeaveToken entry throws
                // InvalidCastException.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ANNUPriorNPL;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ANNUPriorNPL = value;
                }
            }
        }
        public static string ApBhlfCcSup1
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ApBhlfCcSup1;
                }
                else return "";
            }
            // The setter fails in the same ways as the getter. A null context or a wrongly typed
            // entry throws the same exceptions, while the missing-token case is a silent no-op
            // rather than an error.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ApBhlfCcSup1 = value;
                }
            }
        }
        /// <summary>
        /// No HTML encoding or other escaping is applied to AplyMailFormat in either direction.
        /// Text written here is returned unchanged by the getter while the same token stays stored.
        /// </summary>
        public static string AplyMailFormat
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AplyMailFormat;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AplyMailFormat = value;
                }
            }
        }
        /// <summary>
        /// Assigning the same AppendCAnnu value twice has the same effect as assigning it once. The
        /// setter keeps no state of its own and only overwrites the token member.
        /// </summary>
        public static string AppendCAnnu
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AppendCAnnu;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AppendCAnnu = value;
                }
            }
        }
        /// <summary>
        /// ApplyDateEnt is handled as text rather than as a DateTime. Date format and culture are
        /// not checked here, and an empty string is returned when no token is stored.
        /// </summary>
        public static string ApplyDateEnt
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ApplyDateEnt;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ApplyDateEnt = value;
                }
            }
        }
        /// <summary>
        /// ApplyLogMth and the following ApplyLogYear are written by separate assignments. Each one
        /// updates only its own member, and nothing here updates the two together.
        /// </summary>
        public static string ApplyLogMth
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ApplyLogMth;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ApplyLogMth = value;
                }
            }
        }
        public static string ApplyLogYear
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ApplyLogYear;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ApplyLogYear = value;
                }
            }
        }
        /// <summary>
        /// For ApplyLvMsg, the getter's else branch runs alike for a missing key, a null value and
        /// an entry whose ToString() is empty.
        /// </summary>
        public static string ApplyLvMsg
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ApplyLvMsg;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ApplyLvMsg = value;
                }
            }
        }
        /// <summary>
        /// The setter's test matches the getter's exactly. A value is therefore written only when a
        /// read at that moment would return the token's ApplySender rather than the empty fallback.
        /// </summary>
        public static string ApplySender
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ApplySender;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ApplySender = value;
                }
            }
        }
        /// <summary>
        /// The token lives in session state, so ApplySubj lasts only as long as the session. After
        /// a timeout the next request starts a session without the entry, and the getter returns an
        /// empty string until a new token is stored.
        /// </summary>
        public static string ApplySubj
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ApplySubj;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ApplySubj = value;
                }
            }
        }
        /// <summary>
        /// ApprLieuPrior is read from whatever token the entry holds at the time of the call. If
        /// another ELeaveToken replaces it in the session, later reads return the new object's
        /// member.
        /// </summary>
        public static string ApprLieuPrior
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ApprLieuPrior;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ApprLieuPrior = value;
                }
            }
        }
        /// <summary>
        /// The cast runs only inside the branch, after the presence test. A wrongly typed entry is
        /// therefore detected only when a property such as ApprLvDtl is read or written, not when
        /// the entry is stored.
        /// </summary>
        public static string ApprLvDtl
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ApprLvDtl;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ApprLvDtl = value;
                }
            }
        }
        /// <summary>
        /// ApproveSender follows the same rule as the rest. It throws only for a missing context or
        /// a non-ELeaveToken entry; otherwise it reads or writes the token's member, or falls back
        /// silently when no token is present.
        /// </summary>
        public static string ApproveSender
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ApproveSender;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ApproveSender = value;
                }
            }
        }
    }
}
