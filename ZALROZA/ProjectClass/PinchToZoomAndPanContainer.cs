using System;
using Xamarin.Forms;

namespace ZALROZA.ProjectClass
{
    /// <summary>
    /// Holds one view that a pinch zooms (between 1 and MaxScale, about the pinch point) and that a
    /// pan moves while it is zoomed, never past its own edges.
    /// </summary>
    public class PinchToZoomAndPanContainer : ContentView
    {
        public const double MaxScale = 4;

        double startScale = 1;
        double xOffset;
        double yOffset;

        public PinchToZoomAndPanContainer()
        {
            var pinch = new PinchGestureRecognizer();
            pinch.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(pinch);

            var pan = new PanGestureRecognizer();
            pan.PanUpdated += OnPanUpdated;
            GestureRecognizers.Add(pan);
        }

        void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            switch (e.Status)
            {
                case GestureStatus.Started:
                    startScale = Content.Scale;
                    Content.AnchorX = 0;
                    Content.AnchorY = 0;
                    break;
                case GestureStatus.Running:
                    double scale = Math.Min(MaxScale, Math.Max(1, Content.Scale + (e.Scale - 1) * startScale));
                    // Keep the point under the fingers (ScaleOrigin, a fraction of the view) in place.
                    Content.TranslationX = Clamp(xOffset - e.ScaleOrigin.X * Content.Width * (scale - startScale), Content.Width, scale);
                    Content.TranslationY = Clamp(yOffset - e.ScaleOrigin.Y * Content.Height * (scale - startScale), Content.Height, scale);
                    Content.Scale = scale;
                    break;
                case GestureStatus.Completed:
                    xOffset = Content.TranslationX;
                    yOffset = Content.TranslationY;
                    break;
            }
        }

        void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            if (Content.Scale <= 1)
                return;
            switch (e.StatusType)
            {
                case GestureStatus.Running:
                    Content.TranslationX = Clamp(xOffset + e.TotalX, Content.Width, Content.Scale);
                    Content.TranslationY = Clamp(yOffset + e.TotalY, Content.Height, Content.Scale);
                    break;
                case GestureStatus.Completed:
                    xOffset = Content.TranslationX;
                    yOffset = Content.TranslationY;
                    break;
            }
        }

        // A view scaled from its top-left corner may move left or up by what the zoom added, no more.
        static double Clamp(double translation, double size, double scale) =>
            Math.Min(0, Math.Max(-size * (scale - 1), translation));
    }
}
