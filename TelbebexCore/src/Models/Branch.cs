using System.Collections.Generic;
using System.Runtime.Serialization;
using Telbebex.Core.Interfaces.Model;
using System.Collections.ObjectModel;

namespace Telbebex.Core.Models
{
    [DataContract]
    public class Branch : IBranch
    {
        /// <summary>
        /// BranchCardNumbers starts non-null so that CardNumbers can wrap it on first access.
        /// </summary>
        public Branch()
        {
            BranchCardNumbers = new HashSet<BranchCardNumber>();
        }

        /// <summary>
        /// Gets or sets the property that indicates the identifier of branch.
        /// </summary>
        [DataMember]
        public int BranchId { get; set; }

        /// <summary>
        /// Gets or sets the property that indicates the identifier of main address.
        /// </summary>
        [DataMember]
        public int AddressId { get; set; }

        /// <summary>
        /// Gets or sets the property that indicates main address of branch.<br/>
        /// Property have value only if AddressId > 0
        /// </summary>
        [DataMember]
        public virtual Address Address { get; set; }
        /// <summary>
        /// Setting an IAddress that is not an Address stores null.
        /// </summary>
        IAddress IBranch.Address
        {
            get { return this.Address; }
            set { this.Address = value as Address; }
        }

        /// <summary>
        /// Gets or sets the property that indicates code of branch.
        /// </summary>
        [DataMember]
        public string Code { get; set; }

        /// <summary>
        /// Gets or sets the property that indicates contact name of branch.
        /// </summary>
        [DataMember]
        public string ContactName { get; set; }

        /// <summary>
        /// Gets or sets the property that indicates value when is primary branch.
        /// </summary>
        [DataMember]
        public bool IsPrimary { get; set; }

        /// <summary>
        /// Gets or sets the property that indicates name of branch.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the value indicating if branch is visible.
        /// </summary>
        [DataMember]
        public bool? IsVisible { get; set; }

        /// <summary>
        /// Gets or sets the value indicating if branch is frequently used.
        /// </summary>
        [DataMember]
        public bool? IsFrequentlyUsed { get; set; }

        /// <summary>
        /// Gets or sets the property that indicates description.
        /// </summary>
        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public virtual ICollection<BranchCardNumber> BranchCardNumbers { get; set; }

        /// <summary>
        /// Built lazily from BranchCardNumbers on first read. Later direct changes to
        /// BranchCardNumbers are not seen by this view.
        /// </summary>
        private ObservableCollection<IBranchCardNumber> cardNumbers;
        /// <summary>
        /// Gets or sets the list of card numbers.
        /// </summary>
        public ICollection<IBranchCardNumber> CardNumbers
        {
            get
            {
                if (cardNumbers == null)
                {
                    cardNumbers = new ObservableCollection<IBranchCardNumber>(BranchCardNumbers);
                    cardNumbers.CollectionChanged += CardNumbers_CollectionChanged;
                }

                return cardNumbers;
            }
        }

        /// <summary>
        /// Mirrors Add, Remove, Replace and Clear from the view into BranchCardNumbers. Move is
        /// not propagated.
        /// </summary>
        private void CardNumbers_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
            {
                BranchCardNumbers.Clear();
                foreach (var item in cardNumbers)
                {
                    BranchCardNumbers.Add(item as BranchCardNumber);
                }
            }

            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace && e.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    BranchCardNumbers.Remove(item as BranchCardNumber);
                }
            }

            if ((e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add || e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace) && e.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    // A non-BranchCardNumber item casts to null and is added as null.
                    BranchCardNumbers.Add(item as BranchCardNumber);
                }

            }

            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove && e.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    BranchCardNumbers.Remove(item as BranchCardNumber);
                }

            }
        }
    }
}
