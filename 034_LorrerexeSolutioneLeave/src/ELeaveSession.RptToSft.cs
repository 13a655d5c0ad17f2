/*
 * Exposes per-user string settings, held on an ELeaveToken object stored in ASP.NET session state
 * under the key "ELeaveToken", as static properties that any page can read or write without
 * handling the session itself. Every getter checks that the session entry is non-null and that its
 * ToString result is non-empty. It then casts the entry to ELeaveToken and returns the member of
 * the same name; when the check fails it returns "". Every setter runs the same check and, when it
 * passes, writes onto that same object; otherwise the value is dropped. The token therefore has to
 * be in session before any setter here can have an effect, and all access must happen inside a
 * request that has session state.
 */
using System.Web;

namespace Lorrerex.eSolution.eLeave
{
    public partial class ELeaveSession
    {
        /// <summary>
        /// Returns the token's RptExcluded member unchanged. A result of "" can mean either that no
        /// token is in session or that the token holds an empty value, and callers cannot tell the
        /// two apart through this property.
        /// </summary>
        public static string RptExcluded
        {
            // Every access goes through HttpContext.Current.Session. Calling this outside a
            // request, where HttpContext.Current is null, or from a handler with session state
            // disabled, where Session is null, throws NullReferenceException before the guard is
            // reached.
            get
            {
                // The && short-circuits, so when the entry is null the ToString call is never
                // made, which keeps a session with no token from throwing here. The second test
                // depends on what ELeaveToken's ToString returns, so a token whose ToString gives
                // "" is treated as absent.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    // The cast throws InvalidCastException if something other than an ELeaveToken
                    // sits under the key. For example, a non-empty string stored there passes both
                    // tests of the guard and then fails at this cast.
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptExcluded; ;
                }
                else
                    return "";
            }
            // Assigning a member through the cast acts on the stored object itself, because C#
            // permits this only for a reference type. No reassignment of Session["ELeaveToken"] is
            // needed for later reads in the session to see the new value.
            set
            {
                // The setter has no else branch, so without a token the value is discarded with no
                // error. Trace: with the entry null, RptExcluded = "A" does nothing, and a
                // following read of RptExcluded returns "".
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptExcluded = value;
                }
            }
        }
        /// <summary>
        /// The key literal "ELeaveToken" is written out in each accessor. Renaming the key means
        /// changing every occurrence, and a mistyped copy in one accessor would make only that
        /// property behave as if no token existed.
        /// </summary>
        public static string RptExempted
        {
            // Each read looks up the session indexer up to three times, for the null test, the
            // ToString call and the cast. No value is cached between calls, so a token replaced in
            // session is picked up on the next read.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptExempted; ;
                }
                else
                    return "";
            }
            // The value is stored as given: this accessor does no trimming, validation or null
            // check before handing it to the token.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptExempted = value;
                }
            }
        }
        /// <summary>
        /// RptFilter1, RptFilter1Des and RptFilter1Key map to three separate token members. Setting
        /// one leaves the others as they were, and nothing here keeps them in step.
        /// </summary>
        public static string RptFilter1
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    // Trace: with a token in session whose RptFilter1 holds "X", this returns "X".
                    // After Session.Remove("ELeaveToken") the same call returns "", because the
                    // null test fails.
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptFilter1; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptFilter1 = value;
                }
            }
        }
        /// <summary>
        /// Setters only change the existing object. Replacing Session["ELeaveToken"] with a new
        /// ELeaveToken therefore loses any value written onto the old one, and RptFilter1Des then
        /// reads whatever the new object holds.
        /// </summary>
        public static string RptFilter1Des
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptFilter1Des; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptFilter1Des = value;
                }
            }
        }
        /// <summary>
        /// The getter and setter name the same token member. RptFilter1Key = "K" followed by a read
        /// of RptFilter1Key in the same request returns "K" while the token stays in session.
        /// </summary>
        public static string RptFilter1Key
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptFilter1Key; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptFilter1Key = value;
                }
            }
        }
        /// <summary>
        /// The property is static but holds no state of its own, since the value lives on the
        /// session's token. Two users with separate sessions each see their own RptFilter2.
        /// </summary>
        public static string RptFilter2
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptFilter2; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptFilter2 = value;
                }
            }
        }
        /// <summary>
        /// Relates to RptFilter2 only by name; this accessor never reads or writes RptFilter2 or
        /// RptFilter2Key.
        /// </summary>
        public static string RptFilter2Des
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptFilter2Des; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptFilter2Des = value;
                }
            }
        }
        /// <summary>
        /// The setter's guard matches the getter's, so both treat the same situations as having no
        /// token. Any write that gets skipped is one whose property would read back as "" at that
        /// moment.
        /// </summary>
        public static string RptFilter2Key
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptFilter2Key; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptFilter2Key = value;
                }
            }
        }
        /// <summary>
        /// Trace: before the token is stored, RptFormat = "F" is dropped, and reading RptFormat
        /// then returns "", not "F". The value has to be set again once the token is in session.
        /// </summary>
        public static string RptFormat
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptFormat; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptFormat = value;
                }
            }
        }
        /// <summary>
        /// Returns the member's value as is, so if the token holds null for RptHrView, null comes
        /// back. The "" fallback applies only when the token itself is missing.
        /// </summary>
        public static string RptHrView
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptHrView; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptHrView = value;
                }
            }
        }
        /// <summary>
        /// This accessor takes no lock of its own; the guard, the cast and the read or write are
        /// separate steps on the session entry.
        /// </summary>
        public static string RptJuryDuty
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptJuryDuty; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptJuryDuty = value;
                }
            }
        }
        /// <summary>
        /// The setter returns nothing and raises nothing when it skips the write. A caller that
        /// must know whether RptLadyCode was really stored has to check the session entry itself.
        /// </summary>
        public static string RptLadyCode
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptLadyCode; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptLadyCode = value;
                }
            }
        }
        /// <summary>
        /// Trace: if the stored token's ToString returned "" (object's default ToString returns the
        /// non-empty type name, so this needs an override), RptLvCdDesc reads "" and writes are
        /// skipped even though an object is present.
        /// </summary>
        public static string RptLvCdDesc
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptLvCdDesc; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptLvCdDesc = value;
                }
            }
        }
        /// <summary>
        /// The cast re-checks the type on every access. If the session entry is swapped for another
        /// type mid-session, the next RptSaView access throws rather than falling back to "".
        /// </summary>
        public static string RptSaView
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptSaView; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptSaView = value;
                }
            }
        }
        /// <summary>
        /// RptSec, RptSecDesc, RptSecField and RptSecKey are four independent members on the token;
        /// writing RptSec does not clear or update the other three.
        /// </summary>
        public static string RptSec
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptSec; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptSec = value;
                }
            }
        }
        /// <summary>
        /// Reads made before the token is stored return "". Code that treats "" as unset will
        /// therefore see RptSecDesc as unset until the token appears in session.
        /// </summary>
        public static string RptSecDesc
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptSecDesc; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptSecDesc = value;
                }
            }
        }
        /// <summary>
        /// This accessor places no limit on what string may be stored. Any value, including null or
        /// "", is passed through to the token member when a token is present.
        /// </summary>
        public static string RptSecField
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptSecField; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptSecField = value;
                }
            }
        }
        /// <summary>
        /// Trace with a token present: after RptSecKey = "", a read returns "" from the token,
        /// which looks the same as the no-token fallback.
        /// </summary>
        public static string RptSecKey
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptSecKey; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptSecKey = value;
                }
            }
        }
        /// <summary>
        /// Because the token lives in session, RptSkipVal persists across requests of the same
        /// session and is gone once the session entry is.
        /// </summary>
        public static string RptSkipVal
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptSkipVal; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptSkipVal = value;
                }
            }
        }
        /// <summary>
        /// Order matters. Storing the token and then setting RptStinSubOrd = "Y" keeps "Y"; setting
        /// first and storing the token afterwards leaves the new token's own value in place.
        /// </summary>
        public static string RptStinSubOrd
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptStinSubOrd; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptStinSubOrd = value;
                }
            }
        }
        /// <summary>
        /// The getter does no conversion, so callers compare against the raw string. A "" from a
        /// missing token will not match any non-empty expected value.
        /// </summary>
        public static string RptSupListBtn
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptSupListBtn; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptSupListBtn = value;
                }
            }
        }
        /// <summary>
        /// The setter only stores the value on the token and performs no other action.
        /// </summary>
        public static string RptToClear
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptToClear; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptToClear = value;
                }
            }
        }
        /// <summary>
        /// RptView is a separate member from RptHrView and RptSaView, and each of the three is read
        /// and written independently.
        /// </summary>
        public static string RptView
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptView; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptView = value;
                }
            }
        }
        /// <summary>
        /// RptWebOutput and RptWebOutputAccess are separate token members; a value set on one is
        /// not copied to the other.
        /// </summary>
        public static string RptWebOutput
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptWebOutput; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptWebOutput = value;
                }
            }
        }
        /// <summary>
        /// Each call costs one cast and up to three session lookups. Reading RptWebOutputAccess
        /// once into a local gives the same result, as long as nothing writes it in between.
        /// </summary>
        public static string RptWebOutputAccess
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptWebOutputAccess; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptWebOutputAccess = value;
                }
            }
        }
        /// <summary>
        /// Trace: with a token whose SaAutoAppr holds "1", reading returns "1". After the token
        /// object is replaced by a fresh one, the next read returns the fresh object's value, not
        /// "1".
        /// </summary>
        public static string SaAutoAppr
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SaAutoAppr; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SaAutoAppr = value;
                }
            }
        }
        /// <summary>
        /// Maps one to one onto the token member of the same name, exactly like the Rpt properties
        /// above; the different name prefix does not change how the accessor behaves.
        /// </summary>
        public static string SaAppBehalf
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SaAppBehalf; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SaAppBehalf = value;
                }
            }
        }
        /// <summary>
        /// The value is a plain string on the session object, and this accessor applies no encoding
        /// or conversion to it.
        /// </summary>
        public static string SaResetPwd
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SaResetPwd; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SaResetPwd = value;
                }
            }
        }
        /// <summary>
        /// SectAppLvCat and SectAppLvFld are read and written separately; setting one leaves the
        /// other's value on the token as it was.
        /// </summary>
        public static string SectAppLvCat
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SectAppLvCat; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SectAppLvCat = value;
                }
            }
        }
        /// <summary>
        /// Trace: if the entry holds another type, say the int 5, then 5 is not null and its
        /// ToString gives "5". The guard passes and the cast throws InvalidCastException on both
        /// get and set.
        /// </summary>
        public static string SectAppLvFld
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SectAppLvFld; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SectAppLvFld = value;
                }
            }
        }
        /// <summary>
        /// SelectShift, SelectTime and SelectTimeAmPm are three separate members; nothing here
        /// combines them or checks that they agree.
        /// </summary>
        public static string SelectShift
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SelectShift; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SelectShift = value;
                }
            }
        }
        /// <summary>
        /// The value is stored and returned as a string with no parsing, so a value that is not a
        /// valid time is kept as given.
        /// </summary>
        public static string SelectTime
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SelectTime; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SelectTime = value;
                }
            }
        }
        /// <summary>
        /// No default is taken from anywhere else when the token is absent; "" is the only fallback
        /// this getter supplies.
        /// </summary>
        public static string SelectTimeAmPm
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SelectTimeAmPm; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SelectTimeAmPm = value;
                }
            }
        }
        /// <summary>
        /// SelfDefSup and SelfDefSupByCode are separate members; writing one does not derive or
        /// update the other.
        /// </summary>
        public static string SelfDefSup
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SelfDefSup; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SelfDefSup = value;
                }
            }
        }
        /// <summary>
        /// Trace: with a token present, SelfDefSupByCode = null stores null. A later read returns
        /// null rather than "", since only a missing token triggers the fallback.
        /// </summary>
        public static string SelfDefSupByCode
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SelfDefSupByCode; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SelfDefSupByCode = value;
                }
            }
        }
        /// <summary>
        /// Because the property is static, any page or class in the request can read or change
        /// SelfEntry for the current session without the token being passed around. Any of them can
        /// also overwrite the value.
        /// </summary>
        public static string SelfEntry
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SelfEntry; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SelfEntry = value;
                }
            }
        }
        /// <summary>
        /// A setter followed by a getter within one request sees the new value at once, because
        /// both act on the same object instance held in session.
        /// </summary>
        public static string SelfSaveSup
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SelfSaveSup; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SelfSaveSup = value;
                }
            }
        }
        /// <summary>
        /// This accessor only stores and returns the string; it performs no other action itself.
        /// </summary>
        public static string SendSMS
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SendSMS; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SendSMS = value;
                }
            }
        }
        /// <summary>
        /// Uses the same guard as the other accessors here. A session without a token reads
        /// SentByEntry as "" and ignores writes to it.
        /// </summary>
        public static string SentByEntry
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SentByEntry; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SentByEntry = value;
                }
            }
        }
        /// <summary>
        /// SepApprCcMail and SepMailCc are separate members even though both names contain Cc;
        /// neither accessor reads the other.
        /// </summary>
        public static string SepApprCcMail
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SepApprCcMail; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SepApprCcMail = value;
                }
            }
        }
        /// <summary>
        /// Despite the Set prefix, SetEntpLvl is an ordinary property with both a getter and a
        /// setter, handled the same way as the rest.
        /// </summary>
        public static string SetEntpLvl
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SetEntpLvl; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SetEntpLvl = value;
                }
            }
        }
        /// <summary>
        /// Trace with no token: SepMailCc = "a" is ignored and SepMailCc then reads "". A caller
        /// that stored the value too early sees an empty string later.
        /// </summary>
        public static string SepMailCc
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SepMailCc; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SepMailCc = value;
                }
            }
        }
        /// <summary>
        /// As with SetEntpLvl, the Set prefix does not change behaviour. Reads return the token
        /// member or "", and writes go to the token or are dropped.
        /// </summary>
        public static string SetEmpCCDept
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SetEmpCCDept; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SetEmpCCDept = value;
                }
            }
        }
        /// <summary>
        /// SftMapDay, SftMapField and SftMapMethod are three separate token members; nothing here
        /// keeps them consistent with one another.
        /// </summary>
        public static string SftMapDay
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SftMapDay; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SftMapDay = value;
                }
            }
        }
        /// <summary>
        /// The value survives only as long as the session entry does; once the token is removed or
        /// the session ends, SftMapField reads "" again.
        /// </summary>
        public static string SftMapField
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SftMapField; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SftMapField = value;
                }
            }
        }
        /// <summary>
        /// Trace: with a token present whose SftMapMethod holds "M", reading it twice in a row
        /// returns "M" both times, since the getter changes nothing on the token.
        /// </summary>
        public static string SftMapMethod
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SftMapMethod; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SftMapMethod = value;
                }
            }
        }
        /// <summary>
        /// SftWorkerCal and SftWorkerCode are separate members; changing one does not reset the
        /// other.
        /// </summary>
        public static string SftWorkerCal
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SftWorkerCal; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SftWorkerCal = value;
                }
            }
        }
        /// <summary>
        /// Follows the same rules as every accessor above. It needs a request with session state,
        /// returns "" without a token, and throws InvalidCastException if another type is stored
        /// under the key.
        /// </summary>
        public static string SftWorkerCode
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SftWorkerCode; ;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SftWorkerCode = value;
                }
            }
        }
    }
}
