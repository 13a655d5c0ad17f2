/*
 * Maps one location record to table columns through Field attributes, and the default constructor
 * hands the table name and key column to BaseEntity. Every mapped setter except Id records its
 * column through Set before storing, so the base class's change tracking sees assignments to the
 * other nine properties only.
 */
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.TimeSheet.Entities
{
    /// <summary>
    /// Row of BRIRENEX_LOCATION. Each mapped setter calls Set with its column name before storing the
    /// value, so the base class can tell which columns were changed.
    /// </summary>
    public class LocationEntity : BaseEntity
    {
        #region Constructors

        private const string _table = "BRIRENEX_LOCATION";
        private const string _key = "ID";

        public LocationEntity()
            : base("BRIRENEX_LOCATION", "ID")
        {
        }

        #endregion

        #region Variables

        /// <summary>
        /// The string fields for Ssid, Location and Category start empty, so a fresh entity reads
        /// back "" for them. FileName and JobNo have no initializer and start null.
        /// </summary>
        private string _ssid = string.Empty;
        private string _location = string.Empty;
        private double? _longitude;
        private double? _latitude;
        private string _category = string.Empty;
        private double? _distance;
        private string _fileName;
        private byte[] _image;
        private string _jobNo;

        #endregion

        #region Public Properties

        /// <summary>
        /// Id is an auto-property and never calls Set, so assigning it does not record the ID
        /// column as changed the way the other setters do.
        /// </summary>
        [Field("ID", true)]
        public int? Id
        {
            get; set;
        }
        [Field("SSID", true)]
        public string Ssid { get { return _ssid; } set { Set("SSID"); _ssid = value; } }
        [Field("LOCATION", true)]
        public string Location { get { return _location; } set { Set("LOCATION"); _location = value; } }
        [Field("LONGITUDE", true)]
        public double? Longitude { get { return _longitude; } set { Set("LONGITUDE"); _longitude = value; } }
        [Field("LATITUDE", true)]
        public double? Latitude { get { return _latitude; } set { Set("LATITUDE"); _latitude = value; } }
        [Field("CATEGORY", true)]
        public string Category { get { return _category; } set { Set("CATEGORY"); _category = value; } }
        [Field("DISTANCE", true)]
        public double? Distance { get { return _distance; } set { Set("DISTANCE"); _distance = value; } }
        [Field("FILE_NAME", true)]
        public string FileName { get { return _fileName; } set { Set("FILE_NAME"); _fileName = value; } }
        /// <summary>
        /// QrImage keeps the array reference it is given rather than a copy, so later changes to
        /// that array show through the entity.
        /// </summary>
        [Field("QR_IMAGE", true)]
        public byte[] QrImage { get { return _image; } set { Set("QR_IMAGE"); _image = value; } }
        [Field("JOB_NO", true)]
        public string JobNo { get { return _jobNo; } set { Set("JOB_NO"); _jobNo = value; } }

        #endregion
    }
}
