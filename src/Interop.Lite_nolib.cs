using OF = FenvaLor;

namespace FenvaLor 
{

	// Define a class to be a 'Sink' of events that the container class defines.
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
	public sealed class ITorlafenDirectEvents_SinkHelper : OF.ITorlafenDirectEvents
	{
		
		/// <summary>
		/// Each helper carries exactly one non-null delegate, set by the add method that created
		/// it; the other two stay null, so that helper passes on only its own event.
		/// </summary>
		public OF.ITorlafenDirectEvents_OnConnectionChangedEventHandler m_OnConnectionChangedDelegate;
		public OF.ITorlafenDirectEvents_OnTableChangedEventHandler m_OnTableChangedDelegate;
		public OF.ITorlafenDirectEvents_OrderConfirmedEventHandler m_OrderConfirmedDelegate;
		/// <summary>
		/// Value returned by Advise; Unadvise must get this same value to unhook this sink.
		/// </summary>
		public int m_dwCookie;
		
		//Each event the interface defines gets its own member that implements the event.
		public void OnConnectionChanged(OF.eConnectionState a)
		{
			
			//If the client has subscribed to the event this member will be non-null.
			if ((m_OnConnectionChangedDelegate != null))
			{
				//Invoke the clients delegate.  This will execute the clients event handler.
				m_OnConnectionChangedDelegate.Invoke(a);
			}
		}
		
		//Each event the interface defines gets its own member that implements the event.
		public void OnTableChanged(string a, string b, object c, object d)
		{
			
			//If the client has subscribed to the event this member will be non-null.
			if ((m_OnTableChangedDelegate != null))
			{
				//Invoke the clients delegate.  This will execute the clients event handler.
				m_OnTableChangedDelegate.Invoke(a, b, c, d);
			}
		}
		
		//Each event the interface defines gets its own member that implements the event.
		public void OrderConfirmed(int a, int b, string c, OF.eCommandResult d)
		{
			
			//If the client has subscribed to the event this member will be non-null.
			if ((m_OrderConfirmedDelegate != null))
			{
				//Invoke the clients delegate.  This will execute the clients event handler.
				m_OrderConfirmedDelegate.Invoke(a, b, c, d);
			}
		}
		
		/// <summary>
		/// Internal, so sinks can only be created inside this assembly.
		/// </summary>
		internal ITorlafenDirectEvents_SinkHelper() : 
				base()
		{
			// Cookie and delegates stay empty until Advise returns and the add method fills in one
			// delegate.
			m_dwCookie = 0;
			m_OnConnectionChangedDelegate = null;
			m_OnTableChangedDelegate = null;
			m_OrderConfirmedDelegate = null;
		}
	}

	// Define an implementation of the source interface that contains the events
	internal sealed partial class ITorlafenDirectEvents_EventProvider : OF.ITorlafenDirectEvents_Event, System.IDisposable
	{
		
		//The container for the event implementation
		private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
		
		//The list of event sinks that are connected over this connection point
		private System.Collections.ArrayList m_aEventSinkHelpers;
		
		//The connection point (IConnectionPoint) instance that the events are defined on.
		private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
		
		//Initialize the event provider object  (calls the QI on the connection point container for the connection point).
		private void Init()
		{
			
			//The event interface Guid is used to locate the specific connection point that the events are implemented on.
			System.Guid theGuid = typeof(OF.ITorlafenDirectEvents).GUID;
			
			//Get the connection point that implements the event interface from the connection point container.
			// A non-null m_ConnectionPoint marks Init as done; the add methods rely on this to
			// skip it.
			m_ConnectionPointContainer.FindConnectionPoint(ref theGuid, out m_ConnectionPoint);
			
			//Create a new arraylist to hold the IEventsSink objects (Ok, since CPs are STA objects)
			m_aEventSinkHelpers = new System.Collections.ArrayList();
		}
		
