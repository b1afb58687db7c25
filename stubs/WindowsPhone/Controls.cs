// Stand-in for the Windows Phone SDK (Silverlight for Windows Phone): the controls that the dialer's code and XAML use.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using WindowsPhone;

namespace System.Windows.Controls
{
	public class Control : FrameworkElement
	{
		private bool _isEnabled = true;

		public bool IsEnabled
		{
			get { return _isEnabled; }
			set { _isEnabled = value; }
		}

		/// <summary>
		/// Focus always records this control as focused and returns true, even when IsEnabled is
		/// false, whereas Silverlight returns false for a control that cannot take focus.
		/// </summary>
		public bool Focus()
		{
			FocusManager._focusedElement = this;
			return true;
		}
	}

	public class UserControl : Control
	{
		private UIElement _content;

		public UIElement Content
		{
			get { return _content; }
			set
			{
				_content = value;
				Adopt(value);
			}
		}

		internal override IEnumerable<UIElement> LogicalChildren
		{
			get { return _content == null ? base.LogicalChildren : new[] { _content }; }
		}
	}

	public class ContentControl : Control
	{
		private object _content;

		public object Content
		{
			get { return _content; }
			set
			{
				_content = value;
				Adopt(value);
			}
		}

		internal override IEnumerable<UIElement> LogicalChildren
		{
			get { return _content is UIElement ? new[] { (UIElement)_content } : base.LogicalChildren; }
		}
	}

	public class UIElementCollection : Collection<UIElement>
	{
		private readonly UIElement _owner;

		internal UIElementCollection(UIElement pOwner)
		{
			_owner = pOwner;
		}

		protected override void InsertItem(int pIndex, UIElement pItem)
		{
			_owner.Adopt(pItem);
			base.InsertItem(pIndex, pItem);
		}
	}

	public class Panel : FrameworkElement
	{
		private readonly UIElementCollection _children;

		public Panel()
		{
			_children = new UIElementCollection(this);
		}

		public UIElementCollection Children
		{
			get { return _children; }
		}

		internal override IEnumerable<UIElement> LogicalChildren
		{
			get { return _children; }
		}
	}

	public class Grid : Panel
	{
	}

	public enum Orientation
	{
		Vertical,
		Horizontal
	}

	public class StackPanel : Panel
	{
		private Orientation _orientation = Orientation.Vertical;

		public Orientation Orientation
		{
			get { return _orientation; }
			set { _orientation = value; }
		}
	}

	public class TextBlock : FrameworkElement
	{
		private string _text = string.Empty;
		private double _fontSize = 20;

		public string Text
		{
			get { return _text; }
			set { _text = value; }
		}

		public double FontSize
		{
			get { return _fontSize; }
			set { _fontSize = value; }
		}
	}

	public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

	public class TextChangedEventArgs : RoutedEventArgs
	{
		internal TextChangedEventArgs(object pOriginalSource) : base(pOriginalSource)
		{
		}
	}

	public class TextBox : Control
	{
		private string _text = string.Empty;

		public event TextChangedEventHandler TextChanged;

		public string Text
		{
			get { return _text; }
			set
			{
				if (_text != value)
				{
					_text = value;
					RaiseTextChanged();
				}
			}
		}

		internal void RaiseTextChanged()
		{
			if (TextChanged != null)
			{
				TextChanged(this, new TextChangedEventArgs(this));
			}
		}
	}

	public class Button : ButtonBase
	{
	}

	public class CheckBox : ToggleButton
	{
	}

	public class Image : FrameworkElement
	{
		private Media.ImageSource _source;

		public Media.ImageSource Source
		{
			get { return _source; }
			set { _source = value; }
		}
	}

	public class ItemsControl : Control
	{
		private IEnumerable _itemsSource;
		private DataTemplate _itemTemplate;

		public IEnumerable ItemsSource
		{
			get { return _itemsSource; }
			set { _itemsSource = value; }
		}

		public DataTemplate ItemTemplate
		{
			get { return _itemTemplate; }
			set { _itemTemplate = value; }
		}

		// The items are shown through the template, each bound to its item, as they stand now.
		internal override IEnumerable<UIElement> LogicalChildren
		{
			get
			{
				if (_itemsSource == null || _itemTemplate == null)
				{
					yield break;
				}
				foreach (object item in _itemsSource)
				{
					FrameworkElement itemElement = (FrameworkElement)_itemTemplate.LoadContent();
					Adopt(itemElement);
					itemElement.DataContext = item;
					yield return itemElement;
				}
			}
		}
	}

	public class ListBox : ItemsControl
	{
	}
}

namespace System.Windows.Controls.Primitives
{
	public class ButtonBase : ContentControl
	{
		public event RoutedEventHandler Click;

		internal override bool IsTappable
		{
			get { return true; }
		}

		/// <summary>
		/// Click is raised whether or not IsEnabled is false, whereas Silverlight raises no Click
		/// from a disabled button.
		/// </summary>
		internal override void Tap()
		{
			OnClick();
			base.Tap();
		}

		internal virtual void OnClick()
		{
			if (Click != null)
			{
				Click(this, new RoutedEventArgs(this));
			}
		}
	}

	// Held down, a repeat button clicks again before the finger lifts.
	public class RepeatButton : ButtonBase
	{
		/// <summary>
		/// Hold raises exactly two clicks here, one from OnClick and one through Tap, whereas a
		/// Silverlight RepeatButton keeps clicking at its Interval until the finger lifts.
		/// </summary>
		internal override void Hold()
		{
			OnClick();
			Tap();
		}
	}

	public class ToggleButton : ButtonBase
	{
		private bool? _isChecked = false;

		public bool? IsChecked
		{
			get { return _isChecked; }
			set { _isChecked = value; }
		}

		internal override void OnClick()
		{
			_isChecked = _isChecked != true;
			base.OnClick();
		}
	}

	// Closed is raised once the handler that closed the popup has returned.
	public class Popup : FrameworkElement
	{
		private UIElement _child;
		private bool _isOpen;

		public event EventHandler Closed;

		public UIElement Child
		{
			get { return _child; }
			set
			{
				_child = value;
				Adopt(value);
			}
		}

		public bool IsOpen
		{
			get { return _isOpen; }
			set
			{
				bool closing = _isOpen && !value;
				_isOpen = value;
				if (closing)
				{
					Phone.Post(delegate
					{
						if (Closed != null)
						{
							Closed(this, EventArgs.Empty);
						}
					});
				}
			}
		}

		internal override IEnumerable<UIElement> LogicalChildren
		{
			get { return _child == null ? base.LogicalChildren : new[] { _child }; }
		}
	}
}
