/*
 * Backs the screen for composing a new message or replying to one. The constructor records the
 * mode and calls Initialize. Initialize either pre-fills a reply from Session.InboxMessages or
 * builds grouped recipient lists from Session.Recipients through LoadRecipients. While editing,
 * the UI adds and removes attachments, links and selected recipients on the observable collections
 * here. SendMessage then turns those collections into request lists: GetEmailRecipients, then
 * GetImagesFile, which uploads each attachment stream, then LinksToRequest. It posts either a
 * reply or a new message through dataService, closes the modal page on success and signals the
 * outbox.
 */
using Acr.UserDialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

using Plugin.Media;
using Plugin.Media.Abstractions;
using BRINOREL.Helpers;
using BRINOREL.Models;
using BRINOREL.RestService;
using BRINOREL.RestService.Requests;
using BRINOREL.RestService.Responses;
using BRINOREL.Resources;
using BRINOREL.Static;
using BRINOREL.Views;
using Object = System.Object;
using File = BRINOREL.RestService.Requests.File;
using Recipient = BRINOREL.RestService.Requests.Recipient;
using Link = BRINOREL.RestService.Requests.Link;

namespace BRINOREL.ViewModels
{
    public class NewEmailViewModel : BaseViewModel
    {
		/// <summary>
		/// Resolved once per view model through DependencyService and used for both the reply call
		/// and the new-message call.
		/// </summary>
		IMensaPrivoliaApi dataService = DependencyService.Get<IMensaPrivoliaApi>();
		/// <summary>
		/// Request-side lists are filled from the UI collections only at send time; the helper
		/// methods clear and refill these same instances and hand them back.
		/// </summary>
		List<Recipient> recipientsRequest = new List<Recipient>();
		List<File> filesRequest = new List<File>();
		List<Link> links = new List<Link>();
		/// <summary>
		/// Collects the storage keys returned by each upload during one GetImagesFile pass.
		/// </summary>
		List<String> keys = new List<String>();
		public List<Recipient> RecipientsRequest { get => recipientsRequest; set => SetPropertyValue(ref recipientsRequest, value); }
		public List<File> FilesRequest { get => filesRequest; set => SetPropertyValue(ref filesRequest, value); }

		ObservableCollection<RecipientsGroup> recipients = new ObservableCollection<RecipientsGroup>();
		public ObservableCollection<RecipientsGroup> Recipients { get => recipients; set => SetProperty(ref recipients, value); }

		ObservableCollection<RecipientsModel> recipientsSelected = new ObservableCollection<RecipientsModel>();
		public ObservableCollection<RecipientsModel> RecipientsSelected { get => recipientsSelected; set => SetPropertyValue(ref recipientsSelected, value); }

		IList<object> recipientsSelectedSecundary = new ObservableCollection<object>();
		public IList<object> RecipientsSelectedSecundary { get => recipientsSelectedSecundary; set => SetProperty(ref recipientsSelectedSecundary, value); }

		/// <summary>
		/// UI-side links shown while editing; LinksToRequest copies them into Links as request
		/// objects.
		/// </summary>
		ObservableRangeCollection<LinkModel> linksModel = new ObservableRangeCollection<LinkModel>();
		public ObservableRangeCollection<LinkModel> LinksModel { get => linksModel; set => SetPropertyValue(ref linksModel, value); }
		public List<Link> Links { get => links; set => SetPropertyValue(ref links, value); }
		/// <summary>
		/// Stays empty in reply mode, because only the new-message branch of Initialize fills it.
		/// </summary>
		List<RecipientsGroup> allRecipients = new List<RecipientsGroup>() { };
		public ICommand SelectRecipient { get; private set; }
		public ICommand SendMessageCommand
        {
			get; private set;
		}


		ObservableCollection<ImageModel> images = new ObservableCollection<ImageModel>();
		public ObservableCollection<ImageModel> Images { get => images; set => SetPropertyValue(ref images, value); }

		int indexImage;
		public int IndexImage { get => indexImage; set => SetPropertyValue(ref indexImage, value); }


