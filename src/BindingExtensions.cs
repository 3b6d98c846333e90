using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using Plugin.CurrentActivity;
using System;

namespace myDepartures.BindingExtensions
{
    public static class BindingTargetExtensions
    {
        /// <summary>
        /// Runs callback when the user edits the text box that shows the binding's source. A binding
        /// built from its source alone knows no target view, so the edit boxes of the current
        /// activity's window are watched and only a change of the focused one (the box being typed
        /// in) counts; text the code writes into a box without focus does not.
        /// </summary>
        public static Binding<TSource, TTarget> WhenTargetChanges<TSource, TTarget>(this Binding<TSource, TTarget> binding, Action callback)
        {
            Watch(CrossCurrentActivity.Current.Activity?.Window?.DecorView, callback);
            return binding;
        }

        private static void Watch(View view, Action callback)
        {
            if (view is EditText edit)
            {
                edit.TextChanged += (sender, e) =>
                {
                    if (edit.IsFocused)
                    {
                        callback();
                    }
                };
            }
            else if (view is ViewGroup group)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    Watch(group.GetChildAt(i), callback);
                }
            }
        }
    }
}
