/*
 * Raises a PropertyChanged notification for an object on behalf of the class that declares the
 * event.
 */
using System.ComponentModel;

namespace QUARENEX.Business
{
	public static class PropertyChangedExtensions
	{
		/// <summary>
		/// Takes the event's delegate as a parameter because C# lets an event be invoked only
		/// inside its declaring type, so the User classes pass this.PropertyChanged in.
		/// </summary>
		public static void RaisePropertyChanged(this INotifyPropertyChanged obj, string propertyName, PropertyChangedEventHandler propertyChanged)
		{
			PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
			var handler = propertyChanged;
			// With no handler attached the delegate is null and the null-conditional call does
			// nothing.
			handler?.Invoke(obj, e);
		}
	}
}
