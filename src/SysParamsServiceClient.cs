/*
 * Calls the system-parameter HTTP endpoints for a given application and maps each JSON reply into
 * response models. Every public method follows one path: BuildUrl puts the base URL of the
 * dictionary settings in front of a resource path, and BuildHttpClient rewrites the inherited
 * Client's default headers for that application. The request is then sent, the body is read as a
 * string and deserialized with Newtonsoft.Json, and a null result or null Data becomes null.
 * Per-application settings come from configuration keyed by the application id, with the injected
 * settings as fallback. Headers live on the instance's Client, so BuildHttpClient must run before
 * every send.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using GALREVAN.Dictionary.Models;
using GALREVAN.Dictionary.SysParams.Client.Configs;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.Framework.Configuration;
using GALREVAN.Framework.ServiceClient;

namespace GALREVAN.Dictionary.SysParams.Client
{
    public class SysParamsServiceClient : BaseServiceClient, ISysParamsServiceClient
    {
        /// <summary>
        /// Source of per-application settings, looked up with the application id string as key.
        /// </summary>
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Fallback used when configuration has no dictionary setting for the application; it also
        /// supplies the base URL.
        /// </summary>
        private readonly DictionaryServiceSettings _dictionarySettings;
        /// <summary>
        /// Fallback used when configuration has no sys-param setting for the application; it only
        /// affects auth headers.
        /// </summary>
        private readonly SysParamServiceSettings _sysParamServiceSettings;
        /// <summary>
        /// Appended directly after the base URL, so together they form the endpoint root, e.g. base
        /// + "/v1/sys-params/{id}".
        /// </summary>
        private string _resourcePath = "/v1/sys-params";

        /// <summary>
        /// The dictionary settings go to BaseServiceClient, which supplies the Client used by every
        /// request here.
        /// </summary>
        public SysParamsServiceClient(IConfiguration configuration,
            DictionaryServiceSettings dictionarySettings,
            SysParamServiceSettings sysParamServiceSettings) : base(dictionarySettings)
        {
            _configuration = configuration;
            _dictionarySettings = dictionarySettings;
            _sysParamServiceSettings = sysParamServiceSettings;
        }

        #region Method

        #region Methods: Query CRUD

        public async Task<ResponsePagination<SysParamModel>> GetSystemParameters(Guid applicationId, [FromQuery] int page = 1, [FromQuery] int size = 20)
        {
            var url = BuildUrl(applicationId, _resourcePath);
            // Page and size are written as given, with no range check, so page 2 and size 50 give
            // "?page=2&size=50".
            url = $"{url}?page={page}&size={size}";

            BuildHttpClient(applicationId);
            // The status code is not checked; an error reply's body is parsed the same way as a
            // success.
            var response = await Client.GetAsync(url);
            var responseBody = await response.Content.ReadAsStringAsync();

            var jsonResult = JsonConvert.DeserializeObject<ResponsePagination<SysParamModel>>(responseBody);

            // An empty body deserializes to null and returns null, while a body that is not valid
            // JSON throws instead.
            if (jsonResult is null || jsonResult.Data is null)
            {
                return null;
            }

            return jsonResult;
        }

        public async Task<ResponsePagination<SysParamModel>> GetSystemParameters(Guid applicationId, string category, [FromQuery] int page = 1, [FromQuery] int size = 20)
        {
            // The category is joined unescaped, so "mail" gives "/v1/sys-params/mail/params", and
            // a slash inside it adds path segments.
            var url = BuildUrl(applicationId, _resourcePath + "/" + category + "/params");
            url = $"{url}?page={page}&size={size}";

            BuildHttpClient(applicationId);
            var response = await Client.GetAsync(url);
            var responseBody = await response.Content.ReadAsStringAsync();

            var jsonResult = JsonConvert.DeserializeObject<ResponsePagination<SysParamModel>>(responseBody);

            if (jsonResult is null || jsonResult.Data is null)
            {
                return null;
            }

            return jsonResult;
        }

        public async Task<ResponseObject<SysParamModel>> FindSystemParameter(Guid applicationId, Guid paramId)
        {
            // The Guid formats with hyphens and no braces, which becomes the last path segment.
            var url = BuildUrl(applicationId, $"{_resourcePath}/{paramId}");
            BuildHttpClient(applicationId);
            var response = await Client.GetAsync(url);
            var responseBody = await response.Content.ReadAsStringAsync();

            var jsonResult = JsonConvert.DeserializeObject<ResponseObject<SysParamModel>>(responseBody);

            if (jsonResult is null || jsonResult.Data is null)
            {
                return null;
            }

            return jsonResult;
        }

        /// <summary>
        /// Sends the same by-key request as FindSystemParameterByKey; only the overload resolution
        /// differs.
        /// </summary>
        [Obsolete("Using method FindSystemParameterByKey instead.")]
        public async Task<ResponseObject<SysParamModel>> FindSystemParameter(Guid applicationId, string paramKey)
        {
            var url = BuildUrl(applicationId, _resourcePath + "/by-key/" + paramKey);
            BuildHttpClient(applicationId);
            var response = await Client.GetAsync(url);
            var responseBody = await response.Content.ReadAsStringAsync();

            var jsonResult = JsonConvert.DeserializeObject<ResponseObject<SysParamModel>>(responseBody);

            if (jsonResult is null || jsonResult.Data is null)
            {
                return null;
            }

            return jsonResult;
        }

        public async Task<ResponseObject<SysParamModel>> FindSystemParameterByKey(Guid applicationId, string paramKey)
        {
            // The key is joined unescaped, so characters such as '/', '?' or '#' change the path
            // or start a query.
            var url = BuildUrl(applicationId, _resourcePath + "/by-key/" + paramKey);
            BuildHttpClient(applicationId);
            var response = await Client.GetAsync(url);
            var responseBody = await response.Content.ReadAsStringAsync();

            var jsonResult = JsonConvert.DeserializeObject<ResponseObject<SysParamModel>>(responseBody);

            if (jsonResult is null || jsonResult.Data is null)
            {
                return null;
            }

            return jsonResult;
        }

        public async Task<ResponseObject<SysParamModel>> FindSystemParameterByValue(Guid applicationId, string paramValue)
        {
            // The value is joined unescaped into the path, with the same effect as the key lookup.
            var url = BuildUrl(applicationId, _resourcePath + "/by-value/" + paramValue);
            BuildHttpClient(applicationId);
            var response = await Client.GetAsync(url);
            var responseBody = await response.Content.ReadAsStringAsync();

            var jsonResult = JsonConvert.DeserializeObject<ResponseObject<SysParamModel>>(responseBody);

            if (jsonResult is null || jsonResult.Data is null)
            {
                return null;
            }

            return jsonResult;
        }

        public async Task<ResponseObject<SysParamModel>> CreateSystemParameter(Guid applicationId, SysParamRequestModel model)
        {
            var url = BuildUrl(applicationId, _resourcePath);
            BuildHttpClient(applicationId);

            // The body is the model serialized with default Newtonsoft settings and sent as UTF-8
            // JSON.
            var content = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");

            var response = await Client.PostAsync(url, content);
            var responseBody = await response.Content.ReadAsStringAsync();

            var jsonResult = JsonConvert.DeserializeObject<ResponseObject<SysParamModel>>(responseBody);

            if (jsonResult is null || jsonResult.Data is null)
            {
                return null;
            }

            return jsonResult;
        }

        public async Task<ResponseObject<SysParamModel>> UpdateSystemParameter(Guid applicationId, Guid paramId, SysParamRequestModel model)
        {
            var url = BuildUrl(applicationId, $"{_resourcePath}/{paramId}");
            BuildHttpClient(applicationId);

            var content = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");
            // The update uses PUT on the item's own URL, the same URL that lookup by id and delete
            // use.
            var response = await Client.PutAsync(url, content);
            var responseBody = await response.Content.ReadAsStringAsync();

            var jsonResult = JsonConvert.DeserializeObject<ResponseObject<SysParamModel>>(responseBody);

            if (jsonResult is null || jsonResult.Data is null)
            {
                return null;
            }

            return jsonResult;
        }

        public async Task<ResponseObject<ResponseDelete>> DeleteSystemParameter(Guid applicationId, Guid paramId)
        {
            var url = BuildUrl(applicationId, $"{_resourcePath}/{paramId}");
            BuildHttpClient(applicationId);

            // The delete sends no body; the id in the path selects the item.
            var response = await Client.DeleteAsync(url);
            var responseBody = await response.Content.ReadAsStringAsync();

            var jsonResult = JsonConvert.DeserializeObject<ResponseObject<ResponseDelete>>(responseBody);

            if (jsonResult is null || jsonResult.Data is null)
            {
                return null;
            }

            return jsonResult;
        }

        public async Task<ResponseDeleteMulti> DeleteManySystemParameter(Guid applicationId, Guid[] deleteIds)
        {
            // The bulk delete is a POST with a body, not a DELETE, and its body is the bare JSON
            // array of ids.
            var url = BuildUrl(applicationId, _resourcePath + "/delete/many");
            BuildHttpClient(applicationId);

            var content = new StringContent(JsonConvert.SerializeObject(deleteIds), Encoding.UTF8, "application/json");

            var response = await Client.PostAsync(url, content);
            var responseBody = await response.Content.ReadAsStringAsync();

            var jsonResult = JsonConvert.DeserializeObject<ResponseDeleteMulti>(responseBody);

            // Only the outer null is checked, because this type has no Data wrapper.
            if (jsonResult is null)
            {
                return null;
            }

            return jsonResult;
        }

        #endregion

        #region Methods: Supporting

        /// <summary>
        /// Sets the per-application header and exactly one auth scheme on the shared Client before
        /// each request.
        /// </summary>
        protected virtual void BuildHttpClient(Guid applicationId)
        {
            var defaultSetting = GetDictionarySettings(applicationId);
            var sysParamSetting = GetSysParamServiceSettings(applicationId);

            // Removing before adding replaces the value; Add alone would attach a second value
            // next to the previous application's id.
            Client.DefaultRequestHeaders.Remove("X-ApplicationId");
            Client.DefaultRequestHeaders.Add("X-ApplicationId", applicationId.ToString());

            // Sys-param auth is used only when its setting has a non-empty ServiceBaseUrl;
            // otherwise the dictionary setting's keys apply, although the URL always comes from
            // the dictionary setting.
            if (sysParamSetting != null && !string.IsNullOrEmpty(sysParamSetting.ServiceBaseUrl))
            {
                // Clearing comes before the key checks, so if no key is set the request goes out
                // with no auth header rather than a stale one.
                Client.DefaultRequestHeaders.Remove("Authorization");
                Client.DefaultRequestHeaders.Remove("X-PublicKey");
                // The precedence is APIKey, then BasicAuthKey, then PublicKey; the first non-empty
                // one wins and the rest are ignored.
                if (!string.IsNullOrEmpty(sysParamSetting.APIKey))
                {
                    // The key is sent as the whole Authorization value, with no scheme prefix
                    // added.
                    Client.DefaultRequestHeaders.Add("Authorization", sysParamSetting.APIKey);
                }
                else if (!string.IsNullOrEmpty(sysParamSetting.BasicAuthKey))
                {
                    Client.DefaultRequestHeaders.Add("Authorization", sysParamSetting.BasicAuthKey);
                }
                else if (!string.IsNullOrEmpty(sysParamSetting.PublicKey))
                {
                    Client.DefaultRequestHeaders.Add("X-PublicKey", sysParamSetting.PublicKey);
                    // A public key is sent twice: raw in X-PublicKey and with a "Bearer " prefix
                    // in Authorization.
                    Client.DefaultRequestHeaders.Add("Authorization", "Bearer " + sysParamSetting.PublicKey);
                }
            }
            else
            {
                Client.DefaultRequestHeaders.Remove("Authorization");
                Client.DefaultRequestHeaders.Remove("X-PublicKey");
                // The same precedence as above, read from the dictionary setting.
                if (!string.IsNullOrEmpty(defaultSetting.APIKey))
                {
                    Client.DefaultRequestHeaders.Add("Authorization", defaultSetting.APIKey);
                }
                else if (!string.IsNullOrEmpty(defaultSetting.BasicAuthKey))
                {
                    Client.DefaultRequestHeaders.Add("Authorization", defaultSetting.BasicAuthKey);
                }
                else if (!string.IsNullOrEmpty(defaultSetting.PublicKey))
                {
                    Client.DefaultRequestHeaders.Add("X-PublicKey", defaultSetting.PublicKey);
                    Client.DefaultRequestHeaders.Add("Authorization", "Bearer " + defaultSetting.PublicKey);
                }
            }
        }

        /// <summary>
        /// Always builds from the dictionary settings, even when the sys-param setting has its own
        /// ServiceBaseUrl.
        /// </summary>
        protected virtual string BuildUrl(Guid applicationId, string url)
        {
            var dictionarySettings = GetDictionarySettings(applicationId);
            // A plain concatenation with no separator handling, so a base URL ending in '/' yields
            // "//v1/sys-params".
            return dictionarySettings.ServiceBaseUrl + url;
        }

        protected virtual DictionaryServiceSettings? GetDictionarySettings(Guid applicationId)
        {
            // A per-application entry takes priority; a null result falls back to the injected
            // default.
            var settings = _configuration.GetSetting<DictionaryServiceSettings>(applicationId.ToString());
            if (settings is null)
            {
                return _dictionarySettings;
            }
            return settings;
        }

        protected virtual SysParamServiceSettings? GetSysParamServiceSettings(Guid applicationId)
        {
            // The same lookup and fallback as GetDictionarySettings, for the sys-param settings
            // type.
            var settings = _configuration.GetSetting<SysParamServiceSettings>(applicationId.ToString());
            if (settings is null)
            {
                return _sysParamServiceSettings;
            }
            return settings;
        }

        #endregion

        #endregion
    }
}
