/*
 * Runs a two-step yes/no checklist hosted in a Popup. The first "yes" ticks the account step and
 * reveals the second question and its buttons. Any "no" shows a message and closes the popup, and
 * the final "yes" also closes it. Success is true only after the second "yes" and false after
 * either "no". Every handler casts Parent to Popup, so the control must sit directly inside one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Application1
{
	public partial class GVSettingsWarningControl : UserControl
	{
		private bool _success = false;
		public bool Success
		{
			get { return this._success; }
			set { this._success = value; }
		}
		public GVSettingsWarningControl()
		{
			InitializeComponent();
			
		}
		
		private void buttonGVAccountYes_Click(object sender, RoutedEventArgs e)
		{
			imageGVAccount.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("Images/check.png", System.UriKind.Relative));
			// Disabling the button keeps the first step from being answered again; the
			// phone-number question stays hidden until this point.
			buttonGVAccountYes.IsEnabled = false;
			textBlockPhoneRegistered.Visibility = Visibility.Visible;
			imagePhoneRegistered.Visibility = Visibility.Visible;
			buttonPhoneRegisteredNo.Visibility = Visibility.Visible;
			buttonPhoneregisteredYes.Visibility = Visibility.Visible;
		}
		
		private void buttonGVAccountNo_Click(object sender, RoutedEventArgs e)
		{
			MessageBox.Show("Please go on\nhttps://www.google.com/voice\nand create a Google Voice account first.");
			(this.Parent as Popup).IsOpen = false;
			// Closing happens before the flag is written, so Success reflects this answer only
			// after the handler returns.
			this._success = false;
		}
		
		private void buttonPhoneregisteredYes_Click(object sender, RoutedEventArgs e)
		{
			(this.Parent as Popup).IsOpen = false;
			this._success = true;
		}
		
		private void buttonPhoneRegisteredNo_Click(object sender, RoutedEventArgs e)
		{
			MessageBox.Show("Please register your mobile phone number at your Google Voice account first.");
			(this.Parent as Popup).IsOpen = false;
			this._success = false;
		}
	}
}
