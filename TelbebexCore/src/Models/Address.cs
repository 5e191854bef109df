/*
 * Address is a serializable postal address with its own sets of e-mails and phones. The concrete
 * HashSets in AddressEmails and AddressPhones are the stored data. The explicit IAddress members
 * expose them as ObservableCollection views, built on first access. Each view's CollectionChanged
 * handler copies edits back into the matching HashSet, so callers working through IAddress change
 * the stored sets. A view copies the set only once, so later direct edits to the HashSet, or
 * replacing it, are not seen by an existing view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using Telbebex.Core.Helpers.Behaviours;
using Telbebex.Core.Interfaces.Model;

namespace Telbebex.Core.Models
{
    [DataContract]
    public class Address : IAddress
    {
        /// <summary>
        /// Both sets start non-null, because building a view passes them to the
        /// ObservableCollection constructor, which rejects a null source.
        /// </summary>
        public Address()
        {
            AddressEmails = new HashSet<AddressEmail>();
            AddressPhones = new HashSet<AddressPhone>();
        }

        [DataMember]
        public int AddressId { get; set; }

        [DataMember]
        public string City { get; set; }

        [DataMember]
        public string CityInForeignLanguage { get; set; }

        [DataMember]
        public bool IsPrimary { get; set; }

        [DataMember]
        public string AddressText { get; set; }

        [DataMember]
        public string AddressTextInForeignLanguage { get; set; }

        [DataMember] public string RegisteredAddress { get; set; }

        [DataMember]
        public string PostalCode { get; set; }

        [DataMember]
        public string Country { get; set; }

        [DataMember]
        public string CountryInForeignLanguage { get; set; }           

        [DataMember]
        public int PurposeType { get; set; }

        [DataMember]
        public virtual ICollection<AddressEmail> AddressEmails { get; set; }

        [DataMember]
        public virtual ICollection<AddressPhone> AddressPhones { get; set; }

        /// <summary>
        /// Stays null until IAddress.AddressPhones is first read, then caches the one view that all
        /// later reads return.
        /// </summary>
        private ObservableCollection<IAddressPhone> addressPhones;
        ICollection<IAddressPhone> IAddress.AddressPhones
        {
            get
            {
                if (addressPhones == null)
                {
                    // Copies the phones present at this moment; the view does not track later
                    // direct changes to AddressPhones.
                    addressPhones = new ObservableCollection<IAddressPhone>(this.AddressPhones);
                    // Subscribed only after the copy, so the starting items are not fed back into
                    // AddressPhones as additions.
                    addressPhones.CollectionChanged += AddressPhones_CollectionChanged;
                }

                return addressPhones;
            }
        }

        /// <summary>
        /// Cached view for IAddress.AddressEmails, created on first read just like addressPhones.
        /// </summary>
        private ObservableCollection<IAddressEmail> addressEmails;
        ICollection<IAddressEmail> IAddress.AddressEmails
        {
            get
            {
                if (addressEmails == null)
                {
                    addressEmails = new ObservableCollection<IAddressEmail>(this.AddressEmails);
                    addressEmails.CollectionChanged += AddressEmail_CollectionChanged;
                }

                return addressEmails;
            }
        }

        /// <summary>
        /// Copies view edits back to the stored set. Add, Remove, Replace and Reset (for example
        /// Clear) are mirrored; Move needs no change to the stored set.
        /// </summary>
        private void AddressEmail_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Clear on an ObservableCollection raises Reset, and by then the view is already
            // empty. Rebuilding from the view therefore empties AddressEmails.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
            {
                AddressEmails.Clear();
                // Reads the view's current contents, which already include the change that raised
                // this event.
                foreach (var item in addressEmails)
                {
                    // An IAddressEmail that is not an AddressEmail casts to null, and that null is
                    // what gets stored.
                    AddressEmails.Add(item as AddressEmail);
                }
            }

            // A Replace arrives as one event with both old and new items. Here the old one is
            // removed, and the next block adds the new one. For example, setting view[0] from a to
            // b removes a, then adds b.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace && e.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    AddressEmails.Remove(item as AddressEmail);
                }
            }

            // Add and Replace share this block, so a replaced item's successor is added here.
            if ((e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add || e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace) && e.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    AddressEmails.Add(item as AddressEmail);
                }
            }

            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove && e.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    AddressEmails.Remove(item as AddressEmail);
                }
            }
        }

        /// <summary>
        /// Copies view edits back to AddressPhones. Add, Remove, Replace and Clear on the view are
        /// mirrored.
        /// </summary>
        private void AddressPhones_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Same mirroring as the e-mail handler: Reset rebuilds from the view, Replace removes
            // old items then adds new ones, and Add and Remove act on the items in the event.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
            {
                AddressPhones.Clear();
                foreach (var item in addressPhones)
                {
                    // Items that are not AddressPhone instances are stored as null.
                    AddressPhones.Add(item as AddressPhone);
                }
            }

            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace && e.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    AddressPhones.Remove(item as AddressPhone);
                }
            }

            if ((e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add || e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace) && e.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    AddressPhones.Add(item as AddressPhone);
                }
            }

            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove && e.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    AddressPhones.Remove(item as AddressPhone);
                }
            }
        }
    }
}
