using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;
using BRINOREL.ViewModels;
using BRINOREL.Resources;

namespace BRINOREL.Views
{
	public partial class NewEmailPage
	{
		private sealed partial class AddLinkTemplate
		{
			/// <summary>
			/// Builds the add-link popup content in code and returns the root layout.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var titleLabel = new Label {
					Text = Localize("AgregarNuevoEnlace"),
					TextColor = Color.Black,
					FontAttributes = FontAttributes.Bold,
					FontSize = 15,
					HorizontalTextAlignment = TextAlignment.Center,
					Padding = new Thickness(0, 0, 0, 0)
				};

				var titleLayout = new StackLayout {
					Margin = new Thickness(0, 10, 0, 0),
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Children = { titleLabel }
				};
				// Row and column are attached properties read when the child is added to a grid,
				// so they are set before the Children.Add calls below.
				Grid.SetRow(titleLayout, 0);

				var nameLabel = new Label {
					Text = Localize("NombreEnlace"),
					TextColor = Color.Black,
					FontSize = 15
				};

				var nameEditor = new Editor {
					Placeholder = Localize("NombreEnlace"),
					BackgroundColor = Color.Transparent,
					TextColor = Color.Black,
					FontSize = 14
				};
				// The editors bind by path only, so NameLink and Link are resolved against
				// whatever binding context the popup content inherits.
				nameEditor.SetBinding(Editor.TextProperty, new Binding("NameLink"));

				var nameLayout = new StackLayout {
					Margin = new Thickness(0, 20, 0, 0),
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Children = { nameLabel, nameEditor }
				};
				Grid.SetRow(nameLayout, 1);

				var linkLabel = new Label {
					Text = Localize("Enlace"),
					TextColor = Color.Black,
					FontSize = 15
				};

				var linkEditor = new Editor {
					Placeholder = Localize("Enlace"),
					BackgroundColor = Color.Transparent,
					TextColor = Color.Black,
					IsTextPredictionEnabled = false,
					Keyboard = Keyboard.Url,
					FontSize = 14
				};
				// Url keyboard and disabled text prediction keep the device from auto-correcting
				// or reshaping the typed address.
				linkEditor.SetBinding(Editor.TextProperty, new Binding("Link"));

				var linkLayout = new StackLayout {
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Children = { linkLabel, linkEditor }
				};
				Grid.SetRow(linkLayout, 2);

				// The title row sizes to its content while the two field rows split the remaining
				// height equally.
				var formGrid = new Grid {
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					RowDefinitions = {
						new RowDefinition { Height = GridLength.Auto },
						new RowDefinition { Height = GridLength.Star },
						new RowDefinition { Height = GridLength.Star }
					}
				};
				formGrid.Children.Add(titleLayout);
				formGrid.Children.Add(nameLayout);
				formGrid.Children.Add(linkLayout);

				var formLayout = new StackLayout {
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Children = { formGrid }
				};

				// Height and corner radius differ by platform: 40 and 20 on iOS, 45 and 30
				// elsewhere.
				var botonCancelarEnlace = new Button {
					FontAttributes = FontAttributes.Bold,
					BackgroundColor = new Color(0.0784313753247261, 0.1725490242242813, 0.2980392277240753, 1),
					VerticalOptions = LayoutOptions.EndAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					CornerRadius = Device.RuntimePlatform == Device.iOS ? 20 : 30,
					Text = Localize("Cancelar"),
					TextColor = Color.White,
					TextTransform = TextTransform.None,
					FontSize = 15,
					HeightRequest = Device.RuntimePlatform == Device.iOS ? 40 : 45,
					StyleId = "BotonCancelarEnlace"
				};
				// The handlers live on the owning page instance, so both buttons act on that page
				// rather than on this template.
				botonCancelarEnlace.Clicked += root.BotonCancelarEnlace_Clicked;

				var cancelLayout = new StackLayout {
					Children = { botonCancelarEnlace }
				};
				Grid.SetColumn(cancelLayout, 0);

				var botonAgregarEnlace = new Button {
					FontAttributes = FontAttributes.Bold,
					BackgroundColor = new Color(0.9607843160629272, 0.7450980544090271, 0.04313725605607033, 1),
					VerticalOptions = LayoutOptions.EndAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					CornerRadius = Device.RuntimePlatform == Device.iOS ? 20 : 30,
					Text = Localize("Agregar"),
					TextColor = Color.White,
					TextTransform = TextTransform.None,
					FontSize = 15,
					HeightRequest = Device.RuntimePlatform == Device.iOS ? 40 : 45,
					StyleId = "BotonAgregarEnlace"
				};
				botonAgregarEnlace.Clicked += root.BotonAgregarEnlace_Clicked;

				var addLayout = new StackLayout {
					Children = { botonAgregarEnlace }
				};
				Grid.SetColumn(addLayout, 1);

				// Two star columns give Cancel and Add equal widths.
				var buttonsGrid = new Grid {
					ColumnDefinitions = {
						new ColumnDefinition { Width = GridLength.Star },
						new ColumnDefinition { Width = GridLength.Star }
					}
				};
				buttonsGrid.Children.Add(cancelLayout);
				buttonsGrid.Children.Add(addLayout);

				var buttonsLayout = new StackLayout {
					VerticalOptions = LayoutOptions.EndAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Children = { buttonsGrid }
				};

				var contentLayout = new StackLayout {
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Children = { formLayout, buttonsLayout }
				};

				var contentGrid = new Grid {
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Margin = new Thickness(20, 5, 20, 10)
				};
				contentGrid.Children.Add(contentLayout);

				var layout = new StackLayout {
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Children = { contentGrid }
				};

				// A fresh name scope is attached to the returned root so each popup instance
				// resolves the two button names only within itself; registering the same name
				// twice in one scope would fail, which is why the scope is created per call.
				var nameScope = new NameScope();
				NameScope.SetNameScope(layout, nameScope);
				((INameScope)nameScope).RegisterName("BotonCancelarEnlace", botonCancelarEnlace);
				((INameScope)nameScope).RegisterName("BotonAgregarEnlace", botonAgregarEnlace);

				return layout;
			}

			private static string Localize(string key)
			{
				// Localizes by driving the TranslateExtension markup extension from code with an
				// empty service provider; the cast to string assumes ProvideValue returns a string
				// for every key used here.
				return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(new XamlServiceProvider());
			}
		}
	}
}
