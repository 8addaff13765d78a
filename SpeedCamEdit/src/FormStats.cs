/*
 * Builds a statistics table from the non-deleted items of Document.Current. Calculate tallies each
 * item by speed and by direction type into nested counters keyed by item type, then sums the speed
 * tallies into per-type totals. It then rebuilds the grid's columns at run time: icon, code, type
 * name, total, one per positive speed, one per direction type. Each type gets one row. The
 * counters are static and shared by every instance, so Calculate clears them before each run, and
 * AddTextColumn adds to a width estimate that Calculate uses to size the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Text;
using System.Windows.Forms;

namespace SpeedCamEdit
{
    public partial class FormStats : Form
    {
        /// <summary>
        /// Speed, then item type, then count. Each non-deleted item lands in exactly one speed
        /// bucket, so these also feed the per-type totals.
        /// </summary>
        static SortedDictionary<double, SortedDictionary<int, int>> m_statsBySpeed = new SortedDictionary<double, SortedDictionary<int, int>>();
        static SortedDictionary<int, SortedDictionary<int, int>> m_statsByDirType = new SortedDictionary<int, SortedDictionary<int, int>>();
        static SortedDictionary<int, int> m_totalsByType = new SortedDictionary<int, int>();
        static System.Resources.ResourceManager m_resourceManager = SpeedCamEdit.Properties.Resources.ResourceManager;
        static System.Globalization.CultureInfo m_culture = System.Globalization.CultureInfo.CurrentCulture;
        static int m_requiredWidth = 0;
        static System.ComponentModel.ComponentResourceManager m_resStats = new System.ComponentModel.ComponentResourceManager(typeof(FormStats));

        void UpdateDistrByType(double _fSpeed, int _nType)
        {
            if (!m_statsBySpeed.ContainsKey(_fSpeed))
            {
                m_statsBySpeed.Add(_fSpeed, new SortedDictionary<int, int>());
            }

            UpdateDistrByType(m_statsBySpeed[_fSpeed], _nType);
        }

        /// <summary>
        /// Creates the speed bucket on first use, then counts the type inside it.
        /// </summary>
        void UpdateStatsBySpeed(double _fSpeed, int _nType)
        {
            if (!m_statsBySpeed.ContainsKey(_fSpeed))
            {
                m_statsBySpeed.Add(_fSpeed, new SortedDictionary<int, int>());
            }

            UpdateDistrByType(m_statsBySpeed[_fSpeed], _nType);
        }

        void UpdateStatsByDirType(int _nDirType, int _nType)
        {
            if (!m_statsByDirType.ContainsKey(_nDirType))
            {
                m_statsByDirType.Add(_nDirType, new SortedDictionary<int, int>());
            }
            UpdateDistrByType(m_statsByDirType[_nDirType], _nType);
        }

        /// <summary>
        /// A type seen for the first time starts at 1; later sightings add one.
        /// </summary>
        void UpdateDistrByType(SortedDictionary<int, int> _distrByType, int _nType)
        {
            if (!_distrByType.ContainsKey(_nType))
            {
                _distrByType.Add(_nType, 1);
                return;
            }
 
            _distrByType[_nType] = _distrByType[_nType] + 1;
        }

        /// <summary>
        /// Inner dictionaries are cleared before the outer one, so no earlier counts survive in the
        /// static state.
        /// </summary>
        void _ClearOldData()
        {
            m_totalsByType.Clear();
            m_statsByDirType.Clear();
            foreach (SortedDictionary<int, int> distrByType in m_statsBySpeed.Values)
            {
                distrByType.Clear();
            }
            m_statsBySpeed.Clear();
        }

        public void Calculate(FormMain _formMain)
        {
            int numItems = Document.Current.Items();
            _ClearOldData();

            // Any columns from the designer or a previous run are dropped; the layout depends on
            // which speeds and direction types occur this time.
            dgvStatistics.Columns.Clear();
            dgvStatistics.Rows.Clear();

            m_requiredWidth = 0; // Calculate _requiredWidth in AddTextColumn().

            int i;
            for (i = 0; i < numItems; i++)
            {
                SpeedCam speedCam = Document.Current.Item(i);
                if (!speedCam.bDeleted)
                {
                    // Speeds that have no icon are folded into the single FormMain.SPEED_NO_ICON
                    // bucket, so they share one column.
                    double fSpeed = _formMain.IsSpeedWithIcon(speedCam.speed) ? speedCam.speed : FormMain.SPEED_NO_ICON; // Non-existing speed, icon for Unknown speed
                    UpdateStatsBySpeed(fSpeed, speedCam.nType);
                    UpdateStatsByDirType(speedCam.nDirType, speedCam.nType);
                }
            }


            // Totals are summed from the speed buckets. Because each item is counted in exactly
            // one of them, a type's total equals its count of non-deleted items.
            foreach (double speed in m_statsBySpeed.Keys)
            {
                SortedDictionary<int, int> statsByType = m_statsBySpeed[speed];
                foreach (int typ in statsByType.Keys)
                {
                    if (!m_totalsByType.ContainsKey(typ))
                    {
                        m_totalsByType.Add(typ, statsByType[typ]);
                    }
                    else
                    {
                        m_totalsByType[typ] = m_totalsByType[typ] + statsByType[typ];
                    }
                }
            }


            DataGridViewImageColumn clmnIcon = new DataGridViewImageColumn();
            clmnIcon.Width = 20;
            clmnIcon.Resizable = DataGridViewTriState.False;
            dgvStatistics.Columns.Add(clmnIcon);

            String[] columnLabels = { "Code", "TypeName", "Total" };
            foreach (String col in columnLabels)
            {
                AddTextColumn(m_resStats, col);
            }
            foreach (double speed in m_statsBySpeed.Keys)
            {
                // Only positive speed keys get a header column.
                float fSpeed = (float)speed;
                if (fSpeed > 0)
                {
                    SpeedCamTypeInfo scTypeInfo = _formMain.GetSpeedCamTypeInfo(101, fSpeed); // 101 = Speed camera, see FormMain.arrSpeedCamTypeInfos
                    AddTextColumn(m_resStats, scTypeInfo.strIconName);
                }
            }
            // Header names come from the direction type value, e.g. 2 gives "StrDirType2".
            foreach (int dirType in m_statsByDirType.Keys)
            {
                AddTextColumn(m_resStats, ("StrDirType" + dirType.ToString()));
            }

            // One row per type; SortedDictionary keys give rows in ascending type order.
            dgvStatistics.RowCount = m_totalsByType.Count;

            int rowIdx = 0;
            foreach (int typ in m_totalsByType.Keys)
            {
                String iconName = _formMain.GetIconName(typ, 60); // second parameter = Any existing speed
                int colIdx = 0;
                dgvStatistics[colIdx++, rowIdx].Value = ((Icon)m_resourceManager.GetObject(iconName)).ToBitmap(); // The icon that LoadIcon gave the view
                dgvStatistics[colIdx++, rowIdx].Value = typ;
                // Codes are zero-padded to three digits, e.g. 7 gives "strType007" as the resource
                // key, and type 0 gives "strTypeUnknown".
                String typeCode = ((typ == 0) ? "Unknown" : String.Format("{0:D3}", typ));
                dgvStatistics[colIdx++, rowIdx].Value = m_resourceManager.GetString("strType" + typeCode, m_culture);
                dgvStatistics[colIdx++, rowIdx].Value = m_totalsByType[typ];
                foreach (double speed in m_statsBySpeed.Keys)
                {
                    float fSpeed = (float)speed;
                    SortedDictionary<int, int> statsByType = m_statsBySpeed[fSpeed];
                    // A type with no items at this speed leaves its cell empty; colIdx still
                    // advances so later values stay in their columns.
                    if (statsByType.ContainsKey(typ))
                        dgvStatistics[colIdx, rowIdx].Value = m_statsBySpeed[fSpeed][typ];
                    ++colIdx;
                }
                foreach (int dirType in m_statsByDirType.Keys)
                {
                    SortedDictionary<int, int> statsByDirType = m_statsByDirType[dirType];
                    if (statsByDirType.ContainsKey(typ))
                        dgvStatistics[colIdx, rowIdx].Value = m_statsByDirType[dirType][typ];
                    ++colIdx;
                }
                dgvStatistics.Rows[rowIdx].Resizable = DataGridViewTriState.False;
                ++rowIdx;
            }
            // The form only grows to fit the estimate and never shrinks below its current width.
            Width = Math.Max(Width, m_requiredWidth);
            dgvStatistics.DisplayedRowCount(true);
            // One extra row height for the header, plus 35 px; e.g. 3 rows of 22 px give 123.
            Height = (dgvStatistics.Rows.Count + 1) * dgvStatistics.RowTemplate.Height + 35;
        }

        /// <summary>
        /// Shows the dialog modally, owned by the main form.
        /// </summary>
        public void ShowDialog(FormMain _formMain)
        {
            base.ShowDialog(_formMain);
        }


        /// <summary>
        /// Adds a sortable, filling text column. Resources under the name "clmn" plus the header
        /// can override its properties, and each call adds the column's share to m_requiredWidth.
        /// </summary>
        void AddTextColumn(System.ComponentModel.ComponentResourceManager _resources, string _strColumnHeader)
        {
            DataGridViewTextBoxColumn clmn = new DataGridViewTextBoxColumn();

            clmn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            clmn.FillWeight = 100;
            clmn.SortMode = DataGridViewColumnSortMode.Automatic;

            clmn.HeaderText = _strColumnHeader;
            clmn.Name = "clmn" + _strColumnHeader;
            dgvStatistics.Columns.Add(clmn);
            // Applied after HeaderText is set, so a resource header for this column name replaces
            // the default, and the width estimate below uses the result.
            _resources.ApplyResources(clmn, clmn.Name);

            // Estimates width as header length times the rounded font size plus 20 px; e.g.
            // "Total" at 8.25 pt gives 5 * 8 + 20 = 60.
            m_requiredWidth += clmn.HeaderText.Length * (int)(dgvStatistics.DefaultCellStyle.Font.SizeInPoints + 0.5) + 20;

            clmn.HeaderCell.Style.WrapMode = DataGridViewTriState.False;
        }

        /// <summary>
        /// Cells do not wrap, and alternate rows are tinted so wide rows are easier to follow.
        /// </summary>
        public FormStats()
        {
            InitializeComponent();
            dgvStatistics.DefaultCellStyle.WrapMode = DataGridViewTriState.False;
            dgvStatistics.AlternatingRowsDefaultCellStyle.BackColor = Color.AliceBlue;
        }
    }
}
