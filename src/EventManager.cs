using System;
using System.Collections.Generic;

public class EventManager
{
	public static readonly EventManager Instance = new EventManager();

	private Dictionary<string, List<Action<object>>> listeners = new Dictionary<string, List<Action<object>>>();

	public void AddEventListener(string type, Action<object> listener)
	{
		if (!this.listeners.ContainsKey(type))
		{
			this.listeners[type] = new List<Action<object>>();
		}
		this.listeners[type].Add(listener);
	}

	public void RemoveEventListener(string type, Action<object> listener)
	{
		if (this.listeners.ContainsKey(type))
		{
			this.listeners[type].Remove(listener);
		}
	}

	public void DispatchEvent(string type, object param)
	{
		if (this.listeners.ContainsKey(type))
		{
			// A copy, so that a listener may remove itself while it is called.
			foreach (Action<object> listener in this.listeners[type].ToArray())
			{
				listener(param);
			}
		}
	}
}
