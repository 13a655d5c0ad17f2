/*
 * Exposes string settings that live on the ELeaveToken object stored in the ASP.NET session under
 * the key "ELeaveToken", as static properties of ELeaveSession. Every getter reads
 * HttpContext.Current.Session. If an entry exists and its ToString() is not empty, the getter
 * returns the token's member of the same name; otherwise it returns an empty string. Every setter
 * makes the same check and writes into that token object, doing nothing when no token is present.
 * A token must therefore be in the session before any setter here takes effect, and the values
 * stay per user session even though the members are static.
 */
namespace Lorrerex.eSolution.eLeave
{
    public partial class ELeaveSession
    {
        /// <summary>
        /// MyCal is the first of 48 properties that share one pattern. Each is a static
        /// pass-through to the same-named member of the session's ELeaveToken, and ELeaveSession
        /// keeps no field of its own, so the value lasts only as long as that session entry.
        /// </summary>
        public static string MyCal
        {
            // The entry is looked up again on every read rather than cached. Reads within one
            // request therefore reflect any replacement or removal of the entry made between them.
            get
            {
                // A null entry counts as no token, and so does an entry whose ToString() is empty,
                // such as an empty string stored under this key. Outside a request
                // HttpContext.Current is null, and with session state off Session is null; either
                // case throws NullReferenceException here instead of returning "".
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    // A non-null entry that passes the check but is not an ELeaveToken, such as a
                    // non-empty string, throws InvalidCastException on this cast. An instance of a
                    // type derived from ELeaveToken passes the cast.
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).MyCal;
                }
                else return "";
            }
            // Writes made before a token is stored are dropped without error. With no entry, MyCal
            // = "X" changes nothing and the next read returns "". Once the token is stored, the
            // same assignment makes the next read return "X".
            set
            {
                // The cast yields the object the session entry refers to, and the assignment
                // changes that object. Nothing is written back to Session["ELeaveToken"], and
                // nothing needs to be.
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).MyCal = value;
                }
            }
        }
        /// <summary>
        /// Although the property is static, its data is per user. HttpContext.Current is the
        /// request being served, so concurrent users each see NegEntt from their own session token.
        /// </summary>
        public static string NegEntt
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NegEntt;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NegEntt = value;
                }
            }
        }
        /// <summary>
        /// A read of "" is ambiguous: it comes back both when no token exists and when the token's
        /// NewReport is empty. Code that must know whether a token exists has to inspect the
        /// session entry itself.
        /// </summary>
        public static string NewReport
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NewReport;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NewReport = value;
                }
            }
        }
        /// <summary>
        /// NewCalendar and NewReport above reach separate token members, so a write to one never
        /// touches the other.
        /// </summary>
        public static string NewCalendar
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NewCalendar;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NewCalendar = value;
                }
            }
        }
        /// <summary>
        /// Values pass through untouched in both directions, with no trimming, case change or
        /// parsing. For example, " Y" with a leading space is stored and later returned with that
        /// space.
        /// </summary>
        public static string NoAdvLeave
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    // A null held in the token member is returned as null. The "" fallback covers
                    // only the branch where no token is found.
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NoAdvLeave;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NoAdvLeave = value;
                }
            }
        }
        /// <summary>
        /// NoCcPrompt and NoCcPromptSQL below are distinct members of the token, and each property
        /// reads and writes only its own.
        /// </summary>
        public static string NoCcPrompt
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NoCcPrompt;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NoCcPrompt = value;
                }
            }
        }
        /// <summary>
        /// Only a string goes in or out here. The accessor runs nothing with the text, and any use
        /// of it is up to the caller.
        /// </summary>
        public static string NoCcPromptSQL
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NoCcPromptSQL;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NoCcPromptSQL = value;
                }
            }
        }
        /// <summary>
        /// Assigning null hands null to the token's NoChildMsg unchanged. The next read returns
        /// whatever that member then yields, because the setter applies no "" default.
        /// </summary>
        public static string NoChildMsg
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NoChildMsg;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NoChildMsg = value;
                }
            }
        }
        /// <summary>
        /// Every accessor spells the session key "ELeaveToken" inline. If the key were changed in
        /// only one getter or setter, that side would read or write a different entry while the
        /// rest still share the token.
        /// </summary>
        public static string NoChkChildAge
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NoChkChildAge;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NoChkChildAge = value;
                }
            }
        }
        /// <summary>
        /// The != "" test on ToString() compares ordinally against the empty string only. An entry
        /// whose text is whitespace therefore counts as present and goes on to the cast.
        /// </summary>
        public static string NoChkCompRel
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NoChkCompRel;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NoChkCompRel = value;
                }
            }
        }
        /// <summary>
        /// NoChkConfirmField and NoChkConfirmValue after it are two separate token members. Setting
        /// one leaves the other as it was.
        /// </summary>
        public static string NoChkConfirmField
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NoChkConfirmField;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NoChkConfirmField = value;
                }
            }
        }
        /// <summary>
        /// NoChkConfirmValue does not depend on NoChkConfirmField being set first. Order of
        /// assignment matters only relative to storing the token itself.
        /// </summary>
        public static string NoChkConfirmValue
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NoChkConfirmValue;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NoChkConfirmValue = value;
                }
            }
        }
        /// <summary>
        /// Suppose a token is present and its NoChkPastYY is "N": a read returns "N". After
        /// Session.Remove("ELeaveToken") in the same request, the same read returns "" and a write
        /// is ignored until a new token is stored.
        /// </summary>
        public static string NoChkPastYY
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NoChkPastYY;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NoChkPastYY = value;
                }
            }
        }
        /// <summary>
        /// Setting NoDecimal to "" while a token is present makes later reads return "". To callers
        /// this looks the same as having no token at all.
        /// </summary>
        public static string NoDecimal
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NoDecimal;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NoDecimal = value;
                }
            }
        }
        /// <summary>
        /// The setter returns nothing and raises nothing, so a caller cannot learn whether
        /// NoneSender was written or dropped for lack of a token.
        /// </summary>
        public static string NoneSender
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NoneSender;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NoneSender = value;
                }
            }
        }
        /// <summary>
        /// NonStandIn is bound only to the member named in its own cast. It shares nothing with
        /// NoStandinSup further down despite the similar spelling.
        /// </summary>
        public static string NonStandIn
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NonStandIn;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NonStandIn = value;
                }
            }
        }
        /// <summary>
        /// Several writes in one request act on one token object. After NoSelfProcess = "A" and
        /// NoSelfStin = "B", both read back their new values with no store to the session between
        /// them.
        /// </summary>
        public static string NoSelfProcess
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NoSelfProcess;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NoSelfProcess = value;
                }
            }
        }
        public static string NoSelfStin
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NoSelfStin;
                }
                else return "";
            }
            // The check runs again on each write. A batch of assignments therefore repeats the
            // lookup and the ToString() call once per property.
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NoSelfStin = value;
                }
            }
        }
        /// <summary>
        /// If the entry holds an empty string, the check treats it as no token. NoStandinSup then
        /// reads "" and a write to it is discarded, with no cast attempted.
        /// </summary>
        public static string NoStandinSup
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NoStandinSup;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NoStandinSup = value;
                }
            }
        }
        /// <summary>
        /// If the entry holds a non-empty string instead of a token, both the getter and the setter
        /// of NoStinAmPm throw InvalidCastException. The check passes, and only the cast fails.
        /// </summary>
        public static string NoStinAmPm
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NoStinAmPm;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NoStinAmPm = value;
                }
            }
        }
        /// <summary>
        /// Apart from "" for a missing token, NotSelectSelf supplies no default. Any starting value
        /// comes from the token, not from this property.
        /// </summary>
        public static string NotSelectSelf
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NotSelectSelf;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NotSelectSelf = value;
                }
            }
        }
        /// <summary>
        /// Called from a thread with no current request, HttpContext.Current is null, and reading
        /// NPLPrompt throws rather than returning "".
        /// </summary>
        public static string NPLPrompt
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NPLPrompt;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NPLPrompt = value;
                }
            }
        }
        /// <summary>
        /// The setter mutates the token object itself. Any code holding a reference to that same
        /// ELeaveToken sees the new NSatIsFull value at once.
        /// </summary>
        public static string NSatIsFull
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NSatIsFull;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).NSatIsFull = value;
                }
            }
        }
        /// <summary>
        /// OffDayStr returns the text as held, without splitting or checking its content. Any
        /// structure inside the string is for the caller to interpret.
        /// </summary>
        public static string OffDayStr
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).OffDayStr;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).OffDayStr = value;
                }
            }
        }
        /// <summary>
        /// OILAdvCheck begins seven properties whose names start with OIL. They share only that
        /// prefix; each maps to its own token member, so setting one has no effect on the others.
        /// </summary>
        public static string OILAdvCheck
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).OILAdvCheck;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).OILAdvCheck = value;
                }
            }
        }
        /// <summary>
        /// Reading never creates or stores a token. Reading OILEffective, or any property here, on
        /// a session without one leaves the session unchanged.
        /// </summary>
        public static string OILEffective
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).OILEffective;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).OILEffective = value;
                }
            }
        }
        /// <summary>
        /// The token's own ToString() decides whether it counts as present. If that returned an
        /// empty string, OILExpireMsg and every other property would treat the token as missing,
        /// reading "" and dropping writes.
        /// </summary>
        public static string OILExpireMsg
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).OILExpireMsg;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).OILExpireMsg = value;
                }
            }
        }
        /// <summary>
        /// Storing a new ELeaveToken under the key discards every value set through these
        /// properties on the old one. OILLvCode then reads from the new token, and nothing is
        /// carried over.
        /// </summary>
        public static string OILLvCode
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).OILLvCode;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).OILLvCode = value;
                }
            }
        }
        /// <summary>
        /// If the text is meant as a number, the caller must convert it. A non-numeric string is
        /// accepted and returned here without complaint.
        /// </summary>
        public static string OILMaxBF
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).OILMaxBF;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).OILMaxBF = value;
                }
            }
        }
        /// <summary>
        /// Nothing here catches exceptions. Any exception thrown by the token's own OILPrompt
        /// getter or setter passes straight out of this property.
        /// </summary>
        public static string OILPrompt
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).OILPrompt;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).OILPrompt = value;
                }
            }
        }
        /// <summary>
        /// For a missing entry the &amp;&amp; stops after the first lookup, so a read of
        /// OILStartYear costs one session lookup and returns "". With a token present, the read
        /// costs three lookups and one ToString() call.
        /// </summary>
        public static string OILStartYear
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).OILStartYear;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).OILStartYear = value;
                }
            }
        }
        /// <summary>
        /// OneAppPerDay begins three properties named One..., and like every property here they
        /// carry no validation. The setter stores any string exactly as given.
        /// </summary>
        public static string OneAppPerDay
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).OneAppPerDay;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).OneAppPerDay = value;
                }
            }
        }
        /// <summary>
        /// OneLvlCal and OneLvlStatus after it are written independently. Setting OneLvlCal neither
        /// clears nor adjusts OneLvlStatus.
        /// </summary>
        public static string OneLvlCal
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).OneLvlCal;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).OneLvlCal = value;
                }
            }
        }
        public static string OneLvlStatus
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).OneLvlStatus;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).OneLvlStatus = value;
                }
            }
        }
        /// <summary>
        /// The value lives on the session token rather than on a page. A page that sets
        /// PateWthinDays and a later request in the same session both see the same value while the
        /// token remains.
        /// </summary>
        public static string PateWthinDays
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).PateWthinDays;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).PateWthinDays = value;
                }
            }
        }
        public static string PayGrpAppLv
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).PayGrpAppLv;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).PayGrpAppLv = value;
                }
            }
        }
        /// <summary>
        /// PendingText, like every property here, is typed as string. Assigning a non-string needs
        /// an explicit conversion at the call site, since nothing is converted implicitly.
        /// </summary>
        public static string PendingText
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).PendingText;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).PendingText = value;
                }
            }
        }
        /// <summary>
        /// PeriodEnt begins six properties named Period.... Where one name contains another, as
        /// PeriodMaxEnt and PeriodMaxEntMsg do, each still reaches its own token member and shares
        /// nothing with the other.
        /// </summary>
        public static string PeriodEnt
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).PeriodEnt;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).PeriodEnt = value;
                }
            }
        }
        public static string PeriodEntScheme
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).PeriodEntScheme;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).PeriodEntScheme = value;
                }
            }
        }
        public static string PeriodInText
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).PeriodInText;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).PeriodInText = value;
                }
            }
        }
        public static string PeriodMaxEnt
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).PeriodMaxEnt;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).PeriodMaxEnt = value;
                }
            }
        }
        public static string PeriodMaxEntMsg
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).PeriodMaxEntMsg;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).PeriodMaxEntMsg = value;
                }
            }
        }
        public static string PeriodMethod
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).PeriodMethod;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).PeriodMethod = value;
                }
            }
        }
        /// <summary>
        /// PHFullHalf begins five properties whose names start with PH or Ph. Each reads and writes
        /// only the token member named in its own cast.
        /// </summary>
        public static string PHFullHalf
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).PHFullHalf;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).PHFullHalf = value;
                }
            }
        }
        public static string PHIncBlank
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).PHIncBlank;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).PHIncBlank = value;
                }
            }
        }
        public static string PHInclude
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).PHInclude;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).PHInclude = value;
                }
            }
        }
        /// <summary>
        /// PhIncludeMth is spelled with a lowercase h, unlike PHInclude and PHIncBlank. C# names
        /// are case-sensitive, so callers must match this spelling exactly.
        /// </summary>
        public static string PhIncludeMth
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).PhIncludeMth;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).PhIncludeMth = value;
                }
            }
        }
        /// <summary>
        /// PHWorkDayStr follows the same read and write rules as every property above. A change to
        /// the shared pattern, such as a new key or a different fallback, must be made in all 48
        /// properties to keep them consistent.
        /// </summary>
        public static string PHWorkDayStr
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).PHWorkDayStr;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).PHWorkDayStr = value;
                }
            }
        }
    }
}
