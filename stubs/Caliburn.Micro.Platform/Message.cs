// Stand-in for Caliburn.Micro's Message.Attach (its WPF platform package is not served on the package
// registry): a button with Message.Attach="Name" calls the parameterless method Name of its
// DataContext when clicked.
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://www.caliburnproject.org", "Caliburn.Micro")]

namespace Caliburn.Micro
{
    public static class Message
    {
        public static readonly DependencyProperty AttachProperty =
            DependencyProperty.RegisterAttached("Attach", typeof(string), typeof(Message), new PropertyMetadata(null, OnAttachChanged));

        public static string GetAttach(DependencyObject element) => (string)element.GetValue(AttachProperty);

        public static void SetAttach(DependencyObject element, string value) => element.SetValue(AttachProperty, value);

        private static void OnAttachChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            if (element is ButtonBase button && e.OldValue == null)
            {
                button.Click += (sender, args) =>
                    button.DataContext?.GetType().GetMethod(GetAttach(button), Type.EmptyTypes)?.Invoke(button.DataContext, null);
            }
        }
    }
}
