// Stand-in for the Windows Phone SDK: builds the objects of the XAML that the projects embed, as Application.LoadComponent does.
// Attached properties, {StaticResource} and attributes that name no member here are layout and styling, which a stand-in
// without a renderer leaves out.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Windows;
using System.Xml.Linq;

namespace WindowsPhone
{
	internal class XamlReader
	{
		internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
		private static readonly string[] DEFAULT_NAMESPACES = { "System.Windows.Controls.", "System.Windows.Controls.Primitives.", "System.Windows." };
		private static readonly string[] CONTENT_PROPERTIES = { "Children", "Items", "Buttons", "Content", "Child" };
		private readonly object _root;
		private readonly Dictionary<string, object> _names = new Dictionary<string, object>();

		private XamlReader(object pRoot)
		{
			_root = pRoot;
		}

		internal static void Load(object pComponent, Uri pUri)
		{
			XamlReader reader = new XamlReader(pComponent);
			if (pComponent is FrameworkElement)
			{
				((FrameworkElement)pComponent)._names = reader._names;
			}
			reader.Fill(pComponent, XDocument.Load(GetResourceStream(pUri)).Root);
		}

		// "/Assembly;component/path" names a resource of that assembly; "/path" one of the app.
		internal static Stream GetResourceStream(Uri pUri)
		{
			string path = pUri.OriginalString.TrimStart('/');
			Assembly assembly = Application.Current == null ? null : Application.Current.GetType().Assembly;
			int component = path.IndexOf(";component/");
			if (component >= 0)
			{
				assembly = LoadAssembly(path.Substring(0, component));
				path = path.Substring(component + ";component/".Length);
			}
			return assembly == null ? null : assembly.GetManifestResourceStream(path);
		}

		// The SDK's own assemblies (Microsoft.Phone, ...) are this stand-in.
		private static Assembly LoadAssembly(string pName)
		{
			try
			{
				return AssemblyLoadContext.GetLoadContext(typeof(XamlReader).Assembly).LoadFromAssemblyName(new AssemblyName(pName));
			}
			catch (FileNotFoundException)
			{
				return typeof(XamlReader).Assembly;
			}
		}

		internal object Create(XElement pElement)
		{
			if (pElement.Name.LocalName == "DataTemplate")
			{
				return new DataTemplate(pElement.Elements().Single(), this);
			}
			object created = Activator.CreateInstance(FindType(pElement.Name));
			Fill(created, pElement);
			return created;
		}

		private Type FindType(XName pName)
		{
			string xmlNamespace = pName.NamespaceName;
			if (!xmlNamespace.StartsWith("clr-namespace:"))
			{
				return DEFAULT_NAMESPACES.Select(n => typeof(XamlReader).Assembly.GetType(n + pName.LocalName)).FirstOrDefault(t => t != null)
					?? throw new InvalidOperationException("no control " + pName.LocalName);
			}
			string[] parts = xmlNamespace.Substring("clr-namespace:".Length).Split(';');
			Assembly assembly = parts.Length > 1 ? LoadAssembly(parts[1].Substring("assembly=".Length)) : _root.GetType().Assembly;
			return assembly.GetType(parts[0] + "." + pName.LocalName, true);
		}

		private void Fill(object pTarget, XElement pElement)
		{
			Type type = pTarget.GetType();
			foreach (XAttribute attribute in pElement.Attributes())
			{
				string name = attribute.Name.LocalName;
				if (attribute.Name == X + "Name")
				{
					_names[attribute.Value] = pTarget;
					if (pTarget is FrameworkElement)
					{
						((FrameworkElement)pTarget).Name = attribute.Value;
					}
					continue;
				}
				if (attribute.IsNamespaceDeclaration || attribute.Name.Namespace != XNamespace.None || name.Contains('.'))
				{
					continue;
				}
				EventInfo eventInfo = type.GetEvent(name);
				PropertyInfo property = type.GetProperty(name);
				if (eventInfo != null)
				{
					eventInfo.AddEventHandler(pTarget, Delegate.CreateDelegate(eventInfo.EventHandlerType, _root, attribute.Value));
				}
				else if (property != null && attribute.Value.StartsWith("{Binding"))
				{
					// Only a bare path or a Path= path is understood. Any other binding option,
					// such as a mode or a converter, stays in the path string, which Silverlight
					// would read as a separate setting.
					string path = attribute.Value.Substring("{Binding".Length).TrimEnd('}').Trim().Replace("Path=", string.Empty);
					((FrameworkElement)pTarget)._bindings.Add(new KeyValuePair<PropertyInfo, string>(property, path));
				}
				else if (property != null && !attribute.Value.StartsWith("{"))
				{
					property.SetValue(pTarget, property.PropertyType == typeof(object) ? attribute.Value : TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(attribute.Value));
				}
			}
			foreach (XElement child in pElement.Elements())
			{
				string[] owner = child.Name.LocalName.Split('.');
				// The content property is the first one that exists among the names in
				// CONTENT_PROPERTIES, not the one that the type's ContentProperty attribute names
				// as in Silverlight. A type that has none of those names makes First throw
				// InvalidOperationException.
				PropertyInfo property = owner.Length > 1 ? type.GetProperty(owner[1]) : CONTENT_PROPERTIES.Select(type.GetProperty).First(p => p != null);
				if (property == null)
				{
					continue;
				}
				foreach (XElement valueElement in owner.Length > 1 ? child.Elements() : new[] { child })
				{
					object value = Create(valueElement);
					IList list = property.GetValue(pTarget) as IList;
					if (list != null)
					{
						list.Add(value);
					}
					else
					{
						property.SetValue(pTarget, value);
					}
				}
			}
		}
	}
}
