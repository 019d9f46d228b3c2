/*
 * Passes gig list, add, update and delete calls to the gig repository, first marking on add and
 * update whether the gig's set list is new.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VelteNia.BDO.Contracts;
using VelteNia.BDO.Gigs;
using VelteNia.BDO.SetLists;
using VelteNia.Business.Contracts;

namespace VelteNia.Business.Gigs
{
    public class GigService : IService<Gig>
    {
        private readonly IGigRepository _gigRepository;

        public GigService(IGigRepository gigGigRepository)
        {
            this._gigRepository = gigGigRepository;
        }

        public async Task<IEnumerable<Gig>> List(string caeNumber, short start, short count)
        {
            return await _gigRepository.List(caeNumber, start, count);
        }

        public Task<Gig> Get(string id)
        {
            // Single-gig lookup is unsupported, so every call throws.
            throw new NotSupportedException();
        }

        public async Task<Gig> Add(Gig entity)
        {
            // A null or zero set list id marks it new: Id 0 gives IsNew true, Id 7 false; SetList
            // must not be null.
            entity.SetList.IsNew = entity.SetList.Id == null || entity.SetList.Id == 0;
            return await _gigRepository.Add(entity);
        }

        public async Task<Gig> Update(Gig entity)
        {
            entity.SetList.IsNew = entity.SetList.Id == null || entity.SetList.Id == 0;
            return await _gigRepository.Update(entity);
        }

        public async Task Delete(Gig entity)
        {
            await _gigRepository.Delete(entity);
        }
    }
}
