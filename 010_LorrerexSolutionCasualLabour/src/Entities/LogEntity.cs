/*
 * Maps CL_LOG rows, keyed by ID, each carrying a link id, user id, employee number, location,
 * status, message text and timestamp. The base constructor receives the table and key. Every
 * property except Id writes its field only after calling Set with the column named in its Field
 * attribute. The fields start as null, so a log built with only some properties assigned holds
 * null in the rest.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.CasualLabour.Entities
{
    public class LogEntity : BaseEntity
    {
        #region Declarations
        const string _table = "CL_LOG";
        const string _key = "ID";

        int? _linkId;
        string _userId;
        string _empNo;
        string _location;
        string _status;
        string _message;
        DateTime? _datetime; 
        #endregion

        #region Constructor

        public LogEntity() : base(_table, _key) { }

        #endregion

        #region Properties

        /// <summary>
        /// An auto-property with no Set call.
        /// </summary>
        [Field("ID", true)]
        public int? Id { get; set; }

        [Field("LINK_ID", true)]
        public int? LinkId
        {
            get
            {
                return _linkId;
            }
            set
            {
                Set("LINK_ID");
                _linkId = value;
            }
        }

        [Field("USER_ID", true)]
        public string UserId
        {
            get
            {
                return _userId;
            }
            set
            {
                Set("USER_ID");
                _userId = value;
            }
        }
	
        [Field("EMP_NO", true)]
        public string EmpNo
        {
            get
            {
                return _empNo;
            }
            set
            {
                Set("EMP_NO");
                _empNo = value;
            }
        }

        [Field("LOCATION", true)]
        public string Location
        {
            get
            {
                return _location;
            }
            set
            {
                Set("LOCATION");
                _location = value;
            }
        }

        [Field("STATUS", true)]
        public string Status
        {
            get
            {
                return _status;
            }
            set
            {
                Set("STATUS");
                _status = value;
            }
        }

        /// <summary>
        /// MESSAGE is stored as given, without a length or null check.
        /// </summary>
        [Field("MESSAGE", true)]
        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                Set("MESSAGE");
                _message = value;
            }
        }

        /// <summary>
        /// The DATETIME column here has no underscore, unlike JournalEntity's DATE_TIME, so the two
        /// strings are not interchangeable. As in JournalEntity, the bare name DateTime in an
        /// expression inside this class binds to this property, not to System.DateTime.
        /// </summary>
        [Field("DATETIME", true)]
        public DateTime? DateTime
        {
            get
            {
                return _datetime;
            }
            set
            {
                Set("DATETIME");
                _datetime = value;
            }
        }
        #endregion
    }
}