		//Implementation of the Add method defined by the .NET event.
		public void add_OnConnectionChanged(OF.ITorlafenDirectEvents_OnConnectionChangedEventHandler handler)
		{
			// Every add and remove locks this provider, so Init runs only once per setup and the
			// list is never changed by two threads at the same time.
			System.Threading.Monitor.Enter(this);
			try
			{
				
				//If this is the first sink to subscribe to the event then we need to ask for the connectionpoint, etc..
				if ((m_ConnectionPoint == null))
				{
					// Also taken after the last subscriber has left, since the connection point
					// was released and set to null then.
					Init();
				}
				
				//Create a sink that will call the sink on the clients connection point.
				ITorlafenDirectEvents_SinkHelper helper = new ITorlafenDirectEvents_SinkHelper();
				
				//Advise the connection point with the sink helper object.
				// Advise runs before the helper is listed; if it throws, nothing was added to the
				// list. Events that arrive before the delegate is stored below find it null and
				// are skipped.
				m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
				
				//Save a reference to the delegate.
				helper.m_OnConnectionChangedDelegate = handler;
				
				//Add the SinkHelper object to the list.
				m_aEventSinkHelpers.Add(helper);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}
		
		//Implementation of the Remove method defined by the .NET event.
		public void remove_OnConnectionChanged(OF.ITorlafenDirectEvents_OnConnectionChangedEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				//Check of the SinkHelper list is still around.  If the Finalize method for the 
				//container has run then the m_aEventSinkHelpers member will be null
				if ((m_aEventSinkHelpers != null))
				{
					//Loop storing if we find the sink
					int count = m_aEventSinkHelpers.Count;
					int index = 0;
					if ((index < count))
					{
						// count is read before RemoveAt and is stale after it, which does no harm
						// only because the loop breaks right after the removal.
						for (; (index < count); index = (index + 1))
						{
							ITorlafenDirectEvents_SinkHelper helper = ((ITorlafenDirectEvents_SinkHelper)(m_aEventSinkHelpers[index]));
							// Delegate equality decides the match, so removal needs a handler
							// equal to the one subscribed; an unknown handler removes nothing. If
							// the same handler was added twice, each call removes only the first
							// matching helper and unadvises just that one sink.
							if (((helper.m_OnConnectionChangedDelegate != null) 
										&& helper.m_OnConnectionChangedDelegate.Equals(handler)))
							{
								//Remove the SinkHelper from the array.
								m_aEventSinkHelpers.RemoveAt(index);
								
								//have the connection point unhook our event sink (helper class).
								m_ConnectionPoint.Unadvise(helper.m_dwCookie);
								
								//If no more sinks are subscribed to this connection point then 
								//release our reference to the connection point.
								if ((count == 1))
								{
									// count is the size before removal, so 1 means the list is now
									// empty. Nulling the point and the list makes the next add run
									// Init again and look the point up afresh.
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								
								//Break out of the loop
								break;
							}
						}
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}
		
		//Implementation of the Add method defined by the .NET event.
		public void add_OnTableChanged(OF.ITorlafenDirectEvents_OnTableChangedEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				
				//If this is the first sink to subscribe to the event then we need to ask for the connectionpoint, etc..
				if ((m_ConnectionPoint == null))
				{
					// All three events share one connection point and one helper list, so the
					// first add of any event does the setup for all.
					Init();
				}
				
				//Create a sink that will call the sink on the clients connection point.
				ITorlafenDirectEvents_SinkHelper helper = new ITorlafenDirectEvents_SinkHelper();
				
				//Advise the connection point with the sink helper object.
				m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
				
				//Save a reference to the delegate.
				helper.m_OnTableChangedDelegate = handler;
				
				//Add the SinkHelper object to the list.
				m_aEventSinkHelpers.Add(helper);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}
		
		//Implementation of the Remove method defined by the .NET event.
		public void remove_OnTableChanged(OF.ITorlafenDirectEvents_OnTableChangedEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				//Check of the SinkHelper list is still around.  If the Finalize method for the 
				//container has run then the m_aEventSinkHelpers member will be null
				if ((m_aEventSinkHelpers != null))
				{
					//Loop storing if we find the sink
					int count = m_aEventSinkHelpers.Count;
					int index = 0;
					if ((index < count))
					{
						for (; (index < count); index = (index + 1))
						{
							ITorlafenDirectEvents_SinkHelper helper = ((ITorlafenDirectEvents_SinkHelper)(m_aEventSinkHelpers[index]));
							// Only helpers created by add_OnTableChanged have this delegate set,
							// so sinks for the other events never match here.
							if (((helper.m_OnTableChangedDelegate != null) 
										&& helper.m_OnTableChangedDelegate.Equals(handler)))
							{
								//Remove the SinkHelper from the array.
								m_aEventSinkHelpers.RemoveAt(index);
								
								//have the connection point unhook our event sink (helper class).
								m_ConnectionPoint.Unadvise(helper.m_dwCookie);
								
								//If no more sinks are subscribed to this connection point then 
								//release our reference to the connection point.
								if ((count == 1))
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								
								//Break out of the loop
								break;
							}
						}
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}
		
		//Implementation of the Add method defined by the .NET event.
		public void add_OrderConfirmed(OF.ITorlafenDirectEvents_OrderConfirmedEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				
				//If this is the first sink to subscribe to the event then we need to ask for the connectionpoint, etc..
				if ((m_ConnectionPoint == null))
				{
					Init();
				}
				
				//Create a sink that will call the sink on the clients connection point.
				ITorlafenDirectEvents_SinkHelper helper = new ITorlafenDirectEvents_SinkHelper();
				
				//Advise the connection point with the sink helper object.
				m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
				
				//Save a reference to the delegate.
				helper.m_OrderConfirmedDelegate = handler;
				
				//Add the SinkHelper object to the list.
				m_aEventSinkHelpers.Add(helper);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}
		
		//Implementation of the Remove method defined by the .NET event.
		public void remove_OrderConfirmed(OF.ITorlafenDirectEvents_OrderConfirmedEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				//Check of the SinkHelper list is still around.  If the Finalize method for the 
				//container has run then the m_aEventSinkHelpers member will be null
				if ((m_aEventSinkHelpers != null))
				{
					//Loop storing if we find the sink
					int count = m_aEventSinkHelpers.Count;
					int index = 0;
					if ((index < count))
					{
						for (; (index < count); index = (index + 1))
						{
							ITorlafenDirectEvents_SinkHelper helper = ((ITorlafenDirectEvents_SinkHelper)(m_aEventSinkHelpers[index]));
							// Only helpers created by add_OrderConfirmed have this delegate set,
							// so sinks for the other events never match here.
							if (((helper.m_OrderConfirmedDelegate != null) 
										&& helper.m_OrderConfirmedDelegate.Equals(handler)))
							{
								//Remove the SinkHelper from the array.
								m_aEventSinkHelpers.RemoveAt(index);
								
								//have the connection point unhook our event sink (helper class).
								m_ConnectionPoint.Unadvise(helper.m_dwCookie);
								
								//If no more sinks are subscribed to this connection point then 
								//release our reference to the connection point.
								if ((count == 1))
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								
								//Break out of the loop
								break;
							}
						}
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}
		
		//Implementation of the object construct
		public ITorlafenDirectEvents_EventProvider(object source)
		{
			
			//Cast to get the connection point container (which uses IConnection point containers under the managed covers).
			m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(source));
		}
		
		//Implementation of the object dispose
		public void Dispose()
		{
			// Finalize is called directly here, so SuppressFinalize keeps the GC from running it a
			// second time.
			this.Finalize();
			System.GC.SuppressFinalize(this);
		}
	}
}
