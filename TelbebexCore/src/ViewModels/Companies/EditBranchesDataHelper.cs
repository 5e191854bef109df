/*
 * Snapshots a list of branch view models with one BranchDataHelper per row. ReloadData removes
 * rows added since Remember through DeleteBrancehsFromList and restores every remaining row,
 * including its address and card numbers; branches removed after Remember stay removed.
 */
using System.Collections.Generic;
using System.Linq;

namespace Telbebex.Core.ViewModels.Companies
{
    public class EditBranchesDataHelper
    {
        #region Fields

        private List<BranchDataHelper> branches = new List<BranchDataHelper>();

        #endregion Fields

        #region Methods

        #region Methods

        public void Remember(EditBranchesBaseViewModel viewModel)
        {
            // Earlier helpers clear their address snapshot and view model reference; this throws
            // for a helper whose Remember never ran.
            foreach (var a in branches)
            {
                a.ClearData();
            }

            branches.Clear();

            foreach (var branch in viewModel.InternalBranches)
            {
                var branchesHelper = CreateBranchesDataHelper();
                branchesHelper.Remember(branch);
                branches.Add(branchesHelper);
            }
        }

        protected virtual BranchDataHelper CreateBranchesDataHelper() => new BranchDataHelper();

        public void ReloadData(EditBranchesBaseViewModel viewModel)
        {
            // Reference matching; the lazy query is evaluated only when the delete call enumerates
            // it.
            var branchesTodelete = viewModel.InternalBranches.Where(brvm => !branches.Any(br => br.ViewModel == brvm));

            viewModel.DeleteBrancehsFromList(branchesTodelete);

            foreach (var brancheViewModel in viewModel.InternalBranches)
            {
                // Single throws if a remaining row matches no helper or several.
                branches.Single(a => a.ViewModel == brancheViewModel).ReloadData(brancheViewModel);
            }
        }

        #endregion Methods

        #endregion Methods
    }
}
