/*
 * Contract for showing an error message; its type parameter named Exception hides
 * System.Exception.
 */
using Plugin.CurrentActivity;
using Plugin.InAppBilling;

using Java.Lang;
using System;

namespace myDepartures.Model
{
    public interface IErrorHandling<Exception>
    {
        void ShowErrorMessage(Exception ex);
    }
}
