// Stand-in for the map host's view, which is reached through COM on Windows. A WinForms control
// with a plain linear projection (a centre and degrees per pixel): it draws cursors, their
// selection, the selection rectangle and grid lines, sends mouse events to the view sink and
// lets the drag and zoom tools act where the sink leaves them. Calls from other threads are
// marshalled to the control's thread.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

namespace GPSMapEdit
{
    public class HostView : Control, View
    {
        private double m_fCenterLat = 0;
        private double m_fCenterLon = 0;
        private double m_fScale = 0.5; // degrees per pixel
        private List<HostCursor> m_Cursors = new List<HostCursor>();
        private List<Icon> m_Images = new List<Icon>();
        private IViewEventsSink m_pSink;
        private RectangleF m_rcSelection = RectangleF.Empty; // x = longitude, y = latitude
        private bool m_bDragging;
        private Point m_ptDrag;

        public HostView()
        {
            DoubleBuffered = true;
            BackColor = Color.White;
            SetStyle(ControlStyles.Selectable, false);
            SetDefaultViewerSettings();
        }

        /// <summary>
        /// Name of the background map file read by the application; drawn while vector map objects
        /// are shown.
        /// </summary>
        internal string MapName { get; set; }

        public int hWnd
        {
            get { return Handle.ToInt32(); }
        }

        public Tool Tool { get; set; }
        public int MaptipOptions { get; set; }
        public bool AutoReturnFocusToParent { get; set; }
        public bool ShowGoogleMaps { get; set; }
        public bool ShowVectorMapObjects { get; set; }
        public bool ShowAttachments { get; set; }
        public bool ShowGridLines { get; set; }

        public void SetDefaultViewerSettings()
        {
            MaptipOptions = 0;
            ShowGoogleMaps = false;
            ShowVectorMapObjects = true;
            ShowAttachments = true;
            ShowGridLines = false;
        }

        public void _Advise(IViewEventsSink pSink)
        {
            m_pSink = pSink;
        }

        private bool Marshalled(Action _action)
        {
            if (!InvokeRequired)
            {
                return false;
            }
            Invoke(_action);
            return true;
        }

        // Projection
        public void ConvertPosition2View(double Latitude, double Longitude, ref int x, ref int y)
        {
            x = (int)Math.Round(Width / 2.0 + (Longitude - m_fCenterLon) / m_fScale);
            y = (int)Math.Round(Height / 2.0 - (Latitude - m_fCenterLat) / m_fScale);
        }

        public void ConvertView2Position(int x, int y, ref double Latitude, ref double Longitude)
        {
            Longitude = m_fCenterLon + (x - Width / 2.0) * m_fScale;
            Latitude = m_fCenterLat - (y - Height / 2.0) * m_fScale;
        }

        private Point ToView(double _lat, double _lon)
        {
            int x = 0, y = 0;
            ConvertPosition2View(_lat, _lon, ref x, ref y);
            return new Point(x, y);
        }

        public void ZoomIn()
        {
            SetScale(m_fScale / 2);
        }

        public void ZoomOut()
        {
            SetScale(m_fScale * 2);
        }

        private void SetScale(double _fScale)
        {
            if (Marshalled(() => SetScale(_fScale)))
            {
                return;
            }
            m_fScale = _fScale;
            if (m_pSink != null)
            {
                m_pSink.OnScaleChange(m_fScale);
            }
            Invalidate();
        }

        /// <summary>
        /// Moves the map by the given parts of the window; positive parts move towards east and
        /// south.
        /// </summary>
        public void Scroll(double XPartOfWindow, double YPartOfWindow, bool bEndScroll)
        {
            if (Marshalled(() => Scroll(XPartOfWindow, YPartOfWindow, bEndScroll)))
            {
                return;
            }
            SetPosition(m_fCenterLat - YPartOfWindow * Height * m_fScale, m_fCenterLon + XPartOfWindow * Width * m_fScale);
        }

        public void SetPosition(double Latitude, double Longitude)
        {
            m_fCenterLat = Latitude;
            m_fCenterLon = Longitude;
            if (m_pSink != null)
            {
                m_pSink.OnPositionChange(Latitude, Longitude);
            }
            Invalidate();
        }

