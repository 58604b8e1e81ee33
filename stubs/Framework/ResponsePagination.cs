// Stand-in for the maker's framework package (GALREVAN.Framework.ApiUtils), which can't be had.
using System.Collections.Generic;

namespace GALREVAN.Framework.ApiUtils.Responses
{
    /// <summary>
    /// A paged answer of the service; Data holds the items of the page.
    /// </summary>
    public class ResponsePagination<T>
    {
        public List<T>? Data { get; set; }
    }
}
