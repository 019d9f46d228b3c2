using VelteNia.BDO.Users;

namespace VelteNia.BDO.Authentication
{
    public class AuthenticationResult
    {
        /// <summary>
        /// Success is the first member and so equals 0. A new AuthenticationResult reports Success
        /// until Status is set.
        /// </summary>
        private SignInStatus status;
        public SignInStatus Status
        {
            get { return status; }
            set { status = value; }
        }

        private IxvarelUser user;
        public IxvarelUser User
        {
            get { return user; }
            set { user = value; }
        }
    }

    /// <summary>
    /// Indicates the result of a sign in attempt
    /// </summary>
    public enum SignInStatus
    {
        /// <summary>
        /// Sign in was successful
        /// </summary>
        Success,

        /// <summary>
        /// User is locked out
        /// </summary>
        LockedOut,

        /// <summary>
        /// Verification is required before signing in
        /// </summary>
        RequiresVerification,

        /// <summary>
        /// Sign in failed
        /// </summary>
        Failure
    }
}
