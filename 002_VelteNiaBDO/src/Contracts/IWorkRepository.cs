/*
 * Searches a user's works by title with a SearchType, lists all of a user's works, and adds a
 * cover, all asynchronously.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using VelteNia.BDO.Users;
using VelteNia.BDO.Works;

namespace VelteNia.BDO.Contracts
{
    public interface IWorkRepository
    {
        Task<IEnumerable<Work>> Search(IUser user, string title, SearchType searchType);
        Task<IEnumerable<Work>> GetAll(IUser user);

        Task<Work> AddCover(Work work);
    }
}
