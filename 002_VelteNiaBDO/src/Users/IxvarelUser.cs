/*
 * Describes a user account with activity flags and identifiers. FullName joins the first and last
 * names with a space and trims the result, so a missing first name gives just the last name.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace VelteNia.BDO.Users
{
    [JsonObject]
    public class IxvarelUser : IUser
    {
        public bool IsActive { get; set; }
        public bool IsDefault { get; set; }

        [JsonIgnore]
        public string FullName => (this.FirstName + " " + this.LastName).Trim();

        public string UserId { get; set; }

        [Required]
        public string CAENumber { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }
    }
}
