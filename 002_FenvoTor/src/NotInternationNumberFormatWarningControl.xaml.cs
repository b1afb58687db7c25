/*
 * Popup content warning before a number not in international format is dialed. Both close buttons
 * go through PerformClosing, which stores the "do not show again" checkbox as a boolean
 * application setting, saves it, records whether dialing should follow, and closes the hosting
 * Popup.
 */
using System;
using System.Linq;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;

namespace FenvoTor
{
    public partial class NotInternationNumberFormatWarningControl : UserControl, IWarningBeforeDialingControl
    {
        /// <summary>
        /// Settings key under which PerformClosing stores the checkbox state as true or false.
        /// </summary>
        public static string NOT_SHOW_MESSAGE_AGAIN = "<ApplicationSettings:NotInternationNumberFormatWarningControl><key:NOT_SHOW_MESSAGE_AGAIN>";
        private bool _dialAfterClose = false;
        /// <summary>
        /// False until PerformClosing runs; afterwards true only if the close-and-dial button was
        /// used.
        /// </summary>
        public bool DialAfterClose
        {
            get
            {
                return _dialAfterClose;
            }
        }
        public NotInternationNumberFormatWarningControl()
        {
            InitializeComponent();
        }
        private void buttonClose_Click(object sender, RoutedEventArgs e)
        {
            PerformClosing(false);
        }
        private void buttonCloseAndDial_Click(object sender, RoutedEventArgs e)
        {
            PerformClosing(true);
        }
        public void PerformClosing(bool pDialAfterClose)
        {
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            // The setting is written on every close, so an unchecked box turns an earlier true
            // back to false; IsChecked must not be null here.
            if (checkBoxNotShowMessageAgain.IsChecked.Value)
            {
                if (settings.Contains(NOT_SHOW_MESSAGE_AGAIN))
                {
                    settings[NOT_SHOW_MESSAGE_AGAIN] = true;
                }
                else
                {
                    settings.Add(NOT_SHOW_MESSAGE_AGAIN, true);
                }
            }
            else if (settings.Contains(NOT_SHOW_MESSAGE_AGAIN))
            {
                settings[NOT_SHOW_MESSAGE_AGAIN] = false;
            }
            else
            {
                settings.Add(NOT_SHOW_MESSAGE_AGAIN, false);
            }
            settings.Save();

            _dialAfterClose = pDialAfterClose;

            // close the popup
            Popup popup = this.Parent as Popup;
            popup.IsOpen = false;
        }
    }
}
