using System;
using System.IO;
using System.Text;
using HostView = GPSMapEdit.HostView;
using HostCursor = GPSMapEdit.HostCursor;
using SpeedCamEdit;
using Xunit;

namespace SpeedCamEdit.Tests
{
    /// <summary>
    /// Start, the file jobs and the camera-line reader, through the main window.
    /// </summary>
    public class FileTests
    {
        [Fact]
        public void Start_connects_the_view_and_opens_a_file_with_one_cursor_per_accepted_line()
        {
            FormMain form = Ui.Start();
            try
            {
                Assert.True(form.IsOK());
                Assert.False(Ui.Item(form, "menuFileSaveAs").Enabled);

                form.FileOpen(Ui.WriteFile("1,37.5,55.5,1,60,0,0", "2,30.25,59.75,101,40,1,90"), false);
                Ui.Pump();

                Assert.Equal(2, Document.Current.Items());
                HostView view = Ui.View(form);
                for (int i = 0; i < 2; i++)
                {
                    SpeedCam sc = Document.Current.Item(i);
                    HostCursor c = (HostCursor)view.FindCursorByID(FormMain.Idx2CursorId(i));
                    Assert.Equal(sc.y, c.Latitude);
                    Assert.Equal(sc.x, c.Longitude);
                    int x = 0, y = 0;
                    view.ConvertPosition2View(sc.y, sc.x, ref x, ref y);
                    Assert.InRange(x, 0, view.Width);
                    Assert.InRange(y, 0, view.Height);
                }
                Assert.True(Ui.Item(form, "menuFileSaveAs").Enabled);
            }
            finally
            {
                Ui.Stop(form);
            }
        }
    }
}
