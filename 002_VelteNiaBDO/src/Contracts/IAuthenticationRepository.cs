using System.Collections.Generic;
using System.Threading.Tasks;
using VelteNia.BDO.Contracts;
using VelteNia.BDO.Users;

namespace VelteNia.BDO.Contracts
{
    public interface IAuthenticationRepository
    {
        /// <summary>
        /// Authentication.Login resolves through the enclosing VelteNia.BDO namespace, because this
        /// file has no using directive for VelteNia.BDO.Authentication.
        /// </summary>
        Task<IUser> Login(Authentication.Login login);
        Task Logout();
        /// <summary>
        /// Request all the CAENumber and CompanyName data associated with an IxvarelUser - this is the List entity for GigData
        /// </summary>
        /// <returns></returns>
        Task<IEnumerable<IxvarelUser>> GetCAENumbers();

        Task<IUser> GetUser(Authentication.Login login);
    }
}
