// Stand-in for the maker's framework package (GALREVAN.Framework.ServiceClient), which can't be had.
using System.Net.Http;
using GALREVAN.Framework.ServiceClient.Configs;

namespace GALREVAN.Framework.ServiceClient
{
    /// <summary>
    /// Holds the HttpClient of a service client; subclasses send absolute URLs and set its default
    /// headers themselves, so the settings are not read here.
    /// </summary>
    public abstract class BaseServiceClient
    {
        protected BaseServiceClient(BaseServiceSettings settings)
        {
        }

        protected HttpClient Client { get; } = new HttpClient();
    }
}
