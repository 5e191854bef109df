/*
 * Company is a company record with scalar fields and five stored collections. Addresses, bank
 * accounts, branches and groups are held through join rows (CompanyAddress and the like), while
 * card numbers are held directly. The public Addresses, BankAccounts, Branches, Groups and
 * CardNumbers properties are ObservableCollection views built lazily from those stored sets. Their
 * CollectionChanged handlers turn view edits into added or removed rows. The class also carries
 * audit status fields, builds a copy through Clone, and reports a log name and an activity type
 * for logging.
 */
using Telbebex.Core.Common;
using Telbebex.Core.Helpers;
using Telbebex.Core.Interfaces.Common;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;

namespace Telbebex.Core.Models
{
    [DataContract]
    public class Company : ICompany, IAuditableEntity, Telbebex.Core.Helpers.Behaviours.ICloneable, ILogableEntity
    {
        /// <summary>
        /// All five stored sets start non-null, because the views and Clone enumerate them without
        /// a null check.
        /// </summary>
        public Company()
        {
            CompanyAddresses = new HashSet<CompanyAddress>();
            CompanyBankAccounts = new HashSet<CompanyBankAccount>();
            CompanyBranches = new HashSet<CompanyBranch>();
            CompanyGroups = new HashSet<CompanyCompanyGroup>();
            CompanyCardNumbers = new HashSet<CompanyCardNumber>();
        }

        /// <summary>
        /// GetActivityType treats a CompanyId of 0 as an unsaved company.
        /// </summary>
        [DataMember]
        [Key]
        public int CompanyId { get; set; }

        [DataMember]
        public string Bulstat { get; set; }

        [DataMember]
        public Telbebex.Core.Helpers.CompanyTypeEnum CompanyType { get; set; }

        [DataMember]
        public string ContactName { get; set; }

        [DataMember]
        public string ContactNameInForeignLanguage { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string NameInForeignLanguage { get; set; }

        [DataMember]
        public byte Priority { get; set; }

        [DataMember]
        public string VatNumber { get; set; }

        [DataMember]
        public string Site { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public bool? IsVisible { get; set; }

        [DataMember]
        public bool? IsFrequentlyUsed { get; set; }

        [DataMember]
        public virtual ICollection<CompanyAddress> CompanyAddresses { get; set; }

        [DataMember]
        public virtual ICollection<CompanyBankAccount> CompanyBankAccounts { get; set; }

        [DataMember]
        public virtual ICollection<CompanyBranch> CompanyBranches { get; set; }

        [DataMember]
        public virtual ICollection<CompanyCompanyGroup> CompanyGroups { get; set; }

        [DataMember]
        public virtual ICollection<CompanyCardNumber> CompanyCardNumbers { get; set; }

        /// <summary>
        /// Null until Addresses is first read; after that, every read returns this same view.
        /// </summary>
        private ObservableCollection<IAddress> addresses;
        public ICollection<IAddress> Addresses
        {
            get
            {
                if (addresses == null)
                {
                    // Projects each join row to its Address at this moment. A row whose Address is
                    // null yields a null entry.
                    addresses = new ObservableCollection<IAddress>(CompanyAddresses.Select(c => { return c.Address; }));
                    // Subscribed after the copy, so loading the starting items creates no new join
                    // rows.
                    addresses.CollectionChanged += Addresses_CollectionChanged;
                }

                return addresses;
            }
        }

        private ObservableCollection<IBankAccount> bankAccounts;
        public ICollection<IBankAccount> BankAccounts
        {
            get
            {
                if (bankAccounts == null)
                {
                    // Snapshot of each join row's BankAccount; later direct changes to
                    // CompanyBankAccounts are not reflected.
                    bankAccounts = new ObservableCollection<IBankAccount>(CompanyBankAccounts.Select(cba => { return cba.BankAccount; }));
                    bankAccounts.CollectionChanged += BankAccounts_CollectionChanged;
                }

                return bankAccounts;
            }
        }

        private ObservableCollection<IBranch> branches;
        public ICollection<IBranch> Branches
        {
            get
            {
                if (branches == null)
                {
                    // Snapshot of each join row's Branch, taken on first read only.
                    branches = new ObservableCollection<IBranch>(CompanyBranches.Select(cb => { return cb.Branch; }));
                    branches.CollectionChanged += Branches_CollectionChanged;
                }

                return branches;
            }
        }

        private ObservableCollection<ICompanyGroup> groups;
        public ICollection<ICompanyGroup> Groups
        {
            get
            {
                if (groups == null)
                {
                    // Snapshot of each join row's CompanyGroup, taken on first read only.
                    groups = new ObservableCollection<ICompanyGroup>(CompanyGroups.Select(cg => { return cg.CompanyGroup; }));
                    groups.CollectionChanged += Groups_CollectionChanged;
                }

                return groups;
            }
        }

        private ObservableCollection<ICompanyCardNumber> cardNumbers;
        public ICollection<ICompanyCardNumber> CardNumbers
        {
            get
            {
                if (cardNumbers == null)
                {
                    // Card numbers have no join row, so the view holds the stored
                    // CompanyCardNumber objects themselves.
                    cardNumbers = new ObservableCollection<ICompanyCardNumber>(CompanyCardNumbers);
                    cardNumbers.CollectionChanged += CardNumbers_CollectionChanged;
                }

                return cardNumbers;
            }
        }

        #region IAuditableEntity interface - properties

        /// <summary>
        /// Gets or sets the value that indicates the entity status.
        /// </summary>
        public int StatusId { get; set; }

        /// <summary>
        /// Gets or sets the value that indicates the object status.
        /// </summary>
        public virtual Status EntityStatus { get; set; }
        /// <summary>
        /// Bridges the interface's IStatus to the concrete EntityStatus. Any IStatus that is not a
        /// Status is stored as null.
        /// </summary>
        IStatus IAuditableEntity.Status
        {
            get
            {
                return EntityStatus;
            }

            set
            {
                EntityStatus = value as Status;
            }
        }

        /// <summary>
        /// Gets or sets the value that indicates the current entity main identifier.
        /// </summary>
        public int MainObjectId { get; set; }

        #endregion

        /// <summary>
        /// Read-only from outside; it changes only through SetIsRelationalPropChanged, and nothing
        /// in this class calls that.
        /// </summary>
        public bool IsRelationalPropChanged
        {
            get
            {
                return isRelationalPropChanged;
            }
        }

        public void SetIsRelationalPropChanged(bool value)
        {
            isRelationalPropChanged = value;
        }

        /// <summary>
        /// Starts as false.
        /// </summary>
        private bool isRelationalPropChanged;

        /// <summary>
        /// Add, Remove, Replace and Clear are mirrored. A non-CompanyCardNumber item is added as null.
        /// </summary>
        private void CardNumbers_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Clear has already emptied the view, so clearing the stored set leaves the two in
            // step.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
            {
                CompanyCardNumbers.Clear();
            }

            // An item of another ICompanyCardNumber type is added as null.
            if ((e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add || e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace) && e.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    CompanyCardNumbers.Add(item as CompanyCardNumber);
                }

            }

            // Replace is handled here as well as in the Add block: the new item is added first,
            // then the old one is removed.
            if ((e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove || e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace) && e.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    CompanyCardNumbers.Remove(item as CompanyCardNumber);
                }

            }
        }

