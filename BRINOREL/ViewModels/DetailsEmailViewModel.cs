/*
 * Loads the details of one received message and exposes them for binding on the details page. The
 * constructor starts Initialize, which asks the API for the message whose id is held in
 * Session.InboxMessages. It fills the text properties and splits the message's links into
 * attachments (ImagesModel) and ordinary links (Links). It writes the message's chain id back to
 * the shared session and asks the inbox to refresh. DeleteMail removes a received message by id
 * and reports success as a bool.
 */
using System;
using System.Threading.Tasks;
using BRINOREL.Models;
using BRINOREL.RestService;
using BRINOREL.RestService.Responses;
using BRINOREL.Static;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace BRINOREL.ViewModels
{
    public class DetailsEmailViewModel : BaseViewModel
    {
        /// <summary>
        /// Attachment links go here only through ToModel; non-attachment links go to Links. Both
        /// are filled once, by Initialize.
        /// </summary>
        private ObservableRangeCollection<Link> links = new ObservableRangeCollection<Link>();
        private ObservableRangeCollection<ImageModel> imagesModel = new ObservableRangeCollection<ImageModel>();
        /// <summary>
        /// Resolved when the object is created and used by DeleteMail; Initialize resolves its own
        /// instance instead.
        /// </summary>
        IMensaPrivoliaApi dataService = DependencyService.Get<IMensaPrivoliaApi>();

        private string name;
        private DateTime? receivedDate;
        private string topic;
        private string enrichedText;
        private string text;

        private string webView;
        /// <summary>
        /// Initialize never sets EnrichedText, WebView or Orientation; they change only through
        /// their setters or SetWebView.
        /// </summary>
        private bool orientation;

        public string Name { get => name; set => SetPropertyValue(ref name, value); }
        public DateTime? ReceivedDate { get => receivedDate; set => SetPropertyValue(ref receivedDate, value); }
        public string Topic { get => topic; set => SetPropertyValue(ref topic, value); }
        public string EnrichedText { get => enrichedText; set => SetPropertyValue(ref enrichedText, value); }
        public string Text { get => text; set => SetPropertyValue(ref text, value); }
        public ObservableRangeCollection<Link> Links { get => links; set => SetPropertyValue(ref links, value); }
        public ObservableRangeCollection<ImageModel> ImagesModel { get => imagesModel; set => SetPropertyValue(ref imagesModel, value); }
        public string WebView { get => webView; set => SetPropertyValue(ref webView, value); }
        public bool Orientation { get => orientation; set => SetPropertyValue(ref orientation, value); }

        public DetailsEmailViewModel()
        {
            // The load is not awaited, so the properties start empty and fill in later through
            // their setters.
            Initialize();
        }

        /// <summary>
        /// Runs as async void from the constructor, so any failure, such as a failed details call, is
        /// caught here: the user gets a generic toast and the page navigates back one level.
        /// </summary>
        public async void Initialize()
        {
            try
            {
                // Needs Session.Instance and Session.InboxMessages to be set before this view
                // model is built; a null reference there throws into the catch below.
                var infoMessage = await DependencyService.Get<IMensaPrivoliaApi>().GetMessageDetails(Session.Instance.instance, Session.InboxMessages.id);

                if (infoMessage != null)
                {
                    // A missing sender leaves Name null. Concatenating null with a string yields
                    // just the student part, so Name becomes " [B]" for student "B".
                    Name = infoMessage.sender?.name;

                    if (infoMessage.student != null)
                    {
                        var studentName = infoMessage.student.name;

                        if (!String.IsNullOrWhiteSpace(studentName))
                        {
                            // For example, sender "A" and student "B" give "A [B]"; a blank
                            // student name leaves "A" alone.
                            Name = Name + " [" + studentName + "]";
                        }
                    }

                    ReceivedDate = infoMessage.receivedDate;
                    Topic = infoMessage.topic;

                    // Each non-overlapping "\n\n" becomes "\n". So "a\n\nb" turns into "a\nb", and
                    // "a\n\n\nb" turns into "a\n\nb".
                    Text = infoMessage.text?.Replace("\n\n", "\n");

                    // This overwrites the chain id on the shared session object, so later readers
                    // of Session.InboxMessages see this message's chain.
                    Session.InboxMessages.chainId = infoMessage.chainId;

                    // A null links list counts as empty. A link whose link text is null throws at
                    // Contains, which ends in the toast and back navigation.
                    foreach (Link link in infoMessage.links ?? new System.Collections.Generic.List<Link>())
                    {
                        // The match is case-sensitive and may appear anywhere in the text.
                        if (link.link.Contains("attachments"))
                        {
                            ImagesModel.Add(ToModel(link));
                        }
                        else
                        {
                            if (!(link.link.Contains("http://") || link.link.Contains("https://")))
                            {
                                link.link = "https://" + link.link;
                                Links.Add(link);
                            }
                            else
                            {
                                Links.Add(link);
                            }
                        }
                    }

                    // The inbox is told to refresh only after a successful load.
                    MessagingCenter.Send(App.Inbox, "Actualiza_Inbox");
                }
                else
                {
                    Acr.UserDialogs.UserDialogs.Instance.Toast(Resources.Resources.Error_Generico, null);
                    await Shell.Current.GoToAsync("..");
                }
            }
            catch (Exception)
            {
                Acr.UserDialogs.UserDialogs.Instance.Toast(Resources.Resources.Error_Generico, null);
                await Shell.Current.GoToAsync("..");
            }
        }

        public void SetWebView(string webview)
        {
            WebView = webview;
        }

        /// <summary>
        /// Returns whatever the delete call reports. An exception shows the generic toast and
        /// returns false.
        /// </summary>
        public async Task<bool> DeleteMail(int idMessage)
        {
            bool resultBool = false;

            try
            {
                if (await dataService.DeleteReceivedMessage(idMessage, Session.Instance.instance))
                {
                    resultBool = true;
                }
                else
                {
                    resultBool = false;
                }
                return resultBool;

            }
            catch (Exception)
            {
                Acr.UserDialogs.UserDialogs.Instance.Toast(Resources.Resources.Error_Generico, null);

                return resultBool;
            }
        }

        /// <summary>
        /// Copies the link text into Path and its label into Label.
        /// </summary>
        private ImageModel ToModel(Link link)
        {
            return new ImageModel { Path = link.link, Label = link.label };
        }
    }
}
