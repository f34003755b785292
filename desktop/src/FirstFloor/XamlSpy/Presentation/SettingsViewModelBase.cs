using System;
using System.ComponentModel.Composition;
using FirstFloor.ModernUI.Presentation;
using FirstFloor.XamlSpy.Configuration;

namespace FirstFloor.XamlSpy.Presentation
{
    /// <summary>
    /// Base of the settings pages' view models: once the settings are imported they are shown
    /// through ApplyConfig, and each change is written back and saved through UpdateConfig.
    /// </summary>
    public abstract class SettingsViewModelBase : NotifyPropertyChanged, IPartImportsSatisfiedNotification
    {
        [Import]
        public Config Config { get; private set; }

        /// <summary>Copies the settings into the view model's properties.</summary>
        public abstract void ApplyConfig();

        public void OnImportsSatisfied()
        {
            ApplyConfig();
        }

        /// <summary>Applies a change and saves the settings, when hasChanged says they differ from it.</summary>
        protected void UpdateConfig(Func<Config, bool> hasChanged, Action<Config> apply)
        {
            if (Config != null && hasChanged(Config)) {
                apply(Config);
                Exception error;
                if (!Config.TrySave(out error)) {
                    ExceptionHelper.LogException(error);
                }
            }
        }
    }
}
