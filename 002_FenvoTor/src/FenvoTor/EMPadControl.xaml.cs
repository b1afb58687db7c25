/*
 * Implements a phone keypad control: keypad buttons append characters to textBlockNumber and play
 * a click sound, a repeat delete button trims the last character, and the dial button turns the
 * typed text into a dialable string and hands it to PhoneCallTask. Before dialing,
 * repeatButtonDial_Click may show a warning control in the shared _popupWarning and stop there.
 * When that popup closes, _popupWarning_Closed dials only if the warning's DialAfterClose is set.
 * Dial settings are looked up by DialSettingsInstanceName each time a dial starts, and
 * ToDialFormat rewrites the number using them. Subscribers can cancel the call through BeforeDial
 * and observe it through AfterDial.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.IO.IsolatedStorage;
using System.Windows.Resources;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Phone.Tasks;
using System.Windows.Controls.Primitives;
using System.Text.RegularExpressions;

namespace FenvoTor
{
    public partial class EMPadControl : UserControl
    {
        /// <summary>
        /// Raised by Dial with the typed, formatted and full numbers; a handler that sets Cancel
        /// stops the call.
        /// </summary>
        public event BeforeDialEventHandler BeforeDial = null;
        /// <summary>
        /// Raised by Dial after PhoneCallTask.Show has been attempted, even when Show threw
        /// InvalidOperationException.
        /// </summary>
        public event AfterDialEventHandler AfterDial = null;
        /// <summary>
        /// Name handed to DialSettings.GetInstance when a dial starts from the button or resumes
        /// from the popup.
        /// </summary>
        private string _dialSettingsInstanceName = string.Empty;
        /// <summary>
        /// One popup is reused for every warning: its Child is replaced before each opening and
        /// read back in _popupWarning_Closed and HandleBackKeyPressEvent.
        /// </summary>
        private Popup _popupWarning;
        /// <summary>
        /// When true and settings have been saved, numbers not starting with '+' or the
        /// international prefix trigger a warning before dialing.
        /// </summary>
        private bool _warningIfNotInternationalNumber = false;
        public string DialSettingsInstanceName
        {
            get
            {
                return _dialSettingsInstanceName;
            }
            set
            {
                _dialSettingsInstanceName = value;
            }
        }
        public string PhoneNumber
        {
            get
            {
                return textBlockNumber.Text;
            }
            set
            {
                textBlockNumber.Text = value;
                int length = textBlockNumber.Text.Length;
                // Unlike the keypad handlers, this setter also hides the delete button when the
                // new text is empty.
                if (length > 0)
                {
                    repeatButtonDelete.Visibility = Visibility.Visible;
                }
                else
                {
                    repeatButtonDelete.Visibility = Visibility.Collapsed;
                }
            }
        }
        public bool WarningIfNotInternationalNumber
        {
            get
            {
                return _warningIfNotInternationalNumber;
            }
            set
            {
                _warningIfNotInternationalNumber = value;
            }
        }
        public EMPadControl()
        {
            InitializeComponent();

            // Created and added to LayoutRoot before any dial; Closed is wired once here, so every
            // close of any warning goes through _popupWarning_Closed.
            _popupWarning = new Popup();
            LayoutRoot.Children.Add(_popupWarning);
            _popupWarning.Closed += new EventHandler(_popupWarning_Closed);
        }
        /// <summary>
        /// Lets the hosting page close an open warning on the Back key, returning true when it did
        /// so, so the page should not navigate back. PerformClosing(false) leaves DialAfterClose
        /// false, so the resulting close does not dial.
        /// </summary>
        public bool HandleBackKeyPressEvent()
        {
            if (_popupWarning.IsOpen)
            {
                IWarningBeforeDialingControl warning = _popupWarning.Child as IWarningBeforeDialingControl;
                warning.PerformClosing(false);
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// A short press appends the button's LargeText; the long-press handler below appends
        /// SmallText instead, so one key carries two characters.
        /// </summary>
        private void eMButtonControl_ShortClick(object sender, RoutedEventArgs e)
        {
            PlaySound((sender as EMButtonControl).SoundFile);
            textBlockNumber.Text += (sender as EMButtonControl).LargeText;
            repeatButtonDelete.Visibility = Visibility.Visible;
        }
        private void eMButtonControl_LongClick(object sender, RoutedEventArgs e)
        {
            PlaySound((sender as EMButtonControl).SoundFile);
            textBlockNumber.Text += (sender as EMButtonControl).SmallText;
            repeatButtonDelete.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Shrinks the font by one point per SizeChanged event while the measured width exceeds the
        /// block's set Width; repeatButtonDelete_Click grows it back.
        /// </summary>
        private void textBlockNumber_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.NewSize.Width > textBlockNumber.Width)
            {
                textBlockNumber.FontSize -= 1;
            }
        }
        private void repeatButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(textBlockNumber.Text))
            {
                int length = textBlockNumber.Text.Length;
                // Drops only the last character; the emptiness check above guarantees length is at
                // least 1.
                textBlockNumber.Text = textBlockNumber.Text.Remove(length - 1);

                // length is the count before removal, so 1 means the text is now empty.
                if (length == 1)
                {
                    repeatButtonDelete.Visibility = Visibility.Collapsed;
                }

                // Enlarges the font again after the text gets shorter, capped at 48 points.
                while (textBlockNumber.ActualWidth < textBlockNumber.Width && textBlockNumber.FontSize < 48)
                {
                    textBlockNumber.FontSize += 1;
                }
            }
        }
        /// <summary>
        /// Returns without dialing or raising any event when nothing was typed.
        /// </summary>
        private void Dial(DialSettings pSettings)
        {
            string phoneNumberInputed = textBlockNumber.Text;
            if (string.IsNullOrEmpty(phoneNumberInputed))
            {
                return;
            }

            string phoneNumberFormatted = ToDialFormat(phoneNumberInputed, pSettings);
            // Example with ServiceAccessNumber and Suffix empty and Prefix "#31#": formatted
            // "5551234" becomes "#31#5551234".
            string phoneNumberToDial = pSettings.ServiceAccessNumber + pSettings.Prefix + phoneNumberFormatted + pSettings.Suffix;

            // before dial
            BeforeDialEventArgs beforeDialEventArgs;
            // The args start with Cancel false, so with no subscribers the call always proceeds.
            if (BeforeDial != null)
            {
                beforeDialEventArgs = new BeforeDialEventArgs(false, phoneNumberInputed, phoneNumberFormatted, phoneNumberToDial);
                BeforeDial(this, beforeDialEventArgs);

                if (beforeDialEventArgs.Cancel)
                {
                    return;
                }
            }

            PhoneCallTask task = new PhoneCallTask();
            // The settings' InstanceName is shown as the call's display name.
            task.DisplayName = pSettings.InstanceName;
            task.PhoneNumber = phoneNumberToDial;
            // An InvalidOperationException from Show is swallowed, and AfterDial is still raised
            // below.
            try
            {
                task.Show();
            }
            catch (InvalidOperationException) { }

            // after dial
            if (AfterDial != null)
            {
                AfterDial(this, new AfterDialEventArgs(phoneNumberInputed, phoneNumberFormatted, phoneNumberToDial));
            }
        }
        /// <summary>
        /// Decides whether to dial now or show a warning first. Unsaved settings show
        /// NoSettingsWarningControl unless the user opted out; in that opted-out case the
        /// international-number check is skipped. Saved settings run that check only when
        /// WarningIfNotInternationalNumber is set.
        /// </summary>
        private void repeatButtonDial_Click(object sender, RoutedEventArgs e)
        {
            DialSettings dialSettings = DialSettings.GetInstance(_dialSettingsInstanceName);

            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            if (!dialSettings.SettingsHaveBeenAlreadySaved)
            {
                if (!settings.Contains(NoSettingsWarningControl.NOT_SHOW_MESSAGE_AGAIN) || !(bool)settings[NoSettingsWarningControl.NOT_SHOW_MESSAGE_AGAIN])
                {
                    NoSettingsWarningControl warning = new NoSettingsWarningControl();
                    // The close-and-dial button is hidden when nothing is typed, since Dial would
                    // then do nothing.
                    warning.buttonCloseAndDial.Visibility = string.IsNullOrEmpty(textBlockNumber.Text) ? Visibility.Collapsed : Visibility.Visible;
                    
                    _popupWarning.Child = warning;
                    _popupWarning.IsOpen = true;
                    return;
                }
            }
            else
            {
                // проверить на "+" или на "11", который соответсвует InternationalPrefix
                // если проверка не прошла, тогда вывести окно с вопросом
                if (_warningIfNotInternationalNumber)
                {
                    // regex1 matches leading non-digits ending in '+', and regex2 matches the
                    // international prefix after leading non-digits; with prefix "00", both
                    // "+44..." and "(00)44..." pass, while "020..." warns.
                    Regex regex1 = new Regex("^[^\\d]*\\+");
                    Regex regex2 = new Regex("^[^\\d]*" + dialSettings.InternationalPrefix);
                    if (!regex1.IsMatch(textBlockNumber.Text) && !regex2.IsMatch(textBlockNumber.Text))
                    {
                        if (!settings.Contains(NotInternationNumberFormatWarningControl.NOT_SHOW_MESSAGE_AGAIN) || !(bool)settings[NotInternationNumberFormatWarningControl.NOT_SHOW_MESSAGE_AGAIN])
                        {
                            NotInternationNumberFormatWarningControl warning = new NotInternationNumberFormatWarningControl();
                            warning.buttonCloseAndDial.Visibility = string.IsNullOrEmpty(textBlockNumber.Text) ? Visibility.Collapsed : Visibility.Visible;
                            
                            _popupWarning.Child = warning;
                            _popupWarning.IsOpen = true;
                            return;
                        }
                    }
                }
            }
            Dial(dialSettings);
        }
        /// <summary>
        /// Runs on every close, whether from a warning's buttons or from HandleBackKeyPressEvent,
        /// and dials with freshly fetched settings only when the closing warning set
        /// DialAfterClose.
        /// </summary>
        private void _popupWarning_Closed(object sender, EventArgs e)
        {
            IWarningBeforeDialingControl warning = _popupWarning.Child as IWarningBeforeDialingControl;
            if (warning.DialAfterClose)
            {
                DialSettings dialSettings = DialSettings.GetInstance(_dialSettingsInstanceName);
                Dial(dialSettings);
            }
        }
        /// <summary>
        /// Loads the named file from the assembly's KeySounds resources and plays it at volume 0.3
        /// with no pitch or pan change; FrameworkDispatcher.Update is the XNA call needed before
        /// playing a SoundEffect outside an XNA game loop.
        /// </summary>
        private void PlaySound(string pFileName)
        {
            Uri resourceUri = new Uri("/FenvoTor;component/KeySounds/" + pFileName, UriKind.Relative);
            Stream soundStream = Application.GetResourceStream(resourceUri).Stream;
            SoundEffect soundEffect = SoundEffect.FromStream(soundStream);
            FrameworkDispatcher.Update();
            soundEffect.Play(0.3f, 0, 0);
        }
        /// <summary>
        /// Example with InternationalPrefix "00", CountryCode "44", LongDistancePrefix "0",
        /// AreaCode "20" and both conversions on: "+44 (20) 1234" becomes "0044201234", then
        /// "0201234", then "1234".
        /// </summary>
        public static string ToDialFormat(string pPhoneNumber, DialSettings pSettings)
        {
            if (string.IsNullOrEmpty(pPhoneNumber))
            {
                return string.Empty;
            }

            string phoneNumber = pPhoneNumber;
            Regex regex1 = new Regex("^[^\\d]*\\+");
            Regex regex2 = new Regex("[^\\d]");

            // A leading '+', after any non-digits, is replaced by InternationalPrefix; non-digits
            // are then removed only from index InternationalPrefix.Length onward, at most 100 of
            // them, so the inserted prefix stays as it is.
            if (regex1.IsMatch(phoneNumber))
            {
                // вся левая часть; меняем + на международный префикс + отрезаем прочее справа
                phoneNumber = regex1.Replace(phoneNumber, pSettings.InternationalPrefix);
                phoneNumber = regex2.Replace(phoneNumber, string.Empty, 100, pSettings.InternationalPrefix.Length);
            }
            else
            {
                // Without a leading '+', every non-digit is removed.
                phoneNumber = regex2.Replace(phoneNumber, string.Empty);
            }

            // National conversion runs first, so the local step below sees its output and can
            // strip LongDistancePrefix plus AreaCode.
            if (pSettings.ConvertToNationalFormat)
            {
                Regex regex3 = new Regex("^" + pSettings.InternationalPrefix + pSettings.CountryCode);
                phoneNumber = regex3.Replace(phoneNumber, pSettings.LongDistancePrefix);
            }
            if (pSettings.ConvertToLocalFormat)
            {
                // Strips the area code together with either the international-plus-country form or
                // the long-distance prefix before it, leaving the local number.
                Regex regex4 = new Regex("^(" + pSettings.InternationalPrefix + pSettings.CountryCode + "|" + pSettings.LongDistancePrefix + ")" + pSettings.AreaCode);
                phoneNumber = regex4.Replace(phoneNumber, string.Empty);
            }
            return phoneNumber;
        }

        /// <summary>
        /// Passed to BeforeDial: UnformattedNumber is the typed text, FormattedNumber is the
        /// ToDialFormat result, and FullNumber is the string to dial, including access number,
        /// prefix and suffix.
        /// </summary>
        public class BeforeDialEventArgs
        {
            private bool _cancel = false;
            private string _unformattedNumber = string.Empty;
            private string _formattedNumber = string.Empty;
            private string _fullNumber = string.Empty;
            public bool Cancel
            {
                get
                {
                    return _cancel;
                }
                set
                {
                    _cancel = value;
                }
            }
            public string UnformattedNumber
            {
                get
                {
                    return _unformattedNumber;
                }
                set
                {
                    _unformattedNumber = value;
                }
            }
            public string FormattedNumber
            {
                get
                {
                    return _formattedNumber;
                }
                set
                {
                    _formattedNumber = value;
                }
            }
            public string FullNumber
            {
                get
                {
                    return _fullNumber;
                }
                set
                {
                    _fullNumber = value;
                }
            }
            public BeforeDialEventArgs(bool pCancel, string pUnformattedNumber, string pFormattedNumber, string pFullNumber)
            {
                _cancel = pCancel;
                _unformattedNumber = pUnformattedNumber;
                _formattedNumber = pFormattedNumber;
                _fullNumber = pFullNumber;
            }
        }
        /// <summary>
        /// Carries the same three numbers as BeforeDialEventArgs, without Cancel, for AfterDial.
        /// </summary>
        public class AfterDialEventArgs
        {
            private string _unformattedNumber = string.Empty;
            private string _formattedNumber = string.Empty;
            private string _fullNumber = string.Empty;
            public string UnformattedNumber
            {
                get
                {
                    return _unformattedNumber;
                }
                set
                {
                    _unformattedNumber = value;
                }
            }
            public string FormattedNumber
            {
                get
                {
                    return _formattedNumber;
                }
                set
                {
                    _formattedNumber = value;
                }
            }
            public string FullNumber
            {
                get
                {
                    return _fullNumber;
                }
                set
                {
                    _fullNumber = value;
                }
            }
            public AfterDialEventArgs(string pUnformattedNumber, string pFormattedNumber, string pFullNumber)
            {
                _unformattedNumber = pUnformattedNumber;
                _formattedNumber = pFormattedNumber;
                _fullNumber = pFullNumber;
            }
        }
        public delegate void BeforeDialEventHandler(object sender, BeforeDialEventArgs e);
        public delegate void AfterDialEventHandler(object sender, AfterDialEventArgs e);
    }
}
