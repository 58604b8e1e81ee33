// Stand-in for the maker's framework package (GALREVAN.Framework.ApiUtils), which can't be had.
using System;
using System.Collections.Generic;

namespace GALREVAN.Framework.ApiUtils.Responses
{
    /// <summary>
    /// The answer to a delete of many: the ids that were deleted.
    /// </summary>
    public class ResponseDeleteMulti
    {
        public List<Guid>? Ids { get; set; }
    }
}
