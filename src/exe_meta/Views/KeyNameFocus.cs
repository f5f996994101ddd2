using System;
using System.Windows;
using System.Windows.Threading;

namespace exe_meta.Views
{
    //
    // The key name box takes the keyboard focus when the editor's KeyNameIsFocus turns true
    //
    public static class KeyNameFocus
    {
        public static readonly DependencyProperty IsFocusProperty = DependencyProperty.RegisterAttached(
            "IsFocus", typeof(bool), typeof(KeyNameFocus), new PropertyMetadata(false, IsFocusChanged));

        public static bool GetIsFocus(DependencyObject d)
        {
            return (bool)d.GetValue(IsFocusProperty);
        }

        public static void SetIsFocus(DependencyObject d, bool value)
        {
            d.SetValue(IsFocusProperty, value);
        }

        static void IsFocusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement)d;
            if ((bool)e.NewValue)
            {
                // after the editor is laid out
                element.Dispatcher.BeginInvoke(new Action(() => element.Focus()), DispatcherPriority.Loaded);
            }
        }
    }
}
