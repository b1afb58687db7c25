/*
 * Keeps a rolling history of dialed phone numbers in the application's isolated storage settings,
 * one setting per dial, keyed by a fixed prefix plus the UTC file time of the dial. Add writes the
 * new number, reloads the whole history through LoadFromStorage, deletes settings beyond the
 * newest twenty and only then saves. LoadFromStorage rebuilds Interlocutor objects by parsing each
 * timestamp back out of its key and orders them newest first with Interlocutor.SortByDate. Each
 * Interlocutor carries its own settings key so Add can remove the exact setting of an entry it
 * trims.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.IsolatedStorage;

namespace FenvoTor
{
    public class DialedNumbers
    {
        private static int MAX_LENGTH = 20;
        /// <summary>
        /// Records a dial and returns the trimmed history, newest first; nothing is persisted until
        /// the single Save call at the end, after trimming.
        /// </summary>
        public static List<Interlocutor> Add(string pPhoneNumber)
        {
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            // The key embeds the current UTC time as a file-time tick count, e.g.
            // <dialedNumber:133000000000000000>, which LoadFromStorage parses back into Time; two
            // dials in the same tick share a key, so the later number overwrites the earlier.
            string key = "<dialedNumber:" + DateTime.Now.ToFileTimeUtc().ToString() + ">";
            if (settings.Contains(key))
            {
                settings[key] = pPhoneNumber;
            }
            else
            {
                settings.Add(key, pPhoneNumber);
            }

            List<Interlocutor> allEntries = DialedNumbers.LoadFromStorage();
            int count = allEntries.Count;
            // With 23 entries, indices 20 to 22 (the three oldest, since the list is newest first)
            // are removed, then the list is reloaded so the return value matches storage.
            if (count > MAX_LENGTH)
            {
                for (int i = MAX_LENGTH; i < count; i++)
                {
                    if (settings.Contains(allEntries[i].IsolatedStorageKey))
                    {
                        settings.Remove(allEntries[i].IsolatedStorageKey);
                    }
                }
                allEntries = DialedNumbers.LoadFromStorage();
            }

            settings.Save();
            return allEntries;
        }
        /// <summary>
        /// Scans every settings key and keeps only string keys that start with the prefix, have a
        /// '&gt;' at or after the prefix end, and whose text in between parses as a long; all other
        /// keys are skipped, as is an empty number like &lt;dialedNumber:&gt;.
        /// </summary>
        public static List<Interlocutor> LoadFromStorage()
        {
            List<Interlocutor> dialedNumbers = new List<Interlocutor>();
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            string prefix = "<dialedNumber:";
            foreach (object isolatedStorageKeyAsObject in settings.Keys)
            {
                if (isolatedStorageKeyAsObject is string)
                {
                    if ((isolatedStorageKeyAsObject as string).StartsWith(prefix))
                    {
                        string fullName = isolatedStorageKeyAsObject as string;
                        int posEnd = fullName.IndexOf(">");
                        if (posEnd >= prefix.Length)
                        {
                            string longValueString = fullName.Substring(prefix.Length, posEnd - prefix.Length);
                            long longValue;
                            if (long.TryParse(longValueString, out longValue))
                            {
                                DateTime date = DateTime.FromFileTimeUtc(longValue);
                                // PhoneNumber ends up null if the stored value is not a string.
                                string phoneNumber = settings[fullName] as string;
                                Interlocutor interlocutorObject = new Interlocutor();
                                interlocutorObject.PhoneNumber = phoneNumber;
                                interlocutorObject.Time = date;
                                interlocutorObject.IsolatedStorageKey = fullName;
                                dialedNumbers.Insert(0, interlocutorObject);
                            }
                        }
                    }
                }
            }
            // Sorting makes the result independent of the Insert(0) order and of the order in
            // which the settings enumerate their keys.
            dialedNumbers.Sort(new Interlocutor.SortByDate());
            return dialedNumbers;
        }
    }
    public class Interlocutor
    {
        public class SortByDate : IComparer<Interlocutor>
        {
            int IComparer<Interlocutor>.Compare(Interlocutor x, Interlocutor y)
            {
                // Arguments are swapped so later times sort first.
                return DateTime.Compare(y.Time, x.Time);
            }
        }
        private string _phoneNumber;
        private DateTime _time;
        private string _instanceNumber;
        private ContactInformation _contactInformation;
        private string _isolatedStorageKey;
        public string PhoneNumber
        {
            get
            {
                return _phoneNumber;
            }
            set
            {
                _phoneNumber = value;
            }
        }
        public DateTime Time
        {
            get
            {
                return _time;
            }
            set
            {
                _time = value;
            }
        }
        public string InstanceNumber
        {
            get
            {
                return _instanceNumber;
            }
            set
            {
                _instanceNumber = value;
            }
        }
        public ContactInformation ContactInformation
        {
            get
            {
                return _contactInformation;
            }
            set
            {
                _contactInformation = value;
            }
        }
        public string IsolatedStorageKey
        {
            get
            {
                return _isolatedStorageKey;
            }
            set
            {
                _isolatedStorageKey = value;
            }
        }
    }
    public class ContactInformation
    {
    }
}
