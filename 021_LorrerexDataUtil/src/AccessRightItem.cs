using System;

namespace Lorrerex.DataUtil
{
    /// <summary>One module's access right, as AccessRightLst holds it.</summary>
    [Serializable]
    public class AccessRightItem
    {
        public string ModuleID;
        public string SubModuleID;
        public bool CanEdit;
        public bool CanDelete;
    }
}
