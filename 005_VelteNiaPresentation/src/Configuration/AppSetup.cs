using System;
using System.Net.Http;
using Autofac;
using AutoMapper;
using Microsoft.WindowsAzure.MobileServices;
using VelteNia.BDO.Contracts;
using VelteNia.BDO.Gigs;
using VelteNia.BDO.SetLists;
using VelteNia.BDO.Users;
using VelteNia.Business.Authentication;
using VelteNia.Business.Contracts;
using VelteNia.Business.Countries;
using VelteNia.Business.Dynamics365;
using VelteNia.Business.GoogleAPI;
using VelteNia.Business.Gigs;
using VelteNia.Business.SetLists;
using VelteNia.Business.Works;
using VelteNia.Data.Authentication;
using VelteNia.Data.Configuration;
using VelteNia.Data.Countries;
using VelteNia.Data.Deadline;
using VelteNia.Data.Gigs;
using VelteNia.Data.GoogleAPI;
using VelteNia.Data.SetLists;
using VelteNia.Data.Works;
using VelteNia.Framework.Configuration;
using VelteNia.Framework.Logging;
using VelteNia.Framework.Logging.Contracts;
using VelteNia.Presentation.Factories;
using VelteNia.Presentation.ViewModels;

namespace VelteNia.Presentation.Configuration
{
    /// <summary>
    /// The composition root: joins the data, business and presentation parts.
    /// </summary>
    public class AppSetup
    {
        /// <summary>
        /// The signed-in user; null until SigningInPageViewModel sets it through the registered
        /// Action&lt;IUser&gt;.
        /// </summary>
        private IUser _user;

        public IContainer CreateContainer()
        {
            var builder = new ContainerBuilder();

            builder.RegisterInstance(new MobileServiceClient(AppConfig.BackendUrl));
            builder.RegisterInstance(new HttpClient());
            builder.RegisterInstance(new MapperConfiguration(c => c.AddProfile<DataProfile>()).CreateMapper()).As<IMapper>();
            builder.RegisterType<ConsoleLogger>().As<ILogger>().SingleInstance();

            builder.RegisterType<AuthenticationRepository>().As<IAuthenticationRepository>().SingleInstance();
            builder.RegisterType<CountryRepository>().As<ICountryRepository>().SingleInstance();
            builder.RegisterType<DeadlineRepository>().As<IDeadlineRepository>().SingleInstance();
            builder.RegisterType<GigPerformanceTypeRepository>().As<IGigPerformanceTypeRepository>().SingleInstance();
            builder.RegisterType<GigRepository>().As<IGigRepository>().SingleInstance();
            builder.RegisterType<GoogleApiRepository>().As<IGoogleAPIRepository>().SingleInstance();
            builder.RegisterType<SetListRepository>().As<ISetlistRepository>().SingleInstance();
            builder.RegisterType<WorkRepository>().As<IWorkRepository>().SingleInstance();

            builder.RegisterType<AuthenticationService>().As<IAuthenticationService>().SingleInstance();
            builder.RegisterType<CountryService>().As<ICountryService>().SingleInstance();
            builder.RegisterType<DeadlineService>().As<IDeadlineService>().SingleInstance();
            builder.RegisterType<GigPerformanceTypeService>().As<IGigPerformanceTypeService>().SingleInstance();
            builder.RegisterType<GigService>().As<IService<Gig>>().SingleInstance();
            builder.RegisterType<GoogleAPIService>().As<IGoogleAPIService>().SingleInstance();
            builder.RegisterType<WorkService>().As<IWorkService>().SingleInstance();
            // The set-list service keeps the user it was built with, so each resolve takes the
            // user signed in at that time.
            builder.RegisterType<SetListService>().As<IService<SetList>>();

            builder.Register(c => _user).As<IUser>().ExternallyOwned();
            builder.RegisterInstance<Action<IUser>>(user => _user = user);

            builder.RegisterType<GigFormPageViewModelFactory>().As<IGigFormPageViewModelFactory>().SingleInstance();
            builder.RegisterType<AddSongsPageViewModelFactory>().As<IAddSongsPageViewModelFactory>().SingleInstance();
            builder.RegisterType<AddCoversPageViewModelFactory>().As<IAddCoversPageViewModelFactory>().SingleInstance();

            // The view models that ViewPage<T> resolves, a new one for each page.
            builder.RegisterType<GigListPageViewModel>();
            builder.RegisterType<HomePageViewModel>();
            builder.RegisterType<InformationPageViewModel>();
            builder.RegisterType<SignInPageViewModel>();
            builder.RegisterType<SignOutPageViewModel>();
            builder.RegisterType<SigningInPageViewModel>();
            builder.RegisterType<WebViewPageViewModel>();

            return builder.Build();
        }
    }
}
