/*
 * Defines the operations on one application's system parameters: paged listing, lookup by id, key
 * or value, create, update, and single or bulk delete. Every call takes the application id first,
 * and the implementation uses it to pick settings and headers. The implementation in this document
 * returns null rather than a wrapper when the reply has no data.
 */
using GALREVAN.Dictionary.Models;
using GALREVAN.Framework.ApiUtils.Responses;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Threading.Tasks;

namespace GALREVAN.Dictionary.SysParams.Client
{
    public interface ISysParamsServiceClient
    {
        /// <summary>
        /// Pages through all parameters; page and size default to 1 and 20.
        /// </summary>
        Task<ResponsePagination<SysParamModel>> GetSystemParameters(Guid applicationId, [FromQuery] int page = 1, [FromQuery] int size = 20);

        /// <summary>
        /// Same paging, limited to the parameters of one category.
        /// </summary>
        Task<ResponsePagination<SysParamModel>> GetSystemParameters(Guid applicationId, string category, [FromQuery] int page = 1, [FromQuery] int size = 20);

        Task<ResponseObject<SysParamModel>> FindSystemParameter(Guid applicationId, Guid paramId);

        /// <summary>
        /// Using method "FindSystemParameterByKey" instead. This  method it will cause ambiguity errors
        /// </summary>
        Task<ResponseObject<SysParamModel>> FindSystemParameter(Guid applicationId, string paramKey);

        Task<ResponseObject<SysParamModel>> FindSystemParameterByKey(Guid applicationId, string paramKey);

        Task<ResponseObject<SysParamModel>> FindSystemParameterByValue(Guid applicationId, string paramValue);

        Task<ResponseObject<SysParamModel>> CreateSystemParameter(Guid applicationId, SysParamRequestModel model);

        Task<ResponseObject<SysParamModel>> UpdateSystemParameter(Guid applicationId, Guid paramId, SysParamRequestModel model);

        Task<ResponseObject<ResponseDelete>> DeleteSystemParameter(Guid applicationId, Guid paramId);

        /// <summary>
        /// Deletes every listed id in one request and returns a bulk result that has no Data
        /// wrapper.
        /// </summary>
        Task<ResponseDeleteMulti> DeleteManySystemParameter(Guid applicationId, Guid[] deleteIds);
    }
}
