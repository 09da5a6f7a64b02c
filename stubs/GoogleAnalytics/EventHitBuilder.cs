// Stand-in for the Google Analytics event builder: the category, action, label and value of one event.
public class EventHitBuilder
{
	public string EventCategory { get; private set; }
	public string EventAction { get; private set; }
	public string EventLabel { get; private set; }
	public long EventValue { get; private set; }

	public EventHitBuilder SetEventCategory(string category) { EventCategory = category; return this; }
	public EventHitBuilder SetEventAction(string action) { EventAction = action; return this; }
	public EventHitBuilder SetEventLabel(string label) { EventLabel = label; return this; }
	public EventHitBuilder SetEventValue(long value) { EventValue = value; return this; }

	/// <summary>"PlayInfo Reached chapter 0".</summary>
	public override string ToString() { return EventCategory + " " + EventAction + " " + EventLabel + " " + EventValue; }
}
