using VelteNia.BDO.Gigs;
using VelteNia.Business.Contracts;
using VelteNia.Framework.Enums;
using VelteNia.Presentation.ViewModels;

namespace VelteNia.Presentation.Factories
{
    public class GigFormPageViewModelFactory : IGigFormPageViewModelFactory
    {
        private readonly IService<Gig> _gigService;
        private readonly IGigPerformanceTypeService _gigPerformanceTypeService;
        private readonly ICountryService _countryService;
        private readonly IAddSongsPageViewModelFactory _addSongsPageViewModelFactory;
        private readonly IAddCoversPageViewModelFactory _addCoversPageViewModelFactory;
        private readonly IGoogleAPIService _googleApiService;

        public GigFormPageViewModelFactory(IService<Gig> gigService, IGigPerformanceTypeService gigPerformanceTypeService,
            ICountryService countryService, IAddSongsPageViewModelFactory addSongsPageViewModelFactory,
            IAddCoversPageViewModelFactory addCoversPageViewModelFactory, IGoogleAPIService googleApiService)
        {
            _gigService = gigService;
            _gigPerformanceTypeService = gigPerformanceTypeService;
            _countryService = countryService;
            _addSongsPageViewModelFactory = addSongsPageViewModelFactory;
            _addCoversPageViewModelFactory = addCoversPageViewModelFactory;
            _googleApiService = googleApiService;
        }

        public GigFormPageViewModel CreateNewGig() => Create(PageMode.New, null);

        public GigFormPageViewModel UpdateExistingGig(Gig gig) => Create(PageMode.Edit, gig);

        public GigFormPageViewModel CopyForNewGig(Gig gig) => Create(PageMode.Repeat, gig);

        private GigFormPageViewModel Create(PageMode pageMode, Gig gig) =>
            new GigFormPageViewModel(_gigService, _gigPerformanceTypeService, _countryService,
                _addSongsPageViewModelFactory, _addCoversPageViewModelFactory, _googleApiService, pageMode, gig);
    }
}
