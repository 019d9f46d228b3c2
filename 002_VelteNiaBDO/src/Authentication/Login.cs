/*
 * Carries sign-in credentials as a JSON object: a username with either a password, or a CAE number
 * and authentication token. Each value is set through a constructor or a property. The Has*
 * properties test for non-blank values, and HasMissingValues combines two of them.
 */
using System;
using Newtonsoft.Json;

namespace VelteNia.BDO.Authentication
{
    [JsonObject]
    public class Login
    {
        /// <summary>
        /// Leaves every string null, so all Has* checks start false.
        /// </summary>
        public Login()
        { 
        }
        public Login(string username, string password)
        {
            this.Username = username;
            this.Password = password;
        }

        public Login(string username, string caeNumber, string authenticationToken)
        {
            this.Username = username;
            this.CAENumber = caeNumber;
            this.AuthenticationToken = authenticationToken;
        }


        private string username;
        [System.ComponentModel.DataAnnotations.Required]
        public string Username
        {
            get { return username; }
            set { username = value; }
        }

        private string password;
        public string Password
        {
            get { return password; }
            set { password = value; }
        }


        private string authenticationToken;
        public string AuthenticationToken
        {
            get { return authenticationToken; }
            set { authenticationToken = value; }
        }


        private string caeNumber;
        public string CAENumber
        {
            get { return caeNumber; }
            set { caeNumber = value; }
        }

        [JsonIgnore]
        public bool HasUsername
        {
            get { return !String.IsNullOrWhiteSpace(this.Username); }
        }

        [JsonIgnore]
        public bool HasPassword
        {
            get { return !String.IsNullOrWhiteSpace(this.Password); }
        }

        /// <summary>
        /// Has no JsonIgnore attribute, so serialized JSON includes this read-only value.
        /// </summary>
        public bool HasCAENumber
        {
            get { return !String.IsNullOrWhiteSpace(this.CAENumber); }
        }

        /// <summary>
        /// True when Username or CAENumber is null, empty or whitespace; Password and
        /// AuthenticationToken are not checked. Example: Login("ann", "pw") gives true, because
        /// CAENumber is null.
        /// </summary>
        public bool HasMissingValues()
        { 
            return !HasUsername || !HasCAENumber;
        }      
    }
}
