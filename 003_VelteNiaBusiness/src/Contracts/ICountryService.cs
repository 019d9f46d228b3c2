/*
 * Async retrieval of every Country value, or of one chosen by a string code.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using VelteNia.BDO.Countries;

namespace VelteNia.Business.Contracts
{
    public interface ICountryService
    {
        Task<IEnumerable<Country>> GetCountries();

        Task<Country> GetCountry(string typeCode);
    }
}
