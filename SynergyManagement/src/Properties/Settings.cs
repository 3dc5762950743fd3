using System.Configuration;

namespace Synergy.Management.Properties
{
    internal sealed partial class Settings
    {
        /// <summary>
        /// Mono writes a setting that still holds its default as an empty value, which the next
        /// start reads back; assigning each value first makes it write the value itself.
        /// </summary>
        public override void Save()
        {
            foreach (SettingsPropertyValue value in PropertyValues)
            {
                value.PropertyValue = value.PropertyValue;
            }
            base.Save();
        }
    }
}
