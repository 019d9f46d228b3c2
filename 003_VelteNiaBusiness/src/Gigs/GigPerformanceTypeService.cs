/*
 * Serves gig performance types by passing each lookup to the injected repository, for the full
 * list, a numeric id or a type code, and returns its results unchanged, with no caching or checks
 * added here.
 */
using VelteNia.BDO.Contracts;
using VelteNia.BDO.Gigs;
using VelteNia.Business.Contracts;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VelteNia.Business.Gigs
{
    public class GigPerformanceTypeService : IGigPerformanceTypeService
    {
        #region Services
        private readonly IGigPerformanceTypeRepository boGigPerformanceType;
        #endregion

        public GigPerformanceTypeService(IGigPerformanceTypeRepository gigPerformanceTypeRepository)
        {
            // The repository is stored without a null check, so a null argument only fails when a
            // lookup is first called.
            boGigPerformanceType = gigPerformanceTypeRepository;
        }

        /// <summary>
        /// Gets the list of GigPerformanceTypes
        /// </summary>
        public async Task<IEnumerable<GigPerformanceType>> List()
        {
            return await boGigPerformanceType.List();
        }

        /// <summary>
        /// Gets the GigPerformanceType by its id
        /// </summary>
        public async Task<GigPerformanceType> Get(int id)
        {
            return await boGigPerformanceType.Get(id);
        }

        /// <summary>
        /// Gets the GigPerformanceType by its typeCode
        /// </summary>
        public async Task<GigPerformanceType> Get(string typeCode)
        {
            // Overload choice depends on argument type, so the code "12" as a string uses this
            // lookup, not Get(int).
            return await boGigPerformanceType.Get(typeCode);
        }
    }
}
