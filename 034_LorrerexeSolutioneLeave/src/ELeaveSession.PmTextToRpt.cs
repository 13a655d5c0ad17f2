/*
 * Exposes a set of per-session leave settings and report values as static string properties, plus
 * one QueryParameter property. Each property reads or writes the matching member of an ELeaveToken
 * object kept in the ASP.NET session under the key "ELeaveToken". Every getter checks that the
 * session item exists and that its ToString() is not empty, then casts it to ELeaveToken and
 * returns the member. When the check fails, the string getters return "" and QueryParameter
 * returns null. Every setter uses the same check and silently drops the value when it fails. None
 * of these properties creates the token, so it must already be in the session before any setter
 * here has an effect.
 */
using System.Web;

using Lorrerex.eSolution.eLeave.Report;

namespace Lorrerex.eSolution.eLeave
{
    public partial class ELeaveSession
    {
        #region ELeave

        /// <summary>
        /// PmText is static, yet it is still scoped per user. Which token it touches is decided by
        /// HttpContext.Current.Session at the moment of the call, so two users' requests reach two
        /// different ELeaveToken objects.
        /// </summary>
        public static string PmText
        {
            // The getter looks up the session item by key up to three times: once for the null
            // test, once for ToString(), and once for the cast. Nothing is cached in a local or
            // static field, so a token replaced in the session is picked up on the very next read.
            get
            {
                // A missing item (null) counts as absent. So does an item whose ToString() is "",
                // for example an empty string stored under the key. With this check first, such a
                // placeholder never reaches the ELeaveToken cast and the getter returns ""
                // instead.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    // Any other non-null item must really be an ELeaveToken, or the explicit cast
                    // throws InvalidCastException. For example, a non-empty string such as "abc"
                    // stored under the key passes the check above and then fails here. The member
                    // is returned as the token holds it, with no default applied.
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).PmText;
                }
                else
                {
                    // The fallback is "" rather than null, so callers can concatenate or compare
                    // the result without a null test. The cost is that "no token in the session"
                    // and "token present but PmText empty" look the same to the caller.
                    return "";
                }
            }
            // The setter repeats the getter's check and cast exactly. The conditions under which a
            // write lands are therefore the same as those under which a read returns the token's
            // own value.
            set
            {
                // When the check fails, the assignment is discarded with no exception and no log.
                // Trace: with no token in the session, PmText = "A" does nothing, and a following
                // get of PmText still returns "".
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).PmText = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Leave Policy CGIS
        /// </summary>
        public static string PolicyCGISav
        {
            // Like every getter in this region, it has no side effects. It never creates a token,
            // never writes to the session, and never changes the token it reads.
            get
            {
                // Trace: the session holds an ELeaveToken, so the check passes and the cast
                // succeeds. The getter then returns that token's PolicyCGISav. After the session
                // item is removed or set to null, the same call returns "".
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).PolicyCGISav;
                }
                else
                {
                    // The empty-string fallback means PolicyCGISav == "" is true in two cases:
                    // when there is no usable token, and when the token's own member is empty.
                    // Code that must tell these apart has to inspect the session item itself.
                    return "";
                }
            }
            // The setter changes a member of the object already held in the session. It does not
            // store a new session item, so the session entry keeps referring to the same
            // ELeaveToken instance throughout.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).PolicyCGISav = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Leave Policy Preview
        /// </summary>
        public static string PolicyPreview
        {
            // HttpContext.Current is set only while a request is being processed. Called from a
            // background thread or outside a request, HttpContext.Current is null, and reading
            // .Session from it throws NullReferenceException before the check can run.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    // What is returned is exactly the token's PolicyPreview at the time of the
                    // call. The getter does no trimming, case change or substitution once a token
                    // is present.
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).PolicyPreview;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                // Trace: with no token, assigning PolicyPreview = "1" is ignored, and a later read
                // in the same request returns "". With a token present, "1" is passed to the
                // token's PolicyPreview, and a later read returns whatever that member then holds.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).PolicyPreview = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Leave Leave Popup
        /// </summary>
        public static string PopupAppr
        {
            // Each access runs the whole lookup again, with no snapshot between the check and the
            // cast. If another piece of code in the same request replaces the session item, the
            // next read of PopupAppr reflects the new item.
            get
            {
                // HttpContext.Current.Session is null when session state is not enabled for the
                // current handler. In that case the indexer access throws NullReferenceException
                // here rather than taking the "" branch.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).PopupAppr;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                // The write targets only PopupAppr on the token. A failed check leaves the token,
                // if any, and the session unchanged.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).PopupAppr = value;
                }
            }
        }

        /// <summary>
        /// Being static, PopupBtnText needs no instance of ELeaveSession. The request that runs the
        /// call decides which session, and so which token, is used.
        /// </summary>
        public static string PopupBtnText
        {
            get
            {
                // The check's order matters. The null test has to come first, because calling
                // ToString() on a null session item would throw NullReferenceException, and &&
                // stops evaluating as soon as the first test is false.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).PopupBtnText;
                }
                else
                {
                    // Returning "" keeps this getter from throwing when the token is missing, so a
                    // page can bind the result directly. It shows an empty label instead of
                    // failing.
                    return "";
                }
            }
            set
            {
                // Same check as the getter. A value assigned while no token is present is lost and
                // is not applied later when a token appears.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).PopupBtnText = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Leave Leave Popup
        /// </summary>
        public static string PopupHeader
        {
            // A read of PopupHeader never throws on a missing token. It can still throw if
            // HttpContext.Current or its Session is null, or if the session item is not an
            // ELeaveToken.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    // The cast uses the item fetched on this line, which is a separate lookup from
                    // the one checked in the if above. Both lookups read the same session key
                    // within the same call.
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).PopupHeader;
                }
                else
                {
                    return "";
                }
            }
            // The setter has no return path and signals nothing, so a caller cannot tell from the
            // setter whether the write took place. Reading PopupHeader back is the only check.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).PopupHeader = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Leave 
        /// </summary>
        public static string Pr2ndGen
        {
            // Pr2ndGen follows the same rule as the other string properties: "" with no token, and
            // the token's member otherwise.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).Pr2ndGen;
                }
                else
                {
                    // Trace: the session item is the string "". Its ToString() is "", so the check
                    // is false and "" comes back, without the ELeaveToken cast ever being tried.
                    return "";
                }
            }
            set
            {
                // Only the Pr2ndGen member is passed the new value. No other token member or
                // session key is touched by this setter.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).Pr2ndGen = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Leave 
        /// </summary>
        public static string ProbSickHosp
        {
            // The getter reads; it never creates or initialises the token. A session that has
            // never received an ELeaveToken yields "" here on every call.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    // The result may be null if the token's ProbSickHosp is null. The "" fallback
                    // covers only the missing-token case, not an unset member.
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ProbSickHosp;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                // A value assigned when the session item is null or has an empty ToString() is
                // dropped, and the token is left exactly as it was.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ProbSickHosp = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For New CSS Master
        /// </summary>
        public static string ProcessByText
        {
            // ProcessByText is read on every access straight from the session token. Nothing here
            // keeps a copy between requests or between calls.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ProcessByText;
                }
                else
                {
                    // "" is also what a token with an empty ProcessByText would give. The two
                    // cases cannot be told apart from this property alone.
                    return "";
                }
            }
            // The write goes through the same key, check and cast as the read. A token stored
            // under a different key is never seen by this property.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ProcessByText = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Leave Policy - Promotional Policy
        /// </summary>
        public static string PromoteMeth
        {
            // PromoteMeth, like its neighbours, depends on the single session key "ELeaveToken".
            // Renaming that key means changing both lines of every getter and setter in this
            // region.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).PromoteMeth;
                }
                else
                {
                    // When the check fails, the getter returns "" and never touches the token.
                    return "";
                }
            }
            set
            {
                // Setting PromoteMeth before the token is in the session has no effect. The value
                // must be assigned again after the token is added.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).PromoteMeth = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Leave - Group Application
        /// </summary>
        public static string PwdChangeDay
        {
            // PwdChangeDay is typed as a string. Arithmetic on it needs a parse in the caller.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    // A caller that parses this value must allow for the "" returned when no token
                    // is present, since int.Parse("") throws FormatException.
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).PwdChangeDay;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).PwdChangeDay = value;
                }
            }
        }

        /// <summary>
        /// Modules name:  For Leave Policy - Promotional Policy
        /// </summary>
        public static string PwdLength
        {
            // PwdLength is also a string. An absent token and a token holding "" both produce ""
            // here, which is not a valid integer.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).PwdLength;
                }
                else
                {
                    // Trace: with no session item, the check's first test is false, the ToString()
                    // test is skipped, and "" is returned.
                    return "";
                }
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).PwdLength = value;
                }
            }
        }

        /// <summary>
        /// Used in View My Apps.
        /// </summary>
        public static QueryParameter QueryParameter
        {
            // QueryParameter is the only non-string property in this region. Its type is
            // QueryParameter, and its fallback is null instead of "".
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    // The QueryParameter object is handed back directly from the token. Changes a
                    // caller makes to that object's members are made on whatever object the
                    // token's QueryParameter returns.
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).QueryParameter;
                }
                else
                {
                    // Unlike the string properties, this fallback is null. Callers must test for
                    // null before using any member of the result, or they get a
                    // NullReferenceException when there is no token.
                    return null;
                }
            }
            // A null can be assigned here and is passed to the token like any other value. The
            // check guards the session item, not the value being set.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).QueryParameter = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Leave Policy - Promotional Policy
        /// </summary>
        public static string RealBackDay
        {
            // RealBackDay is returned as a string with no parsing or validation in this property.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RealBackDay;
                }
                else
                {
                    // "" is returned both for a missing session item and for an item whose
                    // ToString() is empty.
                    return "";
                }
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RealBackDay = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Leave Policy - Promotional Policy
        /// </summary>
        public static string ReasonPos
        {
            // ReasonPos is read from the same token as every other property here. One session item
            // backs all of them, so removing it blanks every string property at once.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ReasonPos;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                // The assignment is skipped when the check fails, so ReasonPos keeps its earlier
                // value on any token added later, not the value given here.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ReasonPos = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Recommend
        /// </summary>
        public static string RecommendText
        {
            // The getter makes three reads of the session item within a single call, all under the
            // key "ELeaveToken".
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RecommendText;
                }
                else
                {
                    // The fallback "" means a display of RecommendText shows nothing, rather than
                    // an error, when the token is missing.
                    return "";
                }
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RecommendText = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Leave message
        /// </summary>
        public static string ReferenceMsg
        {
            // ReferenceMsg follows the common rule: the token's member when a usable token exists,
            // otherwise "".
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ReferenceMsg;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                // No other members change when ReferenceMsg is set. Each property's setter passes
                // its value only to the member of the same name.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ReferenceMsg = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Leave  - Reject1By1
        /// </summary>
        public static string Reject1By1
        {
            // Reject1By1 is held as text, and any interpretation of its content is left to the
            // caller.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).Reject1By1;
                }
                else
                {
                    // Trace: a non-null session item whose ToString() is "" gives "" here. A
                    // non-null ELeaveToken goes on to return its Reject1By1.
                    return "";
                }
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).Reject1By1 = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Leave - RejectReason
        /// </summary>
        public static string RejectReason
        {
            // RejectReason is read live from the session token each time, so two reads in one
            // request can differ if the token changes in between.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RejectReason;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                // A reject reason set while the token is missing is discarded without notice.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RejectReason = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Config
        /// </summary>
        public static string RemarkOption
        {
            // RemarkOption, RemarkOptLvCd and RemarkOptMth are three separate members. Setting one
            // does not clear or derive the others in this code.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RemarkOption;
                }
                else
                {
                    // "" is returned when the session holds no usable token.
                    return "";
                }
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RemarkOption = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Config
        /// </summary>
        public static string RemarkOptLvCd
        {
            // RemarkOptLvCd uses the same guarded read as RemarkOption. Both come from the same
            // token instance within a request.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RemarkOptLvCd;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                // Only RemarkOptLvCd is written. Keeping it consistent with RemarkOption and
                // RemarkOptMth is up to whoever sets them.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RemarkOptLvCd = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Config
        /// </summary>
        public static string RemarkOptMth
        {
            // RemarkOptMth is returned unparsed, as the token holds it.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RemarkOptMth;
                }
                else
                {
                    // With no token, this yields "" like its two sibling remark properties, so all
                    // three read empty together.
                    return "";
                }
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RemarkOptMth = value;
                }
            }
        }

        /// <summary>
        /// ReplaceURL1 holds a string that is passed through unchanged. No URL encoding or
        /// validation happens in this property.
        /// </summary>
        public static string ReplaceURL1
        {
            get
            {
                // The check protects the cast below from a null item and from an empty-string item
                // stored under the key.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ReplaceURL1;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                // Assigning ReplaceURL1 has no effect on ReplaceURL2. The two are separate token
                // members.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ReplaceURL1 = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Leave
        /// </summary>
        public static string ReplaceURL2
        {
            // ReplaceURL2 is read from the token just as ReplaceURL1 is, with the same ""
            // fallback.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ReplaceURL2;
                }
                else
                {
                    // An absent token gives "" here, which a caller building a link would receive
                    // as an empty URL.
                    return "";
                }
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ReplaceURL2 = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Leave - Reply
        /// </summary>
        public static string ReplyToEntry
        {
            // ReplyToEntry returns the token's member without any transformation.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ReplyToEntry;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                // The write is dropped when the session item is null or its ToString() is empty.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ReplyToEntry = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Leave Group Application
        /// </summary>
        public static string RODayExpire
        {
            // RODayExpire is a string, so a date or number it carries must be parsed by the
            // reader.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RODayExpire;
                }
                else
                {
                    // The "" fallback is not a parseable date or number, so parsing code should
                    // test for it first.
                    return "";
                }
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RODayExpire = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Leave Group Application
        /// </summary>
        public static string ROLvCode
        {
            // ROLvCode is fetched through the same key and cast as RODayExpire, and the two are
            // kept as independent members.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ROLvCode;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                // Setting ROLvCode leaves RODayExpire unchanged. Each setter forwards only its own
                // value.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ROLvCode = value;
                }
            }
        }

        /// <summary>
        /// Modules name:  For Leave Policy - Adjusted Date
        /// </summary>
        public static string RptAdjuDate
        {
            // RptAdjuDate is returned as stored on the token, with no date conversion here.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptAdjuDate;
                }
                else
                {
                    // With no token, "" is returned, which DateTime.Parse would reject with a
                    // FormatException.
                    return "";
                }
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptAdjuDate = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Leave Policy - Promotional Policy
        /// </summary>
        public static string RptAttn2Txt
        {
            // RptAttn2Txt reads the token member of the same name and has no logic of its own
            // beyond the shared check.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptAttn2Txt;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                // The assignment applies only when the session item is a non-empty ELeaveToken.
                // Otherwise it is silently lost.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptAttn2Txt = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Leave Policy - Backup Recholic
        /// </summary>
        public static string RptCcCode
        {
            // RptCcCode is read from the per-session token, so each user sees only the value set
            // during their own session.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptCcCode;
                }
                else
                {
                    // "" is returned when there is no usable token, and never null on this path.
                    return "";
                }
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptCcCode = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Leave Policy - Reflect Time Taken
        /// </summary>
        public static string RptChkLv
        {
            // RptChkLv is independent of the RptChkLvCat and RptChkLvDept families that follow.
            // Each is a separate token member.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptChkLv;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                // A write with no token present is ignored, and the token is not created.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptChkLv = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Leave Policy  - Monthly Quota
        /// </summary>
        public static string RptChkLvCat
        {
            // RptChkLvCat, RptChkLvCatDesc, RptChkLvCatField and RptChkLvCatKey are four separate
            // members. Nothing here keeps them in step with one another.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptChkLvCat;
                }
                else
                {
                    // "" here can mean a missing token or an empty category value.
                    return "";
                }
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptChkLvCat = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Leave Policy - Promotional Policy
        /// </summary>
        public static string RptChkLvCatDesc
        {
            // RptChkLvCatDesc is read with the same guarded pattern, independently of RptChkLvCat.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptChkLvCatDesc;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptChkLvCatDesc = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Leave Policy - Promotional Policy
        /// </summary>
        public static string RptChkLvCatField
        {
            // RptChkLvCatField returns the token's member, or "" when the session item is null or
            // has an empty ToString().
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptChkLvCatField;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptChkLvCatField = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Leave Policy - Promotional Policy
        /// </summary>
        public static string RptChkLvCatKey
        {
            // RptChkLvCatKey is read live from the token on each call.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptChkLvCatKey;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                // Setting RptChkLvCatKey does not update RptChkLvCat, RptChkLvCatDesc or
                // RptChkLvCatField. This setter passes only its own value to the token.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptChkLvCatKey = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Leave Policy - Backup Receptionist
        /// </summary>
        public static string RptChkLvDept
        {
            // RptChkLvDept begins a parallel family, RptChkLvDept with its Desc, Field and Key,
            // which is kept separate from the RptDept family further down.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptChkLvDept;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptChkLvDept = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Leave Policy - Promotional Policy
        /// </summary>
        public static string RptChkLvDeptDesc
        {
            // RptChkLvDeptDesc is returned as held, with the shared "" fallback.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptChkLvDeptDesc;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptChkLvDeptDesc = value;
                }
            }
        }

        /// <summary>
        /// Modules name:  For Leave Policy - Promotional Policy
        /// </summary>
        public static string RptChkLvDeptField
        {
            // RptChkLvDeptField is read through the same key and cast as its siblings.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptChkLvDeptField;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptChkLvDeptField = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Leave Policy - Promotional Policy
        /// </summary>
        public static string RptChkLvDeptKey
        {
            // RptChkLvDeptKey comes from the same session token instance as the other RptChkLvDept
            // members in a request.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptChkLvDeptKey;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                // Only RptChkLvDeptKey is written. The other RptChkLvDept members keep their
                // values.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptChkLvDeptKey = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Leave Policy - Backup Recholic
        /// </summary>
        public static string RptChkLvQry
        {
            // RptChkLvQry is a string, passed through unchanged with no escaping or validation
            // here.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptChkLvQry;
                }
                else
                {
                    // With no token, an empty string is returned, not null.
                    return "";
                }
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptChkLvQry = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Leave Policy - Backup Receptionist
        /// </summary>
        public static string RptChkLvRole
        {
            // RptChkLvRole follows the shared guarded read and returns "" when there is no usable
            // token.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptChkLvRole;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptChkLvRole = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Leave Policy - Promotional Policy
        /// </summary>
        public static string RptClearEnt
        {
            // RptClearEnt is held as a string, and any flag meaning it carries is read by the
            // caller, not here.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptClearEnt;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                // The write is skipped when the check fails. No exception signals that the value
                // was dropped.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptClearEnt = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Leave Policy - Backup Receptionist
        /// </summary>
        public static string RptDept
        {
            // RptDept, RptDeptDesc, RptDeptField and RptDeptKey are separate members from the
            // RptChkLvDept family. Setting one family leaves the other untouched.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptDept;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptDept = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Leave Policy - Backup Receptionist
        /// </summary>
        public static string RptDeptDesc
        {
            // RptDeptDesc returns the token's member, or "" when there is no usable token.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptDeptDesc;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptDeptDesc = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Leave Policy - Promotional Policy
        /// </summary>
        public static string RptDeptField
        {
            // RptDeptField is read from the same session token as RptDept, with no linkage between
            // the two in this code.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptDeptField;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptDeptField = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Leave Policy - Promotional Policy
        /// </summary>
        public static string RptDeptKey
        {
            // RptDeptKey is returned as stored on the token.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptDeptKey;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptDeptKey = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Leave Policy - Promotional Policy
        /// </summary>
        public static string RptEmpView
        {
            // RptEmpView and RptEntryView are separate members with the same guarded access.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptEmpView;
                }
                else
                {
                    // Trace: the session item is null, so the check is false and "" is returned
                    // without any cast.
                    return "";
                }
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptEmpView = value;
                }
            }
        }

        /// <summary>
        /// Modules name: For Leave Policy - Promotional Policy
        /// </summary>
        public static string RptEntryView
        {
            // RptEntryView is read live from the token, with no caching.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptEntryView;
                }
                else
                {
                    return "";
                }
            }
            // The setter uses the same check as the getter, so a value written here is passed on
            // only if a read would also have reached the token.
            set
            {
                // A null item, or one whose ToString() is empty, makes this assignment a no-op.
                // Any other item that is not an ELeaveToken makes the cast throw
                // InvalidCastException.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).RptEntryView = value;
                }
            }
        }
        #endregion
    }
}
