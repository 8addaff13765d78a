/*
 * Checks a camera's text line, its ordering and equality, and the way Document moves cameras
 * between documents, all without opening a window. Each test builds its cameras through Cam, which
 * sets only the index and position.
 */
using SpeedCamEdit;
using Xunit;

namespace SpeedCamEdit.Tests
{
    /// <summary>
    /// Rules that need no window: the camera line, its order and the document's array moves.
    /// </summary>
    public class RulesTests
    {
        static SpeedCam Cam(int _nIdx, double _x, double _y)
        {
            SpeedCam sc = new SpeedCam();
            sc.nIdx = _nIdx;
            sc.x = _x;
            sc.y = _y;
            return sc;
        }

        [Fact]
        public void ToString_writes_the_line_format_with_the_comment_after_a_space()
        {
            SpeedCam sc = Cam(7, 37.5, 55.25);
            sc.nType = 101;
            sc.speed = 59.9;
            sc.nDirType = 1;
            sc.nBearing = 90;
            // The expected line shows the coordinates with six decimals and a speed of 59.9
            // written as 59.
            Assert.Equal("7,37.500000,55.250000,101,59,1,90", sc.ToString());
            sc.strComment = "note";
            Assert.Equal("7,37.500000,55.250000,101,59,1,90 note", sc.ToString());
        }

        [Fact]
        public void CompareTo_orders_by_position_first_and_Equals_ignores_the_line()
        {
            SpeedCam a = Cam(9, 1, 5), b = Cam(1, 2, 0);
            // Here a.x is 1 and b.x is 2, so a sorts first even though its nIdx of 9 is larger.
            Assert.True(a.CompareTo(b) < 0);
            b.x = 1;
            // With x equal, y decides: 5 against 0 puts a after b.
            Assert.True(a.CompareTo(b) > 0);
            b.y = 5;
            Assert.True(a.CompareTo(b) > 0); // only nIdx differs now
            SpeedCam c = new SpeedCam(a);
            c.nLine = 42;
            c.strComment = "other";
            // nLine and strComment leave CompareTo at 0. A different comment makes Equals false,
            // but after the comment is copied back Equals is true while nLine is still 42.
            Assert.Equal(0, a.CompareTo(c));
            Assert.False(a.Equals(c));
            c.strComment = a.strComment;
            Assert.True(a.Equals(c));
        }

        [Fact]
        public void Split_AppendDocument_and_AppendItem_move_the_same_cameras()
        {
            Document doc = new Document();
            Assert.Equal(0, doc.AppendItem());
            Assert.Equal(1, doc.AppendItem());
            Assert.Equal(2, doc.AppendItem());
            SpeedCam last = doc.Item(2);

            Document tail = new Document();
            // Split keeps item 0 and moves items 1 and 2 into tail. Assert.Same shows that the
            // moved objects are the same instances, and AppendDocument moves them back the same
            // way.
            doc.Split(1, tail);
            Assert.Equal(1, doc.Items());
            Assert.Equal(2, tail.Items());
            Assert.Same(last, tail.Item(1));

            doc.AppendDocument(tail);
            Assert.Equal(3, doc.Items());
            Assert.Same(last, doc.Item(2));
            doc.Clear();
            Assert.True(doc.Empty());
        }
    }
}
