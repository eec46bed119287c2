// Stand-in for the Google Analytics plug-in, the analytics service: prints each hit it would send.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour {
  public void StartSession() {
    Debug.Log("Analytics: session started");
  }

  public void StopSession() {
    Debug.Log("Analytics: session stopped");
  }

  /// <summary>
  /// Hits are only printed here; the real plug-in sends them to Google Analytics.
  /// </summary>
  public void LogEvent(EventHitBuilder builder) {
    Debug.Log("Analytics: event " + builder);
  }
}

public class EventHitBuilder {
  string category, action, label;
  long value;

  public EventHitBuilder SetEventCategory(string eventCategory) {
    category = eventCategory;
    return this;
  }

  public EventHitBuilder SetEventAction(string eventAction) {
    action = eventAction;
    return this;
  }

  public EventHitBuilder SetEventLabel(string eventLabel) {
    label = eventLabel;
    return this;
  }

  public EventHitBuilder SetEventValue(long eventValue) {
    value = eventValue;
    return this;
  }

  public override string ToString() => "category=" + category + " action=" + action + " label=" + label + " value=" + value;
}
