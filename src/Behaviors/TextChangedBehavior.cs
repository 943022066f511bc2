/*
 * Sets a bindable flag when a referenced TextBox's text changes, so bound code can read that the
 * text was edited. The TextBox property picks the box. OnAttached subscribes a box set beforehand,
 * and the property callback moves the subscription when the box changes after attach. The flag is
 * only ever set to true here, so clearing it is left to whatever binds it.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace CommonLibrary.Behaviors
{
    public class TextChangedBehavior : Behavior<FrameworkElement>
    {
        public static readonly DependencyProperty TextBoxProperty =
            DependencyProperty.Register("TextBox", typeof(TextBox), typeof(TextChangedBehavior), new PropertyMetadata(null, OnTextBoxChanged));

        public static readonly DependencyProperty IsTextBoxChangedProperty =
            DependencyProperty.Register("IsTextBoxChanged", typeof(bool), typeof(TextChangedBehavior), new PropertyMetadata(false));

        public TextBox TextBox
        {
            get { return (TextBox)GetValue(TextBoxProperty); }
            set { SetValue(TextBoxProperty, value); }
        }

        [Bindable(true)]
        public bool IsTextBoxChanged
        {
            get { return (bool)GetValue(IsTextBoxChangedProperty); }
            set { SetValue(IsTextBoxChangedProperty, value); }
        }

        /// <summary>
        /// Subscribes the TextBox set before attach; OnTextBoxChanged takes one bound or assigned
        /// later. The handler is never detached from the behavior's last TextBox.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            if (TextBox != null)
            {
                TextBox.TextChanged += TextChanged;
            }
        }

        private static void OnTextBoxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextChangedBehavior behavior = (TextChangedBehavior)d;
            // Detaching from the old box stops it from setting the flag.
            if (e.OldValue != null)
            {
                ((TextBox)e.OldValue).TextChanged -= behavior.TextChanged;
            }
            // The AssociatedObject check leaves a box set before attach to OnAttached, so it is
            // not subscribed twice.
            if (e.NewValue != null && behavior.AssociatedObject != null)
            {
                ((TextBox)e.NewValue).TextChanged += behavior.TextChanged;
            }
        }

        public void TextChanged(object sender, TextChangedEventArgs e)
        {
            IsTextBoxChanged = true;
        }
    }
}
