// Stand-in for the Dictionary models package (GALREVAN.Dictionary.Models), which can't be had.
namespace GALREVAN.Dictionary.Models
{
    /// <summary>
    /// The body that creates or updates a system parameter.
    /// </summary>
    public class SysParamRequestModel
    {
        public string? Category { get; set; }

        public string? Key { get; set; }

        public string? Value { get; set; }
    }
}
