/*
 * Declares the managed side of one COM event source: the source interface the server calls, three
 * delegates with the same parameters as its methods, the .NET event interface whose attribute
 * names the provider class, and that provider's event accessors and teardown. A subscriber adds a
 * handler through ITorlafenDirectEvents_Event, the provider's explicit accessors pass it to its
 * add_ and remove_ methods, and Finalize later unadvises each sink helper's cookie on the
 * connection point and releases the point.
 */
using OF = FenvaLor;

namespace FenvaLor 
{

	/// <summary>
	/// Has no named members, so any int can be cast to it and an undefined value prints as its
	/// number: (eConnectionState)2 prints 2.
	/// </summary>
	public enum eConnectionState
	{
	}

	public enum eCommandResult
	{
	}

	public delegate void ITorlafenDirectEvents_OnConnectionChangedEventHandler(OF.eConnectionState a);

	public delegate void ITorlafenDirectEvents_OnTableChangedEventHandler(string a, string b, object c, object d);

	public delegate void ITorlafenDirectEvents_OrderConfirmedEventHandler(int a, int b, string c, OF.eCommandResult d);

	// The server's source interface; it calls the sink through this vtable.
	[System.Runtime.InteropServices.ComImport]
	[System.Runtime.InteropServices.Guid("E3E3D289-6675-4C9B-8B2C-34DEC46B05AE")]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
	public interface ITorlafenDirectEvents
	{
		void OnConnectionChanged(OF.eConnectionState a);
		/// <summary>
		/// Strings cross as BSTRs, and the two object parameters use the default VARIANT
		/// marshaling, so the boxed type a handler sees follows the VARIANT type the server sent.
		/// </summary>
		void OnTableChanged([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string a, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string b, object c, object d);
		void OrderConfirmed(int a, int b, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string c, OF.eCommandResult d);
	}

	// The .NET events of the source interface; the runtime creates the provider named here.
	[System.Runtime.InteropServices.ComEventInterface(typeof(OF.ITorlafenDirectEvents), typeof(OF.ITorlafenDirectEvents_EventProvider))]
	public interface ITorlafenDirectEvents_Event
	{
		event OF.ITorlafenDirectEvents_OnConnectionChangedEventHandler OnConnectionChanged;
		event OF.ITorlafenDirectEvents_OnTableChangedEventHandler OnTableChanged;
		event OF.ITorlafenDirectEvents_OrderConfirmedEventHandler OrderConfirmed;
	}

	internal sealed partial class ITorlafenDirectEvents_EventProvider
	{
		
		//Each event is passed on to its Add and Remove methods.
		event OF.ITorlafenDirectEvents_OnConnectionChangedEventHandler OF.ITorlafenDirectEvents_Event.OnConnectionChanged
		{
			add { add_OnConnectionChanged(value); }
			remove { remove_OnConnectionChanged(value); }
		}
		
		event OF.ITorlafenDirectEvents_OnTableChangedEventHandler OF.ITorlafenDirectEvents_Event.OnTableChanged
		{
			add { add_OnTableChanged(value); }
			remove { remove_OnTableChanged(value); }
		}
		
		event OF.ITorlafenDirectEvents_OrderConfirmedEventHandler OF.ITorlafenDirectEvents_Event.OrderConfirmed
		{
			add { add_OrderConfirmed(value); }
			remove { remove_OrderConfirmed(value); }
		}
		
		//Implementation of the object finalize, called by Dispose
		public void Finalize()
		{
			// Locking on this keeps teardown from interleaving with other code that locks the
			// provider, and Exit sits in finally so the lock is released even if Unadvise or
			// ReleaseComObject throws.
			System.Threading.Monitor.Enter(this);
			try
			{
				//If a connection point is held, unhook every sink and release the point.
				if ((m_ConnectionPoint != null))
				{
					// The count is read once before the loop, and a provider with no helpers goes
					// straight to releasing the point.
					int count = m_aEventSinkHelpers.Count;
					int index = 0;
					for (; (index < count); index = (index + 1))
					{
						ITorlafenDirectEvents_SinkHelper helper = ((ITorlafenDirectEvents_SinkHelper)(m_aEventSinkHelpers[index]));
						m_ConnectionPoint.Unadvise(helper.m_dwCookie);
					}
					System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
					// Nulling both fields makes a second call find no connection point and return
					// without touching anything, so Dispose followed by finalization does no
					// double release.
					m_ConnectionPoint = null;
					m_aEventSinkHelpers = null;
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}
	}
}
