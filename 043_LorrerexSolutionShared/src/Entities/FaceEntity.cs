/*
 * Maps one row of the BRIRENEX_FACE table, keyed by ID, to an object. The constructor hands the
 * table and key names to BaseEntity. Every mapped property setter except Id passes its column name
 * to Set before storing the new value.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    public class FaceEntity : BaseEntity
    {
        #region ---------- 欄位及屬性 ----------
        public const string _table = "BRIRENEX_FACE";
        private const string _key = "ID";
        /// <summary>
        /// Id is an auto-property, so assigning it makes no Set call, unlike the other mapped
        /// columns.
        /// </summary>
        [FieldAttribute("ID", true)]
        public Nullable<Int32> Id { get; set; }
        private string _empNo = string.Empty;
        [FieldAttribute("EMP_NO", true)]
        public string EmpNo
        {
            get { return _empNo; }
            set
            {
                // Set gets the column name on every assignment, even when the value is unchanged.
                Set("EMP_NO");
                _empNo = value;
            }
        }
        /// <summary>
        /// Starts null, and the setter keeps the array reference it is given.
        /// </summary>
        private Byte[] _data = null;
        [FieldAttribute("DATA", true)]
        public Byte[] Data
        {
            get { return _data; }
            set
            {
                Set("DATA");
                _data = value;
            }
        }
        private bool _active = false;
        [FieldAttribute("ACTIVE", true)]
        public bool Active
        {
            get { return _active; }
            set
            {
                Set("ACTIVE");
                _active = value;
            }
        }
        private Byte[] _photo = null;
        [FieldAttribute("PHOTO", true)]
        public Byte[] Photo
        {
            get { return _photo; }
            set
            {
                Set("PHOTO");
                _photo = value;
            }
        }
        #endregion

        #region ---------- 建構子 ----------
        public FaceEntity()
            : base(_table, _key)
        {
        }
        #endregion

    }
}
