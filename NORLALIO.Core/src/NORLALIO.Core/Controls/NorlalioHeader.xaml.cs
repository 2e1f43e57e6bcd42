/*
 * Header view that binds its XAML to its own properties: a title that defaults to "Dashboard" and
 * an info flag that defaults to false. Its button press is passed on to listeners as the
 * OptionsClicked event.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

namespace NORLALIO.Core.Controls
{
    public partial class NorlalioHeader : ContentView
    {
        public event EventHandler OptionsClicked;


        public NorlalioHeader()
        {
            // The binding context is set before InitializeComponent so the XAML bindings resolve
            // against this control's own bindable properties.
            BindingContext = this;
            InitializeComponent();
        }

        public static readonly BindableProperty HeaderTitleProperty =
            BindableProperty.Create(
                nameof(HeaderTitle),
                typeof(string),
                typeof(NorlalioHeader),
                defaultValue: "Dashboard"
            );

        public string HeaderTitle
        {
            get => (string)GetValue(HeaderTitleProperty);
            set => SetValue(HeaderTitleProperty, value);
        }

        public static readonly BindableProperty ShowInfoProperty =
            BindableProperty.Create(
                nameof(ShowInfo),
                typeof(bool),
                typeof(NorlalioHeader),
                defaultValue: false
            );

        public bool ShowInfo
        {
            get => (bool)GetValue(ShowInfoProperty);
            set => SetValue(ShowInfoProperty, value);
        }

        private void Button_OnPressed(object? sender, EventArgs e)
        {
            if (OptionsClicked != null)
            {
                // The event is queued on the control's dispatcher instead of being raised inside
                // the press handler.
                Dispatcher.Dispatch(() => OptionsClicked.Invoke(this, EventArgs.Empty));
            }
        }
    }
}
