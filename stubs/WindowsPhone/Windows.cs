// Stand-in for the Windows Phone SDK (Silverlight for Windows Phone): the System.Windows types that the dialer's code and XAML use.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Input;
using System.Windows.Resources;
using WindowsPhone;

namespace System.Windows
{
	public class Application
	{
		private static Application _current;
		private readonly List<object> _applicationLifetimeObjects = new List<object>();
		private readonly Interop.SilverlightHost _host = new Interop.SilverlightHost();
		private UIElement _rootVisual;

		public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

		public Application()
		{
			_current = this;
		}

		public static Application Current
		{
			get { return _current; }
		}

		public Interop.SilverlightHost Host
		{
			get { return _host; }
		}

		public UIElement RootVisual
		{
			get { return _rootVisual; }
			set { _rootVisual = value; }
		}

		public IList ApplicationLifetimeObjects
		{
			get { return _applicationLifetimeObjects; }
		}

		public static void LoadComponent(object pComponent, Uri pResourceLocator)
		{
			XamlReader.Load(pComponent, pResourceLocator);
		}

		public static StreamResourceInfo GetResourceStream(Uri pUriResource)
		{
			Stream stream = XamlReader.GetResourceStream(pUriResource);
			return stream == null ? null : new StreamResourceInfo(stream);
		}
	}

	public class ApplicationUnhandledExceptionEventArgs : EventArgs
	{
	}

	public enum Visibility
	{
		Visible,
		Collapsed
	}

	public class UIElement
	{
		internal UIElement _parent;
		private Visibility _visibility = Visibility.Visible;

		public event MouseButtonEventHandler MouseLeftButtonUp;
		public event EventHandler<ManipulationStartedEventArgs> ManipulationStarted;

		public Visibility Visibility
		{
			get { return _visibility; }
			set { _visibility = value; }
		}

		internal virtual IEnumerable<UIElement> LogicalChildren
		{
			get { return new UIElement[0]; }
		}

		internal IEnumerable<UIElement> Descendants()
		{
			foreach (UIElement child in LogicalChildren)
			{
				yield return child;
				foreach (UIElement descendant in child.Descendants())
				{
					yield return descendant;
				}
			}
		}

		internal virtual bool IsTappable
		{
			get { return MouseLeftButtonUp != null; }
		}

		// A touch: the manipulation starts on the element and its parents, then the finger lifts.
		internal virtual void Tap()
		{
			for (UIElement element = this; element != null; element = element._parent)
			{
				if (element.ManipulationStarted != null)
				{
					element.ManipulationStarted(element, new ManipulationStartedEventArgs());
				}
			}
			if (MouseLeftButtonUp != null)
			{
				MouseLeftButtonUp(this, new MouseButtonEventArgs(this));
			}
		}

		internal virtual void Hold()
		{
			Tap();
		}

		internal void Adopt(object pChild)
		{
			if (pChild is UIElement)
			{
				((UIElement)pChild)._parent = this;
			}
		}
	}

	public class FrameworkElement : UIElement
	{
		internal Dictionary<string, object> _names;
		internal readonly List<KeyValuePair<PropertyInfo, string>> _bindings = new List<KeyValuePair<PropertyInfo, string>>();
		private string _name = string.Empty;
		private object _dataContext;
		private double _width = double.NaN;

		public event RoutedEventHandler Loaded;
		public event SizeChangedEventHandler SizeChanged;

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public FrameworkElement Parent
		{
			get { return _parent as FrameworkElement; }
		}

		public object DataContext
		{
			get { return _dataContext ?? (Parent == null ? null : Parent.DataContext); }
			set
			{
				_dataContext = value;
				ApplyBindings();
				foreach (UIElement descendant in Descendants())
				{
					(descendant as FrameworkElement)?.ApplyBindings();
				}
			}
		}

		public double Width
		{
			get { return _width; }
			set { _width = value; }
		}

		// Without a renderer nothing is measured.
		public double ActualWidth
		{
			get { return 0; }
		}

		/// <summary>
		/// Names are found only on the element that XamlReader.Load filled, which is the page or
		/// control root; any other element returns null here, whereas Silverlight searches the
		/// namescope that the element belongs to.
		/// </summary>
		public object FindName(string pName)
		{
			object found = null;
			if (_names != null)
			{
				_names.TryGetValue(pName, out found);
			}
			return found;
		}

		internal void RaiseLoaded()
		{
			if (Loaded != null)
			{
				Loaded(this, new RoutedEventArgs(this));
			}
		}

		/// <summary>
		/// Bindings are copied once, each time a DataContext is set, and later PropertyChanged
		/// notifications are not followed, unlike Silverlight's OneWay bindings. A path that names
		/// no property of the data context throws NullReferenceException here, whereas Silverlight
		/// leaves the binding unresolved and carries on.
		/// </summary>
		private void ApplyBindings()
		{
			object dataContext = DataContext;
			foreach (KeyValuePair<PropertyInfo, string> binding in _bindings)
			{
				if (dataContext != null)
				{
					binding.Key.SetValue(this, dataContext.GetType().GetProperty(binding.Value).GetValue(dataContext));
				}
			}
		}
	}

