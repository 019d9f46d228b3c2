using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using VelteNia.BDO.Authentication;
using VelteNia.Business.Authentication;
using Xunit;

namespace VelteNia.Tests
{
    public class CredentialsTests
    {
        /// <summary>
        /// Keeps the secure-storage file of the tests out of the user's own data folder.
        /// </summary>
        [ModuleInitializer]
        internal static void UseTemporaryDataFolder()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "veltenia-tests-" + Environment.ProcessId));
        }

        [Fact]
        public async Task SavedCredentialsReadBackUntilDeleted()
        {
            var service = new AuthenticationService(null);

            await service.SaveCredentialsAsync(new Login("ann", "CAE100", "token-1"));
            var login = await service.GetCredentials();
            Assert.Equal(("ann", "CAE100", "token-1"), (login.Username, login.CAENumber, login.AuthenticationToken));

            service.DeleteCredentials();
            Assert.Null(await service.GetCredentials());
        }

        [Fact]
        public async Task CredentialsWithoutCaeNumberAreRefused()
        {
            var service = new AuthenticationService(null);
            await Assert.ThrowsAsync<ArgumentNullException>(() => service.SaveCredentialsAsync(new Login("ann", "pw")));
        }
    }
}
