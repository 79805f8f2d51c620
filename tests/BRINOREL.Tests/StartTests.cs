using PhoneStandIn;
using Xunit;

namespace BRINOREL.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsSignInWithRegionsFromRegistry()
        {
            using (var h = new Harness())
            {
                var screen = h.Show();
                Assert.Contains("== LoginPage", screen);
                Assert.Contains("picker: Select a region | España | Costa Rica = Select a region", screen);
                Assert.Contains("[Acceder]", screen);
            }
        }

        [Fact]
        public void UnreachableRegistryShowsErrorToastAndStartFails()
        {
            using (var h = new Harness(start: false))
            {
                var crash = Assert.Throws<AppCrashException>(() => h.Restart("http://127.0.0.1:9"));
                Assert.Contains("cobertura de datos", string.Join("\n", h.Phone.Dialogs.Toasts));
                Assert.NotNull(crash.InnerException);
            }
        }
    }
}