		string nameLink;
		public string NameLink { get => nameLink; set => SetPropertyValue(ref nameLink, value); }

		string link;
		public string Link { get => link; set => SetPropertyValue(ref link, value); }

		string topic;
		public string Topic { get => topic; set => SetPropertyValue(ref topic, value); }

		string textEmail;
		public string TextEmail { get => textEmail; set => SetPropertyValue(ref textEmail, value); }

		string recipient;
		public string Recipient { get => recipient; set => SetPropertyValue(ref recipient, value); }


		bool isResponseEmail = false;
		public bool IsResponseEmail { get => isResponseEmail; set => SetPropertyValue(ref isResponseEmail, value); }

		bool vistaRespuestaEmail;
		public bool VistaRespuestaEmail { get => vistaRespuestaEmail; set => SetPropertyValue(ref vistaRespuestaEmail, value); }

		bool vistaNuevoEmail;
		public bool VistaNuevoEmail { get => vistaNuevoEmail; set => SetPropertyValue(ref vistaNuevoEmail, value); }

		/// <summary>
		/// Each read of this property builds a new Command. A non-empty query keeps representatives
		/// whose lowercased "contact student" text contains the lowercased query, and teachers
		/// whose contact name contains it. For example, contact "Luis" with student "Ana" gives
		/// "luis ana", which matches "ana". An empty or null query restores the full lists, sorted
		/// by student name and teacher name.
		/// </summary>
		public ICommand PerformSearch => new Command<string>((string query) =>
		{
			if (!string.IsNullOrEmpty(query))
			{
				LoadRecipients(Session.Recipients.representatives.Where(r => (r.contact.name.ToLower() + " " + r.student.name.ToLower()).Contains(query.ToLower())), Session.Recipients.teachers.Where(r => (r.contact.name ?? "").ToLower().Contains(query.ToLower())));
			}
			else
			{
				LoadRecipients(Session.Recipients.representatives.OrderBy(n => n.student.name), Session.Recipients.teachers.OrderBy(n => n.contact.name));
			}
		});


		/// <summary>
		/// The mode must be set before Initialize, because Initialize branches on IsResponseEmail.
		/// </summary>
		public NewEmailViewModel(bool isResponseEmail)
        {
			IsResponseEmail = isResponseEmail;
			Initialize();
		}

		/// <summary>
		/// Resets every working list so the same instance can start a fresh message, then fills it
		/// for reply or new-message mode. Any exception shows a generic toast and navigates back
		/// one level through Shell without awaiting it.
		/// </summary>
		public void Initialize()
		{
			try
			{
				Images = new ObservableCollection<ImageModel>();
				Images.Clear();

				RecipientsRequest.Clear();
				FilesRequest.Clear();
				Links.Clear();
				keys.Clear();

				Recipients.Clear();
				RecipientsSelected.Clear();
				RecipientsSelectedSecundary.Clear();

				IndexImage = 0;

				if (IsResponseEmail)
				{
					Title = Resources.Resources.Responder;
					// A reply has a single fixed recipient, the original sender, with an empty
					// group.
					RecipientsSelected.Add(new RecipientsModel()
					{
						Nombre = Session.InboxMessages.sender.name,
						Email = Session.InboxMessages.sender.email,
						Grupo = ""
					});
					Recipient = Session.InboxMessages.sender.name;

					// The check is case-sensitive and looks anywhere in the topic. "Excursion"
					// becomes "RE: Excursion", while "RE: Excursion" is left unchanged, so the
					// prefix is not stacked.
					if (!Session.InboxMessages.topic.Contains("RE:"))
					{
						Topic = "RE: " + Session.InboxMessages.topic;
					}
					else
                    {
						Topic = Session.InboxMessages.topic;
					}

					VistaRespuestaEmail = true;
				}
				else
				{
					Title = Resources.Resources.NuevoCorreo;

					LoadRecipients(Session.Recipients.representatives.OrderBy(n => n.student.name), Session.Recipients.teachers.OrderBy(n => n.contact.name));
					// The whole groups, kept for "Todos" while a search narrows Recipients.
					allRecipients = Recipients.ToList();

					// Only this branch assigns SendMessageCommand.
					SendMessageCommand = new Command(SendMessage);

					VistaNuevoEmail = true;
				}
			}
			catch (Exception ex)
			{
				UserDialogs.Instance.Toast(BRINOREL.Resources.Resources.Error_Generico);

				Shell.Current.GoToAsync("..");
			}
		}