        /// <summary>
        /// Fits the view to the visible cursors, with a margin; with no visible cursor the view is
        /// left as it is.
        /// </summary>
        public void ExtendMapBoundRectToCursorsAndPaths()
        {
            double minLat = double.MaxValue, maxLat = double.MinValue, minLon = double.MaxValue, maxLon = double.MinValue;
            foreach (HostCursor c in m_Cursors)
            {
                if (!c.Hidden)
                {
                    minLat = Math.Min(minLat, c.Latitude);
                    maxLat = Math.Max(maxLat, c.Latitude);
                    minLon = Math.Min(minLon, c.Longitude);
                    maxLon = Math.Max(maxLon, c.Longitude);
                }
            }
            if (minLat > maxLat)
            {
                return;
            }
            double fScale = Math.Max((maxLon - minLon) / Math.Max(Width - 40, 1), (maxLat - minLat) / Math.Max(Height - 40, 1));
            if (fScale > 0)
            {
                m_fScale = fScale;
            }
            SetPosition((minLat + maxLat) / 2, (minLon + maxLon) / 2);
        }

        public new void Move(int lLeftInPixels, int lTopInPixels, int lWidthInPixels, int lHeightInPixels)
        {
            SetBounds(lLeftInPixels, lTopInPixels, lWidthInPixels, lHeightInPixels);
        }

        /// <summary>
        /// WinForms Control.Refresh invalidates the control and its children and repaints them at
        /// once; this override only queues an invalidation through Redraw, marshalled to the
        /// control's thread, so painting waits for the message loop.
        /// </summary>
        public override void Refresh()
        {
            Redraw();
        }

        public void Redraw()
        {
            if (Marshalled(Redraw))
            {
                return;
            }
            Invalidate();
        }

        // Images
        public int LoadImageFromData(ref object Data)
        {
            m_Images.Add(new Icon(new MemoryStream((byte[])Data)));
            return m_Images.Count - 1;
        }

        // Cursors
        public Cursor AddCursor()
        {
            HostCursor c = new HostCursor(this);
            m_Cursors.Add(c);
            return c;
        }

        internal void RemoveCursor(HostCursor _c)
        {
            m_Cursors.Remove(_c);
        }

        /// <summary>
        /// Points hold, per cursor, latitude, longitude and one value for each option bit set, in
        /// the order of AddCursorsOptions. With acoAutoIncrementIds the ids run from the template's
        /// Id + 1; the other properties come from the template.
        /// </summary>
        public ICursors AddCursors(Cursor Template, ref object Points, int lOptions, string strLabels, string strLabelsDelimiter)
        {
            double[] points = (double[])Points;
            int nValues = 2;
            for (int bit = (int)AddCursorsOptions.acoProvideId; bit <= (int)AddCursorsOptions.acoProvideImage; bit <<= 1)
            {
                if ((lOptions & bit) != 0)
                {
                    nValues++;
                }
            }
            for (int i = 0, p = 0; p + nValues <= points.Length; i++)
            {
                HostCursor c = (HostCursor)AddCursor();
                c.CopyFrom(Template);
                c.SetPosition(points[p++], points[p++]);
                if ((lOptions & (int)AddCursorsOptions.acoAutoIncrementIds) != 0)
                {
                    c.Id = Template.Id + 1 + i;
                }
                for (int bit = (int)AddCursorsOptions.acoProvideId; bit <= (int)AddCursorsOptions.acoProvideImage; bit <<= 1)
                {
                    if ((lOptions & bit) == 0)
                    {
                        continue;
                    }
                    int nValue = (int)points[p++];
                    switch ((AddCursorsOptions)bit)
                    {
                        case AddCursorsOptions.acoProvideId: c.Id = nValue; break;
                        case AddCursorsOptions.acoProvideHeading: c.Heading = nValue; c.HasHeading = true; break;
                        case AddCursorsOptions.acoProvideRadius: c.Radius = nValue; break;
                        case AddCursorsOptions.acoProvideArrowColor: c.ArrowColor = nValue; break;
                        case AddCursorsOptions.acoProvideArrowShape: c.ArrowShape = (ArrowShape)nValue; break;
                        case AddCursorsOptions.acoProvideContourColor: c.ContourColor = nValue; break;
                        case AddCursorsOptions.acoProvideImage: c.Image = nValue; break;
                    }
                }
            }
            Redraw();
            return new HostCursors();
        }

        public Cursor FindCursorByID(int lID)
        {
            return m_Cursors.Find(c => c.Id == lID);
        }

        public void ShowCursors(int lIDFrom, int lIDTo, bool bShow)
        {
            foreach (HostCursor c in m_Cursors)
            {
                if (lIDFrom <= c.Id && c.Id <= lIDTo)
                {
                    c.Hidden = !bShow;
                }
            }
        }

