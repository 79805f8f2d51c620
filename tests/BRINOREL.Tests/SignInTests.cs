/*
 * Tests of signing in and out: the fingerprint prompt, what the app keeps in secure storage,
 * sign-in errors, automatic sign-in after sleep and password reset. Restart starts the app anew on
 * the same phone folder, so whatever carries over comes from that folder.
 */
using System;
using System.Globalization;
using System.Linq;
using Xunit;

namespace BRINOREL.Tests
{
    public class SignInTests
    {
        const string Javier = "javier.garcia@colegio.example";
        const string Ana = "ana.lopez@colegio.example";

        /// <summary>
        /// The prompt only appears at first, and "finger ok" accepts it. The flyout shows the part
        /// of the email before @, and storage keeps the user, password, region and server address.
        /// </summary>
        [Fact]
        public void SignInKeepsCredentialsAndShowsInboxOfLastInstance()
        {
            using (var h = new Harness())
            {
                h.SignIn(Javier, "javier1234");
                Assert.Contains("fingerprint: Autenticación", h.Show());
                h.Do("finger ok");
                var screen = h.Show();
                Assert.Contains("== InboxPage", screen);
                Assert.Contains("flyout: image panel_usuario_icono_perfil.png | javier.garcia |", screen);
                Assert.Contains("Reunión de padres del 3º A", screen);
                Assert.Equal(1001, Static.Session.Instance.instance);
                Assert.Equal(Javier, Harness.Stored("user"));
                Assert.Equal("javier1234", Harness.Stored("pass"));
                Assert.Equal("España", Harness.Stored("region"));
                Assert.Equal(h.Url, Harness.Stored("host"));
            }
        }

        /// <summary>
        /// Ana has signed in once on this phone, so her second sign-in raises no prompt. Javier is
        /// new, so he gets one, and refusing it still signs him in and stores him as user.
        /// </summary>
        [Fact]
        public void FingerprintIsAskedOnlyForAUserNewOnThePhone()
        {
            using (var h = new Harness())
            {
                h.SignedIn(Ana, "ana1234");
                h.Do("flyout Salir");
                h.SignIn(Ana, "ana1234");
                Assert.Null(h.Phone.Fingerprint.PendingPrompt);
                Assert.Contains("ana.lopez", h.Show());
                h.Do("flyout Salir");
                h.SignIn(Javier, "javier1234");
                Assert.NotNull(h.Phone.Fingerprint.PendingPrompt);
                h.Do("finger fail");
                Assert.Contains("javier.garcia", h.Show());
                Assert.Equal(Javier, Harness.Stored("user"));
            }
        }

        /// <summary>
        /// With only the email typed, the empty-field toast shows. A wrong password keeps the login
        /// page, clears the loading indicator and stores nothing on this fresh phone.
        /// </summary>
        [Fact]
        public void SignInErrorsShowTheirToastsAndStay()
        {
            using (var h = new Harness())
            {
                h.Do("type Correo Electronico = " + Javier, "tap Acceder");
                Assert.Contains("toast: Alguno de los campos está vacío.", h.Show());
                h.SignIn(Javier, "wrong");
                var screen = h.Show();
                Assert.Contains("== LoginPage", screen);
                Assert.Contains("toast: Nombre de familia o contraseña incorrecto.", screen);
                Assert.DoesNotContain("loading:", screen);
                Assert.Null(Harness.Stored("user"));
            }
        }

        /// <summary>
        /// After a restart, the Inicio biometría button signs in with the password and region
        /// stored at the earlier sign-in. A failed fingerprint stays on the login page, and a good
        /// one opens Ana's inbox.
        /// </summary>
        [Fact]
        public void FingerprintSignsInWithStoredPasswordAndRegion()
        {
            using (var h = new Harness())
            {
                h.SignedIn(Ana, "ana1234");
                h.Do("flyout Salir");
                h.Restart();
                Assert.Contains("[Inicio biometría]", h.Show());
                h.Do("type Correo Electronico = " + Ana, "tap Inicio biometría", "finger fail");
                Assert.Contains("== LoginPage", h.Show());
                h.Do("tap Inicio biometría", "finger ok");
                var screen = h.Show();
                Assert.Contains("== InboxPage", screen);
                Assert.Contains("Horario de tutorías", screen);
            }
        }

