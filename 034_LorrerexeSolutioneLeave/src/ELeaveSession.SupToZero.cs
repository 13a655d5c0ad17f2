/*
 * Gives pages static string properties that read and write fields of the ELeaveToken object kept
 * in the ASP.NET session under the key "ELeaveToken", so per-user state is reached without any
 * static field. Every accessor takes the same path: it looks up HttpContext.Current.Session,
 * accepts the entry only when it is non-null and its ToString() is not empty, casts it to
 * ELeaveToken and reads or assigns the token member of the same name. When no usable token is
 * present, getters return "" and setters drop the value, so the token must be stored in the
 * session before any write here takes effect. The token is changed in place and never stored back
 * into the session.
 */
using System;
using System.Web;

namespace Lorrerex.eSolution.eLeave {
    public partial class ELeaveSession {
        /// <summary>
        /// Reads and writes go through HttpContext.Current, so this needs a request that has
        /// session state; on a thread with no current context, HttpContext.Current is null and the
        /// access throws NullReferenceException.
        /// </summary>
        public static String SupViewLvAcc { 
			get { 
				// The && short-circuits, so ToString() is only called once the entry is known to
				// be non-null; an entry whose ToString() yields "" counts as no token.
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					// The cast assumes the entry is an ELeaveToken; any other object with a
					// non-empty ToString(), such as a non-empty string, makes it throw
					// InvalidCastException.
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SupViewLvAcc; 
				} else return ""; 
			} 
			set {
				// With no token present the assignment is skipped without error, so a value set
				// before the token is stored is lost and a later read returns "".
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SupViewLvAcc = value;
				}
			} 
		}

        /// <summary>
        /// When the session lacks a token, reading gives "" rather than null, so callers cannot
        /// tell a missing token from a token whose field holds "".
        /// </summary>
        public static String SwapEmpCal { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SwapEmpCal; 
				} else return ""; 
			} 
			// Assigning to a member of the cast result only compiles because ELeaveToken is a
			// reference type, so the write changes the object the session already holds and needs
			// no Session assignment afterwards.
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SwapEmpCal = value;
				}
			} 
		}

        /// <summary>
        /// Each read indexes the session up to three times: twice in the guard and once for the
        /// cast.
        /// </summary>
        public static String TermBlock { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).TermBlock; 
				} else return ""; 
			} 
			// The value is assigned unchanged, null included; nothing here trims, validates or
			// converts it.
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).TermBlock = value;
				}
			} 
		}

        /// <summary>
        /// Example: with Session["ELeaveToken"] absent, setting TerminateLvSet to "A" does nothing
        /// and reading it gives ""; once a token is stored, the same assignment reaches the token
        /// and reads go to its member instead of the "" fallback.
        /// </summary>
        public static String TerminateLvSet { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).TerminateLvSet; 
				} else return ""; 
			} 
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).TerminateLvSet = value;
				}
			} 
		}

        /// <summary>
        /// The property is static, yet the state it touches is per user, because
        /// HttpContext.Current.Session resolves to the session of the request being served.
        /// </summary>
        public static String Tp8Setup { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).Tp8Setup; 
				} else return ""; 
			} 
			// No token is created here; code that stores the ELeaveToken in the session has to run
			// first for this setter to have any effect.
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).Tp8Setup = value;
				}
			} 
		}

        /// <summary>
        /// The getter never adds or changes session entries, so reading before the token exists
        /// leaves the session as it was.
        /// </summary>
        public static String Tp8New { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).Tp8New; 
				} else return ""; 
			} 
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).Tp8New = value;
				}
			} 
		}

        /// <summary>
        /// After the "ELeaveToken" entry is removed, or in a new session that lacks it, this falls
        /// back to "" again even if a value was set earlier.
        /// </summary>
        public static String TravelCount { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).TravelCount; 
				} else return ""; 
			} 
			// Skipping the write rather than throwing gives the caller no signal that the value
			// was discarded; when the write must land, the token has to be in the session
			// beforehand.
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).TravelCount = value;
				}
			} 
		}

        /// <summary>
        /// Every accessor here repeats the same three-part test, so a change to how the token is
        /// found has to be made in each getter and setter alike to keep them consistent.
        /// </summary>
        public static String TravelForm { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).TravelForm; 
				} else return ""; 
			} 
			// The setter's guard matches the getter's, so an entry the getter would reject is also
			// never written to.
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).TravelForm = value;
				}
			} 
		}

        /// <summary>
        /// A session entry that is the string "" is treated like no entry: its ToString() is empty,
        /// so the getter falls back and the setter skips, and no cast is attempted.
        /// </summary>
        public static String TravelLvCode { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).TravelLvCode; 
				} else return ""; 
			} 
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).TravelLvCode = value;
				}
			} 
		}

        /// <summary>
        /// Only a missing token yields the "" fallback; when a token is present, whatever its
        /// member holds is returned as is, with no substitution for null.
        /// </summary>
        public static String TravelPos { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).TravelPos; 
				} else return ""; 
			} 
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).TravelPos = value;
				}
			} 
		}

        /// <summary>
        /// The session is looked up on every call, so a read here reflects any change made to the
        /// same token object earlier in the request, whether through this class or by code holding
        /// the token directly.
        /// </summary>
        public static String TravelSubSql { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).TravelSubSql; 
				} else return ""; 
			} 
			// The assignment goes to the object the session holds, so later accessors in the same
			// session see it without the token being stored again.
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).TravelSubSql = value;
				}
			} 
		}

        /// <summary>
        /// Order matters within a request: the token has to be stored first, then properties set; a
        /// read made before that gives "".
        /// </summary>
        public static String UndelAutoLv { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).UndelAutoLv; 
				} else return ""; 
			} 
			// Same silent skip as the other setters when the session has no usable token.
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).UndelAutoLv = value;
				}
			} 
		}

        /// <summary>
        /// Callers that treat "" as "not set" get the same outcome with no token as with a token
        /// whose member is "".
        /// </summary>
        public static String UnionEmpCal { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).UnionEmpCal; 
				} else return ""; 
			} 
			// A null value passes straight to the token; the guard checks only the session entry,
			// never the value being written.
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).UnionEmpCal = value;
				}
			} 
		}

        /// <summary>
        /// Reads the token member directly; the "" fallback applies only when the session entry is
        /// null or its ToString() is empty.
        /// </summary>
        public static String UnionSupCal { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).UnionSupCal; 
				} else return ""; 
			} 
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).UnionSupCal = value;
				}
			} 
		}

        /// <summary>
        /// Like every accessor here, this holds no state of its own; the token in the session is
        /// the only store.
        /// </summary>
        public static String UseEffAnnu { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).UseEffAnnu; 
				} else return ""; 
			} 
			// Writes nothing when the token is absent, so setting this on a request whose session
			// lacks the token has no lasting effect.
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).UseEffAnnu = value;
				}
			} 
		}

        /// <summary>
        /// The guard's two checks run before the cast, so a null entry never reaches the cast and
        /// cannot throw there.
        /// </summary>
        public static String UserACQuery { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).UserACQuery; 
				} else return ""; 
			} 
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).UserACQuery = value;
				}
			} 
		}

        /// <summary>
        /// Example: with a token stored, reading goes to its member; after the entry is cleared,
        /// the same read returns "" without error.
        /// </summary>
        public static String UserAdmAccess { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).UserAdmAccess; 
				} else return ""; 
			} 
			// The token is mutated in place; no copy is made, because the cast result is the
			// object held in the session.
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).UserAdmAccess = value;
				}
			} 
		}

        /// <summary>
        /// Type is String throughout; no conversion happens between the session token and the
        /// caller.
        /// </summary>
        public static String UserAdmQuery { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).UserAdmQuery; 
				} else return ""; 
			} 
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).UserAdmQuery = value;
				}
			} 
		}

        /// <summary>
        /// Needs HttpContext.Current and its Session to be non-null; the guard tests only the
        /// session entry, not those two.
        /// </summary>
        public static String UserAdmRight { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).UserAdmRight; 
				} else return ""; 
			} 
			// Same guard as the getter; a rejected entry leaves the session untouched.
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).UserAdmRight = value;
				}
			} 
		}

        /// <summary>
        /// The getter neither caches nor stores a value; each call reads the token again.
        /// </summary>
        public static String UserAdmSetup { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).UserAdmSetup; 
				} else return ""; 
			} 
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).UserAdmSetup = value;
				}
			} 
		}

        /// <summary>
        /// The "" fallback is a fresh literal rather than anything held by the token; a token
        /// member set to "" reads the same.
        /// </summary>
        public static String UserAdmView { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).UserAdmView; 
				} else return ""; 
			} 
			// Assignment takes effect only while a usable token is present in the session.
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).UserAdmView = value;
				}
			} 
		}

        /// <summary>
        /// Reads the token member of the same name; with no token in the session this yields "".
        /// </summary>
        public static String VerifyText { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).VerifyText; 
				} else return ""; 
			} 
			// Passes the value through unchanged; no encoding, trimming or length check takes
			// place here.
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).VerifyText = value;
				}
			} 
		}

        /// <summary>
        /// Follows the same guarded path: session lookup, null and empty-ToString test, cast, then
        /// member read.
        /// </summary>
        public static String ViewApprLv { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ViewApprLv; 
				} else return ""; 
			} 
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ViewApprLv = value;
				}
			} 
		}

        /// <summary>
        /// With no token present, reads give "" and writes are dropped, the same as every other
        /// property here.
        /// </summary>
        public static String ViewApprLvQuery { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ViewApprLvQuery; 
				} else return ""; 
			} 
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ViewApprLvQuery = value;
				}
			} 
		}

        /// <summary>
        /// Throws InvalidCastException if the session entry is some other non-empty object, because
        /// the guard tests presence and ToString() but not the type.
        /// </summary>
        public static String ViewAttach { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ViewAttach; 
				} else return ""; 
			} 
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ViewAttach = value;
				}
			} 
		}

        /// <summary>
        /// Reads return the token's member only when the session holds a usable token; otherwise
        /// "".
        /// </summary>
        public static String ViewCalYear { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ViewCalYear; 
				} else return ""; 
			} 
			// A value written here persists only as long as this token object stays in the
			// session.
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ViewCalYear = value;
				}
			} 
		}

        /// <summary>
        /// Same behaviour as its neighbours: "" when the token is missing, the token's member
        /// otherwise.
        /// </summary>
        public static String ViewCalMonth { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ViewCalMonth; 
				} else return ""; 
			} 
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ViewCalMonth = value;
				}
			} 
		}

        /// <summary>
        /// Each access resolves the session anew, so there is no stale copy to refresh.
        /// </summary>
        public static String ViewDtl { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ViewDtl; 
				} else return ""; 
			} 
			// Silently ignored when the session entry is null or its ToString() is empty.
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ViewDtl = value;
				}
			} 
		}

        /// <summary>
        /// Reads go to the token member of the same name; the guard decides between that and "".
        /// </summary>
        public static String ViewDtlCol { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ViewDtlCol; 
				} else return ""; 
			} 
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ViewDtlCol = value;
				}
			} 
		}

        /// <summary>
        /// Reading before login or after the session entry is removed returns "" rather than
        /// throwing.
        /// </summary>
        public static String ViewDtlTip { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ViewDtlTip; 
				} else return ""; 
			} 
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ViewDtlTip = value;
				}
			} 
		}

        /// <summary>
        /// The cast result is used at once and not stored, so nothing in this class keeps a
        /// reference to the token.
        /// </summary>
        public static String ViewForm { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ViewForm; 
				} else return ""; 
			} 
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ViewForm = value;
				}
			} 
		}

        /// <summary>
        /// Same guarded get and set as the rest; the session entry is the only shared state
        /// involved.
        /// </summary>
        public static String ViewFormPos { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ViewFormPos; 
				} else return ""; 
			} 
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ViewFormPos = value;
				}
			} 
		}

        /// <summary>
        /// A null entry and an entry with empty ToString() are treated alike: both give "".
        /// </summary>
        public static String ViewLvByDept { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ViewLvByDept; 
				} else return ""; 
			} 
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ViewLvByDept = value;
				}
			} 
		}

        /// <summary>
        /// Reads the token's member; the session key "ELeaveToken" is the same for every property
        /// here.
        /// </summary>
        public static String ViewLvByName { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ViewLvByName; 
				} else return ""; 
			} 
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ViewLvByName = value;
				}
			} 
		}

        /// <summary>
        /// Writes that arrive with no token are lost, so a later read shows "" and not the
        /// discarded value.
        /// </summary>
        public static String ViewLvFilter { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ViewLvFilter; 
				} else return ""; 
			} 
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ViewLvFilter = value;
				}
			} 
		}

        /// <summary>
        /// Example: with an empty session, a read returns "" and a write is dropped; after the
        /// token is stored both reach its member.
        /// </summary>
        public static String ViewLvFrzCol { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ViewLvFrzCol; 
				} else return ""; 
			} 
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ViewLvFrzCol = value;
				}
			} 
		}

        /// <summary>
        /// Reading needs no prior write; with a token present it returns whatever the token member
        /// currently holds.
        /// </summary>
        public static String ViewLvLegend { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ViewLvLegend; 
				} else return ""; 
			} 
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ViewLvLegend = value;
				}
			} 
		}

        /// <summary>
        /// Same rules as the other accessors: a usable token is required for both the read and the
        /// write to touch it.
        /// </summary>
        public static String ViewLvPaging { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ViewLvPaging; 
				} else return ""; 
			} 
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ViewLvPaging = value;
				}
			} 
		}

        /// <summary>
        /// Returns the token member as is; this class applies no masking or transformation to it.
        /// </summary>
        public static String ViewPwd { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ViewPwd; 
				} else return ""; 
			} 
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ViewPwd = value;
				}
			} 
		}

        /// <summary>
        /// Uses the same short-circuit guard, so ToString() is never called on a null entry.
        /// </summary>
        public static String WithdrawAppr { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).WithdrawAppr; 
				} else return ""; 
			} 
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).WithdrawAppr = value;
				}
			} 
		}

        /// <summary>
        /// Shares the session entry with every other property, so a replaced token changes what all
        /// of them return.
        /// </summary>
        public static String WithdrawLevel { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).WithdrawLevel; 
				} else return ""; 
			} 
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).WithdrawLevel = value;
				}
			} 
		}

        /// <summary>
        /// "" when no token exists; otherwise the token's member as it stands.
        /// </summary>
        public static String WithdrawReason { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).WithdrawReason; 
				} else return ""; 
			} 
			// The value is not checked; any string, null included, is assigned when the token
			// exists.
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).WithdrawReason = value;
				}
			} 
		}

        /// <summary>
        /// Follows the same get and set pattern; nothing here depends on the other properties.
        /// </summary>
        public static String WithdrawSubj { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).WithdrawSubj; 
				} else return ""; 
			} 
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).WithdrawSubj = value;
				}
			} 
		}

        /// <summary>
        /// Reads the token member; the fallback value is "" whenever the session entry is unusable.
        /// </summary>
        public static String ZeroDayInDtl { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ZeroDayInDtl; 
				} else return ""; 
			} 
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ZeroDayInDtl = value;
				}
			} 
		}

        /// <summary>
        /// Same path as the rest: guard, cast, member access, with "" returned when the guard
        /// fails.
        /// </summary>
        public static String ZeroHrInDtl { 
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ZeroHrInDtl; 
				} else return ""; 
			} 
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ZeroHrInDtl = value;
				}
			} 
		}

		/// <summary>
		/// Same guarded access to the token as the other properties; writes are skipped when the
		/// token is absent.
		/// </summary>
		public static String QuerySetup {
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).QuerySetup;
				} else return ""; 
			} 
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).QuerySetup = value;
				}
			} 
		}

		/// <summary>
		/// Follows the same guarded read and write as the other properties and does nothing beyond
		/// reaching the token member of the same name.
		/// </summary>
		public static String WilliamTest {
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).WilliamTest;
				} else return ""; 
			} 
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).WilliamTest = value;
				}
			} 
		}

		/// <summary>
		/// Like every accessor here, it reads and writes the session's token in place and returns
		/// "" or skips the write when the token is missing.
		/// </summary>
		public static String FixLinkage {
			get { 
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).FixLinkage;
				} else return ""; 
			} 
			set {
				if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") {
					((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).FixLinkage = value;
				}
			} 
		}

    }
}
