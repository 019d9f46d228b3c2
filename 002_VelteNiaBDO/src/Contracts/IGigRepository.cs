/*
 * Async list, fetch, add, update and delete for gigs; List filters by CAE number and takes Int16
 * start and count.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VelteNia.BDO.Gigs;

namespace VelteNia.BDO.Contracts
{
    public interface IGigRepository
    {
        Task<IEnumerable<Gig>> List(string caeNumber, Int16 start, Int16 count);
        Task<Gig> Get(string id);
        Task<Gig> Add(Gig gig);
        Task<Gig> Update(Gig gig);
        Task Delete(Gig gig);
    }
}
