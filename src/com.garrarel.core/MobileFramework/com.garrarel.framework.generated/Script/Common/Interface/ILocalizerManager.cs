/*
 * Extends the driver localizer with language switching, a change event, JSON loading and disposal.
 */
using System;

public interface ILocalizerManager : allalor.localization.driver.ILocalizerManager, IDisposable
{
    event Action OnActiveLanguageChanged;

    void SetLocalizationCheck(bool aIsActive);

    void ChangeLanguage(ELanguage aLanguage);

    void LoadJson();
}
