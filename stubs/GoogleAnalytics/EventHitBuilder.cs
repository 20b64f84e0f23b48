// Stand-in for the Google Analytics plugin's EventHitBuilder: a fluent builder that keeps the event's values.
using System.Collections.Generic;

public class EventHitBuilder
{
    private readonly Dictionary<int, string> customDimensions = new Dictionary<int, string>();

    public string EventCategory { get; private set; }
    public string EventAction { get; private set; }
    public string EventLabel { get; private set; }
    public long EventValue { get; private set; }
    public IDictionary<int, string> CustomDimensions { get { return customDimensions; } }

    public EventHitBuilder SetEventCategory(string category)
    {
        EventCategory = category;
        return this;
    }

    public EventHitBuilder SetEventAction(string action)
    {
        EventAction = action;
        return this;
    }

    public EventHitBuilder SetEventLabel(string label)
    {
        EventLabel = label;
        return this;
    }

    public EventHitBuilder SetEventValue(long value)
    {
        EventValue = value;
        return this;
    }

    public EventHitBuilder SetCustomDimension(int index, string value)
    {
        customDimensions[index] = value;
        return this;
    }
}
