/*
 * Specializes the company details editor only in how it saves: a new record is resolved as
 * IPelneLia, and fewer fields are written back.
 */
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.UI;
using Unity;

namespace Telbebex.Core.ViewModels.Companies
{
    public class PelneLiaDetailsBaseViewModel : CompanyDetailsBaseViewModel
    {
        #region c-tor

        public PelneLiaDetailsBaseViewModel(IUnityContainer container, ICompany company, ICompaniesHelper companiesHelper)
            : base(container, company, companiesHelper)
        {
        }
        #endregion

        #region methods

        public override ICompany Save(ICompaniesDatabaseService service)
        {
            // An existing, unchanged record is returned without calling the service.
            if (!IsNew && !IsChanged)
                return Company;

            if (IsNew)
            {
                // Resolves IPelneLia rather than ICompany, so a new record is created as the
                // user's own company.
                Company = Container.Resolve<IPelneLia>();
                service.AddCompany(Company);
            }
            else
            {
                Company = service.GetContextCompany(Company);
            }

            // Unlike the base Save, this does not write the company type, site, visibility flags
            // or description, so they keep whatever the record already holds.
            FillForeignDataIfEmpty();

            Company.Name = Name;
            Company.NameInForeignLanguage = NameInForeignLanguage;
            Company.Bulstat = Bulstat;
            Company.VatNumber = VatNumber;
            Company.ContactName = ContactName;
            Company.ContactNameInForeignLanguage = ContactNameInForeignLanguage;
            Company.Priority = Priority;
            IsChanged = false;
            return Company;
        }
        #endregion
    }
}