	public class RoutedEventArgs : EventArgs
	{
		private readonly object _originalSource;

		public RoutedEventArgs()
		{
		}

		internal RoutedEventArgs(object pOriginalSource)
		{
			_originalSource = pOriginalSource;
		}

		public object OriginalSource
		{
			get { return _originalSource; }
		}
	}

	public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

	public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);

	public struct Size
	{
		private readonly double _width;
		private readonly double _height;

		public Size(double pWidth, double pHeight)
		{
			_width = pWidth;
			_height = pHeight;
		}

		public double Width
		{
			get { return _width; }
		}

		public double Height
		{
			get { return _height; }
		}
	}

	public class SizeChangedEventArgs : RoutedEventArgs
	{
		private readonly Size _newSize;

		internal SizeChangedEventArgs(Size pNewSize)
		{
			_newSize = pNewSize;
		}

		public Size NewSize
		{
			get { return _newSize; }
		}
	}

	public enum MessageBoxButton
	{
		OK,
		OKCancel
	}

	public enum MessageBoxResult
	{
		None,
		OK,
		Cancel
	}

	// The phone prints the message; to OK/Cancel it reads "ok" or "cancel" from its input.
	public static class MessageBox
	{
		public static MessageBoxResult Show(string pMessageBoxText)
		{
			Phone.Say("message: " + pMessageBoxText);
			return MessageBoxResult.OK;
		}

		public static MessageBoxResult Show(string pMessageBoxText, string pCaption, MessageBoxButton pButton)
		{
			if (pButton == MessageBoxButton.OK)
			{
				return Show(pCaption + ": " + pMessageBoxText);
			}
			// Only the exact answer "ok" counts as OK; anything else, including "OK" or an empty
			// line, gives Cancel.
			return Phone.Ask("message: " + pCaption + ": " + pMessageBoxText + " (ok or cancel)") == "ok" ? MessageBoxResult.OK : MessageBoxResult.Cancel;
		}
	}

	public class DataTemplate
	{
		private readonly System.Xml.Linq.XElement _content;
		private readonly XamlReader _reader;

		internal DataTemplate(System.Xml.Linq.XElement pContent, XamlReader pReader)
		{
			_content = pContent;
			_reader = pReader;
		}

		public UIElement LoadContent()
		{
			return (UIElement)_reader.Create(_content);
		}
	}
}

namespace System.Windows.Interop
{
	public class SilverlightHost
	{
		private readonly Settings _settings = new Settings();

		public Settings Settings
		{
			get { return _settings; }
		}
	}

	// Without a renderer there is no frame rate to count.
	public class Settings
	{
		private bool _enableFrameRateCounter;

		public bool EnableFrameRateCounter
		{
			get { return _enableFrameRateCounter; }
			set { _enableFrameRateCounter = value; }
		}
	}
}

namespace System.Windows.Input
{
	public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

	public class MouseButtonEventArgs : RoutedEventArgs
	{
		internal MouseButtonEventArgs(object pOriginalSource) : base(pOriginalSource)
		{
		}
	}

	public class ManipulationStartedEventArgs : RoutedEventArgs
	{
		// A tap here has no drag or pinch to follow, so completing it changes nothing.
		public void Complete()
		{
		}
	}

	public static class FocusManager
	{
		internal static object _focusedElement;

		public static object GetFocusedElement()
		{
			return _focusedElement;
		}
	}
}

namespace System.Windows.Navigation
{
	public class NavigationService
	{
		private readonly Microsoft.Phone.Controls.PhoneApplicationFrame _frame;

		internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame pFrame)
		{
			_frame = pFrame;
		}

		public bool Navigate(Uri pSource)
		{
			return _frame.Navigate(pSource);
		}

		public void GoBack()
		{
			_frame.GoBack();
		}
	}

	public class NavigationEventArgs : EventArgs
	{
	}

	public class NavigationFailedEventArgs : EventArgs
	{
	}
}

namespace System.Windows.Media
{
	public class ImageSource
	{
	}
}

namespace System.Windows.Media.Imaging
{
	// Without a renderer no picture is decoded.
	public class BitmapImage : Media.ImageSource
	{
		public BitmapImage(Uri pUriSource)
		{
		}
	}
}

namespace System.Windows.Resources
{
	public class StreamResourceInfo
	{
		private readonly Stream _stream;

		internal StreamResourceInfo(Stream pStream)
		{
			_stream = pStream;
		}

		public Stream Stream
		{
			get { return _stream; }
		}
	}
}

namespace System.Windows.Ink
{
	// Named only in the code's usings.
	public class Stroke
	{
	}
}

namespace System.Windows.Media.Animation
{
	// Named only in the code's usings.
	public class Storyboard
	{
	}
}
