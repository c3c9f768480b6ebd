/*
 * Base for subscription classes; SubscribeToEvents defaults to doing nothing.
 */
using System.Collections.Generic;
using Autofac;


namespace Calvelix.Application.EventSubscriptions;

public class EventBase
{
	private readonly IComponentContext _context;

	protected EventBase(IComponentContext context)
	{
		_context = context;
	}

	public virtual void SubscribeToEvents()
	{
	}

	/// <summary>
	/// Returns every Autofac registration of T, or an empty sequence when there are none.
	/// </summary>
	protected IEnumerable<T> ResolveListeners<T>()
	{
		return _context.Resolve<IEnumerable<T>>();
	}
}
