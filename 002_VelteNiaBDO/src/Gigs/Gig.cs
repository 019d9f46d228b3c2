/*
 * A JSON-mapped gig record whose Id is the same value as ProductPerfID, with display strings
 * derived from Status and the reject reason. A new gig is pending, dated today, has an empty Venue
 * and counts as an in-tray product; only pending gigs report as editable. Each deserialization
 * pushes a JSON copy of the gig onto a private stack. ResetChanges restores the gig from the top
 * copy and PopSnapshot throws that copy away, so edits can be undone back to the last state read.
 */
using VelteNia.BDO.SetLists;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using VelteNia.BDO.Users;
using VelteNia.Resources;

namespace VelteNia.BDO.Gigs
{
    [JsonObject]
    public class Gig : EntityBase
    {
        private int _submitterIP;
        private DateTime _perfDate;
        private int _venueId;
        private Venue _venue;
        private string _ixvarelSetListNumber;
        private string _performingAs;
        private GigStatus _status;
        private DateTime _lastModifiedDate;
        private int? _processedBatch;
        private byte[] _concurrency;
        private bool _intrayProduct;
        private SetList _setList;
        private string _rejectReasonOrShortName;
        private int _performanceTypeTypeNo;
        private GigPerformanceType _performanceType;
        /// <summary>
        /// Each entry is the whole gig serialized to JSON. The field is private, so Newtonsoft does
        /// not write it by default and snapshots never contain earlier snapshots.
        /// </summary>
        private readonly Stack<string> _snapshots = new Stack<string>();

        public Gig()
        {
            // Only the date part is kept, so a new gig is dated at local midnight of the current
            // day.
            PerfDate = DateTime.Now.Date;
            Venue = new Venue();
            Status = GigStatus.Pending;
            IntrayProduct = true;
            Promoter = null;
        }

        /// <summary>
        /// Id has no storage of its own: setting Id sets ProductPerfID and reading one reads the
        /// other.
        /// </summary>
        public override int? Id
        {
            get => ProductPerfID;
            set => ProductPerfID = value;
        }

        public int SubmitterIP
        {
            get => _submitterIP;
            set => _submitterIP = value;
        }

        [Required]
        public DateTime PerfDate
        {
            get => _perfDate;
            set => _perfDate = value;
        }

        public int VenueId
        {
            get => _venueId;
            set => _venueId = value;
        }

        public Venue Venue
        {
            get => _venue;
            set => _venue = value;
        }

        public string IXVARELSetListNumber
        {
            get => _ixvarelSetListNumber;
            set => _ixvarelSetListNumber = value;
        }

        [Required]
        public string PerformingAs
        {
            get => _performingAs;
            set => _performingAs = value;
        }

        public GigStatus Status
        {
            get => _status;
            set => _status = value;
        }

        public DateTime LastModifiedDate
        {
            get => _lastModifiedDate;
            set => _lastModifiedDate = value;
        }

        public int? ProcessedBatch
        {
            get => _processedBatch;
            set => _processedBatch = value;
        }

        public override byte[] Concurrency
        {
            get => _concurrency;
            set => _concurrency = value;
        }

        [Required]
        public bool IntrayProduct
        {
            get => _intrayProduct;
            set => _intrayProduct = value;
        }

        public SetList SetList
        {
            get => _setList;
            set => _setList = value;
        }

        public string RejectReasonOrShortName
        {
            get => _rejectReasonOrShortName;
            set => _rejectReasonOrShortName = value;
        }

        public int PerformanceTypeTypeNo
        {
            get => _performanceTypeTypeNo;
            set => _performanceTypeTypeNo = value;
        }

        public GigPerformanceType PerformanceType
        {
            get => _performanceType;
            set => _performanceType = value;
        }

        [JsonIgnore]
        public bool HasRejectReasonOrShortName => !string.IsNullOrEmpty(RejectReasonOrShortName);
        [JsonIgnore]
        public string PerfDateString => PerfDate.ToString(Localized.DateFormat());

        [JsonIgnore]
        public string Promoter { get; set; }

        public string PromotorEventUri { get; set; }

        [JsonIgnore]
        public string StatusString => Status.ToFriendlyString();

        [JsonIgnore]
        public string StatusAndRejectReasonString => GetStatusAndRejectReasonString();

        private string GetStatusAndRejectReasonString()
        {
            // With a reason, the result is the status text, the localized separator and the
            // reason, joined with nothing in between. Without a reason it is just the status text.
            var s = StatusString;
            if (HasRejectReasonOrShortName)
            {
                s = $"{s}{Localized.StatusSeparator()}{RejectReasonOrShortName}";
            }
            return s;
        }

        [JsonIgnore]
        public int? ProductPerfID { get; set; }

        [JsonIgnore]
        public IxvarelUser SubmitterUser { get; set; }

        /// <summary>
        /// Every status other than Pending, including Rejected, makes the gig read-only to callers
        /// that check this.
        /// </summary>
        [JsonIgnore]
        public bool IsEditable => Status == GigStatus.Pending;

        /// <summary>
        /// A gig read from JSON keeps that state as its snapshot, so a form can undo its edits.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Only members the serializer writes go into a snapshot. Members marked JsonIgnore,
            // such as Promoter and SubmitterUser, are not saved here and so are not restored by
            // ResetChanges.
            _snapshots.Push(JsonConvert.SerializeObject(this));
        }

        /// <summary>
        /// Puts back the state of the latest snapshot; with none kept the gig stays as it is. Set
        /// lists are read apart from their gig, so a snapshot without one keeps the current set
        /// list.
        /// </summary>
        public void ResetChanges()
        {
            if (_snapshots.Count > 0)
            {
                var setList = SetList;
                // Peek rather than Pop keeps the snapshot, so later resets can return to it again.
                // Replace makes nested objects such as Venue be built fresh from the JSON instead
                // of merged into the edited ones.
                JsonConvert.PopulateObject(_snapshots.Peek(), this, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
                // Populating counts as reading JSON too, which pushed the same state again.
                _snapshots.Pop();
                SetList = SetList ?? setList;
            }
        }

        /// <summary>
        /// Drops the latest snapshot, if any.
        /// </summary>
        public void PopSnapshot()
        {
            if (_snapshots.Count > 0)
            {
                _snapshots.Pop();
            }
        }

        [JsonIgnore]
        public string StatusColorHex
        {
            get
            {
                // Every colour comes from localized resources. A status with no case here gets the
                // NoFilter colour.
                switch (Status)
                {
                    case GigStatus.InProgress:
                        return Localized.Color_InProgress();

                    case GigStatus.InvoicedLiveEvent:
                        return Localized.Color_InvoicedLiveEvent();

                    case GigStatus.NoFilter:
                        return Localized.Color_NoFilter();

                    case GigStatus.NonRepublicOfIrelandEvent:
                        return Localized.Color_NonRepublicOfIrelandEvent();

                    case GigStatus.Paid:
                        return Localized.Color_Paid();

                    case GigStatus.Pending:
                        return Localized.Color_Pending();

                    case GigStatus.Rejected:
                        return Localized.Color_Rejected();

                    case GigStatus.Processed:
                        return Localized.Color_Processed();

                    default:
                        return Localized.Color_NoFilter();
                }
            }
        }
    }
}
