/*
 * Data contract with one AcceptText string, serialised inside SettingItem.
 */
namespace Lorrerex.eSolution.Class
{
    [System.Runtime.Serialization.DataContractAttribute]
    public class eLeaveSettingItem
    {
        [System.Runtime.Serialization.DataMemberAttribute]
        public string AcceptText { get; set; }
    }
}
