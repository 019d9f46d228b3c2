/*
 * Lists gig performance types and fetches one by numeric id or by string type code, all
 * asynchronously.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using VelteNia.BDO.Gigs;

namespace VelteNia.BDO.Contracts
{
    public interface IGigPerformanceTypeRepository
    {
        Task<IEnumerable<GigPerformanceType>> List();

        Task<GigPerformanceType> Get(int performanceTypeId);

        Task<GigPerformanceType> Get(string typeCode);
    }
}
