/*
 * Edits a list of company card numbers on top of the generic values-list editor. The helper given
 * to the constructor is stored once, exposed through Helper and passed into every item view model
 * that CreateNomenclature builds.
 */
using System.Collections.Generic;

using Unity;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.UI;
using Telbebex.Core.ViewModels.Nomenclatures;

namespace Telbebex.Core.ViewModels.Companies
{
    public class EditCompanyCardNumbersBaseViewModel : EditValuesListViewModel<ICompanyCardNumber>  
    {
        /// <summary>
        /// Assigned only in the constructor, so every item and Helper see one instance.
        /// </summary>
        private ICompaniesHelper helper;

        /// <summary>
        /// The container and source collection go to the base unchanged.
        /// </summary>
        public EditCompanyCardNumbersBaseViewModel(IUnityContainer container, IEnumerable<ICompanyCardNumber> sourceCollection, ICompaniesHelper helper) :
            base (container, sourceCollection)
        {
            this.helper = helper;
        }

        public ICompaniesHelper Helper => helper;

        /// <summary>
        /// Each card number is wrapped with the shared helper so every item uses the same helper
        /// instance.
        /// </summary>
        public override NomenclatureBaseViewModel<ICompanyCardNumber> CreateNomenclature(ICompanyCardNumber nomenclature)
        {
            return new CompanyCardNumberBaseViewModel(Container, nomenclature, helper);
        }
    }
}
