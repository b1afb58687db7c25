/*
 * Wraps a repeat button as a keypad key with a large and a small caption, telling a quick tap
 * apart from a press-and-hold. The Click handler counts repeats in _clickEvents, and the mouse-up
 * handler decides whether a short click happened, then resets the count.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace FenvoTor
{
    public partial class EMButtonControl : UserControl
    {
        private string _soundFile = string.Empty;
        public event RoutedEventHandler ShortClick = null;
        public event RoutedEventHandler LongClick = null;
        public string LargeText
        {
            get
            {
                return textBlockNumber.Text;
            }
            set
            {
                textBlockNumber.Text = value;
            }
        }
        public string SmallText
        {
            get
            {
                return textBlockLetters.Text;
            }
            set
            {
                textBlockLetters.Text = value;
            }
        }
        public string SoundFile
        {
            get
            {
                return _soundFile;
            }
            set
            {
                _soundFile = value;
            }
        }
        public EMButtonControl()
        {
            InitializeComponent();
        }
        private int _clickEvents = 0;
        private void RepeatButton_Click(object sender, RoutedEventArgs e)
        {
            // The first Click only counts; the second, which arrives only while the button is
            // still held, raises LongClick once, and later repeats do nothing.
            if (_clickEvents == 1)
            {
                // long click
                if (LongClick != null)
                {
                    LongClick(this, new RoutedEventArgs());
                }
            }
            _clickEvents++;
        }
        private void RepeatButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A tap leaves the count at 1, so ShortClick fires; after a long press the count is 2
            // or more and no ShortClick follows.
            if (_clickEvents <= 1)
            {
                // short click
                if (ShortClick != null)
                {
                    ShortClick(this, new RoutedEventArgs());
                }
            }
            _clickEvents = 0;
        }
    }
}
