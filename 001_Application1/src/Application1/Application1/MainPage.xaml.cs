/*
 * Code-behind for a pivot page with a keypad control and a call history list bound to the shared
 * App.ViewModel. A number reaches the keypad either from a tapped history entry or from the
 * contact chooser, and each completed dial is stored through DialedNumbers and the history list
 * rebuilt. Application bar items open the settings and about pages, reset stored settings, and
 * compose a feedback email. The back key is offered first to the keypad control, then moves from
 * history back to the keypad, and only then leaves the page.
 */
using FenvoTor;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using System;
using System.Windows;
using System.Windows.Input;
using System.IO.IsolatedStorage;
using System.Windows.Controls;
using System.ComponentModel;

namespace Application1
{
	public partial class MainPage : PhoneApplicationPage
	{
		#region Constructor
		
		// Constructor
		public MainPage()
		{
			InitializeComponent();
			
			// Set the data context of the listbox control to the sample data
			DataContext = App.ViewModel;
			this.Loaded += new RoutedEventHandler(MainPage_Loaded);
			// The chooser is created and subscribed once here so its Completed result can be
			// delivered when the page returns from the contact picker.
			phoneNumberChooserTask = new Microsoft.Phone.Tasks.PhoneNumberChooserTask();
			phoneNumberChooserTask.Completed += new EventHandler<PhoneNumberResult>(phoneNumberChooserTask_Completed);
		}
		#endregion
		
		private PhoneNumberChooserTask phoneNumberChooserTask;
		
		#region Private methods
		
		// Load data for the ViewModel Items
		private void MainPage_Loaded(object sender, RoutedEventArgs e)
		{
			// LoadData appends to Items, and App.Application_Activated may already have loaded
			// them, so this guard prevents duplicate history rows.
			if (!App.ViewModel.IsDataLoaded)
			{
				App.ViewModel.LoadData();
			}
		}
		
		private void eMPadControl_ManipulationStarted(object sender, System.Windows.Input.ManipulationStartedEventArgs e)
		{
			// Ends the manipulation as soon as it starts, so the gesture on the keypad is not
			// processed any further.
			e.Complete();
		}
		
		private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
		{
			pivotControl.Title = App.AssemblyProduct;
			// The keypad receives the instance name only when settings were saved earlier;
			// otherwise its own setting is left untouched.
			DialSettings dialSettings = DialSettings.GetInstance(App.DialSettingsInstanceName);
			if (dialSettings.SettingsHaveBeenAlreadySaved)
			{
				this.eMPadControl.DialSettingsInstanceName = dialSettings.InstanceName;
			}
		}
		
		private void eMPadControl_AfterDial(object sender, EMPadControl.AfterDialEventArgs e)
		{
			DialedNumbers.Add(e.UnformattedNumber);
			// Clearing first is required because LoadData appends everything in storage; without
			// it every earlier entry would appear twice.
			App.ViewModel.Items.Clear();
			App.ViewModel.LoadData();
		}
		
		private void TextBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// The text of whichever TextBlock was tapped is copied into the keypad after switching
			// to the keypad pivot.
			TextBlock textBlock = e.OriginalSource as TextBlock;
			this.pivotControl.SelectedItem = this.PivotItemKeypad;
			this.eMPadControl.PhoneNumber = textBlock.Text;
		}
		
		private void applicationBarButtonSettings_Click(object sender, EventArgs e)
		{
			Uri settingsPageUri = new Uri("/PageSettings.xaml", UriKind.Relative);
			this.NavigationService.Navigate(settingsPageUri);
		}
		
		private void applicationBarMenuItemAbout_Click(object sender, EventArgs e)
		{
			Uri aboutPageUri = new Uri("/PageAbout.xaml", UriKind.Relative);
			this.NavigationService.Navigate(aboutPageUri);
		}
		
		private void applicationBarMenuItemResetSettings_Click(object sender, EventArgs e)
		{
			MessageBoxResult messageBoxResult = MessageBox.Show("All settings will be deleted. Do you want to continue the operation?", "Confirmation", MessageBoxButton.OKCancel);
			if (messageBoxResult == MessageBoxResult.OK)
			{
				DialSettings.GetInstance(App.DialSettingsInstanceName).ClearSettings();
				IsolatedStorageSettings isolatedStore = IsolatedStorageSettings.ApplicationSettings;
				// Removing both "don't show again" flags makes the two warnings appear again; Save
				// persists the removals.
				if (isolatedStore.Contains(NotInternationNumberFormatWarningControl.NOT_SHOW_MESSAGE_AGAIN))
				{
					isolatedStore.Remove(NotInternationNumberFormatWarningControl.NOT_SHOW_MESSAGE_AGAIN);
				}
				if (isolatedStore.Contains(NoSettingsWarningControl.NOT_SHOW_MESSAGE_AGAIN))
				{
					isolatedStore.Remove(NoSettingsWarningControl.NOT_SHOW_MESSAGE_AGAIN);
				}
				isolatedStore.Save();
			}
			
		}
		
		private void applicationBarButtonPeople_Click(object sender, EventArgs e)
		{
			try
			{
				// An InvalidOperationException from Show is swallowed, so the tap then simply does
				// nothing.
				phoneNumberChooserTask.Show();
			}
			catch (System.InvalidOperationException)
			{
			}
		}
		
		private void phoneNumberChooserTask_Completed(object sender, Microsoft.Phone.Tasks.PhoneNumberResult e)
		{
			// A cancelled choice leaves the pivot and the keypad number unchanged.
			if (e.TaskResult == TaskResult.OK)
			{
				pivotControl.SelectedItem = this.PivotItemKeypad;
				eMPadControl.PhoneNumber = e.PhoneNumber;
			}
		}
		
		private void applicationBarMenuItemSendFeedback_Click(object sender, EventArgs e)
		{
			try
			{
				EmailComposeTask emailComposeTask = new EmailComposeTask();
				emailComposeTask.To = "feedback@dialer.example";
				emailComposeTask.Subject = App.AssemblyProduct;
				emailComposeTask.Show();
			}
			catch (Exception)
			{
			}
		}
		
		private void PhoneApplicationPage_BackKeyPress(object sender, CancelEventArgs e)
		{
			// If the keypad consumes the key, navigation is cancelled; from the history pivot the
			// key returns to the keypad; anywhere else the page is left normally.
			bool handled = this.eMPadControl.HandleBackKeyPressEvent();
			if (handled)
			{
				e.Cancel = true;
				return;
			}
			if (this.pivotControl.SelectedItem == this.PivotItemCallHistory)
			{
				pivotControl.SelectedItem = this.PivotItemKeypad;
				e.Cancel = true;
				return;
			}
		}
		#endregion
	}
}