        [Fact]
        public void SleepWhileSignedInSignsInByItselfOnNextStart()
        {
            using (var h = new Harness())
            {
                h.SignedIn(Ana, "ana1234");
                h.Do("sleep");
                h.Restart();
                var screen = h.Show();
                Assert.Contains("== InboxPage", screen);
                Assert.Contains("ana.lopez", screen);

                var culture = CultureInfo.CurrentCulture;
                try
                {
                    // Sleeping and starting again under de-DE must still sign in by itself. The
                    // culture is restored in finally because the tests run one after another in
                    // one process.
                    CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                    h.Do("sleep");
                    h.Restart();
                    Assert.Contains("== InboxPage", h.Show());
                }
                finally
                {
                    CultureInfo.CurrentCulture = culture;
                }
            }
        }

        [Fact]
        public void NoAutomaticSignInAfterSignOutOrAfter24Hours()
        {
            using (var h = new Harness())
            {
                h.SignedIn(Ana, "ana1234");
                h.Do("flyout Salir", "sleep");
                // After signing out, sleep stores an empty FechaOnSleep, and the next start shows
                // the login page.
                Assert.Equal("", Harness.Stored("FechaOnSleep"));
                h.Restart();
                Assert.Contains("== LoginPage", h.Show());

                h.SignedIn(Ana, "ana1234");
                h.Do("sleep");
                // A sleep while signed in stores the time as dd/MM/yyyy HH:mm:ss. Setting it 25
                // hours back, which is more than 24, makes the next start show the login page.
                var slept = DateTime.ParseExact(Harness.Stored("FechaOnSleep"), "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                Assert.True(DateTime.Now - slept < TimeSpan.FromMinutes(1));
                Xamarin.Essentials.SecureStorage.SetAsync("FechaOnSleep", DateTime.Now.AddHours(-25).ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture));
                h.Restart();
                Assert.Contains("== LoginPage", h.Show());
            }
        }

        [Fact]
        public void PasswordResetForKnownUnknownAndEmpty()
        {
            using (var h = new Harness())
            {
                // With nothing typed, the reset shows the empty-field toast. Ana with a region
                // gets the success toast and one request on the server. An email the server does
                // not know gets the region toast, even with the region still picked.
                h.Do("tap Olvido contraseña", "tap Recuperar contraseña");
                var screen = h.Show();
                Assert.Contains("== PasswordPage", screen);
                Assert.Contains("toast: Alguno de los campos está vacío.", screen);
                h.Do("type Email = " + Ana, "pick España", "tap Recuperar contraseña");
                Assert.Contains("toast: Petición de cambio de contraseña correcta", h.Show());
                Assert.Equal(new[] { Ana }, h.State.ResetRequests);
                h.Do("type Email = nadie@colegio.example", "tap Recuperar contraseña");
                Assert.Contains("toast: Debes seleccionar una región primero.", h.Show());
                h.Do("tap Volver");
                Assert.Contains("== LoginPage", h.Show());
            }
        }

        [Fact]
        public void SignOutReturnsToSignInPage()
        {
            using (var h = new Harness())
            {
                h.SignedIn(Javier, "javier1234");
                h.Do("flyout Salir");
                var screen = h.Show();
                Assert.Contains("== LoginPage", screen);
                Assert.False(Static.Session.IsLoged);
                // Signing out leaves the last user's email filled in on the login page.
                Assert.Contains("entry Correo Electronico = " + Javier, screen);
            }
        }
    }
}
