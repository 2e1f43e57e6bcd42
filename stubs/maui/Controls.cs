// Stand-in for MAUI's controls: only the members that NORLALIO's pages use. Nothing is rendered; the
// device (StandInDevice) reads the tree to show the screen and to press, type and select.
using System.Collections;
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui.Controls
{
    public abstract class Element : BindableObject
    {
        private Element? parent;

        internal string? Name { get; set; }

        public Element? Parent
        {
            get => parent;
            internal set
            {
                parent = value;
                if (!OwnContext) ContextChanged();
            }
        }

        internal override object? InheritedContext => Parent?.BindingContext;

        /// <summary>The one child of a page, a content view or a cell.</summary>
        private protected View? Child
        {
            get => child;
            set
            {
                child = value;
                if (value != null) value.Parent = this;
            }
        }

        private View? child;

        internal virtual IEnumerable<Element> Children => Child == null ? [] : [Child];

        internal virtual void Add(object child) => Child = (View)child;

        internal override void ContextChanged()
        {
            base.ContextChanged();
            foreach (var child in Children.Where(c => !c.OwnContext)) child.ContextChanged();
        }
    }

    public class ResourceDictionary : Dictionary<string, object> { }

    public class VisualElement : Element
    {
        public bool IsVisible { get => Get(true); set => Set(value); }
        public bool IsEnabled { get => Get(true); set => Set(value); }
        public Color? BackgroundColor { get => Get<Color?>(); set => Set(value); }
        public ResourceDictionary Resources { get; set; } = new();

        /// <summary>
        /// Always returns true and moves no focus. MAUI asks the platform view for focus and
        /// reports whether it got it.
        /// </summary>
        public bool Focus() => true;
    }

    public class View : VisualElement { }

    public abstract class Layout : View
    {
        internal readonly List<View> Items = new();

        internal override IEnumerable<Element> Children => Items;

        internal override void Add(object child)
        {
            var view = (View)child;
            Items.Add(view);
            view.Parent = this;
        }
    }

    public class Grid : Layout { }

    public class StackLayout : Layout { }

    public class ContentView : View
    {
        public View? Content { get => Child; set => Child = value; }
    }

    public class ScrollView : ContentView { }

    public class Frame : ContentView { }

    public class Image : View { }

    public class Label : View
    {
        public string? Text { get => Get<string?>(); set => Set(value); }
        public Color? TextColor { get => Get<Color?>(); set => Set(value); }
    }

    public class Button : View
    {
        public string? Text { get => Get<string?>(); set => Set(value); }

        public event EventHandler? Pressed;

        internal void SendPressed() => Pressed?.Invoke(this, EventArgs.Empty);
    }

    public sealed class Keyboard
    {
        public static Keyboard Default { get; } = new();
        public static Keyboard Numeric { get; } = new();
        public static Keyboard Telephone { get; } = new();
    }

    public class Entry : View
    {
        public string? Text { get => Get<string?>(); set => Set(value); }
        public string? Placeholder { get => Get<string?>(); set => Set(value); }
        public Color? TextColor { get => Get<Color?>(); set => Set(value); }
        public Keyboard Keyboard { get => Get(Keyboard.Default); set => Set(value); }
        public bool IsPassword { get => Get(false); set => Set(value); }

        public event EventHandler? Completed;

        internal void SendCompleted() => Completed?.Invoke(this, EventArgs.Empty);
    }

    public class ActivityIndicator : View
    {
        public bool IsRunning { get => Get(false); set => Set(value); }
    }

    public class ViewCell : Element
    {
        public View? View => Child;
    }

    public sealed class DataTemplate
    {
        internal Func<object>? Create;
    }

    public enum ScrollToPosition { Center }

    public class SelectedItemChangedEventArgs(object? selectedItem) : EventArgs
    {
        public object? SelectedItem { get; } = selectedItem;
    }

    public class ListView : View
    {
        /// <summary>The realised rows: a group header (IsHeader) or an item's cell.</summary>
        internal readonly List<(ViewCell Cell, object? Item)> Rows = new();

        public DataTemplate? ItemTemplate { get => Get<DataTemplate?>(); set { Set(value); Realise(); } }
        public DataTemplate? GroupHeaderTemplate { get => Get<DataTemplate?>(); set { Set(value); Realise(); } }
        public bool IsGroupingEnabled { get; set; }

        public IEnumerable? ItemsSource
        {
            get => Get<IEnumerable?>();
            set
            {
                Set(value);
                Realise();
            }
        }

        public object? SelectedItem
        {
            get => Get<object?>();
            set
            {
                if (Equals(SelectedItem, value)) return;
                Set(value);
                ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(value));
            }
        }

        public event EventHandler<SelectedItemChangedEventArgs>? ItemSelected;

        internal override IEnumerable<Element> Children => Rows.Select(r => r.Cell);

        /// <summary>
        /// Does nothing here; MAUI scrolls the list so that the item is shown.
        /// </summary>
        public void ScrollTo(object item, ScrollToPosition position, bool animated) { }

        /// <summary>
        /// Does nothing here; MAUI sets IsRefreshing and shows the refresh indicator.
        /// </summary>
        public void BeginRefresh() { }

        /// <summary>
        /// Does nothing here; MAUI clears IsRefreshing.
        /// </summary>
        public void EndRefresh() { }

        private void Realise()
        {
            Rows.Clear();
            foreach (var entry in ItemsSource ?? Array.Empty<object>())
            {
                if (IsGroupingEnabled)
                {
                    Rows.Add((Cell(GroupHeaderTemplate, entry), null));
                    foreach (var item in (IEnumerable)entry) Rows.Add((Cell(ItemTemplate, item), item));
                }
                else Rows.Add((Cell(ItemTemplate, entry), entry));
            }
        }

        private ViewCell Cell(DataTemplate? template, object item)
        {
            var cell = (ViewCell?)template?.Create?.Invoke() ?? new ViewCell();
            cell.BindingContext = item;
            cell.Parent = this;
            return cell;
        }
    }
}

namespace Microsoft.Maui.Controls.Xaml
{
    public enum XamlCompilationOptions { Compile }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        /// <summary>
        /// The option is dropped, since XamlLoader inflates pages at run time in any case.
        /// </summary>
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) { }
    }
}
