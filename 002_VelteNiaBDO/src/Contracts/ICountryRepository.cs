/*
 * Reads countries asynchronously; argument type picks the Get overload, int id or string code.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using VelteNia.BDO.Countries;

namespace VelteNia.BDO.Contracts
{
    public interface ICountryRepository
    {
        Task<IEnumerable<Country>> List();
        Task<Country> Get(int id);

        Task<Country> Get(string typeCode);
    }
}
