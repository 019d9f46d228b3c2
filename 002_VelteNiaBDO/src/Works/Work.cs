using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;

namespace VelteNia.BDO.Works
{
    [JsonObject]
    public class Work
    {
        public int? ProductId { get; set; }

        // ReSharper disable once InconsistentNaming
        public string IXVARELWorkNumber { get; set; }

        /// <summary>
        /// Duration is summed into SetList.Duration, so all works must share its unit.
        /// </summary>
        [Required]
        public int Duration { get; set; }

        [Required]
        public int WorkCode { get; set; }

        [Required]
        public bool IntrayWork { get; set; }

        /// <summary>
        /// Required attributes only take effect when DataAnnotations validation is run.
        /// </summary>
        [Required]
        public string Title { get; set; }

        public string Composers { get; set; }

        public string Performers { get; set; }

        /// <summary>
        /// A work with no blank-free IXVAREL work number counts as a cover.
        /// </summary>
        [JsonIgnore]
        public bool IsCover => String.IsNullOrWhiteSpace(this.IXVARELWorkNumber);
    }
}
