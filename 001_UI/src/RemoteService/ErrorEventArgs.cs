/*
 * Event data that hands a failed request's result to error listeners.
 */
using System;

namespace RemoteService
{
	public class ErrorEventArgs : EventArgs
	{
		public ErrorEventArgs(RemoteServiceResponseResult result)
		{
			ResponseResult = result;
		}
		public RemoteServiceResponseResult ResponseResult;
	}
}
