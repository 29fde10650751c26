// Stand-in for FFImageLoading.Transformations (not served here): the rounded-corners settings,
// kept but not applied (nothing is drawn on the stand-in phone).
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class RoundedTransformation : ITransformation
    {
        public double Radius { get; set; }
        public double CropWidthRatio { get; set; } = 1d;
        public double CropHeightRatio { get; set; } = 1d;
        public double BorderSize { get; set; }
        public string BorderHexColor { get; set; }
    }
}
