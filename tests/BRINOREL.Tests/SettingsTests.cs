/*
 * Tests of the Preferencias page: where each setting's value comes from (the server or the copy
 * cached in secure storage), and how a change is saved to both. They also check what changing
 * centre does to the mail lists, and what the Menú page shows for a page address, a PDF address or
 * no menu. Each test uses Javier's account on a fresh Harness.
 */
using System.Linq;
using Server;
using Xunit;

namespace BRINOREL.Tests
{
    public class SettingsTests
    {
        const string Javier = "javier.garcia@colegio.example";
        /// <summary>
        /// Secure-storage key of the cached preferences: the user's email and the centre name
        /// joined with underscores.
        /// </summary>
        const string CacheKey = "userPreferences_" + Javier + "_Colegio San Isidro - Primaria";

        /// <summary>
        /// Javier's server-side value for key in instance 1001, or null when there is none.
        /// SingleOrDefault throws if the server holds two.
        /// </summary>
        static string Preference(Harness h, string key) =>
            h.State.UserPreferences.SingleOrDefault(p => p.email == Javier && p.instance == 1001 && p.key == key)?.value;

        [Fact]
        public void PreferencesLoadFromServerAndEachChangeIsSaved()
        {
            using (var h = new Harness())
            {
                h.State.UserPreferences.Add(new UserPreference { email = Javier, instance = 1001, key = "email_notification", value = "onlyIfUnique" });
                h.SignedIn(Javier, "javier1234");
                h.Do("flyout Preferencias");
                var screen = h.Show();
                Assert.Contains("combo comboBoxCenter: Colegio Santa Ana - ESO | Colegio San Isidro - Primaria = Colegio San Isidro - Primaria", screen);
                Assert.Contains("combo comboBoxAppNotifications: always | never = always", screen);
                Assert.Contains("combo comboBoxEmailNotifications: always | never | onlyIfUnique = onlyIfUnique", screen);
                // The AppNotifications combo is saved on the server under the key
                // firebase_notification, and the cached JSON holds the new value as well.
                h.Do("pick comboBoxAppNotifications = never");
                Assert.Equal("never", Preference(h, "firebase_notification"));
                Assert.Contains("\"AppNotifications\":\"never\"", Harness.Stored(CacheKey));
                Assert.Equal("1001", Harness.Stored("instance"));
            }
        }

        /// <summary>
        /// The first visit caches the preferences, so a server value added afterwards is not shown
        /// and the cached "always" wins. A cache without Language is ignored and the server's
        /// "never" shows. A complete cache for another centre is ignored too, giving the server's
        /// "onlyIfUnique".
        /// </summary>
        [Fact]
        public void PreferenceCacheIsUsedOnlyWhenCompleteAndForTheSameCentre()
        {
            using (var h = new Harness())
            {
                h.SignedIn(Javier, "javier1234");
                h.Do("flyout Preferencias", "flyout Bandeja de entrada");
                h.State.UserPreferences.Add(new UserPreference { email = Javier, instance = 1001, key = "email_notification", value = "never" });
                h.Do("flyout Preferencias");
                Assert.Contains("comboBoxEmailNotifications: always | never | onlyIfUnique = always", h.Show());

                h.Do("flyout Bandeja de entrada");
                // The stub's SetAsync writes before it returns, so the cache is in place before
                // the next command.
                Xamarin.Essentials.SecureStorage.SetAsync(CacheKey, "{\"AppNotifications\":\"always\",\"EmailNotifications\":\"always\",\"InstanceName\":\"Colegio San Isidro - Primaria\"}");
                h.Do("flyout Preferencias");
                Assert.Contains("comboBoxEmailNotifications: always | never | onlyIfUnique = never", h.Show());

                h.Do("flyout Bandeja de entrada");
                h.State.UserPreferences.Single(p => p.key == "email_notification").value = "onlyIfUnique";
                Xamarin.Essentials.SecureStorage.SetAsync(CacheKey, "{\"Language\":\"Español\",\"AppNotifications\":\"always\",\"EmailNotifications\":\"always\",\"InstanceName\":\"Colegio Santa Ana - ESO\"}");
                h.Do("flyout Preferencias");
                Assert.Contains("comboBoxEmailNotifications: always | never | onlyIfUnique = onlyIfUnique", h.Show());
            }
        }

        /// <summary>
        /// Switching to Colegio Santa Ana - ESO sets the session instance to 2001. The inbox then
        /// shows that centre's mail, and the outbox count matches Javier's sent messages with
        /// instance 2001.
        /// </summary>
        [Fact]
        public void ChangingCentreShowsThatCentresMessages()
        {
            using (var h = new Harness())
            {
                h.SignedIn(Javier, "javier1234");
                h.Do("flyout Preferencias", "pick comboBoxCenter = Colegio Santa Ana - ESO");
                Assert.Contains("toast: Cambio de centro correcto", h.Show());
                Assert.Equal(2001, Static.Session.Instance.instance);
                h.Do("flyout Bandeja de entrada");
                var inbox = h.Show();
                Assert.Contains("Examen de Geografía", inbox);
                Assert.DoesNotContain("Aviso 35", inbox);
                h.Do("flyout Bandeja de salida");
                var outbox = Harness.Items(h.Show());
                Assert.Equal(h.State.Sent.Count(m => m.owner == Javier && m.instance == 2001), outbox.Length);
            }
        }

        [Fact]
        public void MenuShowsPageOrPdfHintOrNoMenu()
        {
            using (var h = new Harness())
            {
                h.SignedIn(Javier, "javier1234");
                h.Do("flyout Menú");
                var screen = h.Show();
                Assert.Contains("web https://menu.colegio.example/semana", screen);
                Assert.DoesNotContain("No hay menú disponible", screen);
                h.Do("tap BotonAbrirNavegador");
                Assert.Contains("browser: https://menu.colegio.example/semana", h.Show());

                // Pointing sub-centre 101's menu address at a PDF makes the page drop the web
                // view. It shows the extension hint and a button to open the file in the browser
                // instead.
                h.State.SubCenterPreferences.Single(p => p.center == 101).preferences.Single(p => p.key == "menu_url").value = "https://menu.colegio.example/menu.pdf";
                h.Do("flyout Bandeja de entrada", "flyout Menú");
                screen = h.Show();
                Assert.Contains("Se ha borrado el adjunto porque tiene una extensión incorrecta", screen);
                Assert.DoesNotContain("web ", screen);
                Assert.Contains("[¿Abrir {0} en un navegador?]", screen);

                // For the other centre the page shows "No hay menú disponible" and no browser
                // button.
                h.Do("flyout Preferencias", "pick comboBoxCenter = Colegio Santa Ana - ESO", "flyout Menú");
                screen = h.Show();
                Assert.Contains("No hay menú disponible", screen);
                Assert.DoesNotContain("[¿Abrir {0} en un navegador?]", screen);

                // With the tokens cleared, the Menú page's request fails and shows the error
                // toast.
                h.State.Tokens.Clear();
                h.Do("flyout Bandeja de entrada", "show", "flyout Menú");
                Assert.Contains("toast: Ha ocurrido un error.", h.Show());
            }
        }
    }
}
