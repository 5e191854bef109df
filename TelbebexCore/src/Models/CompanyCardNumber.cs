/*
 * Join row that stores one card number string for a company and links it through CompanyId. The
 * interface Company accessor maps onto the concrete Company, so assigning any other ICompany
 * implementation stores null.
 */
namespace Telbebex.Core.Models
{
    using System.Runtime.Serialization;
    using IModel = Telbebex.Core.Interfaces.Model;

    public class CompanyCardNumber : IModel.ICompanyCardNumber
    {
        [DataMember]
        public int CompanyCardNumberId { get; set; }
        [DataMember]
        public int CompanyId { get; set; }
        public string CardNumber { get; set; }

        public virtual Company Company { get; set; }

        IModel.ICompany IModel.ICompanyCardNumber.Company
        {
            get { return this.Company; }
            set { this.Company = value as Company; }
        }
    }
}
