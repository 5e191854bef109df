/*
 * Turns an event-based asynchronous completion into a Task. Subscribe EventCompleted to the
 * completion event, and set UnsubscribeEventHandler to detach it. On completion the task gets a
 * result from getResult, the error, or a cancellation, then the handler detaches itself.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Telbebex.Core.Infrastructure
{
	public class AsyncCompletedEventHandlerTask<TAsyncCompletedEventArgs, TResult> 
		where TAsyncCompletedEventArgs : AsyncCompletedEventArgs
	{
		TaskCompletionSource<TResult> tcs;
		Func<object, TAsyncCompletedEventArgs, TResult> getResult;

		public AsyncCompletedEventHandlerTask(Func<object, TAsyncCompletedEventArgs, TResult> getResult)
		{
			this.tcs = new TaskCompletionSource<TResult>();
			this.getResult = getResult;
		}

		public Task<TResult> Task
		{
			get { return this.tcs.Task; }
		}

		public Action UnsubscribeEventHandler { get; set; }

		/// <summary>
		/// Error is checked before Cancelled, so a cancelled completion that also carries an error
		/// faults the task.
		/// </summary>
		protected virtual void OnEventCompleted(object sender, TAsyncCompletedEventArgs e)
		{
			if (!e.Cancelled && e.Error == null)
			{
				this.tcs.SetResult(this.getResult(sender, e));
			}
			else if (e.Error != null)
			{
				this.tcs.SetException(e.Error);
			}
			else if (e.Cancelled)
			{
				this.tcs.SetCanceled();
			}

			// Detaching runs after the task is completed, so it happens once the outcome is set.
			if (this.UnsubscribeEventHandler != null)
				this.UnsubscribeEventHandler();
		}

		/// <summary>
		/// Public entry point to subscribe to the completion event; it forwards to the overridable
		/// handler.
		/// </summary>
		public void EventCompleted(object sender, TAsyncCompletedEventArgs e)
		{
			OnEventCompleted(sender, e);
		}
	}
}
