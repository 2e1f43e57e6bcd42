// Stand-in for MAUI's XAML inflater: loads a page's XAML at run time onto its root object. It creates the
// elements (MAUI's xmlns to stand-in types, clr-namespace: to project types), sets attributes, hooks events
// to the root's methods and handles {Binding}, {StaticResource}, {x:Reference}, resources and DataTemplates.
// Attributes and property elements that only lay out (rows, columns, margins, fonts) are read and ignored.
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui.Controls.Xaml;

public static class XamlLoader
{
    private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2009/xaml";

    private sealed class Scope(object root)
    {
        public readonly object Root = root;
        public readonly Dictionary<string, object> Names = new();
        public readonly List<Action> Deferred = new();
    }

    /// <summary>Fills root from the XAML and returns its named elements.</summary>
    public static IReadOnlyDictionary<string, object> Load(object root, string xaml)
    {
        var scope = new Scope(root);
        Fill(root, XDocument.Parse(xaml).Root!, scope);
        scope.Deferred.ForEach(a => a());
        return scope.Names;
    }

    private static object Create(XElement element, Scope scope)
    {
        var type = TypeOf(element.Name, scope.Root);
        if (type == typeof(Color)) return ParseColor(element.Value.Trim());
        var created = Activator.CreateInstance(type)!;
        Fill(created, element, scope);
        return created;
    }

    private static void Fill(object target, XElement element, Scope scope)
    {
        foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
        {
            if (attribute.Name == X + "Name")
            {
                scope.Names[attribute.Value] = target;
                ((Element)target).Name = attribute.Value;
            }
            else if (attribute.Name.Namespace == XNamespace.None && !attribute.Name.LocalName.Contains('.'))
                SetAttribute(target, attribute.Name.LocalName, attribute.Value, scope);
        }
        foreach (var child in element.Elements())
        {
            var name = child.Name.LocalName;
            if (name.Contains('.')) SetPropertyElement(target, name[(name.IndexOf('.') + 1)..], child, scope);
            else ((Element)target).Add(Create(child, scope));
        }
    }

    private static void SetPropertyElement(object target, string name, XElement element, Scope scope)
    {
        // Property elements other than resource dictionaries and DataTemplates are skipped here,
        // such as Grid.RowDefinitions. MAUI sets them.
        var property = target.GetType().GetProperty(name);
        if (property?.PropertyType == typeof(ResourceDictionary))
        {
            var resources = (ResourceDictionary)property.GetValue(target)!;
            foreach (var child in element.Elements())
                resources[(string)child.Attribute(X + "Key")!] = Create(child, scope);
        }
        else if (property?.PropertyType == typeof(DataTemplate))
        {
            var content = element.Elements().Single().Elements().Single();
            property.SetValue(target, new DataTemplate
            {
                Create = () =>
                {
                    var templateScope = new Scope(scope.Root);
                    var created = Create(content, templateScope);
                    templateScope.Deferred.ForEach(a => a());
                    return created;
                }
            });
        }
    }

