// Stand-in for MAUI: bindable objects, their binding context (inherited down the tree unless set on the
// element) and bindings, re-read when the context changes or when a source on their path raises PropertyChanged.
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Dispatching;

namespace Microsoft.Maui.Controls;

public enum BindingMode { OneWay, TwoWay }

public interface IValueConverter
{
    object? Convert(object value, Type targetType, object parameter, CultureInfo culture);
    object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
}

public sealed class BindableProperty
{
    private BindableProperty(string propertyName, object? defaultValue)
    {
        PropertyName = propertyName;
        DefaultValue = defaultValue;
    }

    public string PropertyName { get; }
    public object? DefaultValue { get; }

    /// <summary>
    /// The returnType, declaringType and defaultBindingMode arguments are dropped in this stub.
    /// MAUI keeps them, and the default mode decides whether a binding writes back to its source.
    /// </summary>
    public static BindableProperty Create(string propertyName, Type returnType, Type declaringType,
        object? defaultValue = null, BindingMode defaultBindingMode = BindingMode.OneWay)
        => new(propertyName, defaultValue);
}

public abstract class BindableObject : INotifyPropertyChanged
{
    private readonly Dictionary<string, object?> values = new();
    internal readonly List<Binding> Bindings = new();
    private object? bindingContext;
    private bool ownContext;

    public event PropertyChangedEventHandler? PropertyChanged;

    public IDispatcher Dispatcher => UiThread.Main;

    public object? BindingContext
    {
        get => ownContext ? bindingContext : InheritedContext;
        set
        {
            bindingContext = value;
            ownContext = true;
            ContextChanged();
        }
    }

    internal bool OwnContext => ownContext;

    internal virtual object? InheritedContext => null;

    internal virtual void ContextChanged()
    {
        foreach (var binding in Bindings.ToList()) binding.Apply();
    }

    public object? GetValue(BindableProperty property)
        => values.TryGetValue(property.PropertyName, out var v) ? v : property.DefaultValue;

    public void SetValue(BindableProperty property, object? value) => Set(value, property.PropertyName);

    protected T Get<T>(T fallback = default!, [CallerMemberName] string name = "")
        => values.TryGetValue(name, out var v) ? (T)v! : fallback;

    protected void Set(object? value, [CallerMemberName] string name = "")
    {
        if (values.TryGetValue(name, out var old) && Equals(old, value)) return;
        values[name] = value;
        OnPropertyChanged(name);
    }

    protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
}

/// <summary>{Binding Path[, Converter][, FallbackValue]} on one property of one target.</summary>
internal sealed class Binding
{
    private readonly BindableObject target;
    private readonly PropertyInfo property;
    private readonly string[] path;
    private readonly IValueConverter? converter;
    private readonly object? fallback;
    private readonly List<INotifyPropertyChanged> watched = new();
    private bool updating;

    public Binding(BindableObject target, PropertyInfo property, string path, IValueConverter? converter, object? fallback)
    {
        this.target = target;
        this.property = property;
        this.path = path.Split('.', StringSplitOptions.RemoveEmptyEntries);
        this.converter = converter;
        this.fallback = fallback;
        target.Bindings.Add(this);
        // Write-back happens only for Entry.Text, and no Mode is read. MAUI also writes back for
        // Entry.Text by default, but there the binding's mode decides this for any property.
        if (target is Entry && property.Name == nameof(Entry.Text))
            target.PropertyChanged += (_, e) => { if (e.PropertyName == property.Name && !updating) WriteBack(); };
        Apply();
    }

    /// <summary>As in MAUI, a change raised on another thread is applied on the main thread.</summary>
    private void SourceChanged(object? sender, PropertyChangedEventArgs e) => MainThread.BeginInvokeOnMainThread(Apply);

    public void Apply()
    {
        foreach (var source in watched) source.PropertyChanged -= SourceChanged;
        watched.Clear();
        var found = Resolve(path.Length, true, out var value);
        if (found && converter != null)
            value = converter.Convert(value!, property.PropertyType, null!, CultureInfo.CurrentCulture);
        if (!found) value = fallback;
        if (value == null && property.PropertyType.IsValueType && Nullable.GetUnderlyingType(property.PropertyType) == null)
            return;
        if (value != null && !property.PropertyType.IsInstanceOfType(value))
            value = property.PropertyType == typeof(string) ? System.Convert.ToString(value, CultureInfo.CurrentCulture) : null;
        updating = true;
        try { property.SetValue(target, value); }
        finally { updating = false; }
    }

    private bool Resolve(int depth, bool watch, out object? value)
    {
        value = target.BindingContext;
        for (var i = 0; i < depth; i++)
        {
            if (value == null) return false;
            if (watch && value is INotifyPropertyChanged source)
            {
                source.PropertyChanged += SourceChanged;
                watched.Add(source);
            }
            var step = value.GetType().GetProperty(path[i]);
            if (step == null) return false;
            value = step.GetValue(value);
        }
        return true;
    }

    private void WriteBack()
    {
        if (path.Length == 0 || !Resolve(path.Length - 1, false, out var owner) || owner == null) return;
        var step = owner.GetType().GetProperty(path[^1]);
        if (step == null || !step.CanWrite) return;
        var text = (string?)property.GetValue(target);
        var type = Nullable.GetUnderlyingType(step.PropertyType) ?? step.PropertyType;
        try
        {
            step.SetValue(owner, type == typeof(string) ? text
                : string.IsNullOrWhiteSpace(text) ? null
                : System.Convert.ChangeType(text, type, CultureInfo.CurrentCulture));
        }
        catch (Exception e) when (e is FormatException or OverflowException or ArgumentException) { }
    }
}
