/*
 * Holds one display row of three text lines for the call history list. Each setter raises
 * PropertyChanged with its own property name, and only when the value actually changes, so bound
 * views refresh once per real edit. MainViewModel fills LineOne with a dialed number, leaves
 * LineTwo empty and puts the call time in LineThree.
 */
using System.ComponentModel;

namespace Application1
{
    public class ItemViewModel : INotifyPropertyChanged
    {
        private string _lineOne;
        public string LineOne
        {
            get
            {
                return _lineOne;
            }
            set
            {
                // String inequality compares contents, so assigning an equal string raises no
                // notification.
                if (value != _lineOne)
                {
                    _lineOne = value;
                    NotifyPropertyChanged("LineOne");
                }
            }
        }

        private string _lineTwo;
        public string LineTwo
        {
            get
            {
                return _lineTwo;
            }
            set
            {
                if (value != _lineTwo)
                {
                    _lineTwo = value;
                    NotifyPropertyChanged("LineTwo");
                }
            }
        }

        private string _lineThree;
        public string LineThree
        {
            get
            {
                return _lineThree;
            }
            set
            {
                if (value != _lineThree)
                {
                    _lineThree = value;
                    NotifyPropertyChanged("LineThree");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Without subscribers nothing is raised; the name passed must match the property name
        /// exactly or bindings will not refresh.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