		public void LoadRecipients(IEnumerable<Representative> representatives, IEnumerable<Teacher> teachers)
        {
			// Ordering by courseOrder and then group decides the order in which GroupBy meets the
			// keys, and so the order of the group headers.
			representatives = representatives.OrderBy(r => r.courseOrder).ThenBy(r => r.group);
			List<RecipientsGroup> newGroups = new List<RecipientsGroup>();

			if (Session.Recipients.representatives.Count > 0)
			{
				// Blank courses are replaced with SinCurso before grouping, so representatives
				// without a course share one group.
				representatives.ForEach(r => r.course = string.IsNullOrWhiteSpace(r.course) ? Resources.Resources.SinCurso : r.course);
				foreach (var g in representatives.GroupBy(r => new { r.course, r.group }))
				{
					// The header joins course and group with a space. For example, course "1" and
					// group "A" give "1 A", and that text is the key GetEmailRecipients uses to
					// find the group again.
					var grupo = g.Key.course + " " + g.Key.group;

					RecipientsGroup courseGroup = new RecipientsGroup(string.IsNullOrWhiteSpace(grupo) ? Resources.Resources.SinCurso : grupo);
					courseGroup.Add(new RecipientsModel() 
					{ 
						Nombre = Resources.Resources.Todos, 
						Grupo = string.IsNullOrWhiteSpace(grupo) ? Resources.Resources.SinCurso : grupo 
					});

					foreach (var representative in g)
					{
						// The display name carries the student in brackets, for example "Luis
						// [Ana]". The email is the contact's.
						courseGroup.Add(new RecipientsModel() 
						{ 
							Email = representative.contact.email, 
							Nombre = representative.contact.name + " [" + representative.student.name + "]", 
							Grupo = string.IsNullOrWhiteSpace(grupo) ? Resources.Resources.SinCurso : grupo 
						});
					}
					newGroups.Add(courseGroup);
				}
			}

			if (Session.Recipients.teachers.Count > 0)
			{
				RecipientsGroup group = new RecipientsGroup(Resources.Resources.Profesores);
				group.Add(new RecipientsModel()
				{
					Nombre = Resources.Resources.Todos,
					Grupo = Resources.Resources.Profesores
				});
				foreach (var teacher in teachers)
                {
					RecipientsModel teacherRecipient = new RecipientsModel()
					{
						Email = teacher.contact.email,
						Nombre = teacher.contact.name ?? "",
						Grupo = Resources.Resources.Profesores
					};
					// A teacher whose name and email both match an entry already in the group,
					// ignoring case, is added only once.
					if(!group.Any(t => t.Nombre.ToLower() == teacherRecipient.Nombre.ToLower() && t.Email.ToLower() == teacherRecipient.Email.ToLower()))
                    {
						group.Add(teacherRecipient);
					}
				}
				newGroups.Add(group);
			}

			Recipients = new ObservableCollection<RecipientsGroup>(newGroups);
		}

