// Stand-in for the maker's framework package (GALREVAN.Framework.ServiceClient), which can't be had.
namespace GALREVAN.Framework.ServiceClient.Configs
{
    /// <summary>
    /// Address and credentials of one service, bound from configuration by these property names.
    /// </summary>
    public class BaseServiceSettings
    {
        public string? ServiceBaseUrl { get; set; }

        public string? APIKey { get; set; }

        public string? BasicAuthKey { get; set; }

        public string? PublicKey { get; set; }
    }
}
