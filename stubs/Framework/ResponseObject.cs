// Stand-in for the maker's framework package (GALREVAN.Framework.ApiUtils), which can't be had.

namespace GALREVAN.Framework.ApiUtils.Responses
{
    /// <summary>
    /// A single-item answer of the service; Data is null when nothing matched.
    /// </summary>
    public class ResponseObject<T>
    {
        public T? Data { get; set; }
    }
}
