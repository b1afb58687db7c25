/*
 * Holds the shared state for the main page: Items gets one ItemViewModel per dialed number, built
 * by LoadData from DialedNumbers.LoadFromStorage. LoadData only appends and never clears, so
 * callers either test IsDataLoaded first or clear Items before reloading. IsDataLoaded can be set
 * only inside this class and becomes true after the first load.
 */
using FenvoTor;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Application1
{
    public class MainViewModel : INotifyPropertyChanged
    {
        public MainViewModel()
        {
            this.Items = new ObservableCollection<ItemViewModel>();
        }

        public ObservableCollection<ItemViewModel> Items { get; private set; }

        private string _sampleProperty = "Sample Runtime Property Value";
        public string SampleProperty
        {
            get
            {
                return _sampleProperty;
            }
            set
            {
                if (value != _sampleProperty)
                {
                    _sampleProperty = value;
                    NotifyPropertyChanged("SampleProperty");
                }
            }
        }

        public bool IsDataLoaded
        {
            get;
            private set;
        }

        public void LoadData()
        {
            var dialedNumbers = DialedNumbers.LoadFromStorage();
            foreach (Interlocutor interlocutor in dialedNumbers)
            {
                // The stored time is converted to local time and shown as a long time string
                // without a date, e.g. "Outgoing, " followed by that time.
                this.Items.Add(new ItemViewModel() { LineOne = interlocutor.PhoneNumber, LineTwo = "", LineThree = "Outgoing, " + interlocutor.Time.ToLocalTime().ToLongTimeString() });
            }
            this.IsDataLoaded = true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
