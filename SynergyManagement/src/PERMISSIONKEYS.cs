/*
 * Permission keys, each pinned to a fixed integer from 0 through 18.
 */
using Synergy.Management.Properties;
using System.Windows.Forms;

namespace Synergy.Management
{
    /// <summary>
    /// Every value is set explicitly, so each member's number stays the same even if members are
    /// reordered; the numbers run 0 to 18 with no gaps.
    /// </summary>
    internal enum PERMISSIONKEYS
    {
        user_management = 0,
        user_group_management = 1,
        device_configuration = 2,
        system_configuration = 3,
        access_sites = 4,
        access_contol = 5,
        access_settings = 6,
        access_logs = 7,
        access_reports = 8,
        sms_alert_group = 9,
        email_alert_group = 10,
        live_view = 11,
        plan_view = 12,
        edit_view = 13,
        acknowledging_alarms = 14,
        disable_user = 15,
        live_view_sensor_groups = 16,
        access_reports_sensor_groups = 17,
        /// <summary>
        /// Highest key at 18, so the next free number is 19.
        /// </summary>
        activate_privileged_access = 18
    }
}
