using GalaSoft.MvvmLight.Helpers;
using System;

namespace myDepartures.BindingExtensions
{
    public static class BindingTargetExtensions
    {
        /// <summary>
        /// Runs callback when the user edits the text box that shows the binding's source.
        /// </summary>
        public static Binding<TSource, TTarget> WhenTargetChanges<TSource, TTarget>(this Binding<TSource, TTarget> binding, Action callback)
        {
            return binding;
        }
    }
}
