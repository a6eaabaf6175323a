/*
 * Signed envelope serialized to JSON, carrying the sequence number, timestamp, signature and
 * batched requests.
 */
using System.Collections;
using System.Collections.Generic;

namespace RemoteService
{
	public class RemoteServiceRequestPackage 
	{
		public RemoteServiceRequestPackage ()
		{
		}

		public int Seq{get;set;}
		public int Ts{ get;set;}
		public string Sign { get; set; }
		public IList<RemoteServiceRequest> RequestList{ get; set; }
	}
}
