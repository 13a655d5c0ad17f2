/*
 * Names the client that a bank file class is selected for, by BankFileProvider.
 */
using System;
namespace Lorrerex.eSolution.eClaim
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BfAttr :Attribute
    {
        public string Name { get; set; }
        public BfAttr(string attribute) { Name = attribute; }
    }
}
