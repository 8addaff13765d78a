// Stand-in for a cursor of the map host's view, which is reached through COM on Windows: a
// position and the properties the view draws it with.
using System;

namespace GPSMapEdit
{
    public class HostCursor : Cursor
    {
        private HostView m_View;

        internal HostCursor(HostView _view)
        {
            m_View = _view;
            Image = -1;
            Radius = 10;
        }

        internal double Latitude { get; private set; }
        internal double Longitude { get; private set; }

        public int Id { get; set; }
        public int Image { get; set; }
        public int Radius { get; set; }
        public int ContourColor { get; set; }
        public int ArrowColor { get; set; }
        public int Heading { get; set; }
        public bool HasHeading { get; set; }
        public ArrowShape ArrowShape { get; set; }
        public bool Selected { get; set; }
        public bool Hidden { get; set; }

        internal void CopyFrom(Cursor _template)
        {
            Id = _template.Id;
            Image = _template.Image;
            Radius = _template.Radius;
            ContourColor = _template.ContourColor;
            ArrowColor = _template.ArrowColor;
            Heading = _template.Heading;
            HasHeading = _template.HasHeading;
            ArrowShape = _template.ArrowShape;
        }

        public void SetPosition(double Latitude, double Longitude)
        {
            this.Latitude = Latitude;
            this.Longitude = Longitude;
        }

        /// <summary>
        /// Takes this cursor off its view.
        /// </summary>
        public void Delete()
        {
            m_View.RemoveCursor(this);
        }

        // Members the program never calls
        public void SetLabelAlignment(int x0, int y0, int lAlignMask) { throw new NotSupportedException(); }
        public void LoadImageFromFile(string strFileName, int x0, int y0) { throw new NotSupportedException(); }
        public void UnloadImage() { throw new NotSupportedException(); }
        public object get_Tag() { throw new NotSupportedException(); }
        public void set_Tag(ref object ret) { throw new NotSupportedException(); }
        public int _GetPrivatePtr() { throw new NotSupportedException(); }
    }
}
