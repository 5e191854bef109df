/*
 * Snapshots only a group row's deleted flag and a reference to the row, which EditGroupsDataHelper
 * uses to match rows and to rebuild removed ones.
 */
using Telbebex.Core.Interfaces.Model;

namespace Telbebex.Core.ViewModels.Companies
{
    public class SimpleGroupDataHelper<TGroup>
        where TGroup : class, IGroupBase
    {
        #region Fields

        private bool isDeleted;

        #endregion Fields

        #region Properties

        public SimpleGroupViewModel<TGroup> ViewModel { get; set; }

        #endregion Properties

        #region Methods

        #region Methods

        public void Remember(SimpleGroupViewModel<TGroup> viewModel)
        {
            this.isDeleted = viewModel.IsDeleted;
            this.ViewModel = viewModel;
        }

        public void ReloadData(SimpleGroupViewModel<TGroup> viewModel)
        {
            // Deleted both at snapshot time and now: there is nothing to restore.
            if (viewModel.IsDeleted && isDeleted)
            {
                return;
            }

            // Otherwise the remembered flag is written back, which undoes a deletion or a restore
            // made after Remember.
            viewModel.IsDeleted = isDeleted;
        }

        /// <summary>
        /// Drops only the row reference; the remembered flag stays.
        /// </summary>
        public void ClearData()
        {
            this.ViewModel = null;
        }

        #endregion Methods

        #endregion Methods
    }
}
