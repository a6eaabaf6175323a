/*
 * Process-wide publish/subscribe hub reached through the static Instance. Listeners register per
 * event name, and despatch calls them in registration order, all with one shared Event object.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Common
{
public class EventDespatcher {
	public static EventDespatcher Instance = new EventDespatcher();

	private readonly IDictionary<string, ICollection<Eventlistener>> listeners = new Dictionary<string, ICollection<Eventlistener>>();

	public void addEventListener(string name, Eventlistener listener) 
	{
		if (!listeners.ContainsKey(name)) 
			listeners[name] = new LinkedList<Eventlistener>();

		// A listener already registered for this name is ignored, so it runs once per dispatch.
		if (listeners[name].Contains(listener)) 
			return;

		listeners[name].Add(listener);
	}

	public void removeEventListener(string name, Eventlistener listener)
	{
		if (listeners.ContainsKey(name) && listeners[name].Contains(listener)) 
			listeners[name].Remove(listener);
	}

	public void removeEventListener(string name)
	{
		if (listeners.ContainsKey(name)) 
			listeners[name].Clear();
	}

	public void despatch(string name, object target)
	{
		despatch(name, target, null);
	}

	public void despatch(string name, object target, object data)
	{
		if (listeners.ContainsKey(name)) 
		{
			Event e = new Event {type = name, data = data, target = target};
			// Iterates over a copy, so listeners may add or remove listeners during dispatch;
			// those changes take effect from the next dispatch.
			foreach (Eventlistener listener in new List<Eventlistener>(listeners[name])) 
			{
				listener.Invoke(e);
			}
		}
	}
}
}
