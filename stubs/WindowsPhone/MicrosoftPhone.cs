// Stand-in for the Windows Phone SDK: Microsoft.Phone (pages, frame, pivot, application bar, lifetime, tasks) and the XNA audio that the dialer uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml.Linq;
using Microsoft.Phone.Shell;
using WindowsPhone;

namespace Microsoft.Phone.Controls
{
	public class PhoneApplicationPage : UserControl
	{
		internal NavigationService _navigationService;
		private ApplicationBar _applicationBar;

		public event EventHandler<CancelEventArgs> BackKeyPress;

		public ApplicationBar ApplicationBar
		{
			get { return _applicationBar; }
			set { _applicationBar = value; }
		}

		public NavigationService NavigationService
		{
			get { return _navigationService; }
		}

		// Returns whether the page cancelled the back key.
		internal bool RaiseBackKeyPress()
		{
			CancelEventArgs args = new CancelEventArgs();
			if (BackKeyPress != null)
			{
				BackKeyPress(this, args);
			}
			return args.Cancel;
		}
	}

	// Finds a page by the XAML that its uri names, creates it from the XAML's x:Class and keeps the pages behind it.
	public class PhoneApplicationFrame : FrameworkElement
	{
		private static PhoneApplicationFrame _current;
		private readonly Stack<KeyValuePair<Uri, PhoneApplicationPage>> _backStack = new Stack<KeyValuePair<Uri, PhoneApplicationPage>>();
		private readonly NavigationService _navigationService;
		private Uri _source;
		private PhoneApplicationPage _page;

		public event EventHandler<NavigationEventArgs> Navigated;
		public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

		public PhoneApplicationFrame()
		{
			_navigationService = new NavigationService(this);
			_current = this;
		}

		internal static PhoneApplicationFrame Current
		{
			get { return _current; }
		}

		internal Uri Source
		{
			get { return _source; }
		}

		internal PhoneApplicationPage Page
		{
			get { return _page; }
		}

		public bool CanGoBack
		{
			get { return _backStack.Count > 0; }
		}

		/// <summary>
		/// Navigation is synchronous here: the page is created, Navigated is raised and Loaded
		/// follows, all before this returns. In Windows Phone, Navigate only starts the navigation,
		/// and the page arrives later.
		/// </summary>
		public bool Navigate(Uri pSource)
		{
			Stream xaml = XamlReader.GetResourceStream(pSource);
			if (xaml == null)
			{
				if (NavigationFailed != null)
				{
					NavigationFailed(this, new NavigationFailedEventArgs());
				}
				return false;
			}
			string className = (string)XDocument.Load(xaml).Root.Attribute(XamlReader.X + "Class");
			PhoneApplicationPage page = (PhoneApplicationPage)Activator.CreateInstance(Application.Current.GetType().Assembly.GetType(className, true));
			if (_page != null)
			{
				_backStack.Push(new KeyValuePair<Uri, PhoneApplicationPage>(_source, _page));
			}
			// As in Silverlight, a text box raises TextChanged when it is first loaded.
			foreach (UIElement element in page.Descendants())
			{
				(element as TextBox)?.RaiseTextChanged();
			}
			Show(pSource, page);
			return true;
		}

		public void GoBack()
		{
			KeyValuePair<Uri, PhoneApplicationPage> previous = _backStack.Pop();
			Show(previous.Key, previous.Value);
		}

		private void Show(Uri pSource, PhoneApplicationPage pPage)
		{
			_source = pSource;
			_page = pPage;
			_page._navigationService = _navigationService;
			if (Navigated != null)
			{
				Navigated(this, new NavigationEventArgs());
			}
			_page.RaiseLoaded();
		}
	}

	public class Pivot : FrameworkElement
	{
		private readonly UIElementCollection _items;
		private object _title;
		private object _selectedItem;

		public Pivot()
		{
			_items = new UIElementCollection(this);
		}

		public object Title
		{
			get { return _title; }
			set { _title = value; }
		}

		public UIElementCollection Items
		{
			get { return _items; }
		}

		public object SelectedItem
		{
			get { return _selectedItem ?? (_items.Count > 0 ? _items[0] : null); }
			set { _selectedItem = value; }
		}

		internal override IEnumerable<UIElement> LogicalChildren
		{
			get { return _items; }
		}
	}

	// Tapping its header selects it.
	public class PivotItem : ContentControl
	{
		private object _header;

		public object Header
		{
			get { return _header; }
			set { _header = value; }
		}

		internal override bool IsTappable
		{
			get { return true; }
		}

		internal override void Tap()
		{
			((Pivot)Parent).SelectedItem = this;
		}
	}
}

namespace Microsoft.Phone.Shell
{
	public class PhoneApplicationService
	{
		public event EventHandler<LaunchingEventArgs> Launching;
		public event EventHandler<ClosingEventArgs> Closing;
		public event EventHandler<ActivatedEventArgs> Activated;
		public event EventHandler<DeactivatedEventArgs> Deactivated;

		internal void RaiseLaunching()
		{
			if (Launching != null)
			{
				Launching(this, new LaunchingEventArgs());
			}
		}

