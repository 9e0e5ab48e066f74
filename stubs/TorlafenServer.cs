// Used by the example and the tests: the exports of the COM server's stand-in (server.c, built
// as libtorlafen.so), and the one step of the runtime that Mono lacks, creating the event
// provider that ComEventInterfaceAttribute names for the server's COM object.
using OF = FenvaLor;

namespace FenvaLor.Stubs
{

	public static class TorlafenServer
	{
		[System.Runtime.InteropServices.DllImport("torlafen")]
		public static extern System.IntPtr torlafen_create();
		
		[System.Runtime.InteropServices.DllImport("torlafen")]
		public static extern int torlafen_fire_connection_changed(System.IntPtr server, OF.eConnectionState a);
		
		[System.Runtime.InteropServices.DllImport("torlafen")]
		public static extern int torlafen_fire_table_changed(System.IntPtr server, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string a, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string b, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object c, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object d);
		
		[System.Runtime.InteropServices.DllImport("torlafen")]
		public static extern int torlafen_fire_order_confirmed(System.IntPtr server, int a, int b, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string c, OF.eCommandResult d);
		
		//Wraps the server and creates the provider named by the event interface's attribute.
		public static OF.ITorlafenDirectEvents_Event CreateEventProvider(System.IntPtr server)
		{
			object comObject = System.Runtime.InteropServices.Marshal.GetObjectForIUnknown(server);
			System.Runtime.InteropServices.ComEventInterfaceAttribute attribute = ((System.Runtime.InteropServices.ComEventInterfaceAttribute)(System.Attribute.GetCustomAttribute(typeof(OF.ITorlafenDirectEvents_Event), typeof(System.Runtime.InteropServices.ComEventInterfaceAttribute))));
			return ((OF.ITorlafenDirectEvents_Event)(System.Activator.CreateInstance(attribute.EventProvider, new object[] { comObject })));
		}
	}
}
