using UnityEngine;
using UnityEngine.UI;

namespace BelmeZa
{
    public class UnityScreenManager : ScreenManager
    {

        public UnityScreenManager() { }


        protected override void ChangeScreenInput(ScreenManager.ScreenInfos aScreen, bool aAllowInput)
        {
            base.ChangeScreenInput(aScreen, aAllowInput);

            //  Enable or disable raycasters
            foreach (MonoBehaviour lRaycaster in aScreen.m_UIScreen.BaseRaycastersRefresh)
            {
                // With raycasters off the screen gets no pointer events.
                lRaycaster.enabled = aAllowInput;
            }
            //  Disable UI Buttons interaction because there is no proper way to do it right now
            Selectable[] lSelectables = aScreen.m_UIScreen.GetComponentsInChildren<Selectable>();
            foreach (Selectable lSel in lSelectables)
            {
                // Toggling each enabled Selectable off and on runs its disable and enable
                // handlers; disabled ones are skipped so they stay disabled.
                if (!lSel.enabled) { continue; }
                lSel.enabled = false;
                lSel.enabled = true;
            }
        }
    }
}
