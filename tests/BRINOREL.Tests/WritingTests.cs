/*
 * Tests composing and sending messages end to end by signing in through the harness, replaying
 * scripted commands with Do ("tap", "type", "search", "file", "flyout") and reading the rendered
 * text with Show. After each flow they check the harness State: Received holds one copy per
 * recipient, Sent holds the sender's record, and Objects holds uploaded attachment data.
 * Attachments come back as extra entries in a message's links, and their addresses are fetched
 * over HTTP to prove the stored bytes are served. SignedIn always comes before the Do calls that
 * use the inbox.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace BRINOREL.Tests
{
    public class WritingTests
    {
        /// <summary>
        /// These addresses are compared against the owner, sender and recipient fields in State;
        /// Javier and Lucia also sign in with the passwords shown in the tests.
        /// </summary>
        const string Javier = "javier.garcia@colegio.example";
        const string Ana = "ana.lopez@colegio.example";
        const string Lucia = "lucia.martin@colegio.example";

        /// <summary>
        /// Writes a small file into the harness folder and returns its full path for a "file"
        /// command; System.IO.File is fully qualified because this method's own name hides the File
        /// class.
        /// </summary>
        static string File(Harness h, string name, string text)
        {
            var path = Path.Combine(h.Folder, name);
            System.IO.File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void NewMessageWithLinkAndAttachmentsReachesEachRecipient()
        {
            using (var h = new Harness())
            {
                var photo = File(h, "foto.png", "photo bytes");
                var document = File(h, "nota.txt", "document bytes");
                h.SignedIn(Javier, "javier1234");
                // Recipients are picked in the popup, and "Confirmar contraseña" closes it with
                // the current selection.
                h.Do("tap icon_nuevo.png", "tap Add_Orange.png", "tap Ana López [Marta Fernández López]", "tap Lucía Martín", "tap Confirmar contraseña");
                h.Do("type Asunto del mensaje = Autorización excursión", "type Buenos días = Adjunto la autorización.");
                h.Do("tap enlace.png", "type Nombre del enlace = Museo", "tap Agregar");
                var refused = h.Show();
                Assert.Contains("toast: Alguno de los campos está vacío.", refused);
                Assert.Contains("popup Modal_Enlaces:", refused);
                h.Do("type Enlace = www.museodelprado.es", "tap Agregar");
                // Each attachment takes three steps: open the attach menu, choose the kind, then
                // supply the path with a "file" command.
                h.Do("tap adjunto.png", "tap Imagen", "file " + photo, "tap adjunto.png", "tap Documento", "file " + document);
                var screen = h.Show();
                Assert.Contains("  - Museo | [cerrar.png]", screen);
                // The image is listed as "image Document.png", not under its file name foto.png.
                Assert.Contains("  - image Document.png | [cerrar.png]", screen);
                h.Do("tap Enviar");
                screen = h.Show();
                Assert.Contains("== InboxPage", screen);
                Assert.Contains("toast: Correo enviado", screen);

                // Each recipient gets its own copy with the same sender and links.
                foreach (var recipient in new[] { Ana, Lucia })
                {
                    var message = h.State.Received.Single(m => m.owner == recipient && m.topic == "Autorización excursión");
                    Assert.Equal(Javier, message.sender.email);
                    Assert.Equal("Museo", message.links[0].label);
                    Assert.Equal("www.museodelprado.es", message.links[0].link);
                    // Three links means the named link plus the two attachments; links[0] is
                    // Museo, and links[2] is the document, as the HTTP fetch below proves.
                    Assert.Equal(3, message.links.Count);
                }
                // The attachment bytes were uploaded to object storage, so their decoded text must
                // appear among the stored objects.
                var stored = h.State.Objects.Values.Select(o => System.Text.Encoding.UTF8.GetString(o.data)).ToList();
                Assert.Contains("photo bytes", stored);
                Assert.Contains("document bytes", stored);

                h.Do("flyout Bandeja de salida");
                // The outbox lists one entry per recipient, so two recipients give two lines with
                // this subject.
                Assert.Equal(2, Harness.Items(h.Show()).Count(l => l.Contains("Autorización excursión")));
                // The label of the third link is read from Ana's copy and tapped in the sent
                // message, which opens it in the browser.
                h.Do("tap Autorización excursión", "tap " + h.State.Received.First(m => m.owner == Ana && m.topic == "Autorización excursión").links[2].label);
                // The browser line is "browser: " followed by the address; Substring(9) drops that
                // 9-character prefix.
                var address = h.Show().Split('\n').Single(l => l.StartsWith("browser: ")).Substring(9).Trim();
                using (var client = new HttpClient())
                    Assert.Equal("document bytes", client.GetStringAsync(address).Result);
            }
        }

        [Fact]
        public void RecipientsAreGroupedByCourseThenTeachersAndSearchNarrows()
        {
            using (var h = new Harness())
            {
                h.SignedIn(Javier, "javier1234");
                h.Do("tap icon_nuevo.png", "tap Add_Orange.png");
                var screen = h.Show();
                // Cut the screen from the recipient list onward so the assertions ignore the rest
                // of the page.
                var popup = screen.Substring(screen.IndexOf("list RecipientCollection_Android:"));
                Assert.Contains("3º de Primaria A\n  - Todos\n  - Ana López [Marta Fernández López]\n  - Javier García [Pablo García Ortega]\n5º de Primaria B\n  - Todos\n  - Elena Sánchez [Hugo Moreno Sánchez]\nProfesores\n  - Todos\n  - Lucía Martín\n  - Miguel Torres", popup);
                // Searching "miguel" filters out every course group and leaves only Profesores
                // with Miguel.
                h.Do("tap Ana López [Marta Fernández López]", "search miguel");
                popup = h.Show();
                Assert.Contains("Profesores\n  - Todos\n  - Miguel Torres\n", popup);
                Assert.DoesNotContain("Primaria", popup.Substring(popup.IndexOf("list RecipientCollection_Android:")));
                // A bare "search" clears the filter; selected entries are marked and listed as
                // removable chips in the order they were picked.
                h.Do("tap Miguel Torres", "search");
                popup = h.Show();
                Assert.Contains("  - Ana López [Marta Fernández López] (selected)", popup);
                Assert.Contains("  - Miguel Torres (selected)", popup);
                Assert.Contains("  - Ana López [Marta Fernández López] | [cerrar.png]\n  - Miguel Torres | [cerrar.png]\n", popup);

                // Clearing a teacher's name in instance 1001 means the next search runs over a
                // contact without a name, and Miguel must still be listed.
                h.State.FindInstance(1001).teachers.Single(t => t.contact.name == "Lucía Martín").contact.name = null;
                h.Do("tap Confirmar contraseña", "tap Atras_Orange.png", "tap icon_nuevo.png", "tap Add_Orange.png", "search miguel");
                Assert.Contains("  - Miguel Torres\n", h.Show());
            }
        }

        [Fact]
        public void AllOfAGroupAddsNoRepeatsAndThreeRecipientsAskToConfirm()
        {
            using (var h = new Harness())
            {
                var photo = File(h, "foto.png", "photo bytes");
                h.SignedIn(Lucia, "lucia1234");
                h.Do("tap icon_nuevo.png", "tap Add_Orange.png", "tap Ana López [Marta Fernández López]", "tap Todos", "tap Miguel Torres", "search ana", "tap Confirmar contraseña");
                h.Do("type Asunto del mensaje = Reunión", "type Buenos días = Os espero el martes.", "tap adjunto.png", "tap Imagen", "file " + photo, "tap Enviar");
                // With three recipients an alert lists them first; Cancelar returns to the
                // composer without sending, and Entendido sends.
                Assert.Contains("alert: Destinatarios del mensaje:", h.Show());
                h.Do("tap Cancelar");
                Assert.Contains("== NewEmailPage", h.Show());
                Assert.DoesNotContain(h.State.Received, m => m.topic == "Reunión");
                h.Do("tap Enviar", "tap Entendido");
                Assert.Contains("toast: Correo enviado", h.Show());
                var owners = h.State.Received.Where(m => m.topic == "Reunión").Select(m => m.owner).OrderBy(o => o).ToArray();
                // Received holds only Ana and Javier, but Sent below records all three recipients,
                // Miguel included.
                Assert.Equal(new[] { Ana, Javier }, owners);
                var sentTo = h.State.Sent.Where(m => m.topic == "Reunión").Select(m => m.recipient.email).OrderBy(e => e).ToArray();
                Assert.Equal(new[] { Ana, Javier, "miguel.torres@colegio.example" }, sentTo);
                // The photo is the only link, and its address serves the uploaded bytes.
                var attachment = h.State.Received.First(m => m.topic == "Reunión").links.Single().link;
                using (var client = new HttpClient())
                    Assert.Equal("photo bytes", client.GetStringAsync(attachment).Result);
            }
        }

        [Fact]
        public void EmptySubjectOrTextSendsNothing()
        {
            using (var h = new Harness())
            {
                h.SignedIn(Javier, "javier1234");
                // The subject is left empty, so sending must be refused with a toast while the
                // composer stays open.
                h.Do("tap icon_nuevo.png", "tap Add_Orange.png", "tap Lucía Martín", "tap Confirmar contraseña", "type Buenos días = Sin asunto", "tap Enviar");
                var screen = h.Show();
                Assert.Contains("== NewEmailPage", screen);
                Assert.Contains("toast: Todos los campos deben estar rellenos.", screen);
                Assert.DoesNotContain(h.State.Received, m => m.text == "Sin asunto");
            }
        }

        [Fact]
        public void RemovedAttachmentAndRecipientAreNotSent()
        {
            using (var h = new Harness())
            {
                var photo = File(h, "foto.png", "photo bytes");
                h.SignedIn(Javier, "javier1234");
                h.Do("tap icon_nuevo.png", "tap Add_Orange.png", "tap Ana López [Marta Fernández López]", "tap Lucía Martín", "tap Confirmar contraseña");
                // Tapping cerrar.png here removes a recipient chip, not the attachment, and
                // "Borrar" in the alert confirms it.
                h.Do("tap adjunto.png", "tap Imagen", "file " + photo, "tap cerrar.png");
                Assert.Contains("alert: Quitar destinatario:", h.Show());
                h.Do("tap Borrar");
                var screen = h.Show();
                Assert.DoesNotContain("Ana López [Marta Fernández López] | [cerrar.png]", screen);
                // The image has its own remove button, which is also confirmed with "Borrar".
                h.Do("tap BotonBorrarImagen", "tap Borrar");
                Assert.DoesNotContain("foto.png", h.Show());
                h.Do("type Asunto del mensaje = Solo Lucía", "type Buenos días = Hola", "tap Enviar");
                var sent = h.State.Received.Single(m => m.topic == "Solo Lucía");
                Assert.Equal(Lucia, sent.owner);
                Assert.Empty(sent.links);
                // Only objects whose keys contain "funcion-navidad" may remain, which proves the
                // removed photo was never uploaded.
                Assert.DoesNotContain(h.State.Objects.Keys, k => !k.Contains("funcion-navidad"));
            }
        }

        [Fact]
        public void ReplyKeepsChainAndPrefixesSubjectOnce()
        {
            using (var h = new Harness())
            {
                h.SignedIn(Javier, "javier1234");
                // Replying to a received message fills the composer with the sender and a subject
                // prefixed with "RE: ".
                h.Do("tap Excursión al Museo del Prado", "tap reply.png");
                var screen = h.Show();
                Assert.Contains("Responder", screen);
                Assert.Contains("Lucía Martín\n", screen);
                Assert.Contains("RE: Excursión al Museo del Prado", screen);
                h.Do("type Buenos días = ¿A qué hora salimos?", "tap Enviar");
                Assert.Contains("toast: Respuesta enviada", h.Show());
                var original = h.State.Received.Single(m => m.owner == Javier && m.topic == "Excursión al Museo del Prado");
                var reply = h.State.Received.Single(m => m.owner == Lucia && m.text == "¿A qué hora salimos?");
                Assert.Equal("RE: Excursión al Museo del Prado", reply.topic);
                // The reply keeps the original's chainId, so both stay in the same thread.
                Assert.Equal(original.chainId, reply.chainId);

                // Go back and sign out through the flyout before signing in as the recipient.
                h.Do("tap Atras_Orange.png", "flyout Salir");
                h.SignedIn(Lucia, "lucia1234");
                // Replying to a subject that already starts with "RE: " must not add the prefix a
                // second time.
                h.Do("tap RE: Excursión al Museo del Prado", "tap reply.png");
                Assert.Contains("RE: Excursión al Museo del Prado\n", h.Show());
                Assert.DoesNotContain("RE: RE:", h.Show());
            }
        }
    }
}
