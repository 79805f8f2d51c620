using BRINOREL.Models;
using BRINOREL.Utils;
using BRINOREL.ViewModels;
using System;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BRINOREL.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewEmailPage : ContentPage
    {
        private MasivePopupLayout massiveView;

        public NewEmailPage()
        {
            InitializeComponent();

            // The subscription reads BindingContext each time a message arrives, so the view model
            // may be assigned after this constructor. The handler receives the search text sent by
            // MasiveRecipientsViewModel.
            MessagingCenter.Subscribe<MasiveRecipientsViewModel, string>
                    (
                    this,
                    Constants.Intents.ADD_MASIVE_RECIPIENTS,
                    (sender, args) =>
                    {
                        // A null BindingContext is skipped below, but a context of any other type
                        // makes this cast throw.
                        NewEmailViewModel viewModel = (NewEmailViewModel)BindingContext;

                        if (viewModel != null)
                        {
                            viewModel.PerformSearch?.Execute(args);
                            // Assigning the property to itself makes its setter run again after
                            // the search, even though the value is the same reference.
                            viewModel.Recipients = viewModel.Recipients;

                            // The popup is dismissed only when the search produced recipients, so
                            // an empty result leaves it open for another try.
                            if (viewModel.Recipients.Count > 0)
                            {
                                MessagingCenter.Send(this, Constants.Intents.DISSMMIS_MASIVE_POPUP);
                            }
                        }
                    }
                    );
        }

        /// <summary>
        /// The view model's OnAppearing runs on every appearance, not just the first, and only once
        /// a binding context is set.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            NewEmailViewModel viewModel = (NewEmailViewModel)BindingContext;

            if (viewModel != null)
            {
                viewModel.OnAppearing();
            }
        }

        /// <summary>
        /// Changing the room rebuilds the recipient list from the view model's current state.
        /// </summary>
        public void roomChanged(object sender, EventArgs e)
        {
            NewEmailViewModel viewModel = (NewEmailViewModel)BindingContext;

            if (viewModel != null)
            {
                viewModel.PerformRecipientsGeneration();
            }
        }

        public void OpenMasivePopup(object sender, EventArgs e)
        {
            var layout = new MasivePopupLayout();

            // The popup is created on the first opening and reused afterwards, so later openings
            // keep its size settings.
            if (massiveView == null)
            {
                massiveView = new MasivePopupLayout
                {
                    WidthRequest = 200,
                    HeightRequest = 400,
                    IsOpen = true
                };
            }

            layout.PopupView.ShowHeader = false;
            layout.PopupView.ShowFooter = false;

            layout.PopupView.WidthRequest = 200;
            layout.PopupView.HeightRequest = 400;

            layout.ContentTemplate = new DataTemplate(() =>
            {
                var stackLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Children =
                    {
                        new Label
                        {
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            TextColor = Color.Black,
                            FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                            FontAttributes = FontAttributes.Bold,
                            BackgroundColor = Color.Transparent
                        }
                    }
                };

                stackLayout.SetBinding(Label.TextProperty, new Binding("."));

                return stackLayout;
            });

            massiveView.IsOpen = true;
        }

        /// <summary>
        /// This handler empties RecipientsSelectedSecundary and then regenerates the recipients. A
        /// null collection is skipped, but regeneration still runs.
        /// </summary>
        public void RemoveRecipient(object sender, EventArgs e)
        {
            NewEmailViewModel viewModel = (NewEmailViewModel)BindingContext;

            if (viewModel != null)
            {
                viewModel.RecipientsSelectedSecundary?.Clear();

                viewModel.PerformRecipientsGeneration();
            }
        }

        /// <summary>
        /// This handler empties RecipientsSelected and then regenerates the recipients, the same
        /// way the handler above treats the other list.
        /// </summary>
        public void RemoveSecundaryRecipient(object sender, EventArgs e)
        {
            NewEmailViewModel viewModel = (NewEmailViewModel)BindingContext;

            if (viewModel != null)
            {
                viewModel.RecipientsSelected?.Clear();

                viewModel.PerformRecipientsGeneration();
            }
        }

        /// <summary>
        /// These bindings use nameof, so renaming a view model property updates the path instead of
        /// silently breaking it at runtime.
        /// </summary>
        internal static Binding CreateSearchCommandBinding()
        {
            return new Binding(nameof(NewEmailViewModel.PerformSearch));
        }

        internal static Binding CreateRecipientsBinding()
        {
            return new Binding(nameof(NewEmailViewModel.Recipients));
        }

        internal static Binding CreateSecundarySelectionBinding()
        {
            return new Binding(nameof(NewEmailViewModel.RecipientsSelectedSecundary));
        }

        /// <summary>
        /// This template is for group headers: one bold, large label bound to
        /// RecipientsGroup.Group.
        /// </summary>
        internal static DataTemplate CreateRecipientsGroupTemplate()
        {
            return new DataTemplate(() =>
            {
                var groupLabel = new Label
                {
                    BackgroundColor = Color.Transparent,
                    FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.Black,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                groupLabel.SetBinding(Label.TextProperty, nameof(RecipientsGroup.Group));

                return new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Children = { groupLabel }
                };
            });
        }

        /// <summary>
        /// This template is for one recipient row, showing only RecipientsModel.Nombre.
        /// </summary>
        internal static DataTemplate CreateRecipientTemplate()
        {
            return new DataTemplate(() =>
            {
                var nameLabel = new Label
                {
                    TextColor = Color.Black
                };

                nameLabel.SetBinding(Label.TextProperty, nameof(RecipientsModel.Nombre));

                // The 15-unit left margin indents names under their bold group header.
                var nameStack = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(15, 0, 0, 0),
                    Children = { nameLabel }
                };

                // The grid has a single star-sized row that fills the cell. It is a container to
                // which more columns or rows can be added.
                var grid = new Grid
                {
                    Margin = new Thickness(5),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Star }
                    }
                };

                Grid.SetRow(nameStack, 0);
                grid.Children.Add(nameStack);

                return new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children = { grid }
                };
            });
        }
    }
}
