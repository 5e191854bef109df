/*
 * Base view model that raises property-change notifications and tracks an IsChanged flag. Derived
 * classes choose per property whether a change marks the object changed, and can refine the flag
 * through GetIsChanged and react through OnIsChanged. An AutoResetEvent signals when
 * initialization ends, and a replaceable CancellationTokenSource cancels running work. Dispose
 * releases both.
 */
using Telbebex.Core.Interfaces.Helpers;
using Unity;
using System;
using System.ComponentModel;
using System.Threading;

namespace Telbebex.Core.Infrastructure
{
	/// <summary>
	/// Базов клас за всички изгледи и класове за данни
	/// Добавя поддръжка на INotifyPropertyChange и IsChanged функционалността
	/// </summary>
	public class BaseViewModel : IDisposable, INotifyPropertyChanged, IObfuscatable
	{
		/// <summary>
		/// Backing flag; turning it off releases a thread waiting on the reset event.
		/// </summary>
		private bool isInitializing;
		/// <summary>
		/// Created lazily, or whenever initialization starts.
		/// </summary>
		private AutoResetEvent autoResetEvent;
		private CancellationTokenSource cancellationToken;
		private object view;

		#region Properties

		/// <summary>
		/// Lazily created on first read, so callers can wait on it before IsInitializing is set.
		/// </summary>
		public AutoResetEvent AutoResetEvent
		{
			get
			{
				this.InitAutoResetEvent();
				return autoResetEvent;
			}
		}

		public bool IsInitializing
		{
			get { return isInitializing; }
			set
			{
				if (isInitializing == value)
					return;

				// Setting true ensures the event exists. Setting false signals it, releasing one
				// waiting thread, because an AutoResetEvent resets after each release.
				if (value)
					this.InitAutoResetEvent();

				if (!value && autoResetEvent != null)
				{
					this.autoResetEvent.Set();
				}
				this.isInitializing = value;
				this.OnPropertyChangedWithoutSettingIsChanged("IsInitializing");
			} 
		}

		/// <summary>
		/// Injection Unity container.
		/// </summary>
		public IUnityContainer Container { get; set; }

		/// <summary>
		/// Raw flag; readers see it through GetIsChanged, which derived classes may override.
		/// </summary>
		protected bool isChanged;
		/// <summary>
		/// Променени ли са данните във View / ViewModel.
		/// </summary>
		public bool IsChanged
		{
			get { return GetIsChanged(this.isChanged); }
			set
			{
				if (value == this.isChanged) return;
				this.isChanged = value;

				this.OnPropertyChangedWithoutSettingIsChanged("IsChanged");
				// The hook runs only after a real change, and after listeners were notified.
				this.OnIsChanged();
			}
		}
		/// <summary>
		/// Променен ли е обекта.
		/// </summary>
		/// <param name="currIsChanged">Текуща стойност на IsChanged</param>
		/// <returns>Променен ли е обекта</returns>
		protected virtual bool GetIsChanged(bool currIsChanged)
		{
			return currIsChanged;
		}

		/// <summary>
		/// Lazily created; Cancel replaces it, so callers should re-read it after a cancel.
		/// </summary>
		public CancellationTokenSource CancellationToken
		{
			get
			{
				if (cancellationToken == null)
				{
					cancellationToken = new CancellationTokenSource();
				}
				return cancellationToken; 
			}
		}

		/// <summary>
		/// Reference inequality decides a change, and setting the view never marks the object
		/// changed.
		/// </summary>
		public object View
		{
			get { return this.view; }
			set
			{
				if (this.view != value)
				{
					this.view = value;
					this.OnPropertyChanged("View", false);
				}
			}
		}
		#endregion

		#region Change notification

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// This overload never touches IsChanged.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			OnPropertyChangedWithoutSettingIsChanged(propertyName);
		}
		/// <summary>
		/// With setIsChanged true, it notifies for the property, sets IsChanged (which notifies
		/// only if the flag flipped), then notifies IsChanged again. Listeners may therefore see
		/// IsChanged twice.
		/// </summary>
		protected void OnPropertyChanged(string propertyName, bool setIsChanged)
		{
			if (setIsChanged)
			{
				OnPropertyChanged(propertyName);
				this.IsChanged = true;
				this.OnPropertyChanged("IsChanged");
			}
			else
				OnPropertyChangedWithoutSettingIsChanged(propertyName);
		}

		/// <summary>
		/// Raises PropertyChanged directly, with no effect on IsChanged.
		/// </summary>
		private void OnPropertyChangedWithoutSettingIsChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
				this.PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
		} 

		#endregion

		#region Virtual events

		protected virtual void OnIsChanged() { } 

		#endregion

		#region Methods

		/// <summary>
		/// Отмяна на процесите.
		/// </summary>
		public void Cancel()
		{
			// An unrequested source is cancelled, which signals every token already handed out,
			// and then disposed. An already-cancelled source is left as is.
			try
			{
				if (cancellationToken != null && !cancellationToken.IsCancellationRequested)
				{
					cancellationToken.Cancel();
					cancellationToken.Dispose();
				}
			}
			catch(ObjectDisposedException)
			{ }

			// A fresh source always follows, so later work can be cancelled again.
			cancellationToken = new CancellationTokenSource();
		}

		public void InitAutoResetEvent()
		{
			this.InitAutoResetEvent(false);
		}
		/// <summary>
		/// With force true, any existing event is replaced by a new unsignaled one.
		/// </summary>
		public void InitAutoResetEvent(bool force)
		{
			if (force)
				this.autoResetEvent = null;

			if (this.autoResetEvent == null)
				this.autoResetEvent = new AutoResetEvent(false);
		}

		/// <summary>
		/// Only managed resources are released, and only when called from Dispose.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.autoResetEvent != null)
				{
					this.autoResetEvent.Dispose();
					this.autoResetEvent = null;
				}
				if (cancellationToken != null)
				{
					cancellationToken.Dispose();
				}
			}
		}

		/// <summary>
		/// Suppressing finalization follows the standard dispose pattern.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		} 
		#endregion
	}
}
