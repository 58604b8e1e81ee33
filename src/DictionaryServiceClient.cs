using System.Threading.Tasks;
using System;
using GALREVAN.Dictionary.SysParams.Client.Configs;
using Newtonsoft.Json;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.Dictionary.Models;

namespace GALREVAN.Dictionary.SysParams.Client
{
    /// <summary>
    /// implementation for <see cref="IDictionaryServiceClient"/> interface
    /// </summary>
    public class DictionaryServiceClient : Framework.ServiceClient.BaseServiceClient, IDictionaryServiceClient
    {
        /// <summary>
        /// declare Dictionary Service Settings
        /// </summary>
        readonly DictionaryServiceSettings _settings;

        /// <summary>
        /// instantiate dictionary service client
        /// </summary>
        /// <param name="settings"></param>
        public DictionaryServiceClient(DictionaryServiceSettings settings)
            : base(settings)
            => _settings = settings;

        /// <summary>
        /// get system parameters by key
        /// </summary>
        /// <param name="applicationId">Application Id</param>
        /// <param name="paramKey">Parameter Key</param>
        /// <returns><see cref="SysParamModel"/></returns>
        public async Task<ResponseObject<SysParamModel>> GetSystemParameter(Guid applicationId, string paramKey)
        {
            // The result must be an absolute address, since the Uri constructor throws on a
            // relative string.
            var url = new Uri($"{_settings.ServiceBaseUrl}/v1/sys-params/by-key/{paramKey}");
            BuildHttpClient(applicationId, _settings);
            var responseMessage = await Client.GetAsync(url);
            var responseJson = await responseMessage.Content.ReadAsStringAsync();
            // The body is parsed whatever the status code, so every answer is read as the same
            // response shape.
            return JsonConvert.DeserializeObject<ResponseObject<SysParamModel>>(responseJson);
        }

        /// <summary>
        /// build Http Client with application Id and public key
        /// </summary>
        /// <param name="applicationId"></param>
        /// <param name="settings"></param>
        void BuildHttpClient(Guid applicationId, DictionaryServiceSettings settings)
        {
            // Headers are removed before being added because DefaultRequestHeaders keeps every
            // value added, so repeated calls would otherwise stack several application ids on
            // later requests.
            Client.DefaultRequestHeaders.Remove("X-ApplicationId");
            Client.DefaultRequestHeaders.Add("X-ApplicationId", applicationId.ToString());

            // The bearer key is set again on every call, together with the application id, because
            // these headers live on the shared client rather than on a single request.
            Client.DefaultRequestHeaders.Remove("Authorization");
            Client.DefaultRequestHeaders.Add("Authorization", $"Bearer {settings.PublicKey}");
        }
    }
}
