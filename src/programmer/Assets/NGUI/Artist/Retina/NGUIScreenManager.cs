/*
 * Extends the base screen manager: after the base input change, every screen camera that carries a
 * UICamera gets its AllowInputs flag set to the same value.
 */
using BelmeZa;
using UnityEngine;

[AllalorManager]
public class NGUIScreenManager : ScreenManager
{
    protected override void OnScreenFinishedLoading(ScreenInfos a_Screen)
    {
        base.OnScreenFinishedLoading(a_Screen);
    }

    protected override void ChangeScreenInput(ScreenInfos a_Screen, bool a_AllowInput)
    {
        base.ChangeScreenInput(a_Screen, a_AllowInput);

        foreach (var l_Camera in a_Screen.m_UIScreen.m_ScreenCameras)
        {
            // Cameras without a UICamera component are skipped.
            var l_UICamera = l_Camera.GetComponent<UICamera>();
            if (l_UICamera != null)
                l_UICamera.AllowInputs = a_AllowInput;
        }

    }
}
