using UnityEngine;
using System.Collections.Generic;

// We have to add this because slingo is not based on pure ngui and was not developed enough early 
// to get all our custom widget.
// So we inherit the UIInput class to add an event.
public class SlingoUIInput : UIInput
{

    /// <summary>
    /// Event delegates triggered when we select another input.
    /// </summary>
    public List<EventDelegate> onDeselect = new List<EventDelegate>();

    /// <summary>
    /// Checks delegates
    /// </summary>
    protected override void OnSelect(bool isSelected)
    {
        base.OnSelect(isSelected);
        // Fires only on losing selection, outside another input's handler, and when at least one
        // delegate is valid. current is set for the handlers to read.
        if (isSelected == false && current == null && EventDelegate.IsValid(onDeselect) == true)
        {
            current = this;
            EventDelegate.Execute(onDeselect);
            current = null;
        }
    }


}
