using System;
using System.Windows.Forms;

namespace melleria.MM640_Config
{
    /// <summary>
    /// Anpassung der Fenstergröße an die vorhandene Auflösung
    /// Berechnung in Bezug zur Auflösung von 1280 x 1024
    /// </summary>
    class ScalingScreen
    {
        public const int cDESIGN_WIDTH = 1280;         // Entwurfsgröße
        public const int cDESIGN_HEIGHT = 1024;        // Entwurfsgröße

        private Screen _Screen = Screen.PrimaryScreen;

        private float _Screen_H;
        private float _Screen_W;

        private int screen_h;  // Dimensions of screen 
        private int screen_w;  // Dimensions of screen 

        /// <summary>
        /// Gibt die Höhe des aktuell eingestellten Primärbildschirms zurück.
        /// </summary>
        public int Height { get { return _Screen.Bounds.Height; } }
        /// <summary>
        /// Gibt die Breite des aktuell eingestellten Primärbildschirms zurück.
        /// </summary>
        public int Width { get { return _Screen.Bounds.Width; } }

        public float ScalHeight { get { return _Screen_H; } }

        public float ScalWidth { get { return _Screen_W; } }

        /// <summary>
        /// Konstruktor der Klasse : die Höhe und Breite des aktuell eingestellten
        /// Primärmonitors werden in den lokalen Variablen Height und Width gespeichert.
        /// </summary>
        public ScalingScreen()
        {
            Init();
        }

        /// <summary>
        /// Konstruktor der Klasse : die übergebene Höhe und Breite werden
        /// als Bezugsgröße für die Skalierung gespeichert.
        /// </summary>
        public ScalingScreen(int Width, int Height)
        {
            screen_h = Height;  // screen height 
            screen_w = Width;   // Screen width 
            // The factor is relative to the design size, e.g. a height of 768 gives 768 / 1024 =
            // 0.75.
            _Screen_H = screen_h / (float)(cDESIGN_HEIGHT);  // screen height 
            _Screen_W = screen_w / (float)(cDESIGN_WIDTH);   // Screen width 
        }

        /// <summary>
        /// Initialisiert folgende Variablen : screen_h, screen_w
        /// </summary>
        private void Init()
        {
            screen_h = _Screen.Bounds.Height;  // screen height 
            screen_w = _Screen.Bounds.Width;   // Screen width 
            _Screen_H = screen_h / (float)(cDESIGN_HEIGHT);  // screen height 
            _Screen_W = screen_w / (float)(cDESIGN_WIDTH);   // Screen width 
        }

        /// <summary>
        /// Errnechung der Höhe für die vorhandene Auflösung
        /// </summary>
        public int ScalingHeight(int Value)
        {
            if (Height < 0) return cDESIGN_HEIGHT;
            // The height is rounded down, e.g. 0.75 * 25 = 18.75 gives 18.
            return (int)Math.Floor(_Screen_H * Value);
        }

        /// <summary>
        /// Errnechung der Breite für die vorhandene Auflösung
        /// </summary>
        public int ScalingWidth(int Value)
        {
            if (Height < 0) return cDESIGN_WIDTH;
            // The cast truncates toward zero, which is the same as rounding down for positive
            // values.
            return (int)(_Screen_W * Value);
        }

        /// <summary>
        /// Prüft ob eine skalierung vorgenommen werden muß
        /// </summary>
        public bool Check()
        {
            // Only an exact 1280 x 1024 screen skips scaling; every other resolution is scaled.
            if ((screen_h == cDESIGN_HEIGHT) && (screen_w == cDESIGN_WIDTH)) return false;
            return true;
        }
    }
}