        /// <summary>
        /// Addresses are linked through CompanyAddress rows, so this handler adds and removes link
        /// rows rather than the addresses themselves.
        /// </summary>
        private void Addresses_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
            {
                CompanyAddresses.Clear();
            }

            if ((e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add || e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace) && e.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    // Each added Address gets a new link row pointing at this company. Its ids
                    // stay at their default of 0, and an item that is not an Address leaves the
                    // link's Address null.
                    CompanyAddresses.Add(new CompanyAddress() { Company = this, Address = item as Address });
                }
            }

            if ((e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove || e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace) && e.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    // The match on ca.Address is by reference, because item is typed object. If no
                    // row matches, FirstOrDefault gives null and the removal has no effect. For
                    // example, removing address A from the view drops the row {Company = this,
                    // Address = A}.
                    CompanyAddresses.Remove(CompanyAddresses.FirstOrDefault(ca => ca.Address == item && ca.Company == this));
                }
            }
        }

        /// <summary>
        /// Same link-row mirroring as Addresses, applied to CompanyBankAccount rows.
        /// </summary>
        private void BankAccounts_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
            {
                CompanyBankAccounts.Clear();
            }

            if ((e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add || e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace) && e.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    // A new CompanyBankAccount is created per added account. A non-BankAccount
                    // item leaves the row's BankAccount null.
                    CompanyBankAccounts.Add(new CompanyBankAccount() { Company = this, BankAccount = item as BankAccount });
                }
            }

            if ((e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove || e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace) && e.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    // The row is matched by reference to both this company and the removed
                    // account; if none matches, nothing is removed.
                    CompanyBankAccounts.Remove(CompanyBankAccounts.FirstOrDefault(cba => cba.BankAccount == item && cba.Company == this));
                }
            }
        }

        /// <summary>
        /// Same link-row mirroring, applied to CompanyBranch rows.
        /// </summary>
        private void Branches_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
            {
                CompanyBranches.Clear();
            }

            if ((e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add || e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace) && e.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    // A non-Branch item yields a row whose Branch is null.
                    CompanyBranches.Add(new CompanyBranch() { Company = this, Branch = item as Branch });
                }
            }

            if ((e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove || e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace) && e.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    CompanyBranches.Remove(CompanyBranches.FirstOrDefault(cb => cb.Company == this && cb.Branch == item));
                }
            }
        }

        /// <summary>
        /// Same link-row mirroring, applied to CompanyCompanyGroup rows.
        /// </summary>
        private void Groups_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
            {
                CompanyGroups.Clear();
            }

            if ((e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add || e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace) && e.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    CompanyGroups.Add(new CompanyCompanyGroup() { Company = this, CompanyGroup = item as CompanyGroup });
                }
            }

            if ((e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove || e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace) && e.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    // The row is matched by reference to the removed group and this company; when
                    // no row matches, nothing is removed.
                    CompanyGroups.Remove(CompanyGroups.FirstOrDefault(cg => cg.CompanyGroup == item && cg.Company == this));
                }
            }
        }

        #region IClonable interface implementation
        /// <summary>
        /// Always false for Company.
        /// </summary>
        public bool IsContextObjectHasACopyInTheGraph
        {
            get { return false; }
        }

        /// <summary>
        /// Copies the scalar fields and the card numbers, and makes new link rows that point to the
        /// same Address, BankAccount, Branch and CompanyGroup objects. CompanyId is left at 0, so
        /// GetActivityType reports the clone as Add.
        /// </summary>
        public virtual object Clone()
        {
            // The clone starts with fresh empty sets and no cached views. Its views are built from
            // its own sets on first read.
            var clone = new Company();

            clone.Bulstat = this.Bulstat;
            clone.Name = this.Name;
            clone.NameInForeignLanguage = this.NameInForeignLanguage;
            clone.ContactName = this.ContactName;
            clone.ContactNameInForeignLanguage = this.ContactNameInForeignLanguage;
            clone.CompanyType = this.CompanyType;
            clone.VatNumber = this.VatNumber;
            clone.Priority = this.Priority;
            clone.IsFrequentlyUsed = this.IsFrequentlyUsed;
            clone.IsVisible = this.IsVisible;
            clone.Description = this.Description;
            clone.Site = this.Site;

            // The clone shares the same Status object. StatusId itself is not copied and stays 0.
            clone.EntityStatus = this.EntityStatus;
            clone.MainObjectId = this.MainObjectId;
            foreach (CompanyAddress companyAddress in CompanyAddresses)
            {
                var c = new CompanyAddress();
                c.Address = companyAddress.Address;
                c.Company = clone;
                clone.CompanyAddresses.Add(c);
            }
            foreach (CompanyBankAccount companyBankAccount in CompanyBankAccounts)
            {
                var c = new CompanyBankAccount();
                c.BankAccount = companyBankAccount.BankAccount;
                c.Company = clone;
                clone.CompanyBankAccounts.Add(c);
            }
            foreach (CompanyBranch companyBranch in CompanyBranches)
            {
                var c = new CompanyBranch();
                c.Branch = companyBranch.Branch;
                c.Company = clone;
                clone.CompanyBranches.Add(c);
            }
            // Each card number gets a new CompanyCardNumber that copies only the CardNumber value
            // and points at the clone.
            foreach (CompanyCardNumber companyCardNumber in CompanyCardNumbers)
            {
                var c = new CompanyCardNumber();
                c.CardNumber = companyCardNumber.CardNumber;
                c.Company = clone;
                clone.CompanyCardNumbers.Add(c);
            }
            foreach (CompanyCompanyGroup companyGroup in CompanyGroups)
            {
                var c = new CompanyCompanyGroup();
                c.CompanyGroup = companyGroup.CompanyGroup;
                c.Company = clone;
                clone.CompanyGroups.Add(c);
            }

            return clone;
        }
        #endregion

        #region ILogableEntity interface implementation
        /// <summary>
        /// The company's Name is the value written to the log.
        /// </summary>
        public string GetLogValue()
        {
            return Name;
        }

        /// <summary>
        /// The CompanyId check comes first, so an unsaved company yields Add without reading
        /// EntityStatus. For a saved company, EntityStatus must be loaded, or reading Identifier
        /// throws. For example, CompanyId 5 with a status Identifier equal to StatusCodeId.Delete
        /// gives Cancellation; any other identifier gives the edit value.
        /// </summary>
        public Telbebex.Core.Common.ActivityTypeEnum GetActivityType()
        {
            if (this.CompanyId == 0)
            {
                return Telbebex.Core.Common.ActivityTypeEnum.Add;
            }

            if (this.EntityStatus.Identifier == (int)StatusCodeId.Delete)
            {
                return Telbebex.Core.Common.ActivityTypeEnum.Cancellation;
            }
            else
            {
                return Telbebex.Core.Common.ActivityTypeEnum.Еdit;
            }
           
        }
        #endregion
    }
}
