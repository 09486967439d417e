namespace GALREVAN.Framework.ServiceClient.Configs
{
    /// <summary>
    /// Address and credentials of a remote service, bound from configuration.
    /// </summary>
    public class BaseServiceSettings
    {
        public string ServiceBaseUrl { get; set; }
        public string APIKey { get; set; }
        public string BasicAuthKey { get; set; }
        public string PublicKey { get; set; }
    }
}
