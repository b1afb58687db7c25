// Stand-in for the Windows Phone device: starts the app on the page that its manifest names, reads one command a line
// (tap X, hold X, type X TEXT, back, home, resume) and prints the screen as text after each.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace WindowsPhone
{
	public class Phone
	{
		private static Phone _current;
		private static readonly Queue<Action> _queued = new Queue<Action>();
		private readonly UIElement _element;
		private readonly TextReader _input;
		private readonly TextWriter _output;
		private Application _application;
		private bool _inBackground;

		// A phone that shows pElement, or the app's pages when it is null.
		public Phone(UIElement pElement, TextReader pInput, TextWriter pOutput)
		{
			_element = pElement;
			_input = pInput;
			_output = pOutput;
			_current = this;
		}

		public static void Run(Application pApplication)
		{
			Phone phone = new Phone(null, Console.In, Console.Out);
			phone._application = pApplication;
			phone.RaiseLifetime(s => s.RaiseLaunching());
			XElement manifest = XDocument.Load(XamlReader.GetResourceStream(new Uri("/Properties/WMAppManifest.xml", UriKind.Relative))).Root;
			string startPage = manifest.Descendants().First(e => e.Name.LocalName == "DefaultTask").Attribute("NavigationPage").Value;
			PhoneApplicationFrame.Current.Navigate(new Uri("/" + startPage, UriKind.Relative));
			phone.Print();
			string command;
			while ((command = phone._input.ReadLine()) != null)
			{
				if (!phone.Execute(command))
				{
					return;
				}
			}
			phone.RaiseLifetime(s => s.RaiseClosing());
		}

		// Returns false once the app is closed.
		public bool Execute(string pCommand)
		{
			string[] words = pCommand.Trim().Split(new[] { ' ' }, 2);
			string argument = words.Length > 1 ? words[1] : string.Empty;
			Say("> " + pCommand);
			if (_inBackground && words[0] != "resume")
			{
				Say("the app is in the background: resume it first");
				return true;
			}
			switch (words[0])
			{
				case "tap":
				case "hold":
					Touch(words[0], argument);
					break;
				case "type":
					string[] nameAndText = argument.Split(new[] { ' ' }, 2);
					TextBox textBox = Shown(Screen).OfType<TextBox>().FirstOrDefault(t => t.Name == nameAndText[0]);
					if (textBox == null || !textBox.IsEnabled)
					{
						Say(textBox == null ? "no text box " + nameAndText[0] : nameAndText[0] + " is disabled");
						break;
					}
					textBox.Focus();
					textBox.Text = nameAndText.Length > 1 ? nameAndText[1] : string.Empty;
					break;
				case "back":
					PhoneApplicationFrame frame = PhoneApplicationFrame.Current;
					if (frame != null && !frame.Page.RaiseBackKeyPress())
					{
						if (!frame.CanGoBack)
						{
							RaiseLifetime(s => s.RaiseClosing());
							Say("the app is closed");
							return false;
						}
						frame.GoBack();
					}
					break;
				case "home":
					// The app's objects stay in memory while it is in the background, and resume
					// only raises Activated and the page's Loaded again; the platform may instead
					// end a deactivated app's process, and then the app starts again with new
					// pages.
					_inBackground = true;
					RaiseLifetime(s => s.RaiseDeactivated());
					break;
				case "resume":
					_inBackground = false;
					RaiseLifetime(s => s.RaiseActivated());
					PhoneApplicationFrame.Current.Page.RaiseLoaded();
					break;
				default:
					Say("commands: tap X, hold X, type X TEXT, back, home, resume");
					break;
			}
			while (_queued.Count > 0)
			{
				_queued.Dequeue()();
			}
			Print();
			return true;
		}

		internal static void Say(string pText)
		{
			(_current == null ? Console.Out : _current._output).WriteLine(pText);
		}

		internal static string Ask(string pQuestion)
		{
			Say(pQuestion);
			string answer = (_current == null ? Console.In : _current._input).ReadLine() ?? string.Empty;
			Say("> " + answer);
			return answer.Trim();
		}

		// Work that the platform does once the handler in progress has returned.
		internal static void Post(Action pAction)
		{
			_queued.Enqueue(pAction);
		}

		private UIElement Screen
		{
			get { return _element ?? PhoneApplicationFrame.Current.Page; }
		}

		private ApplicationBar ApplicationBar
		{
			get { return _element == null ? PhoneApplicationFrame.Current.Page.ApplicationBar : null; }
		}

		private void RaiseLifetime(Action<PhoneApplicationService> pRaise)
		{
			foreach (PhoneApplicationService service in _application.ApplicationLifetimeObjects.OfType<PhoneApplicationService>())
			{
				pRaise(service);
			}
		}

		private void Touch(string pGesture, string pText)
		{
			UIElement target = Shown(Screen).Where(e => e.IsTappable && Shows(e, pText)).OrderBy(e => !IsEnabled(e)).FirstOrDefault();
			ApplicationBarMenuItem item = ApplicationBar == null ? null : ApplicationBar.Buttons.Cast<ApplicationBarMenuItem>().Concat(ApplicationBar.MenuItems.Cast<ApplicationBarMenuItem>()).FirstOrDefault(i => i.Text == pText);
			if (target == null && item == null)
			{
				Say("nothing to " + pGesture + ": " + pText);
			}
			else if (target != null ? !IsEnabled(target) : !item.IsEnabled)
			{
				Say(pText + " is disabled");
			}
			else if (target == null)
			{
				item.RaiseClick();
			}
			else if (pGesture == "hold")
			{
				target.Hold();
			}
			else
			{
				target.Tap();
			}
		}

		private static bool IsEnabled(UIElement pElement)
		{
			return !(pElement is Control) || ((Control)pElement).IsEnabled;
		}

		private static bool Shows(UIElement pElement, string pText)
		{
			if (((FrameworkElement)pElement).Name == pText)
			{
				return true;
			}
			PivotItem pivotItem = pElement as PivotItem;
			return pivotItem != null ? Equals(pivotItem.Header, pText) : Texts(pElement).Contains(pText);
		}

		private static IEnumerable<string> Texts(UIElement pElement)
		{
			foreach (UIElement element in Shown(pElement))
			{
				string text = element is TextBlock ? ((TextBlock)element).Text : (element as ContentControl)?.Content as string;
				if (!string.IsNullOrEmpty(text))
				{
					yield return text;
				}
			}
		}

		// The element and all that is shown of it, in order: not what is collapsed, a closed popup or an unselected pivot item's content.
		private static IEnumerable<UIElement> Shown(UIElement pElement)
		{
			if (pElement.Visibility != Visibility.Visible)
			{
				yield break;
			}
			yield return pElement;
			foreach (UIElement child in ShownChildren(pElement))
			{
				foreach (UIElement element in Shown(child))
				{
					yield return element;
				}
			}
		}

		private static IEnumerable<UIElement> ShownChildren(UIElement pElement)
		{
			Popup popup = pElement as Popup;
			PivotItem pivotItem = pElement as PivotItem;
			if ((popup != null && !popup.IsOpen) || (pivotItem != null && ((Pivot)pivotItem.Parent).SelectedItem != pivotItem))
			{
				return new UIElement[0];
			}
			return pElement.LogicalChildren;
		}

		private void Print()
		{
			if (_inBackground)
			{
				_output.WriteLine("== home screen: the app is in the background ==");
				return;
			}
			List<string> lines = new List<string>();
			lines.Add("== " + (_element == null ? PhoneApplicationFrame.Current.Source.OriginalString : _element.GetType().Name) + " ==");
			Render(Screen, lines);
			if (ApplicationBar != null)
			{
				lines.Add("app bar: " + string.Join(" ", ApplicationBar.Buttons.Cast<ApplicationBarMenuItem>().Select(Describe)));
				if (ApplicationBar.MenuItems.Count > 0)
				{
					lines.Add("menu: " + string.Join(" ", ApplicationBar.MenuItems.Cast<ApplicationBarMenuItem>().Select(Describe)));
				}
			}
			lines.ForEach(_output.WriteLine);
		}

		private static string Describe(ApplicationBarMenuItem pItem)
		{
			return "[" + pItem.Text + "]" + (pItem.IsEnabled ? string.Empty : " (disabled)");
		}

		private static void Render(UIElement pElement, List<string> pLines)
		{
			if (pElement.Visibility != Visibility.Visible)
			{
				return;
			}
			string disabled = IsEnabled(pElement) ? string.Empty : " (disabled)";
			if (pElement is TextBlock)
			{
				pLines.Add(((TextBlock)pElement).Text);
			}
			else if (pElement is TextBox)
			{
				pLines.Add(((TextBox)pElement).Name + ": [" + ((TextBox)pElement).Text + "]" + disabled);
			}
			else if (pElement is CheckBox)
			{
				pLines.Add((((CheckBox)pElement).IsChecked == true ? "[x] " : "[ ] ") + ((CheckBox)pElement).Content);
			}
			else if (pElement is ButtonBase)
			{
				pLines.Add("[" + string.Join(" ", Texts(pElement)) + "]" + disabled);
			}
			else
			{
				Pivot pivot = pElement as Pivot;
				if (pivot != null)
				{
					pLines.Add(pivot.Title as string);
					pLines.Add(string.Join(" ", pivot.Items.Cast<PivotItem>().Select(i => i == pivot.SelectedItem ? "<" + i.Header + ">" : i.Header)));
				}
				// A horizontal panel is one line; an open popup is marked off.
				bool horizontal = pElement is StackPanel && ((StackPanel)pElement).Orientation == Orientation.Horizontal;
				List<string> inner = horizontal || pElement is Popup ? new List<string>() : pLines;
				foreach (UIElement child in ShownChildren(pElement))
				{
					Render(child, inner);
				}
				inner.RemoveAll(string.IsNullOrEmpty);
				if (horizontal && inner.Count > 0)
				{
					pLines.Add(string.Join("   ", inner));
				}
				else if (pElement is Popup)
				{
					pLines.AddRange(inner.Select(l => "| " + l));
				}
			}
		}
	}
}
