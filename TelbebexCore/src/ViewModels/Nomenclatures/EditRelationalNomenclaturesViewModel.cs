using Telbebex.Core.Events;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Helpers;
using Telbebex.Core.Interfaces.Services;
using Telbebex.Core.Validation;
using Telbebex.Prism.Commands;
using Telbebex.Prism.Events;
using Unity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Telbebex.Core.ViewModels.Nomenclatures
{
	/// <summary>
	/// A dependent <see cref="NomenclatureBaseViewModel{TModel}"/> scenario <see cref="BaseViewModel"/>
	/// </summary>
	/// <typeparam name="TModel"><see cref="NomenclatureBaseViewModel{TModel}"/> type</typeparam>
	/// <typeparam name="TRelationalModel">Dependent <see cref="NomenclatureBaseViewModel{TRelationalModel}"/> type</typeparam>
	public abstract class EditRelationalNomenclaturesViewModel<TModel, TRelationalModel> : BaseViewModel
		where TModel : class
		where TRelationalModel : class
	{
		#region Fields

		private IEnumerable<TRelationalModel> sourceCollection = null;

		private ObservableCollection<NomenclatureBaseViewModel<TRelationalModel>> internalRelationalNomenclatures = null;

		private NomenclatureBaseViewModel<TRelationalModel> selectedRelationalNomenclature = null;

		private ObservableCollection<NomenclatureBaseViewModel<TModel>> nomenclatures = null;

		private NomenclatureBaseViewModel<TModel> selectedNomenclature = null;

		private bool isSelected = false;

		private DelegateCommand<object> deleteRelationalNomenclatureCommand = null;

		private DelegateCommand<object> deleteCurrenRelationalNomenclatureCommand = null;

		private DelegateCommand<object> createRelationalNomenclatureCommand = null;

		private DelegateCommand<object> editNomenclatureCommand = null;
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the <see cref="IRelationalNomenclatureService{TModel, TRelationalModel}"/>
		/// </summary>
		protected abstract IRelationalNomenclatureService<TModel, TRelationalModel> NomenclatureDbService { get; set; }

		/// <summary>
		/// Gets a value indicating whether the entities are being edited
		/// </summary>
		public abstract bool IsEditing { get; }

		/// <summary>
		/// Creates a <see cref="NomenclatureBaseViewModel{TModel}"/>
		/// </summary>
		/// <param name="nomenclature"><see cref="NomenclatureBaseViewModel{TModel}"/> model</param>
		/// <returns><see cref="NomenclatureBaseViewModel{TModel}"/></returns>
		protected abstract NomenclatureBaseViewModel<TModel> CreateNomenclature(TModel nomenclature);

		/// <summary>
		/// Creates a <see cref="NomenclatureBaseViewModel{TRelationalModel}"/>
		/// </summary>
		/// <param name="relationalNomenclature"><see cref="NomenclatureBaseViewModel{TRelationalModel}"/> model</param>
		/// <returns><see cref="NomenclatureBaseViewModel{TRelationalModel}"/></returns>
		public abstract NomenclatureBaseViewModel<TRelationalModel> CreateRelationalNomenclature(TRelationalModel relationalNomenclature);
		#endregion

		#region Constructor

		/// <summary>
		/// Creates an instance of <see cref="EditRelationalNomenclaturesViewModel{TModel, TRelationalModel}"/>
		/// with an <see cref="IUnityContainer"/> and <see cref="IEnumerable{T}"/>
		/// of <typeparamref name="TRelationalModel"/> type
		/// </summary>
		/// <param name="container"><see cref="IUnityContainer"/></param>
		/// <param name="sourceCollection"><see cref="IEnumerable{T}"/> of <typeparamref name="TRelationalModel"/></param>
		protected EditRelationalNomenclaturesViewModel(IUnityContainer container, IEnumerable<TRelationalModel> sourceCollection)
		{
			Container = container;

			this.sourceCollection = sourceCollection;

			IsInitializing = false;
			IsSelecting = false;

			if (Container.IsRegistered<IEventAggregator>())
			{
				Container.Resolve<IEventAggregator>().GetEvent<NomenclaturesChangedEvent<TModel>>().Subscribe(OnNomenclaturesChangedEvent);
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Gets or sets a value indicating whether a selection is in progress
		/// </summary>
		protected bool IsSelecting { get; set; }
		#endregion

		#region Internal Relational Nomenclatures

		/// <summary>
		/// Gets the internal <typeparamref name="TRelationalModel"/> <see cref="ICollection{TRelationalModel}"/>
		/// </summary>
		public ICollection<NomenclatureBaseViewModel<TRelationalModel>> InternalRelationalNomenclatures
		{
			get
			{
				// Built once on first access. A non-null source is wrapped entry by entry through
				// CreateRelationalNomenclature. A null source yields an empty list that
				// InitDefaultValues may fill. The initialized hook runs in both cases.
				if (internalRelationalNomenclatures == null)
				{
					if (sourceCollection != null)
					{
						internalRelationalNomenclatures = new ObservableCollection<NomenclatureBaseViewModel<TRelationalModel>>(
							sourceCollection.Select((m) => CreateRelationalNomenclature(m)));
					}
					else
					{
						internalRelationalNomenclatures = new ObservableCollection<NomenclatureBaseViewModel<TRelationalModel>>();
						InitDefaultValues(internalRelationalNomenclatures);
					}

					RelationalNomenclaturesInitialized(internalRelationalNomenclatures);
				}

				return internalRelationalNomenclatures;
			}
		}

		/// <summary>
		/// Gets not deleted <see cref="InternalRelationalNomenclatures"/>
		/// </summary>
		public IEnumerable<NomenclatureBaseViewModel<TRelationalModel>> RelationalNomenclatures
		{
			// Deleted entries stay in the internal list so they can be restored on cancel and
			// deleted from the database on save. This view filters them out, and it is
			// re-evaluated on every read.
			get => InternalRelationalNomenclatures.Where(n => !n.IsDeleted);
		}

		/// <summary>
		/// Gets the number of <see cref="NomenclatureBaseViewModel{TRelationalModel}"/> 
		/// in <see cref="RelationalNomenclatures"/>
		/// </summary>
		public int CountRelationalNomenclatures
		{
			get => RelationalNomenclatures.Count();
		}

		/// <summary>
		/// Gets or sets the selected <see cref="NomenclatureBaseViewModel{TRelationalModel}"/>
		/// </summary>
		public NomenclatureBaseViewModel<TRelationalModel> SelectedRelationalNomenclature
		{
			get { return selectedRelationalNomenclature; }
			set
			{
				if (selectedRelationalNomenclature == value)
				{
					return;
				}

				selectedRelationalNomenclature = value;

				OnPropertyChanged(nameof(SelectedRelationalNomenclature));

				SelectedRelationalNomenclatureChanged();
			}
		}
		#endregion

		#region Nomenclatures

		/// <summary>
		/// Gets the <see cref="NomenclatureBaseViewModel{TModel}"/> <see cref="ICollection{TModel}"/>
		/// </summary>
		public ICollection<NomenclatureBaseViewModel<TModel>> Nomenclatures
		{
			get
			{
				if (nomenclatures == null)
				{
					nomenclatures = new ObservableCollection<NomenclatureBaseViewModel<TModel>>();

					InitNomenclatures(nomenclatures);
				}

				return nomenclatures;
			}
		}

		/// <summary>
		/// Gets or sets the selected <see cref="NomenclatureBaseViewModel{TModel}"/>
		/// </summary>
		public NomenclatureBaseViewModel<TModel> SelectedNomenclature
		{
			get { return selectedNomenclature; }
			set
			{
				if (selectedNomenclature == value)
				{
					return;
				}

				selectedNomenclature = value;

				// The two-argument overload is used only outside initialization. The flag's
				// meaning is defined in the base class.
				if (!IsInitializing)
				{
					OnPropertyChanged(nameof(SelectedNomenclature), true);
				}
				else
				{
					OnPropertyChanged(nameof(SelectedNomenclature));
				}

				SelectedNomenclatureChanged();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the currently
		/// selected <see cref="SelectedRelationalNomenclature"/>
		/// is selected in the user interface
		/// </summary>
		public bool IsSelected
		{
			get { return isSelected; }
			set
			{
				if (isSelected == value)
				{
					return;
				}

				isSelected = value;

				OnPropertyChanged(nameof(IsSelected));

				// Selecting in the UI only requests focus on the current dependent entry. The
				// entry actually takes focus when its SetDefaultFocusCommand runs.
				if (isSelected)
				{
					if (SelectedRelationalNomenclature != null)
					{
						SelectedRelationalNomenclature.Focus();
					}
				}
			}
		}
		#endregion

		#region Commands and Events

		/// <summary>
		/// Gets the delete <see cref="NomenclatureBaseViewModel{TRelationalModel}"/> <see cref="DelegateCommand{T}"/>
		/// </summary>
		public DelegateCommand<object> DeleteRelationalNomenclatureCommand
		{
			get
			{
				if (deleteRelationalNomenclatureCommand == null)
				{
					deleteRelationalNomenclatureCommand = new DelegateCommand<object>(DeleteRelationalNomenclature, 
						CanDeleteRelationalNomenclature);
				}

				return deleteRelationalNomenclatureCommand;
			}
		}

		/// <summary>
		/// Gets the delete current <see cref="NomenclatureBaseViewModel{TRelationalModel}"/> <see cref="DelegateCommand{T}"/>
		/// </summary>
		public DelegateCommand<object> DeleteCurrentRelationalNomenclatureCommand
		{
			get
			{
				if (deleteCurrenRelationalNomenclatureCommand == null)
				{
					// Unlike DeleteRelationalNomenclatureCommand, this has no can-execute check.
					// With no parameter and no selection, nothing is removed.
					deleteCurrenRelationalNomenclatureCommand = new DelegateCommand<object>(DeleteRelationalNomenclature);
				}

				return deleteCurrenRelationalNomenclatureCommand;
			}
		}

		/// <summary>
		/// Gets the create <see cref="NomenclatureBaseViewModel{TRelationalModel}"/> <see cref="DelegateCommand{T}"/>
		/// </summary>
		public DelegateCommand<object> CreateRelationalNomenclatureCommand
		{
			get
			{
				if (createRelationalNomenclatureCommand == null)
				{
					createRelationalNomenclatureCommand = new DelegateCommand<object>(AddRelationalNomenclatureFrom);
				}

				return createRelationalNomenclatureCommand;
			}
		}

		/// <summary>
		/// Gets the edit current <see cref="NomenclatureBaseViewModel{TModel}"/> <see cref="DelegateCommand{T}"/>
		/// </summary>
		public DelegateCommand<object> EditNomenclatureCommand
		{
			get
			{
				if (editNomenclatureCommand == null)
				{
					editNomenclatureCommand = new DelegateCommand<object>((o) => EditNomenclature());
				}

				return editNomenclatureCommand;
			}
		}
		#endregion

		#region Events Handling

		/// <summary>
		/// Called when <see cref="InternalRelationalNomenclatures"/> has been initialized
		/// </summary>
		/// <param name="relationalNomenclatures"><see cref="InternalRelationalNomenclatures"/></param>
		protected virtual void RelationalNomenclaturesInitialized(ICollection<NomenclatureBaseViewModel<TRelationalModel>> relationalNomenclatures) { }

		/// <summary>
		/// Called when <see cref="InternalRelationalNomenclatures"/> is null. Initializes default values of <see cref="InternalRelationalNomenclatures"/>
		/// </summary>
		/// <param name="relationalNomenclatures"><see cref="InternalRelationalNomenclatures"/></param>
		protected virtual void InitDefaultValues(ObservableCollection<NomenclatureBaseViewModel<TRelationalModel>> relationalNomenclatures) { }

		/// <summary>
		/// Fires when an <see cref="TModel"/> list has changed
		/// </summary>
		/// <param name="sender">Sender</param>
		public virtual void OnNomenclaturesChangedEvent(object sender)
		{
			if (!IsEditing)
			{
				return;
			}

			// The selection is captured before the list is rebuilt, so it can be matched again
			// afterwards. First it tries the same instance, then the service's AreEqual on models,
			// and otherwise it falls back to the first entry, which is null for an empty list.
			var nomenclature = SelectedNomenclature;

			// The service is cleared so the override can supply a fresh one before Nomenclatures
			// is read again. Reading Nomenclatures below repopulates through InitNomenclatures,
			// which calls NomenclatureDbService.GetAll.
			NomenclatureDbService = null;

			nomenclatures = null;
			OnPropertyChanged(nameof(Nomenclatures));

			// The master selection is restored only when a dependent entry is selected. Otherwise
			// SelectedNomenclature keeps the old instance, which is no longer in the rebuilt list.
			if (selectedRelationalNomenclature != null)
			{
				if (nomenclature == null)
				{
					SelectedNomenclature = Nomenclatures.FirstOrDefault();
				}
				else if (Nomenclatures.Any(n => n == nomenclature))
				{
					SelectedNomenclature = Nomenclatures.First(n => n == nomenclature);
				}
				else
				{
					SelectedNomenclature = Nomenclatures.Any(n => NomenclatureDbService.AreEqual(n.NomenclatureModel, nomenclature.NomenclatureModel)) ?
						Nomenclatures.First(n => NomenclatureDbService.AreEqual(n.NomenclatureModel, nomenclature.NomenclatureModel)) :
						Nomenclatures.FirstOrDefault();
				}
			}
		}

		/// <summary>
		/// Fires when the <see cref="SelectedNomenclature"/> has been changed
		/// </summary>
		protected virtual void SelectedNomenclatureChanged() { }

		/// <summary>
		/// Fires when the <see cref="SelectedRelationalNomenclature"/> has been changed
		/// </summary>
		protected virtual void SelectedRelationalNomenclatureChanged()
		{
			RefreshCommands();
		}
		#endregion

		#region Nomenclature Funcionality

		private void RemoveNomenclature(NomenclatureBaseViewModel<TRelationalModel> relationalNomenclature)
		{
			// This is a soft delete: the entry stays in InternalRelationalNomenclatures and only
			// disappears from RelationalNomenclatures.
			relationalNomenclature.IsDeleted = true;

			OnPropertyChanged(nameof(RelationalNomenclatures), true);
			OnPropertyChanged(nameof(CountRelationalNomenclatures));
		}

		/// <summary>
		/// Add <see cref="NomenclatureBaseViewModel{TRelationalModel}"/> to list
		/// </summary>
		/// <param name="relationalNomenclature"><see cref="NomenclatureBaseViewModel{TRelationalModel}"/></param>
		public virtual void AddNomenclature(NomenclatureBaseViewModel<TRelationalModel> relationalNomenclature)
		{
			InternalRelationalNomenclatures.Add(relationalNomenclature);

			OnPropertyChanged(nameof(RelationalNomenclatures), true);
			OnPropertyChanged(nameof(CountRelationalNomenclatures));
		}

		private void RefreshCommands()
		{
			DeleteRelationalNomenclatureCommand.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Edits current <see cref="NomenclatureBaseViewModel{TModel}"/>
		/// </summary>
		protected virtual void EditNomenclature()
		{

		}
		#endregion

		#region Database Methods

		/// <summary>
		/// Save changes to database
		/// </summary>
		/// <param name="relationalSourceCollection">Source collection of <typeparamref name="TRelationalModel"/></param>
		/// <param name="realtionalNomenclatureService">Realtional nomenclature service</param>
		public void SaveChanges(ICollection<TRelationalModel> relationalSourceCollection,
			IRelationalNomenclatureService<TModel, TRelationalModel> realtionalNomenclatureService)
		{
			SaveChanges(relationalSourceCollection, true, realtionalNomenclatureService);
		}

		/// <summary>
		/// Save changes to database
		/// </summary>
		/// <param name="relationalSourceCollection">Source collection of <typeparamref name="TRelationalModel"/></param>
		/// <param name="deleteRelationalNomenclatures">Value indicating whether to delete <typeparamref name="TRelationalModel"/></param>
		/// <param name="realtionalNomenclatureService">Realtional nomenclature service</param>
		public void SaveChanges(ICollection<TRelationalModel> relationalSourceCollection, bool deleteRelationalNomenclatures,
			IRelationalNomenclatureService<TModel, TRelationalModel> realtionalNomenclatureService)
		{
			// Returns early only when nothing is flagged changed and the source count matches the
			// in-memory count. A count difference still forces a pass even when IsChanged is
			// false, for example when entries were added or removed outside edit tracking.
			if (!IsChanged && (relationalSourceCollection.Count == InternalRelationalNomenclatures.Count))
			{
				return;
			}

			foreach (var nomenclature in InternalRelationalNomenclatures)
			{
				// Deleted entries that were never saved (IsNew, null model) have nothing in the
				// database, so they are skipped entirely. When deleteRelationalNomenclatures is
				// false, deleted entries are neither removed nor saved.
				if (nomenclature.IsDeleted && !nomenclature.IsNew && deleteRelationalNomenclatures)
				{
					// The context copy is looked up because the entry's own model may not be the
					// instance the service tracks. If the service no longer has it, the entry is
					// skipped.
					var contextNomenclature = realtionalNomenclatureService.GetContextRelationalNomenclature(nomenclature.NomenclatureModel);

					if (contextNomenclature == null)
					{
						continue;
					}

					realtionalNomenclatureService.DeleteRelationalNomenclature(contextNomenclature);
					relationalSourceCollection.Remove(contextNomenclature);
				}
				else if (!nomenclature.IsDeleted)
				{
					// IsNew is read before saving because SaveChanges is expected to assign
					// NomenclatureModel. After that call IsNew would be false, and the new model
					// would never be added to the source collection.
					bool isNew = nomenclature.IsNew;
					nomenclature.SaveChanges(realtionalNomenclatureService);

					if (isNew)
					{
						relationalSourceCollection.Add(nomenclature.NomenclatureModel);
					}
				}

				// This sits inside the loop, so the service commits once per entry while IsChanged
				// is true, not once at the end. An empty list therefore commits nothing.
				if (IsChanged)
				{
					realtionalNomenclatureService.SaveChanges();
				}
			}
		}

		/// <summary>
		/// Deletes all nomenclatures from database which were changed in current session
		/// </summary>
		/// <param name="relationalSourceCollection">Source collection of <typeparamref name="TRelationalModel"/></param>
		/// <param name="realtionalNomenclatureService">Realtional nomenclature service</param>
		public void DeleteRelationalNomenclatures(ICollection<TRelationalModel> relationalSourceCollection,
			IRelationalNomenclatureService<TModel, TRelationalModel> realtionalNomenclatureService)
		{
			if (IsChanged)
			{
				foreach (var nomenclature in InternalRelationalNomenclatures)
				{
					if (nomenclature.IsDeleted && !nomenclature.IsNew)
					{
						var contextNomenclature = realtionalNomenclatureService.GetContextRelationalNomenclature(nomenclature.NomenclatureModel);

						if (contextNomenclature != null)
						{
							realtionalNomenclatureService.DeleteRelationalNomenclature(contextNomenclature);
							// This removes the entry's own model, whereas SaveChanges removes the
							// context copy. The two differ when the service returns a different
							// instance.
							relationalSourceCollection.Remove(nomenclature.NomenclatureModel);
						}
					}
				}
			}
		}
		#endregion

		#region Relational Nomenclature Command Methods

		/// <summary>
		/// Add new now created <see cref="NomenclatureBaseViewModel{TRelationalModel}"/> to list
		/// </summary>
		/// <param name="o">Command parameter</param>
		public virtual void AddRelationalNomenclatureFrom(object o)
		{
			// A null model makes the entry IsNew until SaveChanges assigns one. IsNewlyAdded stays
			// true until EndEdit.
			var nomenclature = CreateRelationalNomenclature(null);
			nomenclature.IsNewlyAdded = true;

			AddNomenclature(nomenclature);
			SelectedRelationalNomenclature = nomenclature;
		}

		/// <summary>
		/// Remove <see cref="SelectedRelationalNomenclature"/> from 
		/// <see cref="InternalRelationalNomenclatures"/>
		/// </summary>
		/// <param name="o">Command parameter</param>
		public virtual void DeleteRelationalNomenclature(object o)
		{
			// A parameter of the entry type targets that row. Any other parameter, including null,
			// falls back to the current selection.
			if (o is NomenclatureBaseViewModel<TRelationalModel> nomenclature)
			{
				RemoveNomenclature(nomenclature);
				return;
			}

			if (SelectedRelationalNomenclature != null)
			{
				RemoveNomenclature(SelectedRelationalNomenclature);
			}
		}

		/// <summary>
		/// Determines whether a selected <see cref="NomenclatureBaseViewModel{TRelationalModel}"/> can be removed
		/// </summary>
		/// <param name="o">Command parameter</param>
		/// <returns>True | False</returns>
		public virtual bool CanDeleteRelationalNomenclature(object o)
		{
			return (SelectedRelationalNomenclature != null);
		}
		#endregion

		#region Validation

		/// <summary>
		/// Excecutes validation
		/// </summary>
		/// <returns>Validation result</returns>
		public virtual List<ValidationResult> Validate()
		{
			List<ValidationResult> result = new List<ValidationResult>();

			foreach (var relationalNomenclature in RelationalNomenclatures)
			{
				// This check is redundant with RelationalNomenclatures, which already excludes
				// deleted entries.
				if (!relationalNomenclature.IsDeleted)
				{
					result.AddRange(relationalNomenclature.Validate());
				}
			}

			return result;
		}
		#endregion

		#region Init Nomenclatures

		/// <summary>
		/// Initializes <see cref="Nomenclatures"/>
		/// </summary>
		/// <param name="nomenclaturesList">Items</param>
		protected virtual void InitNomenclatures(ICollection<NomenclatureBaseViewModel<TModel>> nomenclaturesList)
		{
			var taxes = NomenclatureDbService.GetAll();

			foreach (var itemName in taxes)
			{
				nomenclaturesList.Add(CreateNomenclature(itemName));
			}
		}
		#endregion

		#region Editing

		/// <summary>
		/// Call this method to begin editing the <see cref="Nomenclatures"/>
		/// </summary>
		public void BeginEdit()
		{
			// Starting an edit reloads the master list through the same path as a change
			// notification. It does nothing unless IsEditing is already true.
			OnNomenclaturesChangedEvent(null);
		}
		#endregion
	}

	/// <summary>
	/// Base view-model for managing nomenclatures
	/// </summary>
	/// <typeparam name="TModel">DatabaseModel</typeparam>
	public abstract class NomenclatureBaseViewModel<TModel> : BaseViewModel, IFocusable where TModel : class
	{
		#region Constructor

		private TModel nomenclature = null;

		private bool isDeleted = false;
		private INomenclatureDataHelper<TModel> nomenclatureDataHelper = null;
		private bool isReadOnly = false;
		private bool isChecked = false;
		private EditSimpleNomenclaturesViewModel<TModel> helper = null;
		private DelegateCommand<object> setDefaultFocusCommand = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="NomenclatureBaseViewModel{TModel}"/> class
		/// </summary>
		/// <param name="container">Unity container</param>
		/// <param name="nomenclature">Nomenclature <typeparamref name="TModel"/></param>
		protected NomenclatureBaseViewModel(IUnityContainer container, TModel nomenclature)
		{
			Container = container;
			this.nomenclature = nomenclature;

			isDeleted = false;
			isReadOnly = false;
			isChecked = false;
			CanFocus = false;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NomenclatureBaseViewModel{TModel}"/> class
		/// </summary>
		/// <param name="container">Unity container</param>
		/// <param name="nomenclature">Nomenclature <typeparamref name="TModel"/></param>
		/// <param name="helper"><see cref="EditSimpleNomenclaturesViewModel{TModel}"/></param>
		protected NomenclatureBaseViewModel(IUnityContainer container, TModel nomenclature, EditSimpleNomenclaturesViewModel<TModel> helper)
			: this(container, nomenclature)
		{
			this.helper = helper;

			if (helper != null)
			{
				// The initial checked state is taken from the helper without raising change
				// notification. Later changes through IsChecked are pushed back to the helper.
				isChecked = helper.GetIsChecked(this);
			}
		}
		#endregion

		#region Properties


		/// <summary>
		/// Gets a value indicating whether the item is deleted
		/// </summary>
		public bool IsDeleted
		{
			get { return isDeleted; }
			set
			{
				if (isDeleted == value)
				{
					return;
				}

				isDeleted = value;
				OnPropertyChanged(nameof(IsDeleted), true);
			}
		}

		/// <summary>
		/// Gets a value indicating whether properties can be modified
		/// </summary>
		public bool IsReadOnly
		{
			get { return isReadOnly; }
			set
			{
				if (isReadOnly == value)
				{
					return;
				}

				isReadOnly = value;
				OnPropertyChanged(nameof(IsReadOnly));
			}
		}

		/// <summary>
		/// Gets or sets <see cref="TModel"/>
		/// </summary>
		public TModel NomenclatureModel
		{
			get { return nomenclature; }
			set
			{
				if (nomenclature == value)
				{
					return;
				}

				nomenclature = value;

				OnPropertyChanged(nameof(NomenclatureModel), true);
			}
		}

		/// <summary>
		/// Gets a value indicating whether <see cref="NomenclatureBaseViewModel{TModel}.NomenclatureModel"/> is null
		/// </summary>
		public bool IsNew
		{
			get => NomenclatureModel == null;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the <see cref="NomenclatureModel"/> has been recently added
		/// </summary>
		public bool IsNewlyAdded { get; set; } = false;

		/// <summary>
		/// Gets or sets a value indicating whether the <see cref="NomenclatureModel"/> has been checked
		/// </summary>
		public bool IsChecked
		{
			get { return isChecked; }
			set
			{
				if (isChecked == value)
				{
					return;
				}

				isChecked = value;
				OnPropertyChanged(nameof(IsChecked), true);

				// The helper is notified after the property change is raised. No notification
				// happens when the value is unchanged.
				helper?.SetIsCkecked(this, value);
			}
		}

		/// <summary>
		/// Gets or sets <see cref="INomenclatureDataHelper{TModel}"/>
		/// </summary>
		private INomenclatureDataHelper<TModel> NomenclatureDataHelper
		{
			get
			{
				if (nomenclatureDataHelper == null)
				{
					nomenclatureDataHelper = CreateNomenclatureDataHelper();
				}

				return nomenclatureDataHelper;
			}
		}
		#endregion

		#region ValidationAware

		/// <summary>
		/// Gets or sets the textual representation of the <see cref="NomenclatureModel"/>
		/// </summary>
		public virtual string TextValue { get; set; } = null;

		/// <summary>
		/// Gets a value indicating whether the <see cref="NomenclatureModel"/> is valid
		/// </summary>
		public bool IsValid => !string.IsNullOrEmpty(TextValue);
		#endregion

		#region IFocusable

		/// <summary>
		/// Gets or sets a value indicating whether the item should receive focus
		/// </summary>
		public bool CanFocus { get; set; }

		/// <summary>
		/// Gets the set default focus <see cref="DelegateCommand{T}"/>
		/// </summary>
		public DelegateCommand<object> SetDefaultFocusCommand
		{
			get
			{
				if (setDefaultFocusCommand == null)
				{
					// CanFocus is reset in finally, so a focus request is used once even if Focus
					// throws. A request made while CanFocus is false is simply cleared.
					setDefaultFocusCommand = new DelegateCommand<object>((c) =>
					{
						try
						{
							if (CanFocus)
							{
								Focus();
							}
						}
						finally
						{
							CanFocus = false;
						}
					});
				}

				return setDefaultFocusCommand;
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Creates an <see cref="NomenclatureDataHelper{TModel}"/>
		/// </summary>
		/// <returns><see cref="NomenclatureDataHelper{TModel}"/></returns>
		protected virtual INomenclatureDataHelper<TModel> CreateNomenclatureDataHelper()
		{
			return new NomenclatureDataHelper<TModel>();
		}

		/// <summary>
		/// Saves changes to database
		/// </summary>
		/// <param name="nomenclatureService"><see cref="IDataModelService"/></param>
		public abstract void SaveChanges(IDataModelService nomenclatureService);

		/// <summary>
		/// Gets a description which respresents current <see cref="TModel"/>
		/// </summary>
		public abstract string Description { get; }

		/// <summary>
		/// Excecutes valiadation
		/// </summary>
		/// <returns>Validation result</returns>
		public virtual List<ValidationResult> Validate()
		{
			return new List<ValidationResult>();
		}

		#region IFocusable

		/// <summary>
		/// Focuses the <see cref="NomenclatureBaseViewModel{TModel}"/>
		/// </summary>
		public virtual void Focus()
		{
			CanFocus = true;
		}
		#endregion

		#region Editing

		/// <summary>
		/// Begins nomenclature editing
		/// </summary>
		public void BeginEdit()
		{
			// The snapshot holds only the deleted and checked flags. CancelEdit restores just
			// those and leaves TextValue and the model unchanged.
			NomenclatureDataHelper.Remember(this);

			Focus();
		}

		/// <summary>
		/// Ends nomenclature editing
		/// </summary>
		public void EndEdit()
		{
			// Ending the edit clears the newly-added mark and the change flag. It does not touch
			// the remembered snapshot.
			IsNewlyAdded = false;
			IsChanged = false;
		}

		/// <summary>
		/// Cancels nomenclature editing
		/// </summary>
		public void CancelEdit()
		{
			NomenclatureDataHelper.ReloadData(this);
		}
		#endregion

		#region ValidationAware

		/// <summary>
		/// Changes <see cref="IsValid"/>. Override in order to add custom logic
		/// </summary>
		public virtual void SetIsValid() { }
		#endregion

		#region IChangesCustomHandler

		/// <summary>
		/// Reloads data from a nomenclature data helper
		/// </summary>
		public virtual void ReloadPreviousData() { }
		#endregion
		#endregion
	}

	/// <summary>
	/// Represents a <see cref="NomenclatureBaseViewModel{TModel}"/> data helper
	/// </summary>
	/// <typeparam name="TModel"><see cref="NomenclatureBaseViewModel{TModel}"/> type</typeparam>
	public class NomenclatureDataHelper<TModel> : IObfuscatable, INomenclatureDataHelper<TModel> where TModel : class
	{
		#region Fields

		private bool isDeleted = false;
		private bool isChecked = false;
		#endregion

		#region Properties

		/// <summary>
		/// Gets a <see cref="NomenclatureBaseViewModel{TModel}"/>
		/// </summary>
		public NomenclatureBaseViewModel<TModel> ViewModel { get; set; }
		#endregion

		#region Methods

		/// <summary>
		/// Remembers data from a <see cref="NomenclatureBaseViewModel{TModel}"/>
		/// </summary>
		/// <param name="viewModel"><see cref="NomenclatureBaseViewModel{TModel}"/></param>
		public void Remember(NomenclatureBaseViewModel<TModel> viewModel)
		{
			// Only IsDeleted and IsChecked are captured. ViewModel links the snapshot to the entry
			// so collection-level helpers can match entries by reference.
			isDeleted = viewModel.IsDeleted;
			isChecked = viewModel.IsChecked;

			ViewModel = viewModel;
		}

		/// <summary>
		/// Reloads the remembered data to a <see cref="NomenclatureBaseViewModel{TModel}"/>
		/// </summary>
		/// <param name="viewModel"><see cref="NomenclatureBaseViewModel{TModel}"/></param>
		public void ReloadData(NomenclatureBaseViewModel<TModel> viewModel)
		{
			viewModel.IsDeleted = isDeleted;
			viewModel.IsChecked = isChecked;
		}

		/// <summary>
		/// Clears data from a <see cref="INomenclatureDataHelper{TModel}"/>
		/// </summary>
		public void ClearData()
		{
			ViewModel = null;
		}
		#endregion
	}

	/// <summary>
	/// Represents a dependent <see cref="NomenclatureBaseViewModel{TModel}"/> data helper
	/// </summary>
	/// <typeparam name="TModel"><see cref="NomenclatureBaseViewModel{TModel}"/> type</typeparam>
	/// <typeparam name="TRelationalModel">Dependent <see cref="NomenclatureBaseViewModel{TRelationalModel}"/> type</typeparam>
	public class EditRelationalNomenclatureDataHelper<TModel, TRelationalModel>
		where TModel : class
		where TRelationalModel : class
	{
		#region Fields
		private List<INomenclatureDataHelper<TRelationalModel>> relationalNomenclatureDataHelpers = new List<INomenclatureDataHelper<TRelationalModel>>();
		#endregion

		#region Methods

		/// <summary>
		/// Remembers data from a <see cref="NomenclatureBaseViewModel{TModel}"/>
		/// </summary>
		/// <param name="viewModel"><see cref="EditRelationalNomenclaturesViewModel{TModel, TRelationalModel}"/></param>
		/// <param name="dataHelperType"><see cref="INomenclatureDataHelper{TRelationalModel}"/> type</param>
		public void Remember(EditRelationalNomenclaturesViewModel<TModel, TRelationalModel> viewModel, Type dataHelperType)
		{
			// Existing snapshots are unlinked and discarded, so each Remember replaces the
			// previous one. dataHelperType must have a parameterless constructor and implement
			// INomenclatureDataHelper; otherwise the as-cast yields null and Remember throws.
			foreach (var dataHelper in relationalNomenclatureDataHelpers)
			{
				dataHelper.ClearData();
			}

			relationalNomenclatureDataHelpers.Clear();

			foreach (var relationalNomenclature in viewModel.InternalRelationalNomenclatures)
			{
				var dataHelper = Activator.CreateInstance(dataHelperType) as INomenclatureDataHelper<TRelationalModel>;
				dataHelper.Remember(relationalNomenclature);

				relationalNomenclatureDataHelpers.Add(dataHelper);
			}
		}

		/// <summary>
		/// Reloads the remembered data to a <see cref="EditRelationalNomenclaturesViewModel{TModel, TRelationalModel}"/>
		/// </summary>
		/// <param name="viewModel"><see cref="EditRelationalNomenclaturesViewModel{TModel, TRelationalModel}"/></param>
		public void ReloadData(EditRelationalNomenclaturesViewModel<TModel, TRelationalModel> viewModel)
		{
			// Cancel step one: entries with no remembered snapshot were added after Remember, so
			// they are dropped. The list is copied with ToList first because removing while
			// enumerating the live collection would throw.
			foreach (var nomenclature in viewModel.InternalRelationalNomenclatures
				.Where(n => !relationalNomenclatureDataHelpers.Any(m => m.ViewModel == n))
				.ToList())
			{
				viewModel.InternalRelationalNomenclatures.Remove(nomenclature);
			}

			// The selection is cleared before flags are restored, so it cannot point at a removed
			// entry.
			viewModel.SelectedRelationalNomenclature = null;

			foreach (var nomenclatures in viewModel.InternalRelationalNomenclatures)
			{
				// Single throws if an entry has no snapshot or more than one snapshot refers to
				// it. Remember creates exactly one per entry, so this holds only if Remember ran
				// on the same entries and removal above has already happened.
				relationalNomenclatureDataHelpers.Single(a => a.ViewModel == nomenclatures).ReloadData(nomenclatures);
			}

			// A count mismatch means entries present at Remember time were physically removed from
			// the collection since. Each missing one is rebuilt with a null model, so the
			// recreated entry reports IsNew even if the removed one had a model.
			if (viewModel.InternalRelationalNomenclatures.Count != relationalNomenclatureDataHelpers.Count)
			{
				foreach (var nomenclatureDataHelper in relationalNomenclatureDataHelpers)
				{
					if (!viewModel.InternalRelationalNomenclatures.Any(n => n == nomenclatureDataHelper.ViewModel))
					{
						var nomenclature = viewModel.CreateRelationalNomenclature(null);
						nomenclatureDataHelper.ReloadData(nomenclature);

						viewModel.InternalRelationalNomenclatures.Add(nomenclature);
					}
				}
			}
		}
		#endregion
	}

	/// <summary>
	/// Represents a <see cref="EditSimpleNomenclaturesViewModel{TModel}"/> data helper
	/// </summary>
	/// <typeparam name="TModel"><see cref="EditSimpleNomenclaturesViewModel{TModel}"/> type</typeparam>
	public class EditNomenclaturesDataHelper<TModel> where TModel : class
	{
		#region Fields
		private List<INomenclatureDataHelper<TModel>> nomenclatures = new List<INomenclatureDataHelper<TModel>>();
		#endregion

		#region Methods

		/// <summary>
		/// Remembers data from a <see cref="NomenclatureBaseViewModel{TModel}"/>
		/// </summary>
		/// <param name="viewModel"><see cref="EditSimpleNomenclaturesViewModel{TModel}"/></param>
		/// <param name="dataHelperType"><see cref="INomenclatureDataHelper{TModel}"/> type</param>
		public void Remember(EditSimpleNomenclaturesViewModel<TModel> viewModel, Type dataHelperType)
		{
			foreach (var dataHelper in nomenclatures)
			{
				dataHelper.ClearData();
			}

			nomenclatures.Clear();

			foreach (var relationalNomenclature in viewModel.InternalItemNomenclatures)
			{
				var dataHelper = Activator.CreateInstance(dataHelperType) as INomenclatureDataHelper<TModel>;
				dataHelper.Remember(relationalNomenclature);

				nomenclatures.Add(dataHelper);
			}
		}

		/// <summary>
		/// Reloads the remembered data to a <see cref="EditNomenclaturesViewModel{TModel}"/>
		/// </summary>
		/// <param name="viewModel"><see cref="EditNomenclaturesViewModel{TModel}"/></param>
		public void ReloadData(EditNomenclaturesViewModel<TModel> viewModel)
		{
			// Same cancel sequence as the relational helper. In checklist mode an entry added
			// after Remember is unchecked before removal so the checklist state does not keep it.
			foreach (var nomenclature in viewModel.InternalItemNomenclatures
				.Where(n => !nomenclatures.Any(m => m.ViewModel == n))
				.ToList())
			{
				if (viewModel.IsChecklist)
				{
					viewModel.SetIsCheckedNomenclature(nomenclature, false);
				}

				viewModel.InternalItemNomenclatures.Remove(nomenclature);
			}

			viewModel.SelectedItemNomenclature = null;

			foreach (var itemPrice in viewModel.InternalItemNomenclatures)
			{
				// Single requires exactly one snapshot per remaining entry. In checklist mode the
				// checked state then mirrors the restored deleted flag: deleted entries are
				// unchecked and the rest are checked.
				nomenclatures.Single(a => a.ViewModel == itemPrice).ReloadData(itemPrice);

				if (viewModel.IsChecklist)
				{
					viewModel.SetIsCheckedNomenclature(itemPrice, !itemPrice.IsDeleted);
				}
			}

			if (viewModel.InternalItemNomenclatures.Count != nomenclatures.Count)
			{
				foreach (var nomenclatureDataHelper in nomenclatures)
				{
					if (!viewModel.InternalItemNomenclatures.Any(n => n == nomenclatureDataHelper.ViewModel))
					{
						// Restored entries reuse the remembered model, unlike the relational
						// helper, which passes null. In checklist mode the rebuilt entry gets its
						// restored state but is not put back in the list.
						var nomenclature = viewModel.CreateNomenclature(nomenclatureDataHelper.ViewModel.NomenclatureModel);
						nomenclatureDataHelper.ReloadData(nomenclature);

						if (!viewModel.IsChecklist)
						{
							viewModel.InternalItemNomenclatures.Add(nomenclature);
						}
					}
				}
			}
		}
		#endregion
	}
}
