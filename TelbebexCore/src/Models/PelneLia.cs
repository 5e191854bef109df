/*
 * Company subtype with a location id whose Clone builds a new copy of the company. Scalar company
 * fields are copied by value, and no id property is copied. Each link collection is rebuilt with
 * fresh join rows that point at the clone. Those rows reuse the same address, bank account, branch
 * and group objects, so the linked records are referenced rather than duplicated.
 */
namespace Telbebex.Core.Models
{
    using System.Runtime.Serialization;
    using IModel = Telbebex.Core.Interfaces.Model;

    [DataContract]
    public class PelneLia : Company, IModel.IPelneLia
    {
        public int LocationId { get; set; }

        public override object Clone()
        {
            var clone = new PelneLia();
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
            clone.EntityStatus = this.EntityStatus;
            clone.MainObjectId = this.MainObjectId;

            foreach (var address in this.CompanyAddresses)
            {
                // Only the Address reference is carried over. Setting Company to the clone ties
                // the new join row to the copy, not to the source company.
                var clonedAddress = new CompanyAddress();
                clonedAddress.Address = address.Address;
                clonedAddress.Company = clone;
                clone.CompanyAddresses.Add(clonedAddress);
            }

            foreach (var bankAccount in this.CompanyBankAccounts)
            {
                // Same pattern as addresses: a new link row for the clone that shares the source's
                // BankAccount object.
                var clonedAccount = new CompanyBankAccount();
                clonedAccount.BankAccount = bankAccount.BankAccount;
                clonedAccount.Company = clone;
                clone.CompanyBankAccounts.Add(clonedAccount);
            }

            foreach (var branch in this.CompanyBranches)
            {
                // The Branch object is shared; only the link row is new.
                var clonedBranch = new CompanyBranch();
                clonedBranch.Branch = branch.Branch;
                clonedBranch.Company = clone;
                clone.CompanyBranches.Add(clonedBranch);
            }

            // Card numbers are copied into new rows of the clone.
            foreach (var cardNumber in this.CompanyCardNumbers)
            {
                // Because only the string is copied, later edits to the clone's row leave the
                // source company's row unchanged.
                var clonedCardNumber = new CompanyCardNumber();
                clonedCardNumber.CardNumber = cardNumber.CardNumber;
                clonedCardNumber.Company = clone;
                clone.CompanyCardNumbers.Add(clonedCardNumber);
            }

            foreach (var companyCompanyGroup in this.CompanyGroups)
            {
                // Group memberships get new CompanyCompanyGroup rows for the clone, pointing at
                // the same CompanyGroup instances as the source.
                var cccg = new CompanyCompanyGroup();
                cccg.CompanyGroup = companyCompanyGroup.CompanyGroup;
                cccg.Company = clone;
                clone.CompanyGroups.Add(cccg);
            }

            return clone;
        }
    }
}
