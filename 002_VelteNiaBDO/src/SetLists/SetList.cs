/*
 * Describes a set list of works as a serializable entity. Id maps onto ProductId, so the key is
 * serialized only as Id. The constructor sets Source to "VelteNia" by default. Duration is
 * recomputed on every read as the sum of the works' durations, so it is 0 while Works is still the
 * initial empty list.
 */
using VelteNia.BDO.Users;
using VelteNia.BDO.Works;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;

namespace VelteNia.BDO.SetLists
{
    [JsonObject]
    public class SetList : EntityBase
    {
        public SetList()
        {
            this.Source = "VelteNia";
        }

        public override int? Id
        {
            get { return ProductId;}
            set { ProductId = value; }
        }

        [JsonIgnore]
        public int? ProductId { get; set; }

        [JsonIgnore]
        public IxvarelUser SubmitterUser { get; set; }

        // ReSharper disable once InconsistentNaming
        public string IXVARELProductNumber { get; set; }

        [Required]
        public string MainTitle { get; set; }

        [Required]
        public int? Duration => Works.Sum(w => w.Duration);

        public DateTime? Released { get; set; }

        public bool IsIntray { get; set; }

        [Required]
        public string Source { get; set; }

        public string Performer { get; set; }

        public override byte[] Concurrency { get; set; }

        public List<Work> Works { get; set; } = new List<Work>();

        public bool IsNew { get; set; }
    }
}
