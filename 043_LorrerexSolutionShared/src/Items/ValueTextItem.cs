/*
 * Serializable option made of a value, text and a DefaultValue flag. As a struct it is copied
 * whenever it is stored or read from a list.
 */
namespace Lorrerex.Solution.Shared.Items
{
    [System.Serializable()]
    public struct ValueTextItem
    {
        public string Value { get; set; }
        public string Text { get; set; }
        public bool DefaultValue { get; set; }
    }
}