    private static void SetAttribute(object target, string name, string value, Scope scope)
    {
        var type = target.GetType();
        var handlerEvent = type.GetEvent(name);
        if (handlerEvent != null)
        {
            var method = scope.Root.GetType().GetMethod(value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                         ?? throw new InvalidOperationException($"{scope.Root.GetType().Name} has no method {value} for {name}");
            handlerEvent.AddEventHandler(target, Delegate.CreateDelegate(handlerEvent.EventHandlerType!, scope.Root, method));
            return;
        }
        var property = type.GetProperty(name);
        // An unknown or read-only attribute is silently skipped in this stub. MAUI reports it as a
        // XAML error.
        if (property == null || !property.CanWrite) return;
        if (!value.StartsWith('{'))
        {
            property.SetValue(target, Parse(value, property.PropertyType));
            return;
        }
        var (kind, args) = Markup(value);
        switch (kind)
        {
            // Only Path, Converter and FallbackValue are read; Mode, StringFormat and
            // ConverterParameter are ignored. The converter always gets a null parameter, while
            // MAUI supports all of these.
            case "Binding":
                args.TryGetValue("Converter", out var converter);
                var hasFallback = args.TryGetValue("FallbackValue", out var fallback);
                new Binding((BindableObject)target, property, args.GetValueOrDefault("Path", ""),
                    converter == null ? null : (IValueConverter)Resource(target, Markup(converter).Args["Path"], scope),
                    hasFallback ? fallback!.Trim('\'') : null);
                break;
            case "StaticResource":
                property.SetValue(target, Resource(target, args["Path"], scope));
                break;
            case "x:Reference":
                scope.Deferred.Add(() => property.SetValue(target, scope.Names[args["Path"]]));
                break;
        }
    }

    /// <summary>"{Kind First, Name=Value, ...}": the first positional argument is named Path.</summary>
    private static (string Kind, Dictionary<string, string> Args) Markup(string text)
    {
        text = text.Trim()[1..^1].Trim();
        var space = text.IndexOf(' ');
        var kind = space < 0 ? text : text[..space];
        var args = new Dictionary<string, string>();
        var depth = 0;
        var start = kind.Length;
        for (var i = start; i <= text.Length; i++)
        {
            if (i < text.Length && text[i] == '{') depth++;
            if (i < text.Length && text[i] == '}') depth--;
            if (i < text.Length && (text[i] != ',' || depth > 0)) continue;
            var part = text[start..i].Trim();
            start = i + 1;
            if (part.Length == 0) continue;
            var equals = part.IndexOf('=');
            if (equals < 0) args["Path"] = part;
            else args[part[..equals].Trim()] = part[(equals + 1)..].Trim();
        }
        return (kind, args);
    }

    /// <summary>A resource by key: from the element up through its parents, then the page, then the Application.</summary>
    private static object Resource(object target, string key, Scope scope)
    {
        for (var element = target as Element; element != null; element = element.Parent)
            if (element is VisualElement visual && visual.Resources.TryGetValue(key, out var found))
                return found;
        if (scope.Root is VisualElement root && root.Resources.TryGetValue(key, out var onRoot))
            return onRoot;
        if (Application.Current?.Resources.TryGetValue(key, out var onApp) == true)
            return onApp;
        throw new KeyNotFoundException($"StaticResource {key} not found");
    }

    private static object? Parse(string value, Type type)
    {
        type = Nullable.GetUnderlyingType(type) ?? type;
        if (type == typeof(string)) return value;
        if (type == typeof(Color)) return ParseColor(value);
        if (type.IsEnum) return Enum.Parse(type, value, true);
        if (type.IsPrimitive) return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        // Other types are read only as the name of a static property, else null, so a value such
        // as a Thickness "10" becomes null. MAUI parses it with the type's converter.
        return type.GetProperty(value, BindingFlags.Public | BindingFlags.Static)?.GetValue(null);
    }

    private static Color ParseColor(string value)
        => value.StartsWith('#') ? Color.FromArgb(value)
            : (Color)typeof(Colors).GetField(value, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase)!.GetValue(null)!;

    private static Type TypeOf(XName name, object root)
    {
        var ns = name.NamespaceName;
        if (!ns.StartsWith("clr-namespace:"))
            return typeof(Element).Assembly.GetType("Microsoft.Maui.Controls." + name.LocalName)
                   ?? typeof(Color).Assembly.GetType("Microsoft.Maui.Graphics." + name.LocalName)
                   ?? throw new InvalidOperationException("No stand-in for " + name.LocalName);
        var parts = ns["clr-namespace:".Length..].Split(';');
        var assembly = parts.Length > 1 ? Assembly.Load(parts[1]["assembly=".Length..]) : root.GetType().Assembly;
        return assembly.GetType(parts[0] + "." + name.LocalName, true)!;
    }
}
