/*
 * Exposes the members of an ELeaveToken object kept in the ASP.NET session as static string
 * properties, so callers can read and write per-user state without handling the session
 * themselves. Every getter looks up the "ELeaveToken" session entry. When that entry is non-null
 * and its ToString result is not empty, the getter casts it and returns the matching token member;
 * otherwise it returns "". Every setter runs the same test and writes into the stored token in
 * place, and does nothing when no token is present. A token must be put under that key before any
 * setter here has an effect, and all these properties share that one object.
 */
using Lorrerex.eSolution.eLeave;

namespace Lorrerex.eSolution.eLeave
{
    public partial class ELeaveSession
    {
		  /// <summary>
		  /// Being static does not make this value global: each access goes through
		  /// HttpContext.Current, so it reaches the token in the session of the request running on
		  /// the calling thread. With no current request, HttpContext.Current is null and the
		  /// access throws NullReferenceException instead of returning "".
		  /// </summary>
		  public static string CancelApprSubj
        {
            get
            {
                // The null test comes first so that the short-circuiting && never calls ToString
                // on a missing entry; swapping the two operands would throw NullReferenceException
                // for every user without a token.
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    // The cast assumes the entry is an ELeaveToken; any other object stored under
                    // this key whose ToString is non-empty makes this line throw
                    // InvalidCastException.
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CancelApprSubj;
                }
                else return "";
            }
            // The setter never creates a token; it can only change one that is already stored in
            // the session.
            set
            {
                // When this test fails, the assignment is skipped with no error and no return
                // value, so a write made before the token exists is lost. For example, setting
                // CancelApprSubj to "x" with no token and then reading it gives "".
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CancelApprSubj = value;
                }
            }
        }
		  /// <summary>
		  /// The getter cannot tell an absent token from a token whose member is empty, since both
		  /// can give ""; code that needs to know whether a token exists should test the session
		  /// entry itself.
		  /// </summary>
		  public static string CancelLvDtl
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    // No default is substituted when a token exists, so this returns whatever the
                    // token's member holds at the moment of the call.
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CancelLvDtl;
                }
                else return "";
            }
            set
            {
                // No validation, trimming or length limit is applied to value here; the string
                // goes into the token exactly as given.
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CancelLvDtl = value;
                }
            }
        }
		  /// <summary>
		  /// Each access indexes Session["ELeaveToken"] up to three times: once for the null test,
		  /// once for the ToString test and once for the cast. Nothing is cached between calls.
		  /// </summary>
		  public static string CancelPreAppr
        {
            get
            {
                // The emptiness test calls the stored object's own ToString, so a stored
                // ELeaveToken whose ToString returned "" would be treated here as absent.
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CancelPreAppr;
                }
                else return "";
            }
            set
            {
                // The setter writes into the object it finds rather than reassigning the session
                // entry, so a later getter in the same session that reads the same token sees the
                // change.
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CancelPreAppr = value;
                }
            }
        }
		  /// <summary>
		  /// Reading this right after writing it returns the written value only if the token was
		  /// present at both moments; if the entry is removed between the two calls, the read
		  /// returns "".
		  /// </summary>
		  public static string CancelReason
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CancelReason;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CancelReason = value;
                }
            }
        }
		  /// <summary>
		  /// Users in separate sessions each get their own token. A value written here for one user
		  /// never appears in another user's read, even though the property is static.
		  /// </summary>
		  public static string CancelSubj
        {
            get
            {
                // If the handler serving the request has session state turned off,
                // HttpContext.Current.Session is null, and this test throws NullReferenceException
                // rather than falling back to "".
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CancelSubj;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CancelSubj = value;
                }
            }
        }
		  /// <summary>
		  /// The getter returns the literal "" instead of null when no token exists, so callers can
		  /// use string members such as Length or Trim on the result in that case without a null
		  /// check.
		  /// </summary>
		  public static string CancelUpdSup
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CancelUpdSup;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CancelUpdSup = value;
                }
            }
        }
		  /// <summary>
		  /// Trace: if Session["ELeaveToken"] holds a token whose CatMapDesc is "abc", the getter
		  /// passes both tests and returns "abc"; if the entry has been removed, the first test
		  /// fails and it returns "".
		  /// </summary>
		  public static string CatMapDesc
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CatMapDesc;
                }
                else return "";
            }
            // If null is assigned here, null goes into the token member; the getter's "" fallback
            // covers only an absent token, not a null member.
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CatMapDesc = value;
                }
            }
        }
		  /// <summary>
		  /// The accessor names a member of ELeaveToken at compile time, so renaming or removing
		  /// that member stops this class from building rather than failing at run time.
		  /// </summary>
		  public static string CatMapField
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CatMapField;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CatMapField = value;
                }
            }
        }
		  /// <summary>
		  /// If a new ELeaveToken is stored under the session key, it replaces the object these
		  /// accessors reach, and values written to the previous token are no longer seen.
		  /// </summary>
		  public static string CcAppFrom
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    // The cast runs again on every read, so a token swapped into the session
                    // mid-request is picked up by the very next access.
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CcAppFrom;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CcAppFrom = value;
                }
            }
        }
		  /// <summary>
		  /// To clear this value for the current user while keeping the rest of the token, assign
		  /// "". Removing the session entry instead makes every accessor in this class return "" at
		  /// once.
		  /// </summary>
		  public static string CCApprsAppr
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CCApprsAppr;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CCApprsAppr = value;
                }
            }
        }
		  /// <summary>
		  /// The getter and setter share the same presence test, so edit both together if the key
		  /// or the test changes. Editing only one would let values be written that cannot be read
		  /// back, or the reverse.
		  /// </summary>
		  public static string CcAppTo
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CcAppTo;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CcAppTo = value;
                }
            }
        }
		  /// <summary>
		  /// The value is stored and returned as plain text with no format check in this accessor;
		  /// any check on its content has to happen in the caller before it assigns.
		  /// </summary>
		  public static string CcApyEmail
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CcApyEmail;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CcApyEmail = value;
                }
            }
        }
		  /// <summary>
		  /// The session key "ELeaveToken" is written out in full in every accessor. Whatever code
		  /// stores the token must use exactly this key, or every property here returns "" and
		  /// every setter does nothing.
		  /// </summary>
		  public static string CcCnclLv
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CcCnclLv;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CcCnclLv = value;
                }
            }
        }
		  /// <summary>
		  /// The token's lifetime is governed by whatever puts it into and takes it out of the
		  /// session, and by session expiry. After expiry the new session has no entry, so reads
		  /// return "".
		  /// </summary>
		  public static string CcLastAppr
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CcLastAppr;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CcLastAppr = value;
                }
            }
        }
		  /// <summary>
		  /// Text of any length passes through unchanged, and this accessor applies no escaping;
		  /// output encoding is left to whoever renders the value.
		  /// </summary>
		  public static string CcNote
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CcNote;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CcNote = value;
                }
            }
        }
		  /// <summary>
		  /// A caller that compares this value against fixed literals must allow for "", which is
		  /// what the getter gives when no token exists.
		  /// </summary>
		  public static string CcSupIsOnLv
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CcSupIsOnLv;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CcSupIsOnLv = value;
                }
            }
        }
		  /// <summary>
		  /// If the token is present but this member has never been assigned, the getter returns
		  /// whatever initial value ELeaveToken gives the member; this class does not set one.
		  /// </summary>
		  public static string CcSupOnAppr
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CcSupOnAppr;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CcSupOnAppr = value;
                }
            }
        }
		  /// <summary>
		  /// The getter has no side effects: it never creates, stores or removes the session entry,
		  /// so reading it any number of times leaves the session unchanged.
		  /// </summary>
		  public static string CDOByCode
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CDOByCode;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CDOByCode = value;
                }
            }
        }
		  /// <summary>
		  /// CDOfficer and CDOfficerText map to separate token members. Setting one leaves the
		  /// other unchanged, so code that keeps them in step has to assign both.
		  /// </summary>
		  public static string CDOfficer
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CDOfficer;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CDOfficer = value;
                }
            }
        }
		  public static string CDOfficerText
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    // This is the token's member read at the time of the call; an earlier read of
                    // CDOfficer in the same request is not refreshed by it.
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CDOfficerText;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CDOfficerText = value;
                }
            }
        }
		  /// <summary>
		  /// The setter casts just as the getter does. If the session entry holds some other object
		  /// with a non-empty ToString, assigning here throws InvalidCastException.
		  /// </summary>
		  public static string CDONone
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CDONone;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CDONone = value;
                }
            }
        }
		  /// <summary>
		  /// Session state keeps the token between requests. A value set here in one request is
		  /// returned in later requests of the same session until the token is removed or the
		  /// session ends.
		  /// </summary>
		  public static string CDOWrtSup1
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CDOWrtSup1;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CDOWrtSup1 = value;
                }
            }
        }
		  /// <summary>
		  /// Both accessors evaluate HttpContext.Current each time they run. Code that needs this
		  /// value on a thread where HttpContext.Current is null should read it into a local first,
		  /// on the request thread.
		  /// </summary>
		  public static string CertAppr
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CertAppr;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CertAppr = value;
                }
            }
        }
		  /// <summary>
		  /// The getter and setter neither trim nor change case, so "A" and "a " stay distinct
		  /// values when callers compare them.
		  /// </summary>
		  public static string CgiEmpNo
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CgiEmpNo;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).CgiEmpNo = value;
                }
            }
        }
		  /// <summary>
		  /// A new property added beside this one needs the same steps in both accessors, in this
		  /// order: the null test, the ToString test, the cast, then the member access. Dropping
		  /// the null test would make ToString throw for users without a token.
		  /// </summary>
		  public static string ChckCancelLv
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChckCancelLv;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChckCancelLv = value;
                }
            }
        }
		  public static string ChckDeclLvAdd
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChckDeclLvAdd;
                }
                else return "";
            }
            // Assignment replaces the previous member value outright; nothing here appends to it
            // or merges with it.
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChckDeclLvAdd = value;
                }
            }
        }
		  /// <summary>
		  /// Trace with no session entry: the getter's first test fails, &amp;&amp; skips the
		  /// ToString call, and the else branch returns "". The setter's test fails the same way,
		  /// and the value is discarded.
		  /// </summary>
		  public static string ChckLvCdAppc
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChckLvCdAppc;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChckLvCdAppc = value;
                }
            }
        }
		  /// <summary>
		  /// Nothing in either accessor catches exceptions, so any exception raised by the token's
		  /// own member passes straight out to the caller.
		  /// </summary>
		  public static string ChildAgeMeth
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChildAgeMeth;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChildAgeMeth = value;
                }
            }
        }
		  /// <summary>
		  /// The value read is whatever the last setter call stored in the token. When several
		  /// parts of a request assign it, the last assignment wins.
		  /// </summary>
		  public static string ChildLvCdSet
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChildLvCdSet;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChildLvCdSet = value;
                }
            }
        }
		  /// <summary>
		  /// ToString runs on the stored entry at every access, in the getter and the setter alike,
		  /// so its cost is paid on each read and write of each property in this class.
		  /// </summary>
		  public static string ChildKeyField
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChildKeyField;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChildKeyField = value;
                }
            }
        }
		  /// <summary>
		  /// If a caller parses this string into a number or date, the "" returned when there is no
		  /// token makes int.Parse or DateTime.Parse throw FormatException. A TryParse or an
		  /// emptiness check avoids that.
		  /// </summary>
		  public static string ChildMaxDayLv
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChildMaxDayLv;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChildMaxDayLv = value;
                }
            }
        }
		  /// <summary>
		  /// A setter call on a request without a token reports no failure. A caller that must be
		  /// sure the value was kept can read it back and compare, bearing in mind that a stored ""
		  /// reads back the same as a dropped write.
		  /// </summary>
		  public static string ChildMaxNo
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChildMaxNo;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChildMaxNo = value;
                }
            }
        }
		  /// <summary>
		  /// ChildMaxNo and ChildMaxNoP map to separate token members and share nothing beyond the
		  /// session entry; writing one never changes the other.
		  /// </summary>
		  public static string ChildMaxNoP
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChildMaxNoP;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChildMaxNoP = value;
                }
            }
        }
		  /// <summary>
		  /// The setter runs the presence test again, so if the token is removed between a read and
		  /// a write of this property, the write does nothing even though the read succeeded.
		  /// </summary>
		  public static string ChildYear
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChildYear;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChildYear = value;
                }
            }
        }
		  public static string ChildYear2
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    // Only this member is read; ChildYear is left untouched, and the two can hold
                    // different values.
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChildYear2;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChildYear2 = value;
                }
            }
        }
		  /// <summary>
		  /// No rule, limit or count is checked here. The accessor only moves a string in and out
		  /// of the token, and any check the value drives happens in its callers.
		  /// </summary>
		  public static string Chk21Days
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).Chk21Days;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).Chk21Days = value;
                }
            }
        }
		  /// <summary>
		  /// Code-behind running later in the same request sees exactly what the token holds at
		  /// that moment, since this class buffers nothing.
		  /// </summary>
		  public static string ChkCDOAvail
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChkCDOAvail;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChkCDOAvail = value;
                }
            }
        }
		  public static string ChkCDOOnLv
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChkCDOOnLv;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChkCDOOnLv = value;
                }
            }
        }
		  /// <summary>
		  /// ChkCDOOnLv and ChkCDOOnLvExc are separate token members; assigning one does not change
		  /// the other.
		  /// </summary>
		  public static string ChkCDOOnLvExc
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChkCDOOnLvExc;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChkCDOOnLvExc = value;
                }
            }
        }
		  /// <summary>
		  /// Every accessor returns "" when there is no token, so a page can show these values
		  /// before a token exists without failing; the fields just come out blank.
		  /// </summary>
		  public static string ChkComp
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChkComp;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChkComp = value;
                }
            }
        }
		  /// <summary>
		  /// An empty string stored here reads back as "", the same result the getter gives when
		  /// there is no token.
		  /// </summary>
		  public static string ChkEmptyEnt
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChkEmptyEnt;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChkEmptyEnt = value;
                }
            }
        }
		  /// <summary>
		  /// The HttpSessionState indexer returns null for a key that is not present, rather than
		  /// throwing, and that null is the case the first test catches.
		  /// </summary>
		  public static string ChkFEMate
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChkFEMate;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChkFEMate = value;
                }
            }
        }
		  /// <summary>
		  /// Writes reach only the token. Nothing here saves the value anywhere else, so it lasts
		  /// only as long as the token stays in the session.
		  /// </summary>
		  public static string ChkFloat
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChkFloat;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChkFloat = value;
                }
            }
        }
		  public static string ChkGrpLv
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChkGrpLv;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChkGrpLv = value;
                }
            }
        }
		  /// <summary>
		  /// ChkGrpLv and ChkGrpMsg are separate token members; a caller that needs both set
		  /// together must assign each one.
		  /// </summary>
		  public static string ChkGrpMsg
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChkGrpMsg;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChkGrpMsg = value;
                }
            }
        }
		  /// <summary>
		  /// The getter's else branch and a failed setter test cover the same two cases: a null
		  /// entry, or an entry whose ToString is empty. No other condition makes either accessor
		  /// fall back or skip.
		  /// </summary>
		  public static string ChkLvBySup
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChkLvBySup;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChkLvBySup = value;
                }
            }
        }
		  /// <summary>
		  /// Once earlier code in a request has put the token into the session, reads later in that
		  /// same request find it, because the entry is available as soon as it is assigned.
		  /// </summary>
		  public static string ChkMarriage
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChkMarriage;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChkMarriage = value;
                }
            }
        }
		  /// <summary>
		  /// ChkMarriage and ChkMarriage2 are separate token members; a value written to one is not
		  /// copied to the other.
		  /// </summary>
		  public static string ChkMarriage2
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChkMarriage2;
                }
                else return "";
            }
            set
            {
                if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).ChkMarriage2 = value;
                }
            }
        }
    }
}
