namespace Telbebex.Core.Interfaces.Services
{
    using System;

    /// <summary>
    /// IValidatorService Interface.
    /// </summary>
    public interface IValidatorService
    {
        /// <summary>
        /// Validates the egn.
        /// </summary>
        /// <param name="egn">The egn.</param>
        /// <param name="birthdate">The birthdate.</param>
        /// <returns>
        /// A value parameter indicating whether the EGN is a valid EGN.
        /// </returns>
        bool ValidateEgn(string egn, out DateTime birthdate);

        /// <summary>
        /// Validates the egn.
        /// </summary>
        /// <param name="egn">The egn.</param>
        /// <returns>
        /// A value parameter indicating whether the EGN is a valid EGN.
        /// </returns>
        bool ValidateEgn(string egn);

        /// <summary>
        /// Determines whether the specified code is a valid VAT code.
        /// </summary>
        /// <param name="code">The code.</param>
        /// <returns>
        /// A value parameter indicating whether the VAT code is a valid VAT code.
        /// </returns>
        bool IsVatCode(string code);
    }
}
