/*
 * Snapshots a branch view model for rollback: its own values, its address through an
 * AddressDataHelper and its card numbers through an EditValuesListDataHelper. Remember must come
 * first, because ReloadData returns early while no view model is held. ReloadData writes to the
 * view model captured by Remember, not to the one passed in; the argument only decides the early
 * exits. EditBranchesDataHelper keeps one of these per branch row and matches rows by ViewModel.
 */
using Telbebex.Core.Common;
using Telbebex.Core.Interfaces.Helpers;
using Telbebex.Core.Interfaces.Model;
using System;

namespace Telbebex.Core.ViewModels.Companies
{
    public class BranchDataHelper
    {
        #region Fields

        private AddressDataHelper address;

        private string code;

        private string contactName;

        private bool isDeleted;

        private string name;

        private UsageType usageType;

        private string description;

        /// <summary>
        /// Reused across Remember calls; the per-row helper type it creates comes from
        /// GetBranchCardDataHelperType.
        /// </summary>
        private EditValuesListDataHelper<IBranchCardNumber> cardNumbersDataHelper = new EditValuesListDataHelper<IBranchCardNumber>();
        #endregion Fields

        #region Properties

        public BranchBaseViewModel ViewModel { get; set; }

        #endregion Properties

        #region Methods

        #region Methods

        public virtual void Remember(BranchBaseViewModel viewModel)
        {
            ViewModel = viewModel;

            code = viewModel.Code;
            contactName = viewModel.ContactName;
            isDeleted = viewModel.IsDeleted;
            name = viewModel.Name;

            // A fresh address helper is made on each Remember, so an earlier address snapshot is
            // replaced without being cleared.
            address = CreateAddressDataHelper();
            address.Remember(viewModel.Address);

            usageType = viewModel.SelectedBranchUsageType;

            description = viewModel.Description;

            cardNumbersDataHelper.Remember(viewModel.BranchCardNumbers, GetBranchCardDataHelperType());
        }

        public virtual void ReloadData(BranchBaseViewModel viewModel)
        {
            // Does nothing for a null argument, or when Remember has not run or ClearData has
            // reset ViewModel.
            if (viewModel == null || ViewModel == null)
            {
                return;
            }

            if (viewModel.IsDeleted && isDeleted)
            {
                return;
            }

            // From here on the captured view model is updated. In EditBranchesDataHelper the two
            // are the same instance, because rows are matched by that reference.
            viewModel = ViewModel;

            viewModel.Code = code;
            viewModel.ContactName = contactName;
            viewModel.IsDeleted = isDeleted;
            viewModel.Name = name;
            viewModel.SelectedBranchUsageType = usageType;
            viewModel.Description = description;

            if (address != null)
            {
                address.ReloadData(viewModel.Address);
            }
            cardNumbersDataHelper.ReloadData(viewModel.BranchCardNumbers);
        }

        /// <summary>
        /// Requires an earlier Remember: address is null until then, and the call on it would
        /// throw.
        /// </summary>
        public void ClearData()
        {
            this.address.ClearData();
            this.ViewModel = null;
        }

        protected virtual AddressDataHelper CreateAddressDataHelper() => new AddressDataHelper();

        /// <summary>
        /// Subclasses may return another INomenclatureDataHelper&lt;IBranchCardNumber&gt; type; it
        /// needs a parameterless constructor because it is created by reflection.
        /// </summary>
        protected virtual Type GetBranchCardDataHelperType() => typeof(BranchCardNumberDataHelper);
        #endregion Methods

        #endregion Methods
    }
}