        public void DeleteCursors(int lIDFrom, int lIDTo)
        {
            m_Cursors.RemoveAll(c => lIDFrom <= c.Id && c.Id <= lIDTo);
        }

        public void DeleteAllCursors()
        {
            m_Cursors.Clear();
        }

        public void SelectCursors(ref object Ids, bool bSelect)
        {
            foreach (int id in (int[])Ids)
            {
                Cursor c = FindCursorByID(id);
                if (c != null)
                {
                    c.Selected = bSelect;
                }
            }
            Redraw();
        }

        public void SetSelectionRect(double Latitude1, double Longitude1, double Latitude2, double Longitude2)
        {
            m_rcSelection = RectangleF.FromLTRB((float)Math.Min(Longitude1, Longitude2), (float)Math.Min(Latitude1, Latitude2),
                (float)Math.Max(Longitude1, Longitude2), (float)Math.Max(Latitude1, Latitude2));
        }

        public void RemoveSelectionRect()
        {
            m_rcSelection = RectangleF.Empty;
        }

        /// <summary>
        /// The topmost visible cursor whose image or circle holds the point, or null.
        /// </summary>
        private HostCursor CursorAt(Point _pt)
        {
            for (int i = m_Cursors.Count - 1; i >= 0; i--)
            {
                HostCursor c = m_Cursors[i];
                Point p = ToView(c.Latitude, c.Longitude);
                int r = Math.Max(c.Radius, 8);
                if (!c.Hidden && Math.Abs(p.X - _pt.X) <= r && Math.Abs(p.Y - _pt.Y) <= r)
                {
                    return c;
                }
            }
            return null;
        }

        // Painting
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            if (ShowGridLines)
            {
                DrawGrid(g);
            }
            if (ShowVectorMapObjects && MapName != null)
            {
                g.DrawString(MapName, Font, Brushes.Gray, 4, 4);
            }
            foreach (HostCursor c in m_Cursors)
            {
                if (!c.Hidden)
                {
                    DrawCursor(g, c);
                }
            }
            if (!m_rcSelection.IsEmpty)
            {
                Point p1 = ToView(m_rcSelection.Bottom, m_rcSelection.Left);
                Point p2 = ToView(m_rcSelection.Top, m_rcSelection.Right);
                using (Pen pen = new Pen(Color.Blue) { DashStyle = DashStyle.Dash })
                {
                    g.DrawRectangle(pen, Rectangle.FromLTRB(p1.X, p1.Y, p2.X, p2.Y));
                }
            }
        }

        /// <summary>
        /// Lines at a round number of degrees, at least 50 pixels apart.
        /// </summary>
        private void DrawGrid(Graphics _g)
        {
            double fStep = Math.Pow(10, Math.Ceiling(Math.Log10(m_fScale * 50)));
            double lat1 = 0, lon1 = 0, lat2 = 0, lon2 = 0;
            ConvertView2Position(0, Height, ref lat1, ref lon1);
            ConvertView2Position(Width, 0, ref lat2, ref lon2);
            for (double lon = Math.Ceiling(lon1 / fStep) * fStep; lon <= lon2; lon += fStep)
            {
                int x = ToView(0, lon).X;
                _g.DrawLine(Pens.LightGray, x, 0, x, Height);
            }
            for (double lat = Math.Ceiling(lat1 / fStep) * fStep; lat <= lat2; lat += fStep)
            {
                int y = ToView(lat, 0).Y;
                _g.DrawLine(Pens.LightGray, 0, y, Width, y);
            }
        }

        private void DrawCursor(Graphics _g, HostCursor _c)
        {
            Point p = ToView(_c.Latitude, _c.Longitude);
            int r = _c.Radius;
            if (_c.Image >= 0 && _c.Image < m_Images.Count)
            {
                Icon icon = m_Images[_c.Image];
                _g.DrawIcon(icon, p.X - icon.Width / 2, p.Y - icon.Height / 2);
            }
            using (Pen pen = new Pen(ColorTranslator.FromWin32(_c.ContourColor), 2))
            {
                _g.DrawEllipse(pen, p.X - r, p.Y - r, 2 * r, 2 * r);
            }
            if (_c.HasHeading)
            {
                double a = _c.Heading * Math.PI / 180;
                PointF dir = new PointF((float)Math.Sin(a), (float)-Math.Cos(a));
                using (Pen pen = new Pen(ColorTranslator.FromWin32(_c.ArrowColor), 2))
                {
                    DrawArrow(_g, pen, p, dir, r, _c.ArrowShape != ArrowShape.asOuterNo);
                    if (_c.ArrowShape == ArrowShape.asOuterTriangle2Dir)
                    {
                        DrawArrow(_g, pen, p, new PointF(-dir.X, -dir.Y), r, true);
                    }
                }
            }
            if (_c.Selected)
            {
                _g.DrawRectangle(Pens.Red, p.X - r - 3, p.Y - r - 3, 2 * r + 6, 2 * r + 6);
            }
        }

