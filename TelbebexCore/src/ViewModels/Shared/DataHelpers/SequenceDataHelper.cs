using Unity;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Validation;
using Telbebex.Core.ViewModels.Nomenclatures;
using Telbebex.Core.Interfaces.Helpers;
using Telbebex.Core.Helpers;

namespace Telbebex.Core.ViewModels.Shared.DataHelpers
{
    /// <summary>
    /// Represents the information and method set of <see cref="SequenceBaseViewModel"/>
    /// that need to be remember to retain the actual state of the view model.
    /// </summary>
    public class SequenceDataHelper : INomenclatureDataHelper<ISequence>, IObfuscatable
    {
        /// <summary>
        /// These fields keep the values seen at Remember time, so later edits to the view model do
        /// not change them.
        /// </summary>
        private int sequenceType;
        private int numericLength;
        private long lastNumber;
        private string format;
        private bool isDeleted;

        /// <summary>
        /// Gets or sets the view model instance that state should be stored.
        /// </summary>
        public NomenclatureBaseViewModel<ISequence> ViewModel { get; set; }

        /// <inheritdoc/>
        public virtual void Remember(NomenclatureBaseViewModel<ISequence> viewModel)
        {
            // The cast yields null for any view model that is not a SequenceBaseViewModel, and the
            // next line then throws, so only sequence view models may be passed in.
            var sequenceViewModel = viewModel as SequenceBaseViewModel;
            sequenceType = sequenceViewModel.TypeIdentifier;
            numericLength = sequenceViewModel.NumericLength;
            // StartNumber is kept in lastNumber and written back to StartNumber in ReloadData.
            lastNumber = sequenceViewModel.StartNumber;
            format = sequenceViewModel.Format;
            isDeleted = sequenceViewModel.IsDeleted;
            ViewModel = viewModel;
        }

        /// <inheritdoc/>
        public virtual void ReloadData(NomenclatureBaseViewModel<ISequence> viewModel)
        {
            // A row that was deleted when remembered and is still deleted needs no restore, so
            // nothing is written back.
            if (viewModel.IsDeleted && isDeleted)
            {
                return;
            }
            var sequence = viewModel as SequenceBaseViewModel;
            sequence.TypeIdentifier = sequenceType;
            sequence.NumericLength = numericLength;
            sequence.Format = format;
            sequence.StartNumber = lastNumber;
            
            // IsDeleted is written last, after all other fields, so an undone deletion comes back
            // with the remembered values already in place.
            sequence.IsDeleted = isDeleted;
        }

        /// <inheritdoc/>
        public void ClearData()
        {
            // Only the view model reference is dropped; the remembered field values stay as they
            // are.
            ViewModel = null;
        }
    }
}
