// Stand-in for the Syncfusion.SfPopupLayout.XForms package: only the members BRINOREL calls, working on the stand-in phone.
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Syncfusion.XForms.PopupLayout
{
    public enum AnimationMode
    {
        Zoom,
        Fade,
        SlideOnLeft,
        SlideOnRight,
        SlideOnTop,
        SlideOnBottom,
        None
    }

    public class PopupStyle : BindableObject
    {
        public double BorderThickness { get; set; }

        public double CornerRadius { get; set; }

        public double OverlayOpacity { get; set; }

        public Color BorderColor { get; set; }
    }

    /// <summary>Describes the popup: its header and content templates and its looks.</summary>
    public class PopupView : View
    {
        public bool ShowCloseButton { get; set; }

        public bool ShowHeader { get; set; } = true;

        public bool ShowFooter { get; set; } = true;

        public AnimationMode AnimationMode { get; set; }

        public PopupStyle PopupStyle { get; set; }

        public DataTemplate HeaderTemplate { get; set; }

        public DataTemplate ContentTemplate { get; set; }
    }

    public class PopupClosedEventArgs : EventArgs
    {
    }

    /// <summary>A popup; on the stand-in phone, while open, its Content holds the views made from the templates.</summary>
    public class SfPopupLayout : ContentView
    {
        public static readonly BindableProperty IsOpenProperty =
            BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(SfPopupLayout), false, propertyChanged: OnIsOpenChanged);

        public event EventHandler<PopupClosedEventArgs> Closed;

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public PopupView PopupView { get; set; } = new PopupView();

        /// <summary>
        /// The isFullScreen argument is ignored here, so the popup opens the same either way. In
        /// Syncfusion, Show(true) shows the popup full screen.
        /// </summary>
        public void Show(bool isFullScreen = false)
        {
            IsOpen = true;
        }

        private static void OnIsOpenChanged(BindableObject bindable, object oldValue, object newValue)
        {
            SfPopupLayout layout = (SfPopupLayout)bindable;
            if ((bool)newValue)
            {
                StackLayout stack = new StackLayout { Orientation = StackOrientation.Vertical };
                if (layout.PopupView.ShowHeader)
                {
                    AddFromTemplate(stack, layout.PopupView.HeaderTemplate);
                }
                AddFromTemplate(stack, layout.PopupView.ContentTemplate);
                // Opening replaces Content with the popup views, and closing sets it to null. In
                // Syncfusion, Content stays the page view and the popup is drawn over it.
                layout.Content = stack;
            }
            else
            {
                layout.Content = null;
                layout.Closed?.Invoke(layout, new PopupClosedEventArgs());
            }
        }

        private static void AddFromTemplate(StackLayout stack, DataTemplate template)
        {
            if (template != null)
            {
                stack.Children.Add((View)template.CreateContent());
            }
        }
    }
}
