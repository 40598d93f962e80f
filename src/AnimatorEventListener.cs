/*
 * Exposes UnityEvents set up in the inspector so animation events or other scripts can fire them
 * by index or by name. A name-to-index dictionary is built lazily to serve the name lookups.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class AnimatorEventListener : MonoBehaviour
{
	[System.Serializable]
	public class EventData
	{
		[SerializeField]
		private string _name;
		[SerializeField]
		private UnityEvent _event;

		public string Name
        {
            get { return _name; }
        }

		public UnityEvent Event
        {
            get { return _event; }
        }
	}

	[SerializeField]
	private EventData[] _events;

	private bool _setup;
	private Dictionary<string, int> _eventPair = new Dictionary<string, int>();

	private void Awake()
	{
		Setup();
	}

	/// <summary>
	/// Runs only once, and each Fire calls it, so name lookups work even before Awake. A duplicate
	/// name makes Add throw.
	/// </summary>
	private void Setup()
	{	
		if (_setup)
		{
			return;
		}
		_setup = true;

		for (int i = 0; i < _events.Length; i++)
		{
			EventData pair = _events[i];
			_eventPair.Add(pair.Name, i);
		}
	}

	public void Fire(int eventId)
	{
		Setup();
		_events[eventId].Event.Invoke();
	}

	public void Fire(string eventName)
	{
		Setup();
		Fire(_eventPair[eventName]);
	}

	public void FireString(string eventName)
	{
		Fire(eventName);
	}
}
