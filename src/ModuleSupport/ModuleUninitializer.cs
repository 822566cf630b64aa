/*
 * Keeps one shared stack of cleanup handlers and runs all of them when the application domain
 * unloads or the process exits.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ConstrainedExecution;	// for PrePrepareMethod
using System.Security;		//!< for SecurityCritical
using System.Runtime.CompilerServices;	// for RuntimeHelper.PrepareDelegate

namespace ModuleSupport
{
	internal class ModuleUninitializer : System.Collections.Stack
	{
		[SecurityCritical]
		static ModuleUninitializer()
		{
			_ModuleUninitializer = new ModuleUninitializer();
		}
		
		[SecuritySafeCritical]
		private ModuleUninitializer()
		{
			EventHandler handler = new EventHandler(SingletonDomainUnload);
			AppDomain.CurrentDomain.DomainUnload += handler;
			// The same callback is hooked to both events.
			AppDomain.CurrentDomain.ProcessExit += handler;
		}
		
		[SecuritySafeCritical]
		internal void AddHandler(EventHandler handler)
		{
			lock (@lock)
			{
				// Preparing the delegate at registration gets it ready to run later, during
				// unload.
				RuntimeHelpers.PrepareDelegate(handler);
				Push(handler);
			}
		}
		
		[SecurityCritical, PrePrepareMethod]
		private void SingletonDomainUnload(object source, EventArgs arguments)
		{
			lock (@lock)
			{
				// A stack enumerates from the last handler pushed, so handlers run in reverse
				// order of registration.
				foreach (EventHandler handler in this)
				{
					handler(source, arguments);
				}
			}
		}
		
		private static object @lock = new object();
		internal static ModuleUninitializer _ModuleUninitializer;
	}

	[System.Serializable()]
	internal class OpenMPWithMultipleAppdomainsException : System.Exception
	{
		public OpenMPWithMultipleAppdomainsException()
		{
		}

		protected OpenMPWithMultipleAppdomainsException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
