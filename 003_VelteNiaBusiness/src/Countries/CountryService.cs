/*
 * Serves country queries by awaiting the injected repository and passing its results back
 * unchanged, adding no caching, filtering or validation.
 */
using VelteNia.BDO.Contracts;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VelteNia.Business.Contracts;
using VelteNia.BDO.Countries;

namespace VelteNia.Business.Countries
{
    public class CountryService : ICountryService
    {
        readonly ICountryRepository countryRepository;

        public CountryService(ICountryRepository countryRepository)
        {
            this.countryRepository = countryRepository;
        }
        public async Task<IEnumerable<Country>> GetCountries()
        {
            var countryList = await countryRepository.List();
            return countryList;
        }

        /// <summary>
        /// The type code goes to the repository as given, so what happens for an unknown or null
        /// code depends on the repository.
        /// </summary>
        public async Task<Country> GetCountry(string typeCode)
        {
            var country = await countryRepository.Get(typeCode);
            return country;
        }
    }
}
