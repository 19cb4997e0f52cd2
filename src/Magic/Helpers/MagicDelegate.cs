/*
 * Adds or removes a method on a delegate held in a generic reference and writes the result back
 * through ref; non-delegate targets are logged and left unchanged, and exceptions are logged, not
 * thrown.
 */
using System;
using UnityEngine;

namespace Magic.Helpers
{
	public static class MagicDelegate
    {
		public static void RegisterDelegate<T>(ref T target, Delegate method, bool register) where T: class
		{
			try
			{
				Delegate d = target as Delegate;
				if (target != null)
				{
					if (d == null || !typeof(T).IsAssignableFrom(d.GetType()))
					{
						MagicDebug.DebugLogError(string.Format("Given target (type: {0}) is not a delegate type", target.GetType()));
						return;
					}
				}

				if (register)
					d = Delegate.Combine(d, method);
				else
					d = Delegate.Remove(d, method);

				// Removing the last method makes Remove return null, so target is cleared.
				target = d as T;
			}
			catch (Exception e) { MagicDebug.DebugLogException(e); }
		}
	}
}
