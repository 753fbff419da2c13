/*
 * Rescales its child when it loads, using a fixed factor picked from the primary screen's pixel
 * size and divided by the DPI scaling WPF already applies, so the rendered size follows the screen
 * resolution rather than the DPI setting.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Drawing;
using System.Windows.Interop;

namespace DPIHelper
{
    public class DpiDecorator : Decorator
    {
        public DpiDecorator()
        {
            Loaded += OnLoaded;
        }

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            // See if we can reset the scaling factor;
            var source = PresentationSource.FromVisual(this);
            // If the element has no presentation source or composition target yet, nothing changes
            // and the child keeps normal scaling.
            if (source != null && source.CompositionTarget != null)
            {
                var resolution = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
                Matrix m = source.CompositionTarget.TransformToDevice;
                var scaleFactor = 1.0;

				// The branches are tried in order and the first match wins; sizes that match none
				// keep 1.0. For 1280x720 the height fails the 750 test and the width passes only
				// the last branch, which gives 0.9.
				if (resolution.Size.Width > 3300 && resolution.Size.Height > 1600)
                {
					scaleFactor = 2.5;
                }
				else if (resolution.Size.Width > 2500 && resolution.Size.Height > 1400)
                {
                    scaleFactor = 1.6;
                }
                else if (resolution.Size.Width > 1900 && resolution.Size.Height > 1000)
                {
                    scaleFactor = 1.3;
                }
				else if (resolution.Size.Width > 1500 && resolution.Size.Height > 900)
				{
					scaleFactor = 1.1;
				}
				else if (resolution.Size.Width > 1200 && resolution.Size.Height > 750)
				{
					scaleFactor = 0.9;
				}			
				else if (resolution.Size.Width < 850 && resolution.Size.Height < 700)
                {
					scaleFactor = 0.7;
                }
				else if (resolution.Size.Width < 1250 && resolution.Size.Height < 1000)
				{
					scaleFactor = 0.85;
				}			
				else if (resolution.Size.Width < 1300 && resolution.Size.Height < 900)
				{
					scaleFactor = 0.9;
				}
				
				// Dividing by the device transform cancels WPF's DPI scale: at 1920x1080 and 150%
				// scaling M11 is 1.5, so 1.3 becomes about 0.87 and the final rendered size is 1.3
				// times the unscaled layout.
				ScaleTransform dpiTransform = new System.Windows.Media.ScaleTransform(scaleFactor / m.M11, scaleFactor / m.M22);
                if (dpiTransform.CanFreeze)
                {
                    // Freezing makes the transform read-only once it is assigned.
                    dpiTransform.Freeze();
                }

                LayoutTransform = dpiTransform;
            }
        }
    }
}
