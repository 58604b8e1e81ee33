// Stand-in for the maker's framework package (GALREVAN.Framework.ApiUtils), which can't be had.
using System;

namespace GALREVAN.Framework.ApiUtils.Responses
{
    /// <summary>
    /// The answer to a delete: the id that was deleted.
    /// </summary>
    public class ResponseDelete
    {
        public Guid Id { get; set; }
    }
}
