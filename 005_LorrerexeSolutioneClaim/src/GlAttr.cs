using System;
namespace Lorrerex.eSolution.eClaim
{
    /// <summary>
    /// Names the client whose general-ledger export a class is (as BfAttr names a bank file format).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class GlAttrAttribute : Attribute
    {
        public string Name { get; set; }
        public GlAttrAttribute(string attribute) { Name = attribute; }
    }
}
