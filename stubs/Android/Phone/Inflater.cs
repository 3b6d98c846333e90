// The stand-in phone's inflation (not Android's LayoutInflater/MenuInflater): builds view trees
// and menus from the app's layout and menu files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Phone;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Phone;

internal static class Inflater
{
    static readonly Dictionary<string, Type> stubTypes = typeof(View).Assembly.GetTypes()
        .Where(t => typeof(View).IsAssignableFrom(t) || typeof(AndroidX.Fragment.App.Fragment).IsAssignableFrom(t))
        .GroupBy(t => t.FullName.ToLowerInvariant()).ToDictionary(g => g.Key, g => g.First());

    static readonly (string Java, string Net)[] prefixes =
    {
        ("androidx.", "AndroidX."), ("com.google.android.material.", "Google.Android.Material."),
        ("com.google.android.gms.", "Android.Gms."), ("android.", "Android.")
    };

    // An element name or android:name to a class: plain names are Android.Widget/Views, Java
    // names map to the stand-in's namespaces, app classes go by [Register] name or C# name.
    public static Type FindType(AppPackage package, string name)
    {
        if (!name.Contains('.'))
        {
            foreach (var space in new[] { "android.widget.", "android.views.", "android.webkit." })
            {
                if (stubTypes.TryGetValue(space + name.ToLowerInvariant(), out var plain) && plain.Name == name)
                {
                    return plain;
                }
            }
            return null;
        }
        var app = package.FindType(name);
        if (app != null)
        {
            return app;
        }
        foreach (var (java, net) in prefixes)
        {
            if (name.StartsWith(java, StringComparison.Ordinal) && stubTypes.TryGetValue((net + name.Substring(java.Length)).ToLowerInvariant(), out var mapped))
            {
                return mapped;
            }
        }
        return stubTypes.TryGetValue(name.ToLowerInvariant(), out var direct) ? direct : null;
    }

