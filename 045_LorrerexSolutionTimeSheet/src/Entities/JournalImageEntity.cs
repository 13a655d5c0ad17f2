/*
 * Maps one row of BRIRENEX_JOURNAL_IMAGE, keyed by ID, holding a byte-array image and its file
 * name. Both start null, unlike the string columns of the other entities here, which start empty.
 */
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.TimeSheet.Entities
{
    public class JournalImageEntity : BaseEntity
    {
        const string _table = "BRIRENEX_JOURNAL_IMAGE";
        const string _key = "ID";

        public JournalImageEntity() : base(_table, _key) { }

        [Field("ID", true)]
        public int? Id { get; set; }

        byte[] _image = null;
        [Field("IMAGE", true)]
        public byte[] Image { get { return _image; } set { Set("IMAGE"); _image = value; } }

        string _fileName = null;
        [Field("FILE_NAME", true)]
        public string FileName { get { return _fileName; } set { Set("FILE_NAME"); _fileName = value; } }
    }
}
