/*
 * Collects file, line and message rows in a three-column list and keeps a count for each severity.
 * ShouldDisplay uses those counts to tell the caller whether anything worth showing was logged.
 * Clear empties both the rows and the counts, and BeforeShow fits the column widths to the current
 * rows.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace SpeedCamEdit
{
    public partial class FormMessageLog : Form
    {
        private Dictionary<LogMsgType, int> logsByType = new Dictionary<LogMsgType, int>();

        public enum LogMsgType { MsgNotice, MsgWarning, MsgError };

        public FormMessageLog()
        {
            InitializeComponent();
            lvMessages.Columns.Add(Properties.Resources.strMLColFile, 200);
            lvMessages.Columns.Add(Properties.Resources.strMLColLine, 50);
            lvMessages.Columns.Add(Properties.Resources.strMLColMessage, 500);
            // Every severity is seeded with zero because the increments below read the key first
            // and would throw for a missing one.
            logsByType.Add(LogMsgType.MsgError, 0);
            logsByType.Add(LogMsgType.MsgWarning, 0);
            logsByType.Add(LogMsgType.MsgNotice, 0);
        }

        public bool ShouldDisplay()
        {
            // Notices alone never make the log worth showing: after a single ReportText with
            // MsgNotice the sum is 0 + 0, so this returns false.
            return logsByType[LogMsgType.MsgWarning] + logsByType[LogMsgType.MsgError] > 0;
        }

        public void Clear()
        {
            lvMessages.Items.Clear();
            logsByType[LogMsgType.MsgNotice] = logsByType[LogMsgType.MsgWarning] = logsByType[LogMsgType.MsgError] = 0;
        }

        public void ReportWarning(string _strFileName, 
                                  int _nLine, 
                                  string _strText)
        {
            ListViewItem   pItem = new ListViewItem();
            pItem.Text = _strFileName;
            pItem.SubItems.Add(_nLine.ToString());
            pItem.SubItems.Add(_strText);
            lvMessages.Items.Add(pItem);
            // A warning is always counted under MsgWarning, while ReportText counts under whatever
            // severity the caller passes.
            logsByType[LogMsgType.MsgWarning]++;
        }

        public void ReportText(string _strFileName,
                               string _strText,
                               LogMsgType msgType)
        {
            ListViewItem pItem = new ListViewItem();
            pItem.Text = _strFileName;
            // Text reports carry no line number, so the line column shows a dash.
            pItem.SubItems.Add("-");
            pItem.SubItems.Add(_strText);
            lvMessages.Items.Add(pItem);
            logsByType[msgType]++;
        }

        public void BeforeShow()
        {
            lvMessages.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
        }
    }
}