		/// <summary>
		/// Runs as async void from the command, so every failure has to be handled inside. The
		/// catch shows Error_EnvioCorreo, and the loading indicator is switched off after it in all
		/// cases. Topic and text must be non-blank, and at least one recipient must resolve;
		/// otherwise the empty-fields toast is shown and nothing is sent.
		/// </summary>
		public async void SendMessage()
		{
			IsLoading(true, BRINOREL.Resources.Resources.Enviando);

			try
			{
				if (!string.IsNullOrWhiteSpace(Topic) && !string.IsNullOrWhiteSpace(TextEmail))
				{
					RecipientsRequest = GetEmailRecipients();
					// Attachments are uploaded here, before either request is built or any
					// confirmation is asked.
					FilesRequest = await GetImagesFile();
					Links = LinksToRequest();

					// GetEmailRecipients returns null both when nothing resolves and when
					// expansion throws. Both cases end in the empty-fields toast.
					if (RecipientsRequest != null)
					{
						if (IsResponseEmail)
						{
							// A reply is tied to the existing conversation through the chainId of
							// the message being answered.
							ReplyToRequest replyToRequest = new ReplyToRequest
							{
								text = TextEmail,
								topic = Topic,
								chainId = Session.InboxMessages.chainId,
								recipients = RecipientsRequest,
								files = FilesRequest,
								links = Links
							};

							var response = await dataService.ReplyToAsync(replyToRequest, Session.Instance.instance);

							if (response)
							{
								UserDialogs.Instance.Toast(new ToastConfig(BRINOREL.Resources.Resources.RespuestaEnviadaCorrecta)
								{
									BackgroundColor = System.Drawing.Color.FromArgb(160, 214, 126)
								});
								await Application.Current.MainPage.Navigation.PopModalAsync();
							}
							else
							{
								UserDialogs.Instance.Toast(BRINOREL.Resources.Resources.Error_Generico);
							}
						}
						else
						{
							SendMessageRequest sendMessageRequest = new SendMessageRequest
							{
								text = TextEmail,
								enrichedText = TextEmail,
								topic = Topic,
								recipients = RecipientsRequest,
								files = FilesRequest,
								links = Links
							};

							if (RecipientsRequest.Count >= 3)
							{
								bool ok = await Application.Current.MainPage.DisplayAlert(BRINOREL.Resources.Resources.Destinatarios_Detalles,
									BRINOREL.Resources.Resources.MultiplesDestinatariosMensaje,
									BRINOREL.Resources.Resources.Entendido, BRINOREL.Resources.Resources.Cancelar);
								if (ok)
								{
									var response = await dataService.SendMessageAsync(sendMessageRequest, Session.Instance.instance);

									if (response)
									{
										UserDialogs.Instance.Toast(new ToastConfig(BRINOREL.Resources.Resources.CorreoEnviadoCorrecto)
										{
											BackgroundColor = System.Drawing.Color.FromArgb(160, 214, 126)
										});
										await Application.Current.MainPage.Navigation.PopModalAsync();
									}
									else
									{
										UserDialogs.Instance.Toast(BRINOREL.Resources.Resources.Error_Generico);
									}
								}
							}
							else
							{
								var response = await dataService.SendMessageAsync(sendMessageRequest, Session.Instance.instance);

								if (response)
								{
									UserDialogs.Instance.Toast(new ToastConfig(BRINOREL.Resources.Resources.CorreoEnviadoCorrecto)
									{
										BackgroundColor = System.Drawing.Color.FromArgb(160, 214, 126)
									});
									await Application.Current.MainPage.Navigation.PopModalAsync();
								}
								else
								{
									UserDialogs.Instance.Toast(BRINOREL.Resources.Resources.Error_Generico);
								}
							}

							sendMessageRequest = null;
						}

						// This message is sent after any path that reaches here: success, failure
						// or a cancelled confirmation.
						MessagingCenter.Send(App.Outbox, "Actualiza_OutBox");
					}
					else
					{
						UserDialogs.Instance.Toast(BRINOREL.Resources.Resources.Error_CamposVaciosMarcados);
					}
				}
				else
				{
					UserDialogs.Instance.Toast(BRINOREL.Resources.Resources.Error_CamposVaciosMarcados);
				}
			}
			catch (Exception ex)
			{
				UserDialogs.Instance.Toast(BRINOREL.Resources.Resources.Error_EnvioCorreo);
			}

			IsLoading(false, "cargando");
		}

