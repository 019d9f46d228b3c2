using Autofac;

namespace VelteNia.Presentation.Configuration
{
    /// <summary>
    /// Holds the container that App builds, for the pages that resolve their view models.
    /// </summary>
    public static class AppContainer
    {
        public static IContainer Container { get; private set; }

        public static void Initialize(IContainer container)
        {
            Container = container;
        }
    }
}
