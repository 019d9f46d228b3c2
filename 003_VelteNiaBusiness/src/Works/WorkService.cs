using System.Collections.Generic;
using System.Threading.Tasks;
using VelteNia.BDO.Contracts;
using VelteNia.BDO.Users;
using VelteNia.BDO.Works;
using VelteNia.Business.Contracts;

namespace VelteNia.Business.Works
{
    public class WorkService : IWorkService
    {
        private readonly IWorkRepository _workRepository;

        public WorkService(IWorkRepository workRepository)
        {
            _workRepository = workRepository;
        }

        public async Task<IEnumerable<Work>> SearchWorks(IUser user, string title, SearchType searchType)
        {
            return await _workRepository.Search(user, title, searchType);
        }

        public async Task<IEnumerable<Work>> GetAll(IUser user)
        {
            return await _workRepository.GetAll(user);
        }
    }
}
