/*
 * Async listing of GigPerformanceType values, plus two Get overloads that select one by int id or
 * by string code.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using VelteNia.BDO.Gigs;

namespace VelteNia.Business.Contracts
{
    public interface IGigPerformanceTypeService
    {
        Task<IEnumerable<GigPerformanceType>> List();

        Task<GigPerformanceType> Get(int id);

        Task<GigPerformanceType> Get(string typeCode);
    }
}
