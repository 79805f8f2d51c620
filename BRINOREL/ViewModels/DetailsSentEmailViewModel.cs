/*
 * Loads the details of one sent message for the sent-message details page. The constructor starts
 * Initialize, which fetches the message whose id is in Session.OutboxMessages and fills the
 * bindable properties. Links containing "attachments" become ImageModel entries. Every other link
 * is forced onto https before it goes into Links. A null response or any exception shows a generic
 * toast and navigates back one level.
 */
using System;
using BRINOREL.Models;
using BRINOREL.RestService;
using BRINOREL.Static;
using Xamarin.Forms;
using Xamarin.CommunityToolkit.ObjectModel;
using BRINOREL.RestService.Responses;

namespace BRINOREL.ViewModels
{
    public class DetailsSentEmailViewModel : BaseViewModel
    {
        /// <summary>
        /// Both collections are filled once, by Initialize.
        /// </summary>
        private ObservableRangeCollection<Link> links = new ObservableRangeCollection<Link>();
        private ObservableRangeCollection<ImageModel> imagesModel = new ObservableRangeCollection<ImageModel>();

        private string name;
        private DateTime? sentDate;
        private string topic;
        private string enrichedText;
        private string text;

        private string webView;

        public string Name { get => name; set => SetPropertyValue(ref name, value); }
        public DateTime? SentDate { get => sentDate; set => SetPropertyValue(ref sentDate, value); }
        public string Topic { get => topic; set => SetPropertyValue(ref topic, value); }
        public string EnrichedText { get => enrichedText; set => SetPropertyValue(ref enrichedText, value); }
        public string Text { get => text; set => SetPropertyValue(ref text, value); }
        public ObservableRangeCollection<Link> Links { get => links; set => SetPropertyValue(ref links, value); }
        public ObservableRangeCollection<ImageModel> ImagesModel { get => imagesModel; set => SetPropertyValue(ref imagesModel, value); }
        public string WebView { get => webView; set => SetPropertyValue(ref webView, value); }

        /// <summary>
        /// The load is not awaited, so the bound properties update only when the response arrives.
        /// </summary>
        public DetailsSentEmailViewModel()
        {
            Initialize();
        }

        /// <summary>
        /// Runs as async void from the constructor, so any failure, such as a failed request, is
        /// caught here: the user gets a generic toast and the page navigates back one level.
        /// </summary>
        public async void Initialize()
        {
            try
            {
                // Reads the message id from Session.OutboxMessages; if it or Session.Instance is
                // null, the throw lands in the catch below.
                var infoMessage = await DependencyService.Get<IMensaPrivoliaApi>().GetSentMessageDetails(Session.Instance.instance, Session.OutboxMessages.id);

                if (infoMessage != null)
                {
                    // The recipient is shown in Name. A missing recipient leaves Name null.
                    Name = infoMessage.recipient?.name;
                    SentDate = infoMessage.sentDate;
                    Topic = infoMessage.topic;
                    // The text is kept exactly as received; blank lines are not collapsed.
                    Text = infoMessage.text;

                    // A null links list counts as an empty one.
                    foreach (Link link in infoMessage.links ?? new System.Collections.Generic.List<Link>())
                    {
                        if (link.link.Contains("attachments"))
                        {
                            ImagesModel.Add(ToModel(link));
                        }
                        else
                        {
                            if(!(link.link.Contains("http://") || link.link.Contains("https://")))
                            {
                                link.link = "https://" + link.link;
                                Links.Add(link);
                            }
                            else
                            {
                                link.link = link.link.Replace("http://", "https://");
                                Links.Add(link);
                            }
                        }
                    }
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
        /// Copies the link text into Path and its label into Label.
        /// </summary>
        private ImageModel ToModel(Link link)
        {
            return new ImageModel { Path = link.link, Label = link.label };
        }
    }
}
