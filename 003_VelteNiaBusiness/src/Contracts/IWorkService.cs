/*
 * Async Work retrieval for a given IUser: either every work, or those whose title matches under a
 * SearchType.
 */
using VelteNia.BDO.Users;
using VelteNia.BDO.Works;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VelteNia.Business.Contracts
{
    public interface IWorkService
    {
        Task<IEnumerable<Work>> SearchWorks(IUser user, string title, SearchType searchType);

        Task<IEnumerable<Work>> GetAll(IUser user);
    }
}
