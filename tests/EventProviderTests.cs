using System.Collections.Generic;
using FenvaLor.Stubs;
using Xunit;

namespace FenvaLor.Tests
{

	// Each test gets a new stand-in server and the provider the runtime would create for it.
	public class EventProviderTests
	{
		/// <summary>
		/// Field initializers run before the constructor body, so the server already exists when
		/// the constructor creates the provider for it.
		/// </summary>
		readonly System.IntPtr server = TorlafenServer.torlafen_create();
		readonly ITorlafenDirectEvents_Event events;
		readonly List<string> log = new List<string>();

		public EventProviderTests()
		{
			events = TorlafenServer.CreateEventProvider(server);
		}

		[Fact]
		public void EachHandlerReceivesExactlyWhatTheServerFired()
		{
			events.OnConnectionChanged += a => log.Add("state " + (int)a);
			// Each value's type name is logged before the value, so the assertion checks that 41
			// arrived as Int32 and "x" as String, not just that they print the same.
			events.OnTableChanged += (a, b, c, d) => log.Add("table " + a + " " + b + " " + c.GetType().Name + c + " " + d.GetType().Name + d);
			events.OrderConfirmed += (a, b, c, d) => log.Add("order " + a + " " + b + " " + c + " " + (int)d);

			TorlafenServer.torlafen_fire_connection_changed(server, (eConnectionState)2);
			TorlafenServer.torlafen_fire_table_changed(server, "Orders", "Qty", 41, "x");
			TorlafenServer.torlafen_fire_order_confirmed(server, 7, 3, "filled", (eCommandResult)1);

			Assert.Equal(new[] { "state 2", "table Orders Qty Int3241 Stringx", "order 7 3 filled 1" }, log);
		}

		[Fact]
		public void UnsubscribingStopsOnlyThatHandlerAndTheLastOneReleasesThePoint()
		{
			ITorlafenDirectEvents_OrderConfirmedEventHandler first = (a, b, c, d) => log.Add("first " + a);
			ITorlafenDirectEvents_OrderConfirmedEventHandler second = (a, b, c, d) => log.Add("second " + a);
			ITorlafenDirectEvents_OnConnectionChangedEventHandler state = a => log.Add("state " + (int)a);
			ITorlafenDirectEvents_OnTableChangedEventHandler table = (a, b, c, d) => log.Add("table " + a);
			// This removes a handler before anything is subscribed, and the later entries in the
			// log show that subscribing still works afterwards.
			events.OrderConfirmed -= first;
			events.OnConnectionChanged += state;
			events.OnTableChanged += table;
			events.OrderConfirmed += first;
			events.OrderConfirmed += second;
			// A new lambda is a different delegate from first and second, so this removal matches
			// neither and both still log for order 1.
			events.OrderConfirmed -= (a, b, c, d) => log.Add("never added");
			TorlafenServer.torlafen_fire_order_confirmed(server, 1, 0, "", 0);

			events.OrderConfirmed -= first;
			events.OnConnectionChanged -= state;
			events.OnTableChanged -= table;
			// With first, state and table removed, only second logs for order 2, and the state and
			// table fires add nothing.
			TorlafenServer.torlafen_fire_connection_changed(server, (eConnectionState)2);
			TorlafenServer.torlafen_fire_table_changed(server, "2", "", 0, 0);
			TorlafenServer.torlafen_fire_order_confirmed(server, 2, 0, "", 0);

			events.OrderConfirmed -= second;
			// Once the last OrderConfirmed handler is removed, the server's fire call is expected
			// to return 0.
			Assert.Equal(0, TorlafenServer.torlafen_fire_order_confirmed(server, 3, 0, "", 0));
			// Subscribing again after the last removal must still work, which is why "first 4"
			// ends the log.
			events.OrderConfirmed += first;
			TorlafenServer.torlafen_fire_order_confirmed(server, 4, 0, "", 0);

			Assert.Equal(new[] { "first 1", "second 1", "second 2", "first 4" }, log);
		}

		[Fact]
		public void DisposeUnhooksEverySink()
		{
			events.OnConnectionChanged += a => log.Add("state");
			events.OnTableChanged += (a, b, c, d) => log.Add("table");
			events.OrderConfirmed += (a, b, c, d) => log.Add("order");

			((System.IDisposable)events).Dispose();

			// After Dispose, each fire call returns 0 and no handler runs, so the log stays empty.
			Assert.Equal(0, TorlafenServer.torlafen_fire_connection_changed(server, 0));
			Assert.Equal(0, TorlafenServer.torlafen_fire_table_changed(server, "", "", 0, 0));
			Assert.Equal(0, TorlafenServer.torlafen_fire_order_confirmed(server, 0, 0, "", 0));
			Assert.Empty(log);
		}
	}
}