		/// <summary>
		/// Adds one attachment to Images, tagged with index. "Imagen" uses the media plugin: iOS
		/// offers camera or gallery, and other platforms open the gallery directly, with photos
		/// limited to medium size, quality 50 and 1024 px. "Documento" opens the system file
		/// picker. Dismissing either sheet matches no option, so nothing is added.
		/// </summary>
		public async Task DoPickImage(int index)
        {
			try
			{
				await CrossMedia.Current.Initialize();
				MediaFile file = null;
				
				var allActions = new[] { BRINOREL.Resources.Resources.Imagen, BRINOREL.Resources.Resources.Documento };
				string result = await Application.Current.MainPage.DisplayActionSheet(BRINOREL.Resources.Resources.SeleccionaTipoAdjuntoMensaje, "Cancel", null, allActions);
				if (result == BRINOREL.Resources.Resources.Imagen)
				{
					if (Device.RuntimePlatform == Device.iOS)
					{
						var allActionsImage = new[] { BRINOREL.Resources.Resources.AbrirCamara, BRINOREL.Resources.Resources.AbrirGaleria };
						string resultImage = await Application.Current.MainPage.DisplayActionSheet(BRINOREL.Resources.Resources.SeleccionaOpcionMensaje, "Cancel", null, allActionsImage);
						if (resultImage == BRINOREL.Resources.Resources.AbrirCamara)
						{
							file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions()
							{
								PhotoSize = PhotoSize.Medium,
								RotateImage = false,
								AllowCropping = false,
								SaveToAlbum = false,
								DefaultCamera = CameraDevice.Rear,
								CompressionQuality = 50,
								MaxWidthHeight = 1024
							});
						}

						if (resultImage == BRINOREL.Resources.Resources.AbrirGaleria)
						{
							file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions()
							{
								PhotoSize = PhotoSize.Medium,
								CompressionQuality = 50,
								MaxWidthHeight = 1024
							});
						}
					}
					else
					{
						file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions()
						{
							PhotoSize = PhotoSize.Medium,
							CompressionQuality = 50,
							MaxWidthHeight = 1024
						});
					}

