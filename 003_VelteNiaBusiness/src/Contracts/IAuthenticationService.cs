/*
 * Declares asynchronous login, logout and user lookup from a Login, plus saving, reading and
 * synchronously deleting one stored Login; GetCAENumbers lists IxvarelUser entries.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using VelteNia.BDO.Authentication;
using VelteNia.BDO.Users;

namespace VelteNia.Business.Contracts
{
    public interface IAuthenticationService
    {
        Task<IUser> LoginAsync(Login login);

        Task LogoutAsync();

        Task<IEnumerable<IxvarelUser>> GetCAENumbers();

        Task SaveCredentialsAsync(Login login);

        Task<Login> GetCredentials();

        void DeleteCredentials();

        Task<IUser> GetUserAsync(Login login);
    }
}
