using System;
namespace Melsatra
{
	/// <summary>
	/// Sometimes it's easier to not have a full IDisposable implementation, anonotymously then we can just have this to do the disposing
	/// </summary>
	internal sealed class DisposeAction<T> : IDisposable
	{
		private T _source;
		private Action<T> _dispose;
		public DisposeAction(T source, Action<T> dispose)
		{
			_dispose = dispose;
			_source = source;
		}
		
		public void Dispose()
		{
			_dispose(_source);
		}
	}
}
