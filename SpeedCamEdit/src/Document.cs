/*
 * Holds speed cameras in a plain array that is replaced, not grown, whenever items are appended or
 * split off; a null array counts as empty. A static Current instance and a static modified flag
 * are shared by the whole program, while other instances act as scratch documents merged into or
 * split from it. Duplicate removal and rectangle selection turn item indices into cursor ids and
 * hand the chosen cursors to the main form or to ActionDelete.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using GPSMapEdit;
using SpeedCamEdit;

namespace SpeedCamEdit
{
    public class Document
    {
        public static Document Current = new Document();
        public static bool bModified = false;

        protected SpeedCam[] m_Items;

        public int Items()
        {
            return m_Items == null ? 0 : m_Items.Length;
        }
        public bool Empty()
        {
            return m_Items == null || m_Items.Length == 0;
        }
        public SpeedCam Item(int _nIdx)
        {
            return m_Items[_nIdx];
        }
        public void SetItem(int _nIdx, SpeedCam _sc)
        {
            m_Items[_nIdx] = _sc;
        }
        public void SetItems(SpeedCam[] _newItems)
        {
            // The caller's array is stored as is, not copied, so later changes to it show up here.
            m_Items = _newItems;
        }
        public void Clear()
        {
            // Drops the list. Only the current document resets the shared modified flag, so clearing
            // a scratch document (a file being read, a split-off tail) keeps unsaved edits marked.
            m_Items = null;
            if (this == Current)
                bModified = false;
        }
        public void CreateItems(int _nCount)
        {
            m_Items = new SpeedCam[_nCount];
            for( int i = 0; i < _nCount; i++ )
                m_Items[i] = new SpeedCam();
        }
        public int AppendItem()
        {
            // Copies into an array one longer and returns the new item's index: with 3 items the
            // new one sits at index 3.
            int nOldCount = Items();
            SpeedCam[] newItems = new SpeedCam[nOldCount + 1];
            for (int i = 0;  i < nOldCount;  i++)
                newItems[i] = m_Items[i];
            newItems[nOldCount] = new SpeedCam();
            m_Items = newItems;
            return nOldCount;
        }
        public void AppendDocument(Document _doc)
        {
            int nOldCount = Items();
            int nNewCount = nOldCount + _doc.Items();
            SpeedCam[] newItems = new SpeedCam[nNewCount];
            for (int i = 0; i < nOldCount; i++)
                newItems[i] = m_Items[i];
            for (int i = nOldCount; i < nNewCount; i++)
                newItems[i] = _doc.Item(i - nOldCount);
            m_Items = newItems;
        }
        public void Split(int _nItemsToLeave, Document _doc)
        {
            // _nItemsToLeave must lie between 0 and Items(). With 5 items and 2 to leave, this
            // document keeps items 0 and 1, and _doc receives items 2 to 4 as its indices 0 to 2.
            int nOldCount = Items();
            SpeedCam[] newItems = new SpeedCam[_nItemsToLeave];
            for (int i = 0; i < _nItemsToLeave; i++)
                newItems[i] = m_Items[i];
            if (_doc != null)
            {
                _doc.Clear();
                _doc.CreateItems(nOldCount - _nItemsToLeave);
                for (int i = _nItemsToLeave; i < nOldCount; i++)
                    _doc.SetItem(i - _nItemsToLeave, m_Items[i]);
            }
            m_Items = newItems;
        }
        public void RemoveDuplicates()
        {
            int nCount = Items();

            // Duplicates are decided by SpeedCam's ordering in the sorted dictionary. The first
            // undeleted occurrence is kept, and each later equal one is marked for removal.
            SortedDictionary<SpeedCam, int> dictUniqueCams = new SortedDictionary<SpeedCam, int>();
            List<int> lstDeletedIdx = new List<int>();

            for (int i = 0; i < nCount; i++)
                if (!m_Items[i].bDeleted)
                {
                    if (dictUniqueCams.ContainsKey(m_Items[i]))
                        lstDeletedIdx.Add(i);
                    else
                        dictUniqueCams.Add(m_Items[i], i);
                }

            Dictionary<int, GPSMapEdit.ICursor> dictSelectedCursors = new Dictionary<int, GPSMapEdit.ICursor>();
            foreach (int nIdx in lstDeletedIdx)
            {
                int nId = FormMain.Idx2CursorId(nIdx);
                ICursor cur = null;
                FormMain.Current.GetCursor(nId, ref cur);
                // Missing or hidden cursors are left out, so those duplicates stay in the
                // document.
                if (cur != null && !cur.Hidden)
                    dictSelectedCursors.Add(cur.Id, cur);
            }

            // All marked duplicates go to ActionDelete in a single call.
            ActionDelete.Execute(dictSelectedCursors);
        }
        /// <summary>
        /// Bounds are inclusive and need fLat1 &lt;= fLat2 and fLong1 &lt;= fLong2, or nothing
        /// matches. y is compared with latitude and x with longitude; deleted cameras are skipped.
        /// </summary>
        public void SelectItemsInRectangle(double fLat1, double fLong1, double fLat2, double fLong2)
        {
            Dictionary<int, GPSMapEdit.ICursor> dictSelectedCursors = new Dictionary<int, GPSMapEdit.ICursor>();
            int nCount = Items();

            for (int i = 0; i < nCount; i++)
                if (!m_Items[i].bDeleted && (m_Items[i].y >= fLat1) && (m_Items[i].y <= fLat2) && (m_Items[i].x >= fLong1) && (m_Items[i].x <= fLong2))
                {
                    int nId = FormMain.Idx2CursorId(i);
                    ICursor cur = null;
                    FormMain.Current.GetCursor(nId, ref cur);
                    dictSelectedCursors.Add(cur.Id, cur);
                }

            // An empty dictionary is passed when nothing lies inside the rectangle.
            FormMain.Current.SelectCursors(dictSelectedCursors);
        }
    }
}
