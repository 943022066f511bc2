using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace CommonLibrary.Behaviors
{
    /// <summary>
    /// Sets IsTextBoxChanged once the watched TextBox raises TextChanged; nothing here resets it to
    /// false, so a binding sees only the first edit unless the owner clears it.
    /// </summary>
    public class TextChangedBehavior : Behavior<FrameworkElement>
    {
        public static readonly DependencyProperty TextBoxProperty =
            DependencyProperty.Register("TextBox", typeof(TextBox), typeof(TextChangedBehavior), new PropertyMetadata(null));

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
        /// TextBox is read only at attach time, so a TextBox bound or assigned later is never
        /// subscribed, and the handler is never detached.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            if (TextBox != null)
            {
                TextBox.TextChanged += TextChanged;
            }
        }

        public void TextChanged(object sender, TextChangedEventArgs e)
        {
            IsTextBoxChanged = true;
        }
    }
}
