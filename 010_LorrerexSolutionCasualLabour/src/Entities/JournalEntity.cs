/*
 * Maps CL_JOURNAL rows, keyed by ID, each pairing a card number and a location with a status and a
 * timestamp. The constructor gives the base entity its table and key. Each property except Id
 * calls Set with its column before storing the value.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.CasualLabour.Entities
{
    public class JournalEntity : BaseEntity
    {
        #region Declarations
        const string _table = "CL_JOURNAL";
        const string _key = "ID";

        string _cardNo;
        string _location;
        string _status;
        DateTime? _dateTime;
        #endregion

        #region Constructor

        public JournalEntity() : base(_table, _key) { }

        #endregion

        #region Properties

        /// <summary>
        /// An auto-property; setting it bypasses Set.
        /// </summary>
        [Field("ID", true)]
        public int? Id { get; set; }

        [Field("CARD_NO", true)]
        public string CardNo
        {
            get
            {
                return _cardNo;
            }
            set
            {
                Set("CARD_NO");
                _cardNo = value;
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
        /// Because this property is named DateTime, the bare name DateTime in an expression inside
        /// this class refers to it rather than to System.DateTime. Write System.DateTime to reach
        /// the type's static members.
        /// </summary>
        [Field("DATE_TIME", true)]
        public DateTime? DateTime
        {
            get
            {
                return _dateTime;
            }
            set
            {
                Set("DATE_TIME");
                _dateTime = value;
            }
        }
        #endregion
    }
}
