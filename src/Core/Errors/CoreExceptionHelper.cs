/*
 * Awaits an asynchronous action. If it throws, the exception goes to debug output and the caller's
 * fallback is returned instead.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Torrarex.Win10.Core.Errors
{
	public class CoreExceptionHelper : ICoreExceptionHelper
	{
		public async Task<T> Execute<T>(Func<Task<T>> action, T fallback)
		{
			try
			{
				return await action();
			}
			catch (Exception e)
			{
				Debug.WriteLine(e);
				return fallback;
			}
		}
	}
}
