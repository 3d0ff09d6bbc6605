using System.Collections.Generic;

public delegate void Callback<T>(T arg);

// Named events carrying one T. Listeners are combined delegates, so removing a new delegate of the
// same method and target removes the one added.
public static class Messenger2<T> {
	static Dictionary<string, Callback<T>> _events = new Dictionary<string, Callback<T>>();

	public static void AddListener(string name, Callback<T> listener) {
		Callback<T> d;
		_events.TryGetValue(name, out d);
		_events[name] = d + listener;
	}

	public static void RemoveListener(string name, Callback<T> listener) {
		Callback<T> d;
		if(_events.TryGetValue(name, out d)){
			_events[name] = d - listener;
		}
	}

	public static void Invoke(string name, T arg) {
		Callback<T> d;
		if(!_events.TryGetValue(name, out d) || d == null){
			return;
		}
		d(arg);
	}
}
