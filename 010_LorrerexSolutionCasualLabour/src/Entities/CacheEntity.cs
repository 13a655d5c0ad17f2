/*
 * Holds one row of the CL_CACHE table, keyed by ID, as nullable properties tagged with their
 * column names. Every property except Id stores its value through a setter that first passes the
 * column name to the inherited Set. The fields are card, identity, name, remark, status and
 * message strings, plus a date, a modified date and an in/out time pair.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.CasualLabour.Entities {
    public class CacheEntity : BaseEntity {
        private const string _table = "CL_CACHE";
        private const string _key = "ID";
        private int? _linkId;
        private string _nric;
        private string _name;
        private string _cardNo;
        private string _remark;
        private string _status;
        private string _message;
        private DateTime? _date;
        private DateTime? _modifiedDate;
        private TimeSpan? _timeIn;
        private TimeSpan? _timeOut;

        /// <summary>
        /// The table and key constants reach the shared base through this constructor, so every
        /// instance is bound to CL_CACHE with ID as its key.
        /// </summary>
        public CacheEntity() : base(_table, _key) {
        }

        /// <summary>
        /// Id is a plain auto-property: unlike the other columns, assigning it never calls Set.
        /// </summary>
        [Field("ID", true)]
        public int? Id { get; set; }

        [Field("LINK_ID", true)]
        public int? LinkId {
            get => _linkId;
            set {
                // Set receives the same column name as the Field attribute above, so a renamed
                // column needs both strings changed together.
                Set("LINK_ID");
                _linkId = value;
            }
        }

        [Field("NRIC", true)]
        public string Nric {
            get => _nric;
            set {
                Set("NRIC");
                _nric = value;
            }
        }

        [Field("NAME", true)]
        public string Name {
            get => _name;
            set {
                Set("NAME");
                _name = value;
            }
        }

        [Field("CARD_NO", true)]
        public string CardNo {
            get => _cardNo;
            set {
                Set("CARD_NO");
                _cardNo = value;
            }
        }

        [Field("REMARK", true)]
        public string Remark {
            get => _remark;
            set {
                Set("REMARK");
                _remark = value;
            }
        }

        [Field("STATUS", true)]
        public string Status {
            get => _status;
            set {
                Set("STATUS");
                _status = value;
            }
        }

        [Field("MESSAGE", true)]
        public string Message {
            get => _message;
            set {
                Set("MESSAGE");
                _message = value;
            }
        }

        [Field("DATE", true)]
        public DateTime? Date {
            get => _date;
            set {
                Set("DATE");
                _date = value;
            }
        }

        [Field("MODIFIED_DATE", true)]
        public DateTime? ModifiedDate {
            get => _modifiedDate;
            set {
                Set("MODIFIED_DATE");
                _modifiedDate = value;
            }
        }

        [Field("TIMEIN", true)]
        public TimeSpan? TimeIn {
            get => _timeIn;
            set {
                Set("TIMEIN");
                _timeIn = value;
            }
        }

        [Field("TIMEOUT", true)]
        public TimeSpan? TimeOut {
            get => _timeOut;
            set {
                Set("TIMEOUT");
                _timeOut = value;
            }
        }
    }
}
