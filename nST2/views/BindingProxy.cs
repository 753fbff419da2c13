    namespace nST2.views
    {
        using System.Windows;

        /// <summary>
        /// Derives from Freezable so that an instance placed in resources picks up the inherited
        /// DataContext. Elements outside the visual tree can then bind to it through Data.
        /// </summary>
        public class BindingProxy : Freezable
        {
            //
            // Summary:
            //     Creates a modifiable clone of this System.Windows.Freezable object, making
            //     deep copies of this object's values. When copying this object's dependency
            //     properties, this method copies expressions (which might no longer resolve)
            //     but not animations or their current values.
            //
            // Returns:
            //     A modifiable clone of the current object. The cloned object's System.Windows.Freezable.IsFrozen
            //     property will be false even if the source's System.Windows.Freezable.IsFrozen
            //     property was true.
            protected override Freezable CreateInstanceCore()
            {
                // Freezable cloning calls this, so it must return the derived type rather than a
                // base Freezable.
                return new BindingProxy();
            }

            public object Data
            {
                get
                {
                    return GetValue(DataProperty);
                }
                set
                {
                    SetValue(DataProperty, value);
                }
            }
            public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));
        }
    } 
