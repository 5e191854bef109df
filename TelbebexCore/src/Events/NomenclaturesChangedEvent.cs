/*
 * Presentation event generic over a model type, so each nomenclature model gets a distinct event,
 * with an untyped payload.
 */
using Telbebex.Prism.Events;

namespace Telbebex.Core.Events
{
	public class NomenclaturesChangedEvent<TModel>: CompositePresentationEvent<object>
	{ }
}
