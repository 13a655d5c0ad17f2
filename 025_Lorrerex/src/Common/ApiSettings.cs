namespace Enterprise.PayrollApp.Common.Settings
{
    /// <summary>
    /// The API's settings section: how SQL credentials are obtained (SqlCredientialMode
    /// "DefaultAzureCredential" or keys), the module name, the two credential keys and the tenants.
    /// </summary>
    public class ApiSettings
    {
        public string SqlCredientialMode { get; set; }
        public string MODULE { get; set; }
        public string KEY1 { get; set; }
        public string KEY2 { get; set; }
        public List<TenantConfig> TenantConfig { get; set; } = new List<TenantConfig>();
    }

    public class TenantConfig
    {
        public string Id { get; set; }
    }
}
