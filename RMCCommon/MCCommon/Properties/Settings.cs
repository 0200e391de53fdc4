/*
 * Per-user settings store with one value, UseMetric, which starts as false. It is read and written
 * through Default, a thread-synchronized shared instance.
 */
using System.Configuration;

namespace DORRENO.Revit.ModelChecker.MCCommon.Properties
{
    /// <summary>
    /// The user settings of the Model Checker (edited in Dlg_GenSettings).
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool UseMetric
        {
            get { return (bool)this["UseMetric"]; }
            set { this["UseMetric"] = value; }
        }
    }
}
