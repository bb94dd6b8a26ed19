/*
 * Loads the saved license into a new structure and returns it, or returns null when loading
 * reports failure or throws; the exception path also logs an error. A null result is the only
 * failure signal callers receive.
 */
using ATC4DCS_Common;
using System;

namespace ATC4DCS_License
{
    public static class LicenseChecker
    {
        public static LicenseStructure GetLicense()
        {
            try
            {
                LicenseStructure licenseStructure = new LicenseStructure();
                if (!licenseStructure.Load())
                {
                    return null;
                }
                else
                {
                    return licenseStructure;
                }
            }
            catch (Exception)
            {
                Logger.getInstance().Log(LogType.ERROR, "Invalid license file");
                return null;
            }
        }
    }
}
