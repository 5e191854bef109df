/*
 * Presentation event for closing the counterparty view model, with an untyped object payload.
 */
using Telbebex.Prism.Events;

namespace Telbebex.Core.Events
{

	public class CloseCounterpartyViewModelChangedEvent: CompositePresentationEvent<object>
	{ }
}
