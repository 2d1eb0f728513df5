// Stand-ins for the support SDK (HelpShift FAQ screens) and the analytics SDK behind EventLogger:
// neither opens or sends anything; each records the call (Calls) and logs it.
using System.Collections.Generic;
using UnityEngine;

public class HelpShiftObject
{
    public readonly List<string> Calls = new List<string>();

    public void onShowFAQsClick()
    {
        Record("FAQs");
    }

    public void onShowFAQSection(string sectionId)
    {
        Record("FAQSection " + sectionId);
    }

    private void Record(string call)
    {
        Calls.Add(call);
        Debug.Log("[HelpShift] " + call);
    }
}

public class EventLogger
{
    public readonly List<string> Screens = new List<string>();

    public void LogScreen(string screenName)
    {
        Screens.Add(screenName);
        Debug.Log("[EventLogger] screen " + screenName);
    }
}
