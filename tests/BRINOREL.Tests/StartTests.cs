/*
 * Drives the app through the test harness and reads the rendered screen text, checking that
 * start-up shows the sign-in page with a region picker filled from the registry, and that a
 * restart against an unreachable address shows an error toast but still reaches sign-in.
 */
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
        public void UnreachableRegistryShowsErrorToastAndTheSignInPage()
        {
            // With start: false nothing is shown yet, so the test can call Restart with its own
            // registry address before the first Show.
            using (var h = new Harness(start: false))
            {
                h.Restart("http://127.0.0.1:9");
                var screen = h.Show();
                Assert.Contains("toast: Ha ocurrido un problema, asegurate de tener cobertura de datos", screen);
                Assert.Contains("== LoginPage", screen);
            }
        }
    }
}
