using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Threading.Tasks;
using VelteNia.BDO.Countries;
using VelteNia.Business.Contracts;
using VelteNia.Presentation.Extensions;
using VelteNia.Presentation.Resources;
using Reactive.Bindings;

namespace VelteNia.Presentation.ViewModels
{
    /// <summary>
    /// Lists the countries for the gig form's venue; a tapped country becomes the venue's country
    /// and the page closes.
    /// </summary>
    public class CountryListPageViewModel : BaseViewModel
    {
        private readonly GigFormPageViewModel _gigFormPageViewModel;
        private readonly ICountryService _countryService;
        private List<Country> _allCountries = new List<Country>();

        public CountryListPageViewModel(GigFormPageViewModel gigFormPageViewModel, ICountryService countryService)
        {
            _gigFormPageViewModel = gigFormPageViewModel;
            _countryService = countryService;

            ItemTappedCommand.Subscribe(async country => await SelectCountry(country));
            SearchCountriesCommand.Subscribe(Search);

            LoadCountries();
        }

        public ReactiveCollection<Country> Countries { get; } = new ReactiveCollection<Country>(Scheduler.Default);

        public ReactiveProperty<bool> IsEmpty { get; } = new ReactiveProperty<bool>(false);

        public AsyncReactiveCommand<Country> ItemTappedCommand { get; } = new AsyncReactiveCommand<Country>();

        public ReactiveCommand<string> SearchCountriesCommand { get; } = new ReactiveCommand<string>();

        private async void LoadCountries()
        {
            IsBusy.Value = true;
            try
            {
                _allCountries = (await _countryService.GetCountries()).OrderBy(country => country.Name).ToList();
                Search(null);
            }
            catch (Exception exception)
            {
                await exception.DisplayAlert(AppResources.TitleErrorDataPage, AppResources.CloseButton);
            }
            finally
            {
                IsBusy.Value = false;
            }
        }

        /// <summary>
        /// Case-insensitive part of the name; no text shows every country.
        /// </summary>
        private void Search(string text)
        {
            Countries.Clear();
            Countries.AddRange(string.IsNullOrWhiteSpace(text)
                ? _allCountries
                : _allCountries.Where(country => country.Name?.IndexOf(text.Trim(), StringComparison.OrdinalIgnoreCase) >= 0));
            IsEmpty.Value = !Countries.Any();
        }

        private async Task SelectCountry(Country country)
        {
            if (country == null)
            {
                return;
            }

            _gigFormPageViewModel.SetCountry(country);
            await PopAsync();
        }
    }
}
