// Stand-in for the Kochava attribution SDK: events are printed instead of sent.
using UnityEngine;

namespace Kochava
{
	public enum EventType
	{
		Purchase
	}

	public class Event
	{
		public double price;
		public string name;
		public string currency;

		private readonly EventType m_Type;

		public Event(EventType type)
		{
			m_Type = type;
		}

		public override string ToString()
		{
			return m_Type + " name=" + name + " price=" + price + " currency=" + currency;
		}
	}

	public static class Tracker
	{
		public static void SendEvent(string eventName)
		{
			Debug.Log("[Kochava] event: " + eventName);
		}

		public static void SendEvent(Event kochavaEvent)
		{
			Debug.Log("[Kochava] event: " + kochavaEvent);
		}
	}
}
