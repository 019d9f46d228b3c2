/*
 * Declares one async call that returns an AuthenticationResult with a sign-in status and a user.
 */
using System.Threading.Tasks;
using VelteNia.BDO.Authentication;

namespace VelteNia.BDO.Contracts
{
    public interface IBaseRepository
    {
        Task<AuthenticationResult> GetAccessToken();
    }
}
