/*
 * Snapshots an editable group list with one SimpleGroupDataHelper per group row; each helper keeps
 * only the deleted flag and the row reference. ReloadData removes rows added since Remember and
 * restores each remaining row's deleted flag. It then rebuilds every remembered row that is no
 * longer in the list through CreateSimpleGroup and appends it.
 */
using Telbebex.Core.Interfaces.Model;
using System.Collections.Generic;
using System.Linq;

namespace Telbebex.Core.ViewModels.Companies
{
    public class EditGroupsDataHelper<TGroup>
        where TGroup : class, IGroupBase
    {
        #region Fields

        private List<SimpleGroupDataHelper<TGroup>> companyGrops = new List<SimpleGroupDataHelper<TGroup>>();

        #endregion Fields

        #region Methods

        #region Methods

        public void Remember(EditGroupsBaseViewModel<TGroup> viewModel)
        {
            foreach (var a in companyGrops)
            {
                a.ClearData();
            }

            companyGrops.Clear();

            foreach (var companyGroup in viewModel.InternalModelGroups)
            {
                // Helpers are created directly here, so this list offers no factory method to
                // override.
                var companyGropus = new SimpleGroupDataHelper<TGroup>();

                companyGropus.Remember(companyGroup);

                companyGrops.Add(companyGropus);
            }
        }

        public void ReloadData(EditGroupsBaseViewModel<TGroup> viewModel)
        {
            // Rows are matched by reference; the lazy query runs only when
            // DeleteCompanyGroupsFromList enumerates it.
            var companyGroupsToDelete = viewModel.InternalModelGroups.Where(cgvm => !companyGrops.Any(cg => cg.ViewModel == cgvm));
            viewModel.DeleteCompanyGroupsFromList(companyGroupsToDelete);

            foreach (var companyGroupViewModel in viewModel.InternalModelGroups)
            {
                companyGrops.Single(a => a.ViewModel == companyGroupViewModel).ReloadData(companyGroupViewModel);
            }

            // The counts differ when remembered rows were removed. Example: three rows remembered,
            // one removed and one added; the added row was deleted above, which leaves two of
            // three, so one group is recreated from the old view model's Group.
            if (viewModel.InternalModelGroups.Count != companyGrops.Count)
            {
                foreach (var groupDataHelper in companyGrops)
                {
                    if (!viewModel.InternalModelGroups.Any(n => n == groupDataHelper.ViewModel))
                    {
                        var group = viewModel.CreateSimpleGroup(groupDataHelper.ViewModel.Group);
                        // The recreated group takes the remembered deleted flag; the helper still
                        // points at the old view model, not the new one.
                        groupDataHelper.ReloadData(group);

                        viewModel.InternalModelGroups.Add(group);
                    }
                }
            }
        }

        #endregion Methods

        #endregion Methods
    }
}
