/*
 * Attaches a PropertyChanged handler that runs a callback only for one named property and returns
 * an IDisposable that detaches it. The property is picked by a lambda such as () => model.Score,
 * whose name is read from the expression tree; the subscription lasts until Dispose is called on
 * the returned object.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Melsatra
{
	/// <summary>
	/// Extension methods for PropertyChange events, so that we can subscribe weakly
	/// </summary>
	public static class PropertyWeakSubscription
	{
		public static IDisposable Subscribe<TSource, TProp>(this TSource source, Expression<Func<TProp>> propertySelector, Action onChanged) where TSource: INotifyPropertyChanged
		{
			if (source == null)
				throw new ArgumentNullException("source");
			if (propertySelector == null)
				throw new ArgumentNullException("propertySelector");
			if (onChanged == null)
				throw new ArgumentNullException("onChanged");
			
			string subscribedPropertyName = GetPropertyName<TSource, TProp> (source, propertySelector);

			// A null or empty PropertyName never equals the chosen name, so a change raised for
			// all properties does not run the callback.
			var handler = new PropertyChangedEventHandler((s, e) => {
				if (string.Equals(e.PropertyName, subscribedPropertyName, StringComparison.InvariantCulture))
					onChanged();
			});
			source.PropertyChanged += handler;
            
			// The lambda captures this same handler instance, which -= needs in order to find and
			// remove it.
			return new DisposeAction<INotifyPropertyChanged>(source, s => s.PropertyChanged -= handler);
		}

		/// <summary>
		/// Generics to make it convenient for subscribing to property changed events, in a much "weak" way
		/// </summary>
		public static IDisposable Subscribe<TSource, TProp>(this TSource source, Expression<Func<TProp>> propertySelector, Action<object> onChanged, object param) where TSource: INotifyPropertyChanged
		{
			if (source == null)
				throw new ArgumentNullException("source");
			if (propertySelector == null)
				throw new ArgumentNullException("propertySelector");
			if (onChanged == null)
				throw new ArgumentNullException("onChanged");
			
			string subscribedPropertyName = GetPropertyName<TSource, TProp> (source, propertySelector);

			PropertyChangedEventHandler handler = new PropertyChangedEventHandler((s, e) => {
				if (string.Equals(e.PropertyName, subscribedPropertyName, StringComparison.InvariantCulture))
					onChanged(param);
			});
			source.PropertyChanged += handler;
            
			return new DisposeAction<INotifyPropertyChanged>(source, s => s.PropertyChanged -= handler);
		}

		/// <summary>
		/// Helper function expected by the other two "subscribe" functions above
		/// </summary>
		private static string GetPropertyName<TSource, TProp>(TSource source, Expression<Func<TProp>> propertySelector)
		{
			// get the property name to subscribe to.
			var body = propertySelector.Body as MemberExpression;
			// Only a member access qualifies: () => x.Score passes, while () => x.Score + 1 or a
			// method call is rejected.
			if (body == null)
				throw new ArgumentException("must be a member accessor", "propertySelector");

			var prop = body.Member as System.Reflection.PropertyInfo;
			// The property must be declared on TSource itself; one inherited from a base type or
			// belonging to another type is rejected.
			if (prop == null || prop.DeclaringType != typeof(TSource))
				throw new ArgumentException("must yield a single property on the given object", "propertySelector");

			return prop.Name;
		}
	}
}
