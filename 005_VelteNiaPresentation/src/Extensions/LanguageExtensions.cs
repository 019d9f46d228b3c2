using VelteNia.Framework.Configuration;

namespace VelteNia.Presentation.Extensions
{
    /// <summary>
    /// Texts, icons and addresses of the home and information pages.
    /// </summary>
    public static class LanguageExtensions
    {
        public static string ANDROID => "Android";
        public static string Error => "Error";
        public static string ServerDown => "Server down";

        public static string TermsOfUse => "Terms of Use";
        public static string TermsOfUseTitle => "Terms of Use";
        public static string TermsOfUseUrl => AppConfig.BackendUrl + "terms-of-use";
        public static string TermsOfUseIcon => "ic_terms.png";
        public static string PrivacyPolicy => "Privacy Policy";
        public static string PrivacyUrl => AppConfig.BackendUrl + "privacy";
        public static string LegalNotice => "Legal Notice";
        public static string LegalNoticeUrl => AppConfig.BackendUrl + "legal-notice";
        public static string Imprint => "Imprint";
        public static string ImprintUrl => AppConfig.BackendUrl + "imprint";
        public static string Accessibility => "Accessibility";
        public static string AccessibilityLink => AppConfig.BackendUrl + "accessibility";
        public static string AccessibilityLinkFootnote => AccessibilityLink;
        public static string ComplaintProcedure => "Complaint Procedure";
        public static string ComplaintProcedureLink => AppConfig.BackendUrl + "complaints";
        public static string ComplaintProcedureLinkAddress => ComplaintProcedureLink;
        public static string Version => "Version";
        public static string Beta => " Beta";
        public static string AppVersionOnTestServer => "{0} ({1}){2}";
        public static string Copyright => "© {0} VelteNia";
        public static string IconCreditsAndroidUrl => AppConfig.BackendUrl + "icon-credits/android";
        public static string IconCreditsIosUrl => AppConfig.BackendUrl + "icon-credits/ios";

        public static string IconInformation => "ic_information.png";
        public static string IconAccessibility => "ic_accessibility.png";
        public static string IconMail => "ic_mail.png";
        public static string IconCopyright => "ic_copyright.png";
        public static string AppVersionIcon => "ic_version.png";
    }
}