        /// <summary>
        /// A line from the centre to the circle; an outer arrow adds a triangle beyond it.
        /// </summary>
        private void DrawArrow(Graphics _g, Pen _pen, Point _p, PointF _dir, int _r, bool _bOuter)
        {
            PointF tip = new PointF(_p.X + _dir.X * _r, _p.Y + _dir.Y * _r);
            _g.DrawLine(_pen, _p, tip);
            if (_bOuter)
            {
                PointF end = new PointF(tip.X + _dir.X * 8, tip.Y + _dir.Y * 8);
                PointF side = new PointF(-_dir.Y * 4, _dir.X * 4);
                _g.FillPolygon(new SolidBrush(_pen.Color), new PointF[] {
                    end, new PointF(tip.X + side.X, tip.Y + side.Y), new PointF(tip.X - side.X, tip.Y - side.Y) });
            }
        }

        // Mouse: the sink comes first; where it returns false, the tool acts.
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (AutoReturnFocusToParent && Parent != null)
            {
                Parent.Focus();
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            double lat = 0, lon = 0;
            ConvertView2Position(e.X, e.Y, ref lat, ref lon);
            HostCursor c = CursorAt(e.Location);
            if (m_pSink == null)
            {
                return;
            }
            if (e.Button == MouseButtons.Right)
            {
                m_pSink.OnRightDown(lat, lon, c);
            }
            else if (e.Button == MouseButtons.Left && e.Clicks == 2)
            {
                // the double click goes on when the button is up: OnMouseDoubleClick
            }
            else if (e.Button == MouseButtons.Left && !m_pSink.OnLeftDown(lat, lon, c))
            {
                if (Tool == Tool.toolDragMap)
                {
                    m_bDragging = true;
                    m_ptDrag = e.Location;
                }
                else if (Tool == Tool.toolZoom)
                {
                    m_fCenterLat = lat;
                    m_fCenterLon = lon;
                    ZoomIn();
                }
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (m_pSink != null && e.Button == MouseButtons.Left)
            {
                double lat = 0, lon = 0;
                ConvertView2Position(e.X, e.Y, ref lat, ref lon);
                m_pSink.OnDoubleClick(lat, lon, CursorAt(e.Location));
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (m_bDragging)
            {
                SetPosition(m_fCenterLat + (e.Y - m_ptDrag.Y) * m_fScale, m_fCenterLon - (e.X - m_ptDrag.X) * m_fScale);
                m_ptDrag = e.Location;
            }
            else if (m_pSink != null)
            {
                double lat = 0, lon = 0;
                ConvertView2Position(e.X, e.Y, ref lat, ref lon);
                m_pSink.OnHover(lat, lon, CursorAt(e.Location));
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            m_bDragging = false;
            double lat = 0, lon = 0;
            ConvertView2Position(e.X, e.Y, ref lat, ref lon);
            HostCursor c = CursorAt(e.Location);
            if (m_pSink != null && e.Button == MouseButtons.Left)
            {
                m_pSink.OnLeftUp(lat, lon, c);
            }
            else if (m_pSink != null && e.Button == MouseButtons.Right)
            {
                m_pSink.OnRightUp(lat, lon, c);
            }
        }

        // Members the program never calls
        public void SetZoomLevelAuto() { throw new NotSupportedException(); }
        public void SetCursorLabelFont(string strFont, int lSize, bool bBold, bool bItalics) { throw new NotSupportedException(); }
        public Path AddPath() { throw new NotSupportedException(); }
        public void DeleteAllPaths() { throw new NotSupportedException(); }
        public void SetPathAreaLabelFont(string strFont, int lSize, bool bBold, bool bItalics) { throw new NotSupportedException(); }
        public int LoadImageFromFile(string strFileName) { throw new NotSupportedException(); }
        public void UnloadImage(int lImage) { throw new NotSupportedException(); }
        public void UnloadAllImages() { throw new NotSupportedException(); }
        public void ShowCursors2(ref object Ids, bool bHide) { throw new NotSupportedException(); }
    }

    /// <summary>
    /// Stand-in for the set of cursors AddCursors returns; the program reads nothing from it.
    /// </summary>
    public class HostCursors : ICursors
    {
    }
}