		internal void RaiseClosing()
		{
			if (Closing != null)
			{
				Closing(this, new ClosingEventArgs());
			}
		}

		internal void RaiseActivated()
		{
			if (Activated != null)
			{
				Activated(this, new ActivatedEventArgs());
			}
		}

		internal void RaiseDeactivated()
		{
			if (Deactivated != null)
			{
				Deactivated(this, new DeactivatedEventArgs());
			}
		}
	}

	public class LaunchingEventArgs : EventArgs
	{
	}

	public class ClosingEventArgs : EventArgs
	{
	}

	public class ActivatedEventArgs : EventArgs
	{
	}

	public class DeactivatedEventArgs : EventArgs
	{
	}

	public class ApplicationBar
	{
		private readonly List<object> _buttons = new List<object>();
		private readonly List<object> _menuItems = new List<object>();

		public IList Buttons
		{
			get { return _buttons; }
		}

		public IList MenuItems
		{
			get { return _menuItems; }
		}
	}

	public class ApplicationBarMenuItem
	{
		private string _text = string.Empty;
		private bool _isEnabled = true;

		public event EventHandler Click;

		public string Text
		{
			get { return _text; }
			set { _text = value; }
		}

		public bool IsEnabled
		{
			get { return _isEnabled; }
			set { _isEnabled = value; }
		}

		internal void RaiseClick()
		{
			if (Click != null)
			{
				Click(this, EventArgs.Empty);
			}
		}
	}

	public class ApplicationBarIconButton : ApplicationBarMenuItem
	{
	}
}

namespace Microsoft.Phone.Tasks
{
	// The phone prints the call that it places.
	public class PhoneCallTask
	{
		private string _displayName = string.Empty;
		private string _phoneNumber = string.Empty;

		public string DisplayName
		{
			get { return _displayName; }
			set { _displayName = value; }
		}

		public string PhoneNumber
		{
			get { return _phoneNumber; }
			set { _phoneNumber = value; }
		}

		public void Show()
		{
			WindowsPhone.Phone.Say("call: " + _displayName + ", " + _phoneNumber);
		}
	}

	// The phone prints the mail that it opens.
	public class EmailComposeTask
	{
		private string _to = string.Empty;
		private string _subject = string.Empty;

		public string To
		{
			get { return _to; }
			set { _to = value; }
		}

		public string Subject
		{
			get { return _subject; }
			set { _subject = value; }
		}

		public void Show()
		{
			WindowsPhone.Phone.Say("mail: to " + _to + ", subject " + _subject);
		}
	}

	public enum TaskResult
	{
		None,
		OK,
		Cancel
	}

	public class PhoneNumberResult : EventArgs
	{
		private readonly TaskResult _taskResult;
		private readonly string _phoneNumber;

		internal PhoneNumberResult(TaskResult pTaskResult, string pPhoneNumber)
		{
			_taskResult = pTaskResult;
			_phoneNumber = pPhoneNumber;
		}

		public TaskResult TaskResult
		{
			get { return _taskResult; }
		}

		public string PhoneNumber
		{
			get { return _phoneNumber; }
		}
	}

	// The phone's input stands for the people hub: it gives the chosen number, or nothing to cancel.
	public class PhoneNumberChooserTask
	{
		public event EventHandler<PhoneNumberResult> Completed;

		public void Show()
		{
			string phoneNumber = WindowsPhone.Phone.Ask("choose a phone number (an empty line cancels):");
			PhoneNumberResult result = string.IsNullOrEmpty(phoneNumber) ? new PhoneNumberResult(TaskResult.Cancel, null) : new PhoneNumberResult(TaskResult.OK, phoneNumber);
			WindowsPhone.Phone.Post(delegate
			{
				if (Completed != null)
				{
					Completed(this, result);
				}
			});
		}
	}
}

namespace Microsoft.Xna.Framework
{
	public static class FrameworkDispatcher
	{
		// Nothing is queued for XNA here: no audio device plays.
		public static void Update()
		{
		}
	}
}

namespace Microsoft.Xna.Framework.Audio
{
	// Reads a WAV stream; there is no audio device to play it on.
	public class SoundEffect
	{
		private SoundEffect()
		{
		}

		/// <summary>
		/// Only the first 12 bytes are read, to check the RIFF and WAVE tags. The format chunk and
		/// the samples are never parsed, whereas XNA reads the whole stream and rejects formats it
		/// cannot play.
		/// </summary>
		public static SoundEffect FromStream(Stream pStream)
		{
			byte[] header = new byte[12];
			if (pStream.Read(header, 0, 12) < 12 || Encoding.ASCII.GetString(header, 0, 4) != "RIFF" || Encoding.ASCII.GetString(header, 8, 4) != "WAVE")
			{
				throw new InvalidOperationException("the sound is not a WAV file");
			}
			return new SoundEffect();
		}

		/// <summary>
		/// Play always returns true and ignores its arguments. XNA throws
		/// ArgumentOutOfRangeException for a volume outside 0 to 1, or a pitch or pan outside -1 to
		/// 1, and can return false when too many sounds are playing.
		/// </summary>
		public bool Play(float pVolume, float pPitch, float pPan)
		{
			return true;
		}
	}
}
