// Stand-in for the Dictionary models package (GALREVAN.Dictionary.Models), which can't be had.
using System;

namespace GALREVAN.Dictionary.Models
{
    /// <summary>
    /// A system parameter as the Dictionary service returns it.
    /// </summary>
    public class SysParamModel
    {
        public Guid Id { get; set; }

        public string? Category { get; set; }

        public string? Key { get; set; }

        public string? Value { get; set; }
    }
}
