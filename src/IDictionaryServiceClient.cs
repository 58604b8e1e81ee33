using System;
using System.Threading.Tasks;
using GALREVAN.Dictionary.Models;
using GALREVAN.Framework.ApiUtils.Responses;

namespace GALREVAN.Dictionary.SysParams.Client
{
    /// <summary>
    /// service client interface for Dictionary.
    /// </summary>
    public interface IDictionaryServiceClient
    {
        /// <summary>
        /// interface for getting system parameters by using parameter key
        /// </summary>
        /// <param name="applicationId">Application Id</param>
        /// <param name="paramKey">Parameter Key</param>
        /// <returns><see cref="SysParamModel"/></returns>
        Task<ResponseObject<SysParamModel>> GetSystemParameter(Guid applicationId, string paramKey);
    }
}
