using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Threading.Tasks;
using VelteNia.Framework.Configuration;
using VelteNia.Framework.Enums;
using VelteNia.Presentation.Contracts;
using VelteNia.Presentation.Extensions;
using VelteNia.Presentation.Pages;
using VelteNia.Presentation.Pages.Menu;
using Reactive.Bindings;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace VelteNia.Presentation.ViewModels
{
	public class InformationPageViewModel : BaseViewModel
	{
		/// <summary>
		/// Appended as the last part of the version text in both release-mode branches of
		/// GetAppVersion.
		/// </summary>
		private static readonly string _appYearAddition = string.Empty;

		public InformationPageViewModel()
		{
			IconCreditsCommand.Subscribe(async _ => await NavigateToIconCredits());
			// The collection is created with Scheduler.Default, so its change notifications are
			// raised on that scheduler rather than on the calling thread.
			InfoItems.AddRange(GetMenuItems());
		}

		public AsyncReactiveCommand IconCreditsCommand { get; } = new AsyncReactiveCommand();

		public ReactiveCollection<InfoItem> InfoItems { get; } = new ReactiveCollection<InfoItem>(Scheduler.Default);

		private static IEnumerable<InfoItem> GetMenuItems() =>
			new List<InfoItem>
			{
				new InfoItem
				{
					// Each WebViewPage is constructed here, while the list is built, rather than
					// when its entry is selected.
					Page = new WebViewPage(LanguageExtensions.TermsOfUseTitle, LanguageExtensions.TermsOfUseUrl),
					Text = LanguageExtensions.TermsOfUse,
					Icon = LanguageExtensions.TermsOfUseIcon
				},
				new InfoItem
				{
					Page = new WebViewPage(LanguageExtensions.PrivacyPolicy, LanguageExtensions.PrivacyUrl),
					Text = LanguageExtensions.PrivacyPolicy,
					Icon = LanguageExtensions.IconInformation
				},
				new InfoItem
				{
					Page = new WebViewPage(LanguageExtensions.LegalNotice, LanguageExtensions.LegalNoticeUrl),
					Text = LanguageExtensions.LegalNotice,
					Icon = LanguageExtensions.IconInformation
				},
				new InfoItem
				{
					Page = new WebViewPage(LanguageExtensions.Imprint, LanguageExtensions.ImprintUrl),
					Text = LanguageExtensions.Imprint,
					Icon = LanguageExtensions.IconInformation
				},
				new InfoItem
				{
					Link = LanguageExtensions.AccessibilityLink,
					Text = LanguageExtensions.Accessibility,
					Icon = LanguageExtensions.IconAccessibility,
					VisualLinkAddress = LanguageExtensions.AccessibilityLinkFootnote
                },
				new InfoItem
				{
					Link = LanguageExtensions.ComplaintProcedureLink,
					Text = LanguageExtensions.ComplaintProcedure,
					Icon = LanguageExtensions.IconMail,
					VisualLinkAddress = LanguageExtensions.ComplaintProcedureLinkAddress
				},
				new InfoItem
				{
					Text = $"{LanguageExtensions.Version} {GetAppVersion()}",
					Icon = LanguageExtensions.AppVersionIcon
				},
				new InfoItem
				{
					Text = $"{string.Format(LanguageExtensions.Copyright, DateTime.Now.Year)}",
					Icon = LanguageExtensions.IconCopyright
				}
			};

		private static string GetAppVersion()
		{
			// In BETA mode the result is the registered IVersion value followed by the Beta
			// suffix. In any other mode the version, the release mode's name and the addition are
			// formatted into AppVersionOnTestServer.
			return AppConfig.GetAppReleaseMode() == ReleaseMode.BETA ? Xamarin.Forms.DependencyService.Get<IVersion>().Value + LanguageExtensions.Beta + _appYearAddition
                : string.Format(LanguageExtensions.AppVersionOnTestServer, Xamarin.Forms.DependencyService.Get<IVersion>().Value, AppConfig.GetAppReleaseMode(), _appYearAddition);
		}

		private static async Task NavigateToIconCredits()
		{
			// Any platform whose name does not match the ANDROID resource gets the iOS credits
			// URL. The launch is run through Task.Run.
			if (Device.RuntimePlatform == LanguageExtensions.ANDROID)
				await Task.Run(async () => await Launcher.OpenAsync(new Uri(LanguageExtensions.IconCreditsAndroidUrl)));
			else
				await Task.Run(async () => await Launcher.OpenAsync(new Uri(LanguageExtensions.IconCreditsIosUrl)));
		}
	}
}
