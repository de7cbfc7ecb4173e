/*
 * Keeps remote objects alive on the Java side and releases them once local holders are gone.
 * SetClientLease records each holder in a ClientsLease, keyed by the object's URL and ObjRef, with
 * a lease length in seconds. A shared two-second timer walks those leases and counts them down. A
 * lease is renewed with a Dgc message when six seconds or fewer remain. It is ended with a Dgc
 * message that carries no lease once every holder has been garbage-collected. All access to the
 * lease list is under a lock on it, and each lease is locked while it is read or changed.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;
using System.Collections;
using System.Threading;
using BRIROVAN.DotNetJ.Message;
using System.Runtime.Remoting.Lifetime;

namespace BRIROVAN.DotNetJ
{
	/// <summary>
	/// Static service: the static constructor starts the timer on first use of the class, with
	/// period and first delay both _intervalSeconds.
	/// </summary>
	internal class DGCServices
	{
		private static Timer _timer;
		private static short _intervalSeconds;
		private static ArrayList _clients;

		static DGCServices()
		{
			_intervalSeconds = 2;
			_clients = new ArrayList();
			_timer = new Timer(new TimerCallback(TimerCallback),null,_intervalSeconds * 1000, _intervalSeconds * 1000);
		}

		/// <summary>
		/// Runs each timer tick. Example: a lease at 10 seconds drops to 8, then to 6, and on the
		/// next tick 6 is at most 6, so it is renewed.
		/// </summary>
		private static void TimerCallback( object state )
		{
			ArrayList removeClients = new ArrayList();
			ArrayList clients;
			// The loop runs over a copy, and removals are applied after it, because changing a
			// list while enumerating it throws (SetClientLease adds from other threads).
			lock( _clients ) clients = (ArrayList)_clients.Clone();
			foreach( ClientsLease c in clients )
			{
				// Locks the lease so SetClientLease cannot raise Seconds halfway through this
				// check and update.
				Monitor.Enter( c );
				try
				{
					if( ! c.IsEmpty)
					{
						// The renew threshold is three timer intervals, which leaves time for the
						// remote call before the lease runs out.
						if( c.Seconds <= _intervalSeconds * 3 )
						{
							c.Renew();
						} else
						{
							c.Decrement(_intervalSeconds);
						}
					} else
					{
						// Every holder has been collected, so the remote side is told to release
						// the object and the lease is dropped from the list.
						c.End();
						removeClients.Add(c);
					}
				}
				finally
				{
					Monitor.Exit( c );
				}
			}
			lock( _clients ) foreach( Object o in removeClients )
			{
				_clients.Remove(o);
			}
		}

		/// <summary>
		/// Linear search. Callers must already hold the lock on _clients.
		/// </summary>
		private static ClientsLease FindClientLease( Object o )
		{
			foreach( ClientsLease c in _clients )
			{
				if( c.HasClient(o))
				{
					return c;
				}
			}
			return null;
		}

		/// <summary>
		/// Holders are matched by reference, not by URL. An existing lease can only grow here,
		/// because the Seconds setter keeps the larger value.
		/// </summary>
		internal static void SetClientLease( Object o, ObjRef r, short seconds)
		{
			lock( _clients ) {
			ClientsLease l = FindClientLease(o);
			if( l == null )
			{
				// DGC messages go to the object's own URL: a JavaThing's channel URL plus its
				// refid, an activated object's ObjRef URL, or the URL in a remoting proxy's ObjRef.
				l = new ClientsLease(r,seconds, o is JavaThing ?
					((JavaThing)o).Identity.ChannelURL + "/" + r.URI : o is ObjRef ? ((ObjRef)o).URI :
					RemotingServices.GetObjRefForProxy((MarshalByRefObject)o).URI);
				l.AddClient(o);
				_clients.Add(l);
			} else
			{
				Monitor.Enter(l);
				try
				{
					l.Seconds = seconds;
				}
				finally
				{
					Monitor.Exit(l);
				}
			}
			}
		}

		/// <summary>
		/// Holds one remote object's ObjRef, its DGC target URL, the seconds left and weak
		/// references to its local holders. Because the references are weak, the holders can still
		/// be garbage-collected.
		/// </summary>
		private class ClientsLease
		{
			private short _seconds;
			private ObjRef _objref;
			private string _url;
			private ArrayList _refs = new ArrayList();

			internal ClientsLease( ObjRef r, short seconds, string url)
			{
				_objref = r;
				_seconds = seconds;
				_url = url;
			}

			/// <summary>
			/// True when no holder is still alive. This includes the case where no holder was ever
			/// added, since AddClient ignores null.
			/// </summary>
			internal bool IsEmpty
			{
				get
				{
					foreach( WeakReference r in _refs )
					{
						if( r.Target != null ) return false;
					}
					return true;
				}
			}

			internal void AddClient( Object o )
			{
				if( o != null ) _refs.Add(new WeakReference(o));
			}

			internal bool HasClient( Object o )
			{
				foreach( WeakReference r in _refs )
				{
					if( r.Target != null && r.Target == o ) return true;
				}
				return false;
			}

			internal void Decrement( short seconds )
			{
				// Writes the field directly and floors it at 0, because the setter below would
				// never lower the value.
				_seconds = (short)Math.Max(0,this.Seconds-seconds);
			}

			internal short Seconds
			{
				get
				{
					return _seconds;
				}
				set
				{
					// Only raises the value. Example: 8 set to 5 stays 8.
					_seconds = Math.Max(_seconds,value);
				}
			}

			internal void End()
			{
				// A RemotingException is swallowed, and the lease is dropped regardless.
				try
				{
					IChannelSender s = JavaChannelServices.FindClientChannel();
					String obj;
					IMessageSink ims = s.CreateMessageSink(_url,null,out obj);
					
					Message.Message req = new Message.Message(
						new Dgc(new ObjectRefid(_objref.URI)));
					DgcResponse res = ((MessageResponse)ims.SyncProcessMessage(req)).DgcResponse;		
				} catch( RemotingException )
				{
				}
			}
			internal void Renew()
			{
				try
				{
					IChannelSender s = JavaChannelServices.FindClientChannel();
					String obj;
					IMessageSink ims = s.CreateMessageSink(_url,null,out obj);
					
					Message.Message req = new Message.Message(
						new Dgc(new ObjectRefid(_objref.URI), new Lease((short)Math.Min(short.MaxValue,LifetimeServices.LeaseTime.TotalSeconds))));
					DgcResponse res = ((MessageResponse)ims.SyncProcessMessage(req)).DgcResponse;		
					if( res.IsLease)
					{
						// The lease length granted by the remote side replaces the current value
						// only if it is larger. On a RemotingException the lease is left as it
						// was, so it is retried on the next tick.
						this.Seconds = res.Lease.Seconds;
					}
				} catch( RemotingException )
				{
				}
			}
		}

	}
}
