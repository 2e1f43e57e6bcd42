// Stand-in for the handheld that the app runs on: its screen, its keys and its scanner. It offers the
// device's input and output to the host (stubs/host) and to the tests: show the page on top, press a
// button, type into an entry, select a list row, scan, answer the open dialog, go back, wait for a text.
// Everything the app does runs on the stand-in's one main thread.
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Storage;

namespace Microsoft.Maui.StandIn;

public sealed class StandInDevice : IDisposable
{
    private readonly Action<string> scanner;

    /// <summary>Starts the app and shows its MainPage. The scanner hands a scan's raw text to the app.</summary>
    public StandInDevice(MauiApp app, Action<string> scanner)
    {
        this.scanner = scanner;
        ((SecureStorage.MemoryStorage)SecureStorage.Default).Values.Clear();
        Dialog.CloseAll();
        UiThread.OnError = e => Errors.Add(e);
        Application.Services = app.Services;
        App = UiThread.Main.Run(() =>
        {
            var application = app.Services.GetRequiredService<Application>();
            application.MainPage!.SendAppearing();
            return application;
        });
    }

    private Application App { get; }

    /// <summary>What the app threw on its main thread.</summary>
    public List<Exception> Errors { get; } = new();

    private Page Page => UiThread.Main.Run(() => App.MainPage is NavigationPage navigation ? navigation.CurrentPage : App.MainPage!);

    public Dialog? Dialog => Dialog.Current;

    public string Show() => UiThread.Main.Run(() =>
    {
        var screen = new StringBuilder($"== {Page.GetType().Name}\n");
        Write(Page, screen, "");
        if (Dialog.Current != null) screen.Append("Dialoog: ").Append(Dialog.Current).Append('\n');
        return screen.ToString();
    });

    public void Press(string text) => OnScreen(() =>
        Find<Button>(b => b.Text == text && b.IsEnabled).SendPressed());

    /// <summary>Types into the Entry named by its x:Name, its Placeholder, or rowN for the Entry in list row N, and completes it.</summary>
    public void Type(string entry, string text) => OnScreen(() =>
    {
        var found = RowNumber(entry) is { } row
            ? Visible(Rows()[row - 1].Cell).OfType<Entry>().First()
            : Find<Entry>(e => e.Name == entry || e.Placeholder == entry);
        found.Text = text;
        found.SendCompleted();
    });

    /// <summary>The keys that Type takes for the entries on the screen.</summary>
    public List<string> EntryKeys() => UiThread.Main.Run(() =>
        Visible(Page).OfType<Entry>().SelectMany(e => new[] { e.Name, e.Placeholder }).OfType<string>()
            .Concat(Rows().Select((r, i) => "row" + (i + 1))).ToList());

    public void Select(int row) => OnScreen(() =>
    {
        var (list, _, item) = Rows()[row - 1];
        list.SelectedItem = item;
    });

    public void Scan(string raw) => OnScreen(() => scanner(raw));

    /// <summary>Answers the open dialog with a button's text or a prompt's input; empty cancels.</summary>
    public void Answer(string text)
    {
        var dialog = Dialog.Current ?? throw new InvalidOperationException("Er is geen dialoog open");
        if (!dialog.Answer(text)) throw new InvalidOperationException($"De dialoog heeft geen knop '{text}'");
    }

    public void Back() => OnScreen(() => ((INavigation)App.MainPage!).PopAsync());

    /// <summary>Waits until the screen shows the text; false after the timeout.</summary>
    public bool WaitFor(string text, int seconds = 5)
    {
        var until = DateTime.Now.AddSeconds(seconds);
        while (!Show().Contains(text))
        {
            if (DateTime.Now > until) return false;
            Thread.Sleep(50);
        }
        return true;
    }

    /// <summary>Waits until the app has been quiet for a moment: its main thread idle and the screen unchanged.</summary>
    public void Settle(int seconds = 3)
    {
        var until = DateTime.Now.AddSeconds(seconds);
        var last = "";
        while (DateTime.Now < until)
        {
            Thread.Sleep(150);
            var now = Show();
            if (now == last && UiThread.Main.IsIdle) return;
            last = now;
        }
    }

    /// <summary>Takes the page on top away, so that it stops listening to the scanner.</summary>
    public void Dispose() => UiThread.Main.Run(() =>
    {
        Page.SendDisappearing();
        Dialog.CloseAll();
        return 0;
    });

    private void OnScreen(Action action)
    {
        if (Dialog.Current != null) throw new InvalidOperationException("Eerst de dialoog beantwoorden: " + Dialog.Current);
        UiThread.Main.Run(() => { action(); return 0; });
    }

    private static int? RowNumber(string entry)
        => entry.StartsWith("row") && int.TryParse(entry[3..], out var n) ? n : null;

    private T Find<T>(Func<T, bool> match) where T : Element
        => Visible(Page).OfType<T>().FirstOrDefault(match)
           ?? throw new InvalidOperationException($"Geen {typeof(T).Name} gevonden op {Page.GetType().Name}");

    private List<(ListView List, ViewCell Cell, object? Item)> Rows()
        => Visible(Page).OfType<ListView>()
            .SelectMany(l => l.Rows.Where(r => r.Item != null).Select(r => (l, r.Cell, r.Item))).ToList();

    private static IEnumerable<Element> Visible(Element element)
    {
        if (element is VisualElement { IsVisible: false }) yield break;
        yield return element;
        foreach (var child in element.Children.SelectMany(Visible)) yield return child;
    }

    private void Write(Element element, StringBuilder screen, string indent)
    {
        if (element is VisualElement { IsVisible: false }) return;
        switch (element)
        {
            case Label { Text.Length: > 0 } label:
                screen.Append(indent).Append(label.Text).Append(ColorOf(label.TextColor)).Append('\n');
                break;
            case Entry entry:
                var text = entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text;
                screen.Append(indent).Append($"[{entry.Name ?? entry.Placeholder ?? "invoer"}: {text}]")
                    .Append(ColorOf(entry.TextColor)).Append('\n');
                break;
            case Button button:
                screen.Append(indent).Append($"<{button.Text}>").Append(button.IsEnabled ? "" : " (uit)").Append('\n');
                break;
            case ActivityIndicator { IsRunning: true }:
                screen.Append(indent).Append("(bezig...)\n");
                break;
            case ListView list:
                var number = 0;
                foreach (var (cell, item) in list.Rows)
                {
                    var texts = new StringBuilder();
                    Write(cell, texts, "");
                    var line = texts.ToString().TrimEnd().Replace("\n", " | ");
                    var background = ColorOf(cell.View?.BackgroundColor);
                    if (item == null) screen.Append(indent).Append($"-- {line} --\n");
                    else screen.Append(indent).Append(Equals(item, list.SelectedItem) ? "> " : "  ")
                        .Append($"{++number}. {line}{background}\n");
                }
                return;
        }
        foreach (var child in element.Children) Write(child, screen, indent);
    }

    private static string ColorOf(Color? color)
    {
        if (color == null) return "";
        var name = typeof(Colors).GetFields().FirstOrDefault(f => color.Equals(f.GetValue(null)))?.Name;
        return name == "White" ? "" : $" ({name ?? color.ToHex()})";
    }
}
