/*
 * Plain holder of nine string settings with public get and set; nothing here parses or checks
 * them, so each stays null until assigned.
 */
namespace Lorrerex.Engine.Leave.Class
{
    public class ConfigItem
    {
        public string ConnectionType { get; set; }
        public string ADSignOn { get; set; }
        public string AdvServerMode { get; set; }
        public string AdvDBRoot { get; set; }
        public string PromptDebugInfo { get; set; }
        public string DebugFilePath { get; set; }
        public string ExcludeCompany { get; set; }
        public string SettingCompany { get; set; }
        public string SqlDatabase { get; set; }
    }
}
