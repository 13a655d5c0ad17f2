/*
 * Value type holding latitude and longitude as text, plus an integer distance.
 */
namespace Lorrerex.Solution.TimeSheet.Items
{
    public struct MapItem
    {
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public int Distance { get; set; }
    }
}
