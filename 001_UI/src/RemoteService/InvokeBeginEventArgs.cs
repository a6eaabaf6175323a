/*
 * Event data that carries the signed request package about to be sent.
 */
using System;

namespace RemoteService
{
	public class InvokeBeginEventArgs : EventArgs
	{
		public InvokeBeginEventArgs(RemoteServiceRequestPackage reqPckg)
		{
			RequestPackage = reqPckg;
		}

		public RemoteServiceRequestPackage RequestPackage;
	}
}
