using Refit;
using BRINOREL.Behaviors;
using BRINOREL.Helpers;
using BRINOREL.Models;
using BRINOREL.Resources;
using BRINOREL.Services;
using BRINOREL.ViewModels;
using BRINOREL.Views;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace BRINOREL.Views
{
    public partial class NewEmailPage : ContentPage
    {
        /// <summary>
        /// Builds the recipient picker in code instead of XAML and returns its root. Rows: 0
        /// search, 1 hint, 2 list. Both platform lists go into row 2, and only the one for the
        /// current platform is visible.
        /// </summary>
        private View LoadRecipientsPopupContent()
        {
            bool isAndroid = Device.RuntimePlatform == Device.Android;
            bool isIOS = Device.RuntimePlatform == Device.iOS;

            var searchBar = new SearchBar
            {
                StyleId = "searchBar",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(SearchBar)),
                Placeholder = (string)((IMarkupExtension)new TranslateExtension { Text = "Buscar" }).ProvideValue(null),
                Margin = new Thickness(0, 0, 0, 0),
                BackgroundColor = Color.White,
                PlaceholderColor = Color.Black,
                TextColor = Color.Black,
                Opacity = 0.9,
                HeightRequest = 40
            };
            // This setting only affects iOS. Other platforms ignore the platform-specific
            // property.
            searchBar.SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.SearchBar.SearchBarStyleProperty,
                Xamarin.Forms.PlatformConfiguration.iOSSpecific.UISearchBarStyle.Minimal);
            searchBar.SetBinding(SearchBar.SearchCommandProperty, new Binding("PerformSearch"));
            // The search command receives the bar's current text as its parameter. The binding's
            // source is the SearchBar itself rather than the BindingContext.
            searchBar.SetBinding(SearchBar.SearchCommandParameterProperty, new Binding("Text", source: searchBar));
            searchBar.Behaviors.Add(new TextChangedBehavior());

            var searchLayout = new StackLayout { Margin = new Thickness(10, 20, 10, 10) };
            Grid.SetRow(searchLayout, 0);
            searchLayout.Children.Add(searchBar);

            var hintLabel = new Label
            {
                Text = (string)((IMarkupExtension)new TranslateExtension { Text = "SeleccionaDestinatarios" }).ProvideValue(null),
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold
            };
            var hintLayout = new StackLayout { Margin = new Thickness(20, 5, 20, 0) };
            Grid.SetRow(hintLayout, 1);
            hintLayout.Children.Add(hintLabel);

            var recipientCollection = new CollectionView
            {
                StyleId = "RecipientCollection",
                SelectionMode = SelectionMode.Multiple,
                IsGrouped = true,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical),
                GroupHeaderTemplate = new DataTemplate(LoadRecipientsGroupHeaderTemplate),
                ItemTemplate = new DataTemplate(LoadRecipientItemTemplate)
            };
            recipientCollection.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Recipients"));
            // Both lists use the same handler. It must cope with a sender of either type.
            recipientCollection.SelectionChanged += CollectionView_SelectionChanged;
            // Only the iOS list binds SelectedItems two-way to RecipientsSelectedSecundary. The
            // Android list shares the same ItemsSource and SelectionChanged handler but has no
            // SelectedItems binding, so on Android the chosen items reach the page only through
            // CollectionView_SelectionChanged.
            recipientCollection.SetBinding(SelectableItemsView.SelectedItemsProperty, new Binding("RecipientsSelectedSecundary", BindingMode.TwoWay));
            recipientCollection.Behaviors.Add(new SelectionStateCollectionViewBehavior());

            var iosListLayout = new StackLayout
            {
                IsVisible = isIOS,
                Margin = new Thickness(20, 10, 20, 0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(iosListLayout, 2);
            iosListLayout.Children.Add(recipientCollection);

            var recipientCollectionAndroid = new CollectionView
            {
                StyleId = "RecipientCollection_Android",
                SelectionMode = SelectionMode.Multiple,
                IsGrouped = true,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical),
                GroupHeaderTemplate = new DataTemplate(LoadRecipientsGroupHeaderTemplateAndroid),
                ItemTemplate = new DataTemplate(LoadRecipientItemTemplateAndroid)
            };
            recipientCollectionAndroid.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Recipients"));
            recipientCollectionAndroid.SelectionChanged += CollectionView_SelectionChanged;
            recipientCollectionAndroid.Behaviors.Add(new SelectionStateCollectionViewBehavior());

            var androidListLayout = new StackLayout
            {
                IsVisible = isAndroid,
                Margin = new Thickness(20, 10, 20, 0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(androidListLayout, 2);
            androidListLayout.Children.Add(recipientCollectionAndroid);

            var contentGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // The list row takes the remaining height (Star) after the two Auto rows for search
            // and hint. Without it the CollectionView would have no bounded height to scroll in.
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            contentGrid.Children.Add(searchLayout);
            contentGrid.Children.Add(hintLayout);
            contentGrid.Children.Add(iosListLayout);
            contentGrid.Children.Add(androidListLayout);

            var contentLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            contentLayout.Children.Add(contentGrid);

            var confirmButton = new Button
            {
                StyleId = "Boton_AgregarDestinatarios",
                FontAttributes = FontAttributes.Bold,
                BackgroundColor = Color.FromHex("#142C4C"),
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = isAndroid ? 30 : isIOS ? 20 : -1,
                Text = (string)((IMarkupExtension)new TranslateExtension { Text = "Confirmar" }).ProvideValue(null),
                TextColor = Color.White,
                TextTransform = TextTransform.None,
                FontSize = 20,
                HeightRequest = isAndroid ? 45 : isIOS ? 40 : -1
            };
            confirmButton.Clicked += Boton_AgregarDestinatarios_Clicked;

            var buttonLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(20, 10, 20, 10)
            };
            buttonLayout.Children.Add(confirmButton);

            var pageLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            pageLayout.Children.Add(contentLayout);
            pageLayout.Children.Add(buttonLayout);

            var outerGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            outerGrid.Children.Add(pageLayout);

            var root = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            root.Children.Add(outerGrid);

            var nameScope = new NameScope();
            // Names are registered by hand because no XAML loader does it here. Each registered
            // name matches the control's StyleId, so lookups by name on this root find these
            // controls. Adding a control that must be found by name needs both the StyleId and a
            // RegisterName call.
            NameScope.SetNameScope(root, nameScope);
            ((INameScope)nameScope).RegisterName("searchBar", searchBar);
            ((INameScope)nameScope).RegisterName("RecipientCollection", recipientCollection);
            ((INameScope)nameScope).RegisterName("RecipientCollection_Android", recipientCollectionAndroid);
            ((INameScope)nameScope).RegisterName("Boton_AgregarDestinatarios", confirmButton);

            return root;
        }
    }
}
