// Stand-in for NGUI's EventDelegate: a callback in a list that a widget runs (button click, toggle change, tween end).
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public void Execute()
	{
		if(mCallback != null)
			mCallback();
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback call)
	{
		EventDelegate del = new EventDelegate(call);
		list.Add(del);
		return del;
	}

	/// <summary>
	/// Runs a copy of the list, so a callback may change the list.
	/// </summary>
	public static void Execute(List<EventDelegate> list)
	{
		if(list == null)
			return;
		foreach(EventDelegate del in list.ToArray())
			del.Execute();
	}
}
