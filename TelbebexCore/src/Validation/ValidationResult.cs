using Telbebex.Core.Common;
using Telbebex.Core.Interfaces.Helpers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;

namespace Telbebex.Core.Validation
{
    /// <summary>
    /// Messages for the validation engine.
    /// </summary>
    [DataContract]
    public class ValidationResult : IObfuscatable
    {
        /// <summary>
        /// Index 0 is the outermost element. Each new parent is inserted at the front.
        /// </summary>
        private readonly List<object> validationRouteInternal = new List<object>();
        private ReadOnlyCollection<object> validationRoute;

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationResult"/> class.
        /// </summary>
        public ValidationResult()
            : this(ErrorLevel.NoError, ErrorCode.NoError, string.Empty, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationResult"/> class.
        /// </summary>
        /// <param name="errorLevel">The error level of the message.</param>
        /// <param name="description">The description of the message.</param>
        /// <param name="owner">The owner of the message.</param>
        /// <param name="validatedProperty">The validated property object, for which the validation message is provided.</param>
        public ValidationResult(ErrorLevel errorLevel, string description, object owner = null, string validatedProperty = null)
            : this(errorLevel, ErrorCode.NoError, description, owner, validatedProperty)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationResult"/> class.
        /// </summary>
        public ValidationResult(ErrorLevel errorLevel, ErrorCode errorCode, string description, object owner = null, string validatedProperty = null)
        {
            this.ErrorLevel = errorLevel;
            this.Message = description;
            this.ErrorCode = errorCode;

            // A null owner is still inserted, so the route always holds at least one entry,
            // possibly null.
            this.AddItemToValidationRoute(owner);
            this.ValidatedProperty = validatedProperty;
        }

        /// <summary>
        /// Gets a <see cref="ValidationResult"/> instance indicating no error was found.
        /// </summary>
        /// <value>The no error validation result.</value>
        public static ValidationResult NoError
        {
            // Returns a new instance each time, so callers can change the result without affecting
            // others.
            get { return new ValidationResult(); }
        }

        /// <summary>
        /// Gets or sets the level of the error.
        /// </summary>
        /// <value>The level of the error.</value>
        [DataMember]
        public ErrorLevel ErrorLevel { get; set; }
        /// <summary>
        /// Gets or sets the error code.
        /// </summary>
        /// <value>The error code.</value>
        [DataMember]
        public ErrorCode ErrorCode { get; set; }

        /// <summary>
        /// Gets or sets the message of the error.
        /// </summary>
        /// <value>The message with description of the error.</value>
        [DataMember]
        public string Message { get; set; }
        /// <summary>
        /// Validations this route.
        /// </summary>
        /// <returns>
        ///  List of object with the the route of elements, which where heckck for errors.
        /// </returns>
        public ReadOnlyCollection<object> ValidationRoute
        {
            get
            {
                if (validationRoute == null)
                {
                    // A read-only view over the internal list, so later route insertions show
                    // through it.
                    validationRoute = new ReadOnlyCollection<object>(this.validationRouteInternal);
                }

                return validationRoute;
            }
        }

        /// <summary>
        /// The name of the validated property to which the precussed validation belongs.
        /// </summary>
        [DataMember]
        public string ValidatedProperty { get; set; }

        /// <summary>
        /// Gets the first in the validation route.
        /// </summary>
        public object ValidationRoot
        {
            get
            {
                // Returns the most recently inserted parent, or null when the route is empty.
                return this.validationRouteInternal.FirstOrDefault();
            }
        }

        /// <summary>
        /// Gets the last in the validation route.
        /// </summary>
        public object ValidationOwner
        {
            get
            {
                // Returns the first inserted item, normally the constructor's owner.
                return this.validationRouteInternal.LastOrDefault();
            }
        }

        /// <summary>
        /// Adds the item.
        /// </summary>
        public ValidationResult AddItemToValidationRoute(object item)
        {
            this.validationRouteInternal.Insert(0, item);
            return this;
        }
    }
}
