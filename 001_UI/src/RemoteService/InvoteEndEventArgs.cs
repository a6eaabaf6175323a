/*
 * Event data pairing a sent request package with its parsed response package, raised after each
 * request's handler has run.
 */
using System;
using RemoteService;

namespace RemoteService
{	
	public class InvoteEndEventArgs : EventArgs
	{
		public InvoteEndEventArgs(RemoteServiceRequestPackage requestPackage, RemoteServiceResponsePackage responsePackage)
		{
			RequestPackage = requestPackage;
			ResponsePackage = responsePackage;
		}

		/// <summary>
		/// When this reads true in ResponseCallback, per-request handlers and the end events are
		/// skipped.
		/// </summary>
		public bool Cancel { get; set; }
		public RemoteServiceRequestPackage RequestPackage;
		public RemoteServiceResponsePackage ResponsePackage;
	}
}
