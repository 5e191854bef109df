using System.Collections;
using System.Collections.Generic;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Validation;
using Telbebex.Prism.Commands;
using Unity;

namespace Telbebex.Core.Common.BasicTypes
{
    /// <summary>
    /// The base for one editable attribute value of a basic type. It carries layout indexes, a new
    /// or deleted state and the suggested values next to the value itself.
    /// </summary>
    public abstract class BasicTypeBaseViewModel : BaseViewModel
    {
        /// <summary>
        /// Gets the value of the basic type.
        /// </summary>
        public abstract object Value { get; set; }

        /// <summary>
        /// Gets the name of the property.
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// Gets the view model type.
        /// </summary>
        public abstract AttributeType AttributeType { get; }

        /// <summary>
        /// Gets the default value for this property (usually <c>null</c>).
        /// </summary>
        public abstract object DefaultValue { get; }

        /// <summary>
        /// Initializes the view model with the specified attribute.
        /// </summary>
        /// <param name="container">An <see cref="IUnityContainer"/> object</param>
        /// <param name="value">The attribute value</param>
        /// <param name="attributeName">The name of the attribute</param>
        /// <param name="values">A collection of suggested values</param>
        public abstract void Init(IUnityContainer container, string value, string attributeName, IEnumerable<string> values);

        /// <summary>
        /// Initializes the view model with the specified attribute.
        /// </summary>
        /// <param name="container">An <see cref="IUnityContainer"/> object</param>
        /// <param name="value">The attribute value</param>
        /// <param name="attributeName">The name of the attribute</param>
        public abstract void Init(IUnityContainer container, string value, string attributeName);

        /// <summary>
        /// Validates the value of the basic type.
        /// </summary>
        public abstract ValidationResult ValidateValue();

        /// <summary>
        /// Gets a value indicating whether this value can be edited by the user.
        /// </summary>
        public bool IsEditable
        {
            // The backing field stays null until first read or set. The first read pins it to
            // true, so an untouched value is editable.
            get
            {
                if (!this.isEditable.HasValue)
                {
                    this.isEditable = true;
                }

                return this.isEditable.Value;
            }

            set
            {
                // The comparison is against a nullable field. If the property was never read,
                // setting true still counts as a change and raises the notification.
                if (this.isEditable == value)
                {
                    return;
                }

                this.isEditable = value;
                this.OnPropertyChanged("IsEditable");
            }
        }

        /// <summary>
        /// Gets a list of suggested values.
        /// </summary>
        public ICollection Values { get; set; }

        /// <summary>
        /// Gets a value indicating whether this property has been added to the entity.
        /// </summary>
        public bool IsNew
        {
            // Marks an attribute added in this edit session. Setting the same value again raises
            // nothing.
            get { return this.isNew; }
            set
            {
                if (this.isNew == value)
                {
                    return;
                }

                this.isNew = value;
                // This passes true as the second argument, like IsDeleted and Value, unlike the
                // layout indexes.
                this.OnPropertyChanged("IsNew", true);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this property has been deleted from the entity.
        /// </summary>
        public bool IsDeleted
        {
            get { return this.isDeleted; }
            // Marks an attribute removed in this edit session. The view model stays in place so
            // the removal can still be seen.
            set
            {
                if (this.isDeleted == value)
                {
                    return;
                }

                this.isDeleted = value;
                this.OnPropertyChanged("IsDeleted", true);
            }
        }

        /// <summary>
        /// Gets the corresponding database model.
        /// </summary>
        public object DataModel { get; set; }

        /// <summary>
        /// Created once on first access and reused afterwards. When the element loads it calls
        /// Focus, which does nothing unless a subclass overrides it.
        /// </summary>
        public DelegateCommand<object> ElementLoadedCommand
        {
            get { return this.elementLoadedCommand ?? (this.elementLoadedCommand = new DelegateCommand<object>(arg => this.Focus())); }
        }

        /// <summary>
        /// The RowIndex, ColumnIndex and OrderIndex setters skip notification when the value is
        /// unchanged. This avoids needless layout refreshes.
        /// </summary>
        public int RowIndex
        {
            get
            {
                return this.rowIndex;
            }
            set
            {
                if (this.rowIndex == value)
                {
                    return;
                }

                this.rowIndex = value;
                OnPropertyChanged("RowIndex");
            }
        }

        public int ColumnIndex
        {
            get
            {
                return this.columnIndex;
            }
            set
            {
                if (this.columnIndex == value)
                {
                    return;
                }

                this.columnIndex = value;
                OnPropertyChanged("ColumnIndex");
            }
        }

        public int OrderIndex
        {
            get
            {
                return this.orderIndex;
            }
            set
            {
                if (this.orderIndex == value)
                {
                    return;
                }

                this.orderIndex = value;
                OnPropertyChanged("OrderIndex");
            }
        }

        /// <summary>
        /// Does nothing by default. Subclasses override it to move keyboard focus to their editor.
        /// </summary>
        public virtual void Focus()
        {
        }

        private bool isNew;
        private bool isDeleted;

        private DelegateCommand<object> elementLoadedCommand;
        private int rowIndex;
        private int columnIndex;
        private int orderIndex;

        private bool? isEditable;
    }
}
