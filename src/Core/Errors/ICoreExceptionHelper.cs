/*
 * Contract for running an asynchronous action that yields a fallback on failure.
 */
using System;
using System.Threading.Tasks;

namespace Torrarex.Win10.Core.Errors
{
	public interface ICoreExceptionHelper
	{
		Task<T> Execute<T>(Func<Task<T>> action, T fallback);
	}
}
