/*
 * Edits a numbering sequence made of a text prefix (Format) followed by a number, with a total
 * length limit, a start number and optional zero padding. An existing sequence starts at its last
 * used number plus one. A new one starts at 1 with length 10, zero padding on, inactive and
 * editable. Changing the prefix looks up a sequence with the same prefix and TypeIdentifier and
 * moves StartNumber past its last number. Changes to length, start, padding or prefix refresh
 * Preview and rerun SetIsValid.
 */
using System.Collections.Generic;
using Telbebex.Core.Common;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Helpers;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Validation;
using Telbebex.Core.ViewModels.Nomenclatures;
using Telbebex.Core.ViewModels.Shared.DataHelpers;
using Unity;

namespace Telbebex.Core.ViewModels
{
    public class SequenceBaseViewModel : NomenclatureBaseViewModel<ISequence>
    {
        private int typeIdentifier;
        /// <summary>
        /// Protected, so derived classes can read and set the length without the setter's notices.
        /// </summary>
        protected int numericLength;
        private long startNumber;
        private string format;
        private string previousFormat;
        private bool isActive;
        private bool fillWithZeros;

        public SequenceBaseViewModel(IUnityContainer container, ISequence sequence) : base(container, sequence)
        {
            if (!IsNew)
            {
                typeIdentifier = sequence.SequenceType;
                numericLength = sequence.NumericLength;
                // StartNumber holds the next number to issue, one past the stored LastNumber.
                startNumber = sequence.LastNumber + 1;
                format = sequence.Format;
                isActive = sequence.IsActive;
                IsReadOnly = sequence.IsReadOnly;
                fillWithZeros = sequence.FillWithZeros;
            }
            else
            {
                startNumber = 1;
                numericLength = 10;
                isActive = false;
                IsReadOnly = false;
                fillWithZeros = true;
            }
        }

        #region Properties

        public override string Description => string.Empty;

        public int TypeIdentifier
        {
            get => typeIdentifier;
            set
            {
                if (typeIdentifier == value)
                {
                    return;
                }

                typeIdentifier = value;
                OnPropertyChanged(nameof(TypeIdentifier), true);
            }
        }

        public virtual int NumericLength
        {
            get => numericLength;

            set
            {
                if (numericLength == value)
                {
                    return;
                }

                numericLength = value;
                OnPropertyChanged(nameof(NumericLength), true);
                OnPropertyChanged(nameof(Preview));
                SetIsValid();
            }
        }

        public long StartNumber
        {
            get => startNumber;
            set
            {
                if (startNumber == value)
                {
                    return;
                }

                startNumber = value;
                OnPropertyChanged(nameof(StartNumber), true);
                OnPropertyChanged(nameof(Preview));
                SetIsValid();
            }
        }

        public virtual string Format
        {
            get => format ?? (format = string.Empty);

            set
            {
                if (format == value)
                {
                    return;
                }

                // PreviousFormat is read through the getter, so a null prefix is remembered as
                // empty.
                PreviousFormat = Format;
                format = value;
                // The service type is registered on each change before it is resolved. The lookup
                // uses the new prefix, since format is already assigned.
                Container.RegisterType<ISequencesDatabaseServiceBase>();
                ISequence context = Container.Resolve<ISequencesDatabaseServiceBase>().GetContextNomenclatureByPrefixAndType(Format, TypeIdentifier);
                SetIsValid();

                // StartNumber continues after an existing sequence with this prefix and type (for
                // example, LastNumber 41 gives 42); otherwise it restarts at 1. Its setter reruns
                // validation when the value changes.
                if (context != null)
                {
                    StartNumber = context.LastNumber + 1;
                }
                else
                {
                    StartNumber = 1;
                }

                OnPropertyChanged(nameof(Format), true);
                OnPropertyChanged(nameof(Preview));
            }
        }

        public string Preview
        {
            get
            {
                // Checked first, so the padding width below (NumericLength minus the prefix
                // length) is always at least the number of digits.
                if (ValidateNumber().ErrorLevel == ErrorLevel.Critical)
                {
                    return Translator.GetString("strMaxLenghtReached");
                }

                // For example, Format "INV", NumericLength 10 and StartNumber 42 pad to width 7
                // and give "INV0000042"; without FillWithZeros the result is "INV42".
                string input = FillWithZeros == true ? StartNumber.ToString().PadLeft(NumericLength - Format.Length, '0') : StartNumber.ToString();
                return Format + input;
            }
        }

        public bool IsActive
        {
            get => isActive;
            set
            {
                if (isActive == value)
                {
                    return;
                }

                // A change is dropped silently when CanBeChangeToActiveOrNot is false. Derived
                // classes supply that rule and react through OnIsActiveChanged.
                if (CanBeChangeToActiveOrNot)
                {
                    isActive = value;
                    OnPropertyChanged(nameof(IsActive), true);
                    OnIsActiveChanged();
                    SetIsValid();
                }
            }
        }

        public bool FillWithZeros
        {
            get => fillWithZeros;
            set
            {
                if (fillWithZeros == value)
                {
                    return;
                }

                fillWithZeros = value;
                OnPropertyChanged(nameof(FillWithZeros), true);
                OnPropertyChanged(nameof(Preview));
                SetIsValid();
            }
        }

        /// <summary>
        /// Only stored. The Format setter fills it, and no change notice is raised.
        /// </summary>
        public string PreviousFormat
        {
            get => previousFormat;
            set
            {
                if (previousFormat == value)
                {
                    return;
                }

                previousFormat = value;
            }
        }

        public virtual bool CanBeChangeToActiveOrNot => true;

        #endregion

        #region Methods

        protected virtual void OnIsActiveChanged()
        {
        }

        /// <summary>
        /// Critical when the prefix length plus the digits of StartNumber exceed NumericLength.
        /// With prefix "INV" and StartNumber 42, NumericLength 4 fails (4 &lt; 3 + 2), while 5
        /// passes.
        /// </summary>
        public ValidationResult ValidateNumber()
        {
            if (NumericLength < Format.Length + StartNumber.ToString().Length)
            {
                return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strIncorrectNumberLength"));
            }

            return ValidationResult.NoError;
        }

        /// <summary>
        /// A prefix of only whitespace counts as missing.
        /// </summary>
        public virtual ValidationResult ValidatePrefix()
        {
            if (string.IsNullOrWhiteSpace(Format))
            {
                return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strFormatIncorrectFormat"));
            }

            return ValidationResult.NoError;
        }

        protected override INomenclatureDataHelper<ISequence> CreateNomenclatureDataHelper()
        {
            return new SequenceDataHelper();
        }

        /// <summary>
        /// Commits through the given service with no other work.
        /// </summary>
        public override void SaveChanges(IDataModelService nomenclatureService)
        {
            nomenclatureService.SaveChanges();
        }

        /// <summary>
        /// Sets the type without a notice or validation, unlike the TypeIdentifier setter.
        /// </summary>
        protected void SetTypeIdentifier(int identifier)
        {
            typeIdentifier = identifier;
        }

        protected virtual void SetSequenceProperties(ISequence sequence)
        {
        }

        /// <summary>
        /// Always returns two results, including NoError entries, so callers must check each
        /// ErrorLevel.
        /// </summary>
        public override List<ValidationResult> Validate()
        {
            return new List<ValidationResult> { ValidateNumber(), ValidatePrefix() };
        }
        #endregion
    }
}
