/*
 * Stand-in for the camera maker's plate-recognition engine, which can't be had here. Only the
 * members the plate-camera control calls: the engine finds no plates.
 */
using System.Drawing;

namespace CoreStandard_Welnofen_ANPR.ClassAnpr
{
    /// <summary>One plate found in an image: its text, score and box in the image.</summary>
    public class ClassResultPlat
    {
        public string StrPlate { get; set; }
        public double Confidence { get; set; }
        public string label { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public int W { get; set; }
        public int H { get; set; }
    }

    public class AnprTornetraCore
    {
        /// <summary>camera: the number of the control that owns this engine.</summary>
        public AnprTornetraCore(byte camera) { }

        /// <summary>Finds no plates.</summary>
        public List<ClassResultPlat> TornetraLprDetectionPlat(Bitmap image, bool option) => new List<ClassResultPlat>();
    }
}
