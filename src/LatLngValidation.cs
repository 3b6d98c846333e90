/*
 * Checks that a string holds only digits, commas, periods and minus signs; an empty string passes,
 * and any exception, such as a null input, is logged and gives false.
 */
using Microsoft.AppCenter.Crashes;
using System;

namespace myDepartures
{
    public static class LatLngValidation
    {
        public static bool Validate(string text)
        {
            bool regexMatch = false;
            try
            {
                var regex = new System.Text.RegularExpressions.Regex("^[0-9,.-]*$");
                regexMatch = regex.IsMatch(text);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            return regexMatch;
        }
    }
}
