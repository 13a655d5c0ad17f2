/*
 * Maps a row of the user access profile table, with setters that report each change to the base
 * entity by column name.
 */
using Lorrerex.Data;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities {

    /// <summary>
    /// UserProfileEntity - access control profile configuration per module.
    /// </summary>
    public class UserProfileEntity : BaseEntity {

        private const string _table = "USER_ACCESS_PROFILE";
        private const string _key = "ID";
        private string _userId = string.Empty;
        private string _moduleAdmin = string.Empty;

        public UserProfileEntity() : base(_table, _key) { }

        [Field("USERID", true, "")]
        public string UserId {
            get => this._userId;
            set {
                // Runs on every assignment without comparing to the old value, so reassigning the
                // same value still reports the column.
                base.Set("USERID");
                this._userId = value;
            }
        }

        [Field("MODULE_ADMIN", true, "")]
        public string ModuleAdmin {
            get => this._moduleAdmin;
            set {
                // Uses the same column name as the Field attribute above.
                base.Set("MODULE_ADMIN");
                this._moduleAdmin = value;
            }
        }
    }
}