					if (file != null)
					{
						// The extension is the text after the last dot, for example "jpeg" from
						// "photo.jpeg". A path with no dot yields the whole path.
						var extension = file.Path.Split('.').LastOrDefault();
						// The label prefix "img-" or "doc-" is what GetImagesFile later checks.
						// The "hh" pattern writes a 12-hour clock hour.
						Images.Add(new ImageModel(index, file.GetStream(), file.Path, "img-" + DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss") + "." + extension));
						IndexImage++;
					}

				}
				else if (result == BRINOREL.Resources.Resources.Documento)
                {
					var res = await FilePicker.PickAsync();
					if (res != null)
                    {
						// The stream is opened here and kept inside ImageModel until GetImagesFile
						// reads it for upload.
						var filestream = new FileStream(res.FullPath, FileMode.Open);
						
						var extension = res.FileName.Split('.').LastOrDefault();

						// Picked files ending in jpg, jpeg or png, in any case, are labelled as
						// images. Everything else is labelled "doc-".
						if (res.FileName.EndsWith("jpg", StringComparison.OrdinalIgnoreCase) || 
							res.FileName.EndsWith("jpeg", StringComparison.OrdinalIgnoreCase) || 
							res.FileName.EndsWith("png", StringComparison.OrdinalIgnoreCase))
						{
							Images.Add(new ImageModel(index, filestream, res.FullPath, "img-" + DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss") + "." + extension));
						}
						else
                        {
							Images.Add(new ImageModel(index, filestream, res.FullPath, "doc-" + DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss") + "." + extension));
						}
					}
                }
			}
			catch (Exception ex)
			{
				UserDialogs.Instance.Toast(Resources.Resources.Error_Imagen);
			}
		}

		/// <summary>
		/// Returns whether a link was added so the caller can react. Both name and URL must be
		/// non-blank, otherwise the empty-fields toast is shown.
		/// </summary>
		public bool AddLink()
		{
			try
			{
				if (!string.IsNullOrWhiteSpace(NameLink) && !string.IsNullOrWhiteSpace(Link))
				{
					LinksModel.Add(new LinkModel()
					{
						Name = NameLink,
						Link = Link
					});
					return true;
				}
				else
				{
					UserDialogs.Instance.Toast(Resources.Resources.Error_CamposVacios);
					return false;
				}
			}
			catch (Exception ex)
			{
				return false;
			}
		}

		public void DeleteImage(ImageModel image)
		{
			try
			{
				Images.Remove(image);
			}
			catch(Exception ex)
			{
				UserDialogs.Instance.Toast(Resources.Resources.Error_Generico);
			}
		}

		public void DeleteLink(LinkModel link)
		{
			try
			{
				LinksModel.Remove(link);
			}
			catch (Exception ex)
			{
				UserDialogs.Instance.Toast(Resources.Resources.Error_Generico);
			}
		}

		public void DeleteRecipient(RecipientsModel recipient)
        {
			try
			{
				RecipientsSelected.Remove(recipient);
			}
			catch (Exception ex)
			{
				UserDialogs.Instance.Toast(Resources.Resources.Error_Generico);
			}
		}

		private List<Recipient> GetEmailRecipients()
        {
			try
			{
				RecipientsRequest.Clear();

				foreach (var re in RecipientsSelected)
				{
					if (re.Nombre.Contains(Resources.Resources.Todos))
					{
						foreach (var member in allRecipients.Where(d => d.Group == re.Grupo).FirstOrDefault().ToList())
                        {
							if (member.Email != null && !RecipientsRequest.Any(d => d.email == member.Email))
							{
								RecipientsRequest.Add(new BRINOREL.RestService.Requests.Recipient() { email = member.Email });
							}
						}
					}
					else
					{
						RecipientsRequest.Add(new BRINOREL.RestService.Requests.Recipient() { email = re.Email });
					}
				}

				if(RecipientsRequest.Count > 0)
                {
					return RecipientsRequest;
				}
				else
                {
					return null;
				}
			}
			catch(Exception ex)
            {
				return null;
			}
		}

		/// <summary>
		/// Uploads each entry of Images through AWS3Service, in order, awaiting one at a time, and
		/// returns the refilled FilesRequest, or null when Images is null.
		/// </summary>
		private async Task<List<File>> GetImagesFile()
        {
			// keys and FilesRequest are rebuilt on each send so they only hold this attempt's uploads.
			keys.Clear();
			FilesRequest.Clear();

			if (Images != null)
            {
				foreach (var image in Images)
				{
					var extension = image.Label.Split('.').LastOrDefault();

					var key = await AWS3Service.UploadPhoto(image.Stream, extension);
					// The extension taken from the label is appended to the returned key. The same
					// extended key goes to keys and to the request.
					key = key + "." + extension;

					if (!string.IsNullOrWhiteSpace(key))
					{
						keys.Add(key);
						// Labels containing "doc" get a fresh "doc-" name, all others a fresh
						// "img-" name. Both are stamped with the current time rather than reusing
						// the label.
						if (image.Label.Contains("doc"))
						{
							FilesRequest.Add(new BRINOREL.RestService.Requests.File() { key = key, name = "doc-" + DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss") + "." + extension });
						}
						else
						{
							FilesRequest.Add(new BRINOREL.RestService.Requests.File() { key = key, name = "img-" + DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss") + "." + extension });
						}
					}
					else
					{
						UserDialogs.Instance.Toast(Resources.Resources.LaImagen + " " + image.Label + " " + Resources.Resources.NoSePuedeEnviar);
					}
				}

				if (keys != null)
                {
					if(FilesRequest != null)
                    {
						return FilesRequest;
					}
					else
                    {
						return null;
                    }
				}
				else
				{
					UserDialogs.Instance.Toast(Resources.Resources.Error_ImagenEnviar);
					return null;
				}
			}
			else
            {
				return null;
            }
		}

		/// <summary>
		/// Copies each LinksModel entry into Links in order, mapping Name to label and Link to
		/// link, and returns that same list.
		/// </summary>
		private List<Link> LinksToRequest()
        {
			Links.Clear();

			foreach(var l in LinksModel)
            {
				Links.Add(new BRINOREL.RestService.Requests.Link() { label = l.Name, link = l.Link});
            }

			if(Links != null)
            {
				return Links;
			}
			else
            {
				return null;
            }
		}
	}
}