    public static View Inflate(Phone phone, Context context, int layoutId)
    {
        var xml = phone.Package.TypeOf(layoutId) == "layout" ? phone.Package.Xml(layoutId) : null;
        if (xml == null)
        {
            throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + layoutId.ToString("x") + " (no layout file)");
        }
        return Build(phone, context, xml.Root);
    }

    static View Build(Phone phone, Context context, XElement element)
    {
        var tag = element.Name.LocalName;
        var fragmentName = (string)element.Attribute(AppPackage.AndroidNs + "name") ?? (string)element.Attribute("class");
        // A fragment tag becomes a FragmentContainerView here, with the fragment placed inside it.
        // In AndroidX the fragment's own view takes the tag's place in the tree.
        var type = tag == "fragment" ? typeof(AndroidX.Fragment.App.FragmentContainerView) : FindType(phone.Package, tag)
            ?? throw new InflateException("Binary XML file: Error inflating class " + tag);
        var view = Create(type, context, element);
        Apply(phone, view, element);
        if (view is AndroidX.Fragment.App.FragmentContainerView container && fragmentName != null)
        {
            var fragmentType = FindType(phone.Package, fragmentName);
            if (fragmentType == null || !typeof(AndroidX.Fragment.App.Fragment).IsAssignableFrom(fragmentType))
            {
                throw new InflateException("Unable to instantiate fragment " + fragmentName + ": class not found");
            }
            var fragment = (AndroidX.Fragment.App.Fragment)Activator.CreateInstance(fragmentType);
            phone.AddLayoutFragment(context, container, fragment, (string)element.Attribute(AppPackage.AndroidNs + "tag"));
        }
        foreach (var child in element.Elements())
        {
            if (view is not ViewGroup group)
            {
                throw new InflateException(tag + " cannot hold child views");
            }
            var childView = Build(phone, context, child);
            group.AddView(childView);
            // A toggle group starts with the button its layout checks.
            if (group is Google.Android.Material.Button.MaterialButtonToggleGroup toggles && (string)child.Attribute(AppPackage.AndroidNs + "checked") == "true")
            {
                toggles.Check(childView.Id);
            }
        }
        return view;
    }

    static View Create(Type type, Context context, XElement element)
    {
        var withAttrs = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
        if (withAttrs != null)
        {
            return (View)Invoke(() => withAttrs.Invoke(new object[] { context, new XmlAttributeSet(element) }));
        }
        // The fallback to a (Context) constructor goes beyond Android, whose inflater requires the
        // (Context, AttributeSet) one and fails without it.
        var plain = type.GetConstructor(new[] { typeof(Context) })
            ?? throw new InflateException("Error inflating class " + type.FullName + ": no (Context) constructor");
        return (View)Invoke(() => plain.Invoke(new object[] { context }));
    }

    // Unwraps reflection so the app's own exception is what surfaces.
    internal static object Invoke(Func<object> call)
    {
        try
        {
            return call();
        }
        catch (System.Reflection.TargetInvocationException e) when (e.InnerException != null)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            throw;
        }
    }

    static void Apply(Phone phone, View view, XElement element)
    {
        var package = phone.Package;
        foreach (var attribute in element.Attributes())
        {
            var value = attribute.Value;
            if (attribute.Name.Namespace == AppPackage.AppNs && attribute.Name.LocalName == "menu" && view is Google.Android.Material.Navigation.NavigationView nav)
            {
                InflateMenu(phone, package.Reference(value) ?? 0, nav.Menu);
                continue;
            }
            if (attribute.Name.Namespace != AppPackage.AndroidNs)
            {
                continue;
            }
            // Only these android: attributes take effect here. Sizes, margins, styles and the
            // rest, which Android's views read, are skipped. So is a listed attribute on a view of
            // the wrong kind, such as text on an ImageView.
            switch (attribute.Name.LocalName)
            {
                case "id":
                    var name = value.Substring(value.IndexOf('/') + 1);
                    view.Id = package.Id("id", name) ?? package.NewId(name);
                    break;
                case "text" when view is TextView text:
                    text.Text = package.String(value);
                    break;
                case "hint" when view is TextView hinted:
                    hinted.Hint = package.String(value);
                    break;
                case "hint" when view is Google.Android.Material.TextField.TextInputLayout field:
                    field.Hint = package.String(value);
                    break;
                case "visibility":
                    view.Visibility = value == "gone" ? ViewStates.Gone : value == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
                    break;
                case "enabled":
                    view.Enabled = value != "false";
                    break;
                case "checked" when view is CompoundButton compound:
                    compound.Checked = value == "true";
                    break;
                case "src" when view is ImageView image:
                    var drawable = package.Reference(value) ?? package.NewId(value.Substring(value.IndexOf('/') + 1), "drawable");
                    image.SetImageDrawable(view.Context.Resources.GetDrawable(drawable, view.Context.Theme));
                    break;
                case "max" when view is SeekBar seek:
                    seek.Max = int.Parse(value);
                    break;
                case "progress" when view is SeekBar seek:
                    seek.Progress = int.Parse(value);
                    break;
                case "orientation" when view is LinearLayout linear:
                    linear.Orientation = value == "vertical" ? Orientation.Vertical : Orientation.Horizontal;
                    break;
                case "layout_gravity":
                    view.LayoutGravity = value;
                    break;
                case "contentDescription":
                    view.ContentDescription = package.String(value);
                    break;
            }
        }
    }

    public static void InflateMenu(Phone phone, int menuId, IMenu menu)
    {
        var xml = phone.Package.TypeOf(menuId) == "menu" ? phone.Package.Xml(menuId) : null;
        if (xml == null)
        {
            throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + menuId.ToString("x") + " (no menu file)");
        }
        // Every item, even one nested in a group or submenu, goes straight into this menu with
        // only its id and title. Icons, checkable state, showAsAction and order are not read,
        // unlike Android's MenuInflater.
        foreach (var item in xml.Root.Descendants("item"))
        {
            var id = (string)item.Attribute(AppPackage.AndroidNs + "id") ?? "@+id/none";
            var name = id.Substring(id.IndexOf('/') + 1);
            ((Menu)menu).Add(phone.Package.Id("id", name) ?? phone.Package.NewId(name), phone.Package.String((string)item.Attribute(AppPackage.AndroidNs + "title")));
        }
    }

    sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
    {
        public XmlAttributeSet(XElement element)
        {
            Element = element;
        }

        public XElement Element { get; }
    }
}
