/*
 * Lets the user edit the dial settings stored under App.DialSettingsInstanceName. On load,
 * previously saved settings fill the access number box, and the PIN is recovered from the stored
 * prefix. If nothing was saved yet, a warning popup opens instead, and its result decides whether
 * the inputs stay enabled. Saving wraps the PIN into the same prefix format the loader parses,
 * writes fixed values for the other fields and goes back. The save button is only enabled while
 * the access number is non-empty.
 */
using FenvoTor;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Windows.Media.Animation;

namespace Application1
{
	public partial class PageSettings : PhoneApplicationPage
	{
		#region Constructor
		
		public PageSettings()
		{
			InitializeComponent();
		}
		#endregion
		
		#region Private methods
		
		private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
		{
			textBlockApplicationTitle.Text = App.AssemblyProduct;
			DialSettings dialSettings = DialSettings.GetInstance(App.DialSettingsInstanceName);
			if (dialSettings.SettingsHaveBeenAlreadySaved)
			{
				textBoxGVAccessNumber.Text = dialSettings.ServiceAccessNumber;
				string prefix = dialSettings.Prefix;
				// A bare "p2p" is what saving writes for an empty PIN, so it maps back to an empty
				// box.
				if (prefix == "p2p")
				{
					textBoxPIN.Text = string.Empty;
				}
				else if (prefix.Length > 4 && prefix.StartsWith("p") && prefix.EndsWith("p2p"))
				{
					// Strips the leading "p" and the trailing "p2p", e.g. "p1234p2p" has length 8,
					// so Substring(1, 4) gives "1234".
					textBoxPIN.Text = prefix.Substring(1, prefix.Length - 4);
				}
				else
				{
					//wrong format of prefix
					textBoxPIN.Text = "logical error";
				}
			}
			else
			{
				GVSettingsWarningControl gvWarningControl = new GVSettingsWarningControl();
				_popupWarning = new Popup();
				_popupWarning.Child = gvWarningControl;
				ContentPanel.Children.Add(_popupWarning);
				_popupWarning.Closed += new EventHandler(_popupWarning_Closed);
				_popupWarning.IsOpen = true;
			}
		}
		
		private void _popupWarning_Closed(object sender, EventArgs e)
		{
			// Unsubscribes before the popup is dropped so the handler is not kept attached to a
			// discarded popup.
			_popupWarning.Closed -= new EventHandler(_popupWarning_Closed);
			GVSettingsWarningControl gvSettingsWarningControl = _popupWarning.Child as GVSettingsWarningControl;
			bool isSubmitted = gvSettingsWarningControl.Success;
			ContentPanel.Children.Remove(_popupWarning);
			_popupWarning = null;
			// If the warning was not submitted, both inputs stay disabled until the page loads
			// again.
			if (isSubmitted)
			{
				textBoxGVAccessNumber.IsEnabled = true;
				textBoxPIN.IsEnabled = true;
			}
			else
			{
				textBoxGVAccessNumber.IsEnabled = false;
				textBoxPIN.IsEnabled = false;
			}
		}
		
		private void applicationBarIconCancel_Click(object sender, EventArgs e)
		{
			this.NavigationService.GoBack();
		}
		Popup _popupWarning;
		
		private void applicationBarIconSave_Click(object sender, EventArgs e)
		{
			DialSettings dialSettings = DialSettings.GetInstance(App.DialSettingsInstanceName);
			dialSettings.ServiceAccessNumber = textBoxGVAccessNumber.Text;
			if (!string.IsNullOrEmpty(textBoxPIN.Text))
			{
				// Builds the prefix format that PhoneApplicationPage_Loaded parses back into the
				// PIN.
				dialSettings.Prefix = "p" + textBoxPIN.Text + "p2p";
			}
			else
			{
				dialSettings.Prefix = "p2p";
			}
			// These fields get the same fixed values on every save, whatever they held before.
			dialSettings.Suffix = "#";
			dialSettings.CountryCode = "1";
			dialSettings.InternationalPrefix = "011";
			dialSettings.LongDistancePrefix = "1";
			dialSettings.AreaCode = "212";
			dialSettings.ConvertToLocalFormat = false;
			dialSettings.ConvertToNationalFormat = false;
			dialSettings.SaveSettings();
			this.NavigationService.GoBack();
		}
		
		private void applicationBarIconHelp_Click(object sender, EventArgs e)
		{
			UIElement focusElement = FocusManager.GetFocusedElement() as UIElement;
			// While a text box has focus, Help always shows the help text rather than toggling it.
			if (textBoxGVAccessNumber == focusElement || textBoxPIN == focusElement)
			{
				this.Focus(); // force the focus to be removed from the textbox
				textBlockHelpGVAccessNumber.Visibility = Visibility.Visible;
				textBlockHelpPin.Visibility = Visibility.Visible;
				return;
			}
			if (this.textBlockHelpGVAccessNumber.Visibility == Visibility.Collapsed)
			{
				this.textBlockHelpGVAccessNumber.Visibility = Visibility.Visible;
				this.textBlockHelpPin.Visibility = Visibility.Visible;
			}
			else
			{
				this.textBlockHelpGVAccessNumber.Visibility = Visibility.Collapsed;
				this.textBlockHelpPin.Visibility = Visibility.Collapsed;
			}
		}
		
		private void textBoxGVAccessNumber_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Relies on the save button being at index 1 of the application bar buttons.
			ApplicationBarIconButton saveButton = base.ApplicationBar.Buttons[1] as ApplicationBarIconButton;
			saveButton.IsEnabled = !string.IsNullOrEmpty(textBoxGVAccessNumber.Text);
		}
		#endregion
	}
}
