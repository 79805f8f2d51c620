/*
 * End-to-end tests of reading mail. Each test starts a Harness, signs in and drives the screens
 * through text commands, then checks both the screen text and the server's SchoolState. Clearing
 * State.Tokens makes the next server request fail, so the tests can check the error toast and that
 * the app stays on its page.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using Xunit;

namespace BRINOREL.Tests
{
    public class ReadingTests
    {
        const string Javier = "javier.garcia@colegio.example";
        const string Lucia = "lucia.martin@colegio.example";

        /// <summary>
        /// Takes the one screen line that starts with "browser: " and returns the address after it.
        /// Single throws, failing the test, when no browser line or more than one is shown.
        /// </summary>
        static string BrowserUrl(string screen) => screen.Split('\n').Single(l => l.StartsWith("browser: ")).Substring("browser: ".Length).Trim();

        /// <summary>
        /// Pages hold 15 items, so two scrolls give 15 + 15 + 9 = 39 items, all distinct (no page
        /// loaded twice) and oldest last. Refresh drops back to the first 15. The unread first item
        /// shows the email icon and read ones the correo icon. Sign-in also registers a push token
        /// on the server, tied to the device id in secure storage.
        /// </summary>
        [Fact]
        public void InboxPagesFifteenAtATimeNewestFirstAndSendsPushToken()
        {
            using (var h = new Harness())
            {
                var first = Harness.Items(h.SignedIn(Javier, "javier1234"));
                Assert.Equal(15, first.Length);
                Assert.Contains("Reunión de padres del 3º A", first[0]);
                Assert.Contains("image mensajes_privolia_icono_email.png", first[0]);
                Assert.Contains("image enviados_privolia_icono_correo.png", first.Single(l => l.Contains("Excursión al Museo del Prado")));
                h.Do("scroll");
                Assert.Equal(30, Harness.Items(h.Show()).Length);
                h.Do("scroll");
                var all = Harness.Items(h.Show());
                Assert.Equal(39, all.Length);
                Assert.Equal(39, all.Distinct().Count());
                Assert.Contains("Aviso 1 |", all.Last());
                h.Do("refresh");
                Assert.Equal(15, Harness.Items(h.Show()).Length);
                var token = h.State.NotificationTokens.Single();
                Assert.Equal(Javier, token.email);
                Assert.Equal(Harness.Stored("notificationToken"), token.token);
                Assert.Equal(Harness.Stored("uniqueIdentifier"), token.deviceId);

                // A new token in the phone's push-token file must replace, not add to, the
                // server's entry on the next sign-in, so Single still holds after the restart.
                File.WriteAllText(Path.Combine(h.Folder, "push-token"), "refreshed-token");
                h.Restart();
                h.SignedIn(Javier, "javier1234");
                Assert.Equal("refreshed-token", h.State.NotificationTokens.Single().token);
            }
        }

        [Fact]
        public void FailedListRequestsShowTheErrorAndTheListsGoOn()
        {
            using (var h = new Harness())
            {
                h.SignedIn(Javier, "javier1234");
                // The tokens are copied before clearing so they can be put back by key later.
                // While they are cleared, every list request is refused, and each one must end
                // with the error toast and no loading indicator.
                var tokens = h.State.Tokens.ToList();
                h.State.Tokens.Clear();
                h.Do("scroll");
                Assert.Contains("toast: Ha ocurrido un error.", h.Show());
                h.Do("flyout Bandeja de salida");
                var screen = h.Show();
                Assert.Contains("toast: Ha ocurrido un error.", screen);
                Assert.DoesNotContain("loading:", screen);
                h.Do("scroll");
                Assert.Contains("toast: Ha ocurrido un error.", h.Show());

                tokens.ForEach(t => h.State.Tokens[t.Key] = t.Value);
                // With the tokens back, search and paging work again: one inbox scroll reaching 30
                // items shows the failed scrolls left paging usable.
                h.Do("search Excursión");
                Assert.Contains("Re: Excursión al Museo del Prado", Harness.Items(h.Show()).Single());
                h.Do("flyout Bandeja de entrada", "scroll");
                Assert.Equal(30, Harness.Items(h.Show()).Length);
            }
        }

        /// <summary>
        /// Search is a case-insensitive substring match, so "aviso 3" finds Aviso 35 to 30 and
        /// Aviso 3, but not Aviso 13 or 23, newest first. Field 3 of a line split on " | " is the
        /// topic, and Substring(6) drops "Aviso ". An empty search brings back the first page of
        /// 15.
        /// </summary>
        [Fact]
        public void SearchFiltersAndAnEmptiedSearchRestoresAll()
        {
            using (var h = new Harness())
            {
                h.SignedIn(Javier, "javier1234");
                h.Do("search aviso 3");
                var found = Harness.Items(h.Show());
                Assert.Equal(new[] { "35", "34", "33", "32", "31", "30", "3" }, found.Select(l => l.Split(" | ")[3].Substring(6)).ToArray());
                h.Do("search");
                Assert.Equal(15, Harness.Items(h.Show()).Length);
            }
        }

        [Fact]
        public void ReadMessageShowsItAndMarksItRead()
        {
            using (var h = new Harness())
            {
                h.SignedIn(Javier, "javier1234");
                // Counts handlers on DeviceDisplay's private MainDisplayInfoChanged field by
                // reflection. The count must be the same after leaving the details page, so the
                // page removes any handler it added.
                Func<int> DisplayWatchers = () => (typeof(Xamarin.Essentials.DeviceDisplay).GetField("MainDisplayInfoChanged", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null) as Delegate)?.GetInvocationList().Length ?? 0;
                var displayWatchers = DisplayWatchers();
                h.Do("tap Reunión de padres del 3º A");
                var screen = h.Show();
                Assert.Contains("== DetailsEmailPage", screen);
                Assert.Contains("Lucía Martín\n", screen);
                Assert.Contains("14/02/2025", screen);
                Assert.Contains("Buenas tardes:\\nOs convoco a la reunión trimestral el martes a las 17:00 en el aula de 3º A.\\nUn saludo,\\nLucía", screen);
                h.Do("tap Atras_Orange.png");
                var inbox = h.Show();
                Assert.Contains("== InboxPage", inbox);
                Assert.Contains("image enviados_privolia_icono_correo.png", Harness.Items(inbox).First());
                Assert.Equal(displayWatchers, DisplayWatchers());

                // A message whose text is null on the server still opens and shows the sender with
                // the student in brackets. With the tokens cleared, the open fails and the inbox
                // stays with the error toast.
                h.State.Received.Single(m => m.owner == Javier && m.topic == "Agenda escolar de la semana").text = null;
                h.Do("tap Agenda escolar de la semana");
                Assert.Contains("Lucía Martín [Pablo García Ortega]", h.Show());
                h.Do("tap Atras_Orange.png");
                h.State.Tokens.Clear();
                h.Do("tap Agenda escolar de la semana");
                var failed = h.Show();
                Assert.Contains("== InboxPage", failed);
                Assert.Contains("toast: Ha ocurrido un error.", failed);
            }
        }

        [Fact]
        public void MessageLinksAndAttachmentsOpenInTheBrowser()
        {
            using (var h = new Harness())
            {
                h.SignedIn(Javier, "javier1234");
                h.Do("tap Agenda escolar de la semana");
                var screen = h.Show();
                Assert.Contains("Lucía Martín [Pablo García Ortega]", screen);
                h.Do("tap Agenda");
                Assert.Equal("https://www.colegio.example/agenda", BrowserUrl(h.Show()));
                h.Do("tap Atras_Orange.png", "tap Fotos de la función de Navidad");
                screen = h.Show();
                // Only the part of the screen between "Imágenes" and "Enlaces" is checked, so the
                // attachment must be listed as an image, not as a link.
                var lists = screen.Substring(screen.IndexOf("Imágenes"));
                Assert.Contains("[funcion-navidad.png]", lists.Substring(0, lists.IndexOf("Enlaces")));
                h.Do("tap funcion-navidad.png");
                // Attachments open through a signed address valid for 60 seconds
                // (X-Amz-Expires=60). Downloading it must give the exact bytes the server stored
                // for that object.
                var address = BrowserUrl(h.Show());
                Assert.Contains("attachments/funcion-navidad.png", address);
                Assert.Contains("X-Amz-Expires=60", address);
                var stored = h.State.Objects.Single(o => o.Key.EndsWith("attachments/funcion-navidad.png")).Value.data;
                using (var client = new HttpClient())
                    Assert.Equal(stored, client.GetByteArrayAsync(address).Result);
            }
        }

        /// <summary>
        /// Deleting asks first. Cancelar keeps the details page and the server copy. Borrar deletes
        /// on the server, returns to the inbox with a toast and removes the item from the list.
        /// </summary>
        [Fact]
        public void DeleteFromMessageAfterConfirmationOnly()
        {
            using (var h = new Harness())
            {
                h.SignedIn(Javier, "javier1234");
                h.Do("tap Agenda escolar de la semana", "tap Delete_Orange.png");
                Assert.Contains("alert: Eliminar correo:", h.Show());
                h.Do("tap Cancelar");
                Assert.Contains("== DetailsEmailPage", h.Show());
                Assert.Contains(h.State.Received, m => m.topic == "Agenda escolar de la semana");
                h.Do("tap Delete_Orange.png", "tap Borrar");
                var screen = h.Show();
                Assert.Contains("== InboxPage", screen);
                Assert.Contains("toast: Se ha eliminado correctamente el correo de esta bandeja", screen);
                Assert.DoesNotContain("Agenda escolar de la semana", screen);
                Assert.DoesNotContain(h.State.Received, m => m.topic == "Agenda escolar de la semana");
            }
        }

        [Fact]
        public void SwipeDeletesFromInbox()
        {
            using (var h = new Harness())
            {
                h.SignedIn(Javier, "javier1234");
                h.Do("swipe Aviso 35", "tap Borrar");
                var screen = h.Show();
                Assert.DoesNotContain("Aviso 35", screen);
                Assert.Contains("Aviso 34", screen);
                Assert.DoesNotContain(h.State.Received, m => m.topic == "Aviso 35");
            }
        }

        [Fact]
        public void OutboxListsSearchesAndPages()
        {
            using (var h = new Harness())
            {
                h.SignedIn(Lucia, "lucia1234");
                h.Do("flyout Bandeja de salida");
                var screen = h.Show();
                Assert.Contains("== OutboxPage", screen);
                var sent = Harness.Items(screen);
                // The outbox shows all of Lucia's sent messages at once, so its count equals the
                // server's. "utor" is matched so that "Tutor" and "tutor" both pass a
                // case-insensitive search.
                Assert.Equal(h.State.Sent.Count(m => m.owner == Lucia), sent.Length);
                h.Do("search tutor");
                Assert.All(Harness.Items(h.Show()), l => Assert.Contains("utor", l));
                h.Do("search", "refresh");
                Assert.Equal(sent.Length, Harness.Items(h.Show()).Length);

                // Runs a load and then a search straight on the view model, with no wait between
                // them. The list shown afterwards must still be filtered, not replaced by the full
                // load.
                var outbox = (ViewModels.OutboxViewModel)Xamarin.Forms.Shell.Current.CurrentPage.BindingContext;
                outbox.LoadMessagesCommand.Execute(null);
                outbox.PerformSearch.Execute("tutor");
                h.Show();
                var found = Harness.Items(h.Show());
                Assert.NotEmpty(found);
                Assert.All(found, l => Assert.Contains("utor", l));
            }
        }

        /// <summary>
        /// Links in a sent message open in a Modal_WebView popup. Its "¿Abrir {0} en un navegador?"
        /// button, with the placeholder shown as is, opens the browser. Both Cerrar and the back
        /// command close only the popup and leave the details page.
        /// </summary>
        [Fact]
        public void SentMessageShowsRecipientAndOpensLinkInPopup()
        {
            using (var h = new Harness())
            {
                h.SignedIn(Lucia, "lucia1234");
                h.Do("flyout Bandeja de salida", "tap Excursión al Museo del Prado");
                var screen = h.Show();
                Assert.Contains("== DetailsSentEmailPage", screen);
                Assert.Contains("Destinatarios del mensaje", screen);
                h.Do("tap Autorización");
                screen = h.Show();
                Assert.Contains("popup Modal_WebView:", screen);
                Assert.Contains("[Cerrar]", screen);
                h.Do("tap ¿Abrir {0} en un navegador?");
                Assert.StartsWith("https://", BrowserUrl(h.Show()));
                h.Do("tap Cerrar");
                Assert.DoesNotContain("popup", h.Show());
                h.Do("tap Autorización", "back");
                screen = h.Show();
                Assert.Contains("== DetailsSentEmailPage", screen);
                Assert.DoesNotContain("popup", screen);
                h.Do("tap Atras_Orange.png");
                Assert.Contains("== OutboxPage", h.Show());

                // A sent message with a null recipient still opens. With the tokens cleared, the
                // open fails and the outbox stays with the error toast.
                h.State.Sent.First(m => m.owner == Lucia && m.topic == "Horario de tutorías").recipient = null;
                h.Do("tap Horario de tutorías");
                screen = h.Show();
                Assert.Contains("== DetailsSentEmailPage", screen);
                Assert.Contains("Las tutorías de este trimestre", screen);
                h.Do("tap Atras_Orange.png");
                h.State.Tokens.Clear();
                h.Do("tap Horario de tutorías");
                screen = h.Show();
                Assert.Contains("== OutboxPage", screen);
                Assert.Contains("toast: Ha ocurrido un error.", screen);
            }
        }
    }
}
