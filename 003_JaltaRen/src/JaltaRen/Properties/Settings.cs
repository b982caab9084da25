/*
 * Partial half of the settings class; the empty constructor attaches neither handler, so loading
 * and saving follow the base class behavior.
 */
namespace JaltaRen.Properties
{
    internal sealed partial class Settings
    {
        public Settings()
        {
        }

        private void SettingChangingEventHandler(object sender, System.Configuration.SettingChangingEventArgs e)
        {
        }

        private void SettingsSavingEventHandler(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }
    }
}
