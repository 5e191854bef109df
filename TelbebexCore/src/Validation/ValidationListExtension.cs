using System.Collections.Generic;
using System.Linq;
using Telbebex.Core.Common;

namespace Telbebex.Core.Validation
{
    /// <summary>
    /// Helper class for extending generic list of validation results.
    /// </summary>
    public static class ValidationListExtension
    {
        /// <summary>
        /// Adds the items from an existing <see cref="System.Collections.Generic.List{ValidationResult}"/> to 
        /// this instance and assigns to each added item the given validation parent.
        /// </summary>
        public static List<ValidationResult> AddRange(
            this List<ValidationResult> list,
            List<ValidationResult> itemsToAdd, object validationParent)
        {
            foreach (ValidationResult item in itemsToAdd)
            {
                // Modifies the added items themselves: the parent is put first in each item's
                // route.
                item.AddItemToValidationRoute(validationParent);
                list.Add(item);
            }

            return list;
        }

        /// <summary>
        /// Adds to this instance those of the given validation results whose 
        /// <see cref="ErrorLevel"/> is not <see cref="ErrorLevel.NoError"/>.
        /// </summary>
        public static List<ValidationResult> AddOnError(
            this List<ValidationResult> list,
            params ValidationResult[] validationResults)
        {
            foreach (var validationResult in validationResults)
            {
                // Results with no error are dropped, so callers can pass every check result at
                // once.
                if (validationResult.ErrorLevel != ErrorLevel.NoError)
                {
                    list.Add(validationResult);
                }
            }

            return list;
        }

        /// <summary>
        /// Gets if any of the items in the list are errors.
        /// </summary>
        /// <param name="list">The list with validation messages.</param>
        /// <returns><see langword="true"/> if any item in the list is an error.</returns>
        public static bool ContainsAnyErrors(this List<ValidationResult> list)
        {
            return list.Any(vr => vr.ErrorLevel != ErrorLevel.NoError);
        }

        /// <summary>
        /// Gets if any of the items in the list have critical severity.
        /// </summary>
        /// <param name="list">The list with validation messages.</param>
        /// <returns><see langword="true"/> if any item in the list is a critical error.</returns>
        public static bool ContainsCriticalErrors(this List<ValidationResult> list)
        {
            // Noncritical results alone return false here but true in ContainsAnyErrors.
            return list.Any(vr => vr.ErrorLevel == ErrorLevel.Critical);
        }
    }
}
