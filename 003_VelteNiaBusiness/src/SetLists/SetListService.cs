using System.Collections.Generic;
using System.Threading.Tasks;
using VelteNia.BDO.Contracts;
using VelteNia.BDO.SetLists;
using VelteNia.BDO.Users;
using VelteNia.Business.Contracts;

namespace VelteNia.Business.SetLists
{
    /// <summary>
    /// Set lists of the signed-in user; Get looks one up by its IXVAREL product number.
    /// </summary>
    public class SetListService : IService<SetList>
    {
        private readonly ISetlistRepository _setlistRepository;
        private readonly IUser _user;

        public SetListService(ISetlistRepository setlistRepository, IUser user)
        {
            _setlistRepository = setlistRepository;
            _user = user;
        }

        public async Task<IEnumerable<SetList>> List(string caeNumber, short start, short count)
        {
            return await _setlistRepository.List(caeNumber, start, count);
        }

        public async Task<SetList> Get(string id)
        {
            return await _setlistRepository.Get(_user?.CAENumber, id);
        }

        public async Task<SetList> Add(SetList entity)
        {
            return await _setlistRepository.Add(entity);
        }

        public async Task<SetList> Update(SetList entity)
        {
            return await _setlistRepository.Update(entity);
        }

        public async Task Delete(SetList entity)
        {
            await _setlistRepository.Delete(entity);
        }
    }
}
