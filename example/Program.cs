using OF = FenvaLor;

namespace FenvaLor.Example
{

	// Subscribes a handler to each event of the stand-in server, then fires or unsubscribes as
	// the lines on standard input say: state N | table NAME NAME VALUE VALUE | order N N TEXT N
	// | stop state|table|order. Disposes the provider at the end of input.
	public static class Program
	{
		static void OnConnectionChanged(OF.eConnectionState a)
		{
			System.Console.WriteLine("OnConnectionChanged: " + a);
		}
		
		static void OnTableChanged(string a, string b, object c, object d)
		{
			System.Console.WriteLine("OnTableChanged: " + a + " " + b + " " + c + " " + d);
		}
		
		static void OrderConfirmed(int a, int b, string c, OF.eCommandResult d)
		{
			System.Console.WriteLine("OrderConfirmed: " + a + " " + b + " " + c + " " + d);
		}
		
		public static void Main()
		{
			System.IntPtr server = OF.Stubs.TorlafenServer.torlafen_create();
			OF.ITorlafenDirectEvents_Event events = OF.Stubs.TorlafenServer.CreateEventProvider(server);
			events.OnConnectionChanged += OnConnectionChanged;
			events.OnTableChanged += OnTableChanged;
			events.OrderConfirmed += OrderConfirmed;
			
			string line;
			while ((line = System.Console.ReadLine()) != null)
			{
				string[] words = line.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 2 && words[0] == "state")
					OF.Stubs.TorlafenServer.torlafen_fire_connection_changed(server, (OF.eConnectionState)int.Parse(words[1]));
				else if (words.Length == 5 && words[0] == "table")
					OF.Stubs.TorlafenServer.torlafen_fire_table_changed(server, words[1], words[2], words[3], words[4]);
				else if (words.Length == 5 && words[0] == "order")
					OF.Stubs.TorlafenServer.torlafen_fire_order_confirmed(server, int.Parse(words[1]), int.Parse(words[2]), words[3], (OF.eCommandResult)int.Parse(words[4]));
				else if (line == "stop state")
					events.OnConnectionChanged -= OnConnectionChanged;
				else if (line == "stop table")
					events.OnTableChanged -= OnTableChanged;
				else if (line == "stop order")
					events.OrderConfirmed -= OrderConfirmed;
				else
					System.Console.Error.WriteLine("unknown command: " + line);
			}
			((System.IDisposable)(events)).Dispose();
		}
	}
}
