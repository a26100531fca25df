/*
 * Save-format version record.
 */
using System;

namespace Gravity.Chicken {
    public class Version {

        /// <summary>
        /// DatabaseService.LoadData compares a loaded saveVersion with this value, and any mismatch
        /// sends the save through UpgradeSave.
        /// </summary>
        public const string CurrentVersion = "1.0.0";

        public string saveVersion;

    }
}
