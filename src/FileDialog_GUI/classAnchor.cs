/*
 * Pairs one of eight corner or edge anchor positions, defaulting to top-left, with a point offset
 * from that anchor that starts at zero.
 */
namespace FileDialog_GUI
{
    public class classAnchor
    {
        public enum enuAnchorPoints
        {
            TopLeft,
            Top,
            TopRight,
            Right,
            BottomRight,
            Bottom,
            BottomLeft,
            Left,
            _num
        }

        public enuAnchorPoints eAnchorPoint = enuAnchorPoints.TopLeft;
        public System.Drawing.Point ptRelToAnchorPoint = new System.Drawing.Point(0, 0);
    }
}
