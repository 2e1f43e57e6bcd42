// Stand-in for MAUI's pages, navigation and dialogs. A dialog opens on the device (StandInDevice) and its
// task completes when the device answers it; dialogs queue in the order they open.
using Microsoft.Maui.Dispatching;

namespace Microsoft.Maui.Controls
{
    public interface INavigation
    {
        Task PushAsync(Page page);
        Task PushAsync(Page page, bool animated);
        Task<Page?> PopAsync();
        Task<Page?> PopAsync(bool animated);
    }

    public class Page : VisualElement
    {
        internal NavigationPage? Owner;

        public IElementHandler? Handler { get; internal set; }

        /// <summary>
        /// A page that was never placed on a NavigationPage gives null here. In MAUI every page has
        /// a usable Navigation object.
        /// </summary>
        public INavigation Navigation => Owner!;

        public event EventHandler? Disappearing;

        protected virtual void OnAppearing() { }

        protected virtual void OnDisappearing() { }

        internal virtual void SendAppearing() => OnAppearing();

        internal virtual void SendDisappearing()
        {
            OnDisappearing();
            Disappearing?.Invoke(this, EventArgs.Empty);
        }

        public Task DisplayAlert(string title, string message, string cancel)
            => Dialog.Open(title, message, null, cancel, []);

        public async Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
            => await Dialog.Open(title, message, accept, cancel, []) == accept;

        public Task<string?> DisplayActionSheet(string title, string cancel, string? destruction, params string[] buttons)
            => Dialog.Open(title, null, destruction, cancel, buttons);

        /// <summary>
        /// The placeholder, maxLength and keyboard arguments are ignored in this stub. MAUI applies
        /// them to the prompt's text field.
        /// </summary>
        public Task<string?> DisplayPromptAsync(string title, string message, string accept = "OK", string cancel = "Cancel",
            string? placeholder = null, int maxLength = -1, Keyboard? keyboard = null, string initialValue = "")
            => Dialog.Open(title, message, accept, cancel, [], initialValue ?? "");
    }

    public class ContentPage : Page
    {
        public View? Content { get => Child; set => Child = value; }
    }

    public class NavigationPage : Page, INavigation
    {
        private readonly List<Page> stack = new();

        public NavigationPage(Page root)
        {
            root.Owner = this;
            stack.Add(root);
        }

        public Page CurrentPage => stack[^1];

        internal override void SendAppearing() => CurrentPage.SendAppearing();

        internal override void SendDisappearing() => CurrentPage.SendDisappearing();

        public Task PushAsync(Page page) => PushAsync(page, true);

        public Task PushAsync(Page page, bool animated)
        {
            CurrentPage.SendDisappearing();
            page.Owner = this;
            stack.Add(page);
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task<Page?> PopAsync() => PopAsync(true);

        public Task<Page?> PopAsync(bool animated)
        {
            if (stack.Count < 2) return Task.FromResult<Page?>(null);
            var page = CurrentPage;
            page.SendDisappearing();
            stack.Remove(page);
            CurrentPage.SendAppearing();
            return Task.FromResult<Page?>(page);
        }
    }

    /// <summary>An open dialog: an alert (Accept and Cancel), an action sheet (Buttons) or a prompt (Input).</summary>
    public sealed class Dialog
    {
        private static readonly List<Dialog> open = new();
        private readonly TaskCompletionSource<string?> answer = new(TaskCreationOptions.RunContinuationsAsynchronously);

        public static event Action<Dialog>? Opened;

        private Dialog(string title, string? message, string? accept, string? cancel, string[] buttons, string? input)
        {
            Title = title;
            Message = message;
            Accept = accept;
            Cancel = cancel;
            Buttons = buttons;
            Input = input;
        }

        public string Title { get; }
        public string? Message { get; }
        public string? Accept { get; }
        public string? Cancel { get; }
        public string[] Buttons { get; }

        /// <summary>The prompt's initial text; null when the dialog is no prompt.</summary>
        public string? Input { get; }

        /// <summary>The first dialog still open: the one on the screen.</summary>
        public static Dialog? Current
        {
            get { lock (open) return open.FirstOrDefault(); }
        }

        internal static Task<string?> Open(string title, string? message, string? accept, string? cancel, string[] buttons, string? input = null)
        {
            var dialog = new Dialog(title, message, accept, cancel, buttons, input);
            lock (open) open.Add(dialog);
            Opened?.Invoke(dialog);
            return dialog.answer.Task;
        }

        /// <summary>Answers with a button's text, or a prompt's input; empty cancels. False when no such button.</summary>
        internal bool Answer(string text)
        {
            string? result;
            if (text.Length == 0 || text == Cancel) result = Input != null ? null : Cancel;
            else if (Input != null) result = text == Accept ? Input : text;
            else if (text == Accept || Buttons.Contains(text)) result = text;
            else return false;
            lock (open) open.Remove(this);
            answer.SetResult(result);
            return true;
        }

        internal static void CloseAll()
        {
            lock (open) open.Clear();
        }

        public override string ToString()
        {
            var choices = Buttons.Concat(new[] { Accept, Cancel }).Where(b => b != null);
            return $"[{Title}] {Message}{(Input != null ? $" (invoer: {Input})" : "")} -> {string.Join(" / ", choices)}";
        }
    }

    public class Application : Element
    {
        internal static IServiceProvider? Services;

        public Application()
        {
            Current = this;
        }

        public static Application? Current { get; private set; }

        public ResourceDictionary Resources { get; set; } = new();

        public Page? MainPage
        {
            get => Get<Page?>();
            set
            {
                // Only a page set here gets a Handler, so pages pushed later keep a null Handler.
                // In MAUI a page gets a handler once it is shown.
                if (value != null) value.Handler = new ElementHandler(new MauiContext(Services!));
                Set(value);
            }
        }
    }
}

namespace Microsoft.Maui
{
    public interface IMauiContext
    {
        IServiceProvider Services { get; }
    }

    public interface IElementHandler
    {
        IMauiContext? MauiContext { get; }
    }

    public sealed class MauiContext(IServiceProvider services) : IMauiContext
    {
        public IServiceProvider Services { get; } = services;
    }

    internal sealed class ElementHandler(IMauiContext context) : IElementHandler
    {
        public IMauiContext? MauiContext { get; } = context;
    }
}

namespace Microsoft.Maui.Hosting
{
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Maui.Controls;

    public sealed class MauiApp
    {
        internal MauiApp(IServiceProvider services) => Services = services;

        public IServiceProvider Services { get; }

        public static MauiAppBuilder CreateBuilder() => new();
    }

    public sealed class MauiAppBuilder
    {
        public IServiceCollection Services { get; } = new ServiceCollection();

        public MauiAppBuilder UseMauiApp<TApp>() where TApp : Application
        {
            Services.AddSingleton<Application, TApp>();
            return this;
        }

        public MauiApp Build() => new(Services.BuildServiceProvider());
    }
}
