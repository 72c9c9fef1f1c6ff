using System;
using System.Collections.Specialized;

namespace Melsatra
{
	/// <summary>
	/// Extension methods for CollectonChanged operations, so we can subscribe weakly
	/// </summary>
	public static class CollectionWeakSubscription
	{
		/// <summary>
		/// Generics to make it more convenient for subscribing to collection changes
		/// </summary>
		public static IDisposable Subscribe<TSource>(this TSource source, Action<object, NotifyCollectionChangedEventArgs> onChanged) where TSource: INotifyCollectionChanged
		{
			if (source == null)
				throw new ArgumentNullException("source");
			if (onChanged == null)
				throw new ArgumentNullException("onChanged");

			// Forwards every change. Disposing the returned object unsubscribes.
			var handler = new NotifyCollectionChangedEventHandler((s,e) => onChanged(s,e));
			source.CollectionChanged += handler;
            
			return new DisposeAction<INotifyCollectionChanged> (source, s => s.CollectionChanged -= handler);
		}
	}
}
