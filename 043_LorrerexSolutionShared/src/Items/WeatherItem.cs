/*
 * Weather reading kept entirely as strings, temperatures included, so any numeric use needs
 * parsing first. RawData is one more string alongside them.
 */
namespace Lorrerex.Solution.Shared.Items
{
    public class WeatherItem
    {
        public string Temperature { get; set; }
        public string MinTemperature { get; set; }
        public string MaxTemperature { get; set; }
        public string MainDescription { get; set; }
        public string Description { get; set; }
        public string RawData { get; set; }
        public string Icon { get; set; }
    }
}
