// Stand-in for the Dictionary service, which can't be had: the /v1/sys-params routes that the
// client calls, kept in memory per application (the X-ApplicationId header).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using GALREVAN.Dictionary.Models;
using GALREVAN.Framework.ApiUtils.Responses;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace DictionaryService
{
    /// <summary>
    /// Maps the sys-params routes; each call gets its own empty store.
    /// </summary>
    public static class SysParamsRoutes
    {
        public static void MapSysParams(this IEndpointRouteBuilder app)
        {
            var store = new ConcurrentDictionary<string, List<SysParamModel>>();

            // Runs an action on the calling application's parameters, under their lock.
            IResult With(HttpRequest request, Func<List<SysParamModel>, IResult> action)
            {
                var items = store.GetOrAdd(request.Headers["X-ApplicationId"].ToString(), _ => new List<SysParamModel>());
                lock (items)
                {
                    return action(items);
                }
            }

            IResult Found(SysParamModel? item) => item is null
                ? Results.NotFound(new ResponseObject<SysParamModel>())
                : Results.Ok(new ResponseObject<SysParamModel> { Data = item });

            IResult Page(IEnumerable<SysParamModel> items, int page, int size)
                => Results.Ok(new ResponsePagination<SysParamModel> { Data = items.Skip((page - 1) * size).Take(size).ToList() });

            var group = app.MapGroup("/v1/sys-params");
            group.MapGet("", (HttpRequest request, int page, int size)
                => With(request, items => Page(items, page, size)));
            group.MapGet("{category}/params", (HttpRequest request, string category, int page, int size)
                => With(request, items => Page(items.Where(p => p.Category == category), page, size)));
            group.MapGet("{id:guid}", (HttpRequest request, Guid id)
                => With(request, items => Found(items.Find(p => p.Id == id))));
            group.MapGet("by-key/{key}", (HttpRequest request, string key)
                => With(request, items => Found(items.Find(p => p.Key == key))));
            group.MapGet("by-value/{value}", (HttpRequest request, string value)
                => With(request, items => Found(items.Find(p => p.Value == value))));
            group.MapPost("", (HttpRequest request, SysParamRequestModel model) => With(request, items =>
            {
                var item = new SysParamModel { Id = Guid.NewGuid(), Category = model.Category, Key = model.Key, Value = model.Value };
                items.Add(item);
                return Found(item);
            }));
            group.MapPut("{id:guid}", (HttpRequest request, Guid id, SysParamRequestModel model) => With(request, items =>
            {
                var item = items.Find(p => p.Id == id);
                if (item is not null)
                {
                    item.Category = model.Category;
                    item.Key = model.Key;
                    item.Value = model.Value;
                }
                return Found(item);
            }));
            group.MapDelete("{id:guid}", (HttpRequest request, Guid id) => With(request, items => items.RemoveAll(p => p.Id == id) == 0
                ? Results.NotFound(new ResponseObject<ResponseDelete>())
                : Results.Ok(new ResponseObject<ResponseDelete> { Data = new ResponseDelete { Id = id } })));
            group.MapPost("delete/many", (HttpRequest request, Guid[] ids) => With(request, items
                => Results.Ok(new ResponseDeleteMulti { Ids = ids.Where(id => items.RemoveAll(p => p.Id == id) > 0).ToList() })));
        }
    }
}
