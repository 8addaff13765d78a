/*
 * Runs the main editor window: it embeds a GPSMapEdit map view, loads a comma-separated
 * speed-camera file into Document.Current and shows each accepted record as a map cursor whose id
 * is the record index plus one. Mouse and key input on the view becomes selection, rectangle
 * selection, dragging, copy/paste and property editing. Each change goes through the Action
 * classes and UndoRedoStack, and the file is written back in the same format. The constructor must
 * connect the view before the icons are loaded and the type tables are built, because the icon
 * indexes come from the view. Callbacks from the GPSMapEdit objects are passed to the UI thread
 * with Invoke, and several view calls run on short-lived threads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace SpeedCamEdit
{
    /// <summary>
    /// Implements the three GPSMapEdit sink interfaces so the application, the view and the status
    /// bar can call back into this form; the constructor registers them with _Advise and ExitGME
    /// removes them again.
    /// </summary>
    public class FormMain : Form, GPSMapEdit.IApplicationEventsSink, GPSMapEdit.IViewEventsSink, GPSMapEdit.IStatusEventsSink
    {
        // *** DEFINITIONS ***
        public static SpeedCamTypeInfo[] arrSpeedCamTypeInfos = new SpeedCamTypeInfo[]
        {
            new SpeedCamTypeInfo(0, -1, "Unknown"),
            new SpeedCamTypeInfo(1, -1, "SpeedCam"),
            new SpeedCamTypeInfo(2, -1, "SpeedCam2"),
            new SpeedCamTypeInfo(3, -1, "SpeedCam3"),
            new SpeedCamTypeInfo(4, -1, "SpeedCam4"),
            new SpeedCamTypeInfo(5, -1, "SpeedCam5"),
            new SpeedCamTypeInfo(101, 5, "Speed5"),
            new SpeedCamTypeInfo(101, 20, "Speed20"),
            new SpeedCamTypeInfo(101, 30, "Speed30"),
            new SpeedCamTypeInfo(101, 40, "Speed40"),
            new SpeedCamTypeInfo(101, 50, "Speed50"),
            new SpeedCamTypeInfo(101, 60, "Speed60"),
            new SpeedCamTypeInfo(101, 70, "Speed70"),
            new SpeedCamTypeInfo(101, 80, "Speed80"),
            new SpeedCamTypeInfo(101, 90, "Speed90"),
            new SpeedCamTypeInfo(101, 100, "Speed100"),
            new SpeedCamTypeInfo(101, 110, "Speed110"),
            new SpeedCamTypeInfo(102, -1, "Warn102"),
            new SpeedCamTypeInfo(103, -1, "Warn103"),
            new SpeedCamTypeInfo(104, -1, "Warn104"),
            new SpeedCamTypeInfo(105, -1, "Warn105"),
            new SpeedCamTypeInfo(106, -1, "Warn106")
        };
        /// <summary>
        /// Sentinel speed for type 101 entries whose speed has no icon of its own:
        /// GetSpeedCamTypeInfo turns such speeds into this value so the lookup finds the
        /// "SpeedNoIcon" entry, e.g. type 101 at speed 65 becomes 1000 and matches that entry.
        /// </summary>
        public const double SPEED_NO_ICON = 1000.0;
        /// <summary>
        /// Keyed and ordered by SpeedCamTypeInfo itself; GetSpeedCamTypeInfo searches it with a new
        /// probe object that carries only a type, a speed and an empty name.
        /// </summary>
        public SortedList<SpeedCamTypeInfo, SpeedCamTypeInfo> m_lstSpeedCamTypeInfos = new SortedList<SpeedCamTypeInfo, SpeedCamTypeInfo>();
        /// <summary>
        /// Keyed by the image index the view returned in LoadIcon, so it can only be filled after
        /// LoadIcons has run; Add throws if two entries get the same index.
        /// </summary>
        public SortedDictionary<int, SpeedCamTypeInfo> m_dictCamTypesByIdx = new SortedDictionary<int, SpeedCamTypeInfo>();
        /// <summary>
        /// Keyed by icon name; the "Unknown" entry is the fallback image in CreateCursor, GetIcon
        /// and GetIconName, so that row must stay in arrSpeedCamTypeInfos.
        /// </summary>
        public SortedDictionary<string, SpeedCamTypeInfo> m_dictCamTypesByName = new SortedDictionary<string, SpeedCamTypeInfo>();
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MenuStrip stripMenu;
        private System.Windows.Forms.ToolStripMenuItem menuFile;
        private System.Windows.Forms.ToolStripMenuItem menuFileOpen;
        private System.Windows.Forms.ToolStripMenuItem menuFileSaveAs;
        private System.Windows.Forms.ToolStripMenuItem menuFileSave;
        private System.Windows.Forms.ToolStripMenuItem menuFileOpenMap;
        private System.Windows.Forms.ToolStripMenuItem menuView;
        private System.Windows.Forms.ToolStripMenuItem menuHelp;
        private System.Windows.Forms.ToolStripMenuItem menuHelpAbout;
        private System.Windows.Forms.ToolStripMenuItem menuFileCloseMap;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem menuViewZoomIn;
        private System.Windows.Forms.ToolStripMenuItem menuViewZoomOut;
        private System.Windows.Forms.ToolStripMenuItem menuTools;
        private System.Windows.Forms.ToolStripMenuItem menuToolsSelect;
        private System.Windows.Forms.ToolStripMenuItem menuToolsDragMap;
        private System.Windows.Forms.ToolStripMenuItem menuToolsZoom;
        private System.Windows.Forms.ToolStrip stripToolBar;
        private System.Windows.Forms.ToolStripButton tbZoomIn;
        private System.Windows.Forms.ToolStripButton tbZoomOut;
        private System.Windows.Forms.ToolStripButton tbDrag;
        private System.Windows.Forms.ToolStripButton tbZoom;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton tbSelect;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton tbShowGoogleMaps;
        private System.Windows.Forms.ToolStripMenuItem menuViewShowGoogleMaps;
        private System.Windows.Forms.ToolStripButton tbFileAdd;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton tbFileSave;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripButton tbFileClose;
        private System.Windows.Forms.ToolStripButton tbShowBackgroundMap;
        private System.Windows.Forms.ToolStripMenuItem menuFileClose;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem menuFileExit;
        private System.Windows.Forms.ToolStripMenuItem menuViewShowBackgroundMap;
        private System.Windows.Forms.ToolStripMenuItem menuEdit;
        private System.Windows.Forms.ToolStripMenuItem menuEditUndo;
        private System.Windows.Forms.ToolStripMenuItem menuEditRedo;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripSplitButton tbUndo;
        private System.Windows.Forms.ToolStripSplitButton tbRedo;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem menuStatistics;
        private System.Windows.Forms.ToolStripMenuItem menuFileAdd;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripMenuItem menuEditDelete;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
        private System.Windows.Forms.ToolStripMenuItem menuViewRefresh;
        private System.Windows.Forms.ToolStripMenuItem menuEditPaste;
        private System.Windows.Forms.ToolStripMenuItem menuEditCut;
        private System.Windows.Forms.ToolStripMenuItem menuEditCopy;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
        private System.Windows.Forms.ToolStripMenuItem menuFileMessageLog;
        private System.Windows.Forms.StatusStrip stripStatus;
        private System.Windows.Forms.ToolStripStatusLabel tsStatus;
        private System.Windows.Forms.ToolStripProgressBar tsProgress;
        private System.Windows.Forms.ToolStripButton tbEditPaste;
        private System.Windows.Forms.ToolStripButton tbEditDelete;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
        private System.Windows.Forms.ToolStripButton tbEditCut;
        private System.Windows.Forms.ToolStripButton tbEditCopy;
        private System.Windows.Forms.ToolStripMenuItem menuRemoveDuplicates;
        private System.Windows.Forms.ToolStripMenuItem menuViewShowGrid;

        /// <summary>
        /// // Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.stripMenu = new System.Windows.Forms.MenuStrip();
            this.menuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.menuFileOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.menuFileAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.menuFileSave = new System.Windows.Forms.ToolStripMenuItem();
            this.menuFileSaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.menuFileClose = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.menuFileMessageLog = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuFileOpenMap = new System.Windows.Forms.ToolStripMenuItem();
            this.menuFileCloseMap = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.menuFileExit = new System.Windows.Forms.ToolStripMenuItem();
            this.menuEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.menuEditUndo = new System.Windows.Forms.ToolStripMenuItem();
            this.menuEditRedo = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.menuEditCut = new System.Windows.Forms.ToolStripMenuItem();
            this.menuEditCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.menuEditPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.menuEditDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.menuView = new System.Windows.Forms.ToolStripMenuItem();
            this.menuViewZoomIn = new System.Windows.Forms.ToolStripMenuItem();
            this.menuViewZoomOut = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.menuViewShowBackgroundMap = new System.Windows.Forms.ToolStripMenuItem();
            this.menuViewShowGoogleMaps = new System.Windows.Forms.ToolStripMenuItem();
            this.menuViewShowGrid = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.menuViewRefresh = new System.Windows.Forms.ToolStripMenuItem();
            this.menuTools = new System.Windows.Forms.ToolStripMenuItem();
            this.menuToolsDragMap = new System.Windows.Forms.ToolStripMenuItem();
            this.menuToolsZoom = new System.Windows.Forms.ToolStripMenuItem();
            this.menuToolsSelect = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.menuStatistics = new System.Windows.Forms.ToolStripMenuItem();
            this.menuRemoveDuplicates = new System.Windows.Forms.ToolStripMenuItem();
            this.menuHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.menuHelpAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.stripToolBar = new System.Windows.Forms.ToolStrip();
            this.tbFileAdd = new System.Windows.Forms.ToolStripButton();
            this.tbFileSave = new System.Windows.Forms.ToolStripButton();
            this.tbFileClose = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tbEditCut = new System.Windows.Forms.ToolStripButton();
            this.tbEditCopy = new System.Windows.Forms.ToolStripButton();
            this.tbEditPaste = new System.Windows.Forms.ToolStripButton();
            this.tbEditDelete = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            this.tbZoomIn = new System.Windows.Forms.ToolStripButton();
            this.tbZoomOut = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tbDrag = new System.Windows.Forms.ToolStripButton();
            this.tbZoom = new System.Windows.Forms.ToolStripButton();
            this.tbSelect = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tbShowBackgroundMap = new System.Windows.Forms.ToolStripButton();
            this.tbShowGoogleMaps = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.tbUndo = new System.Windows.Forms.ToolStripSplitButton();
            this.tbRedo = new System.Windows.Forms.ToolStripSplitButton();
            this.stripStatus = new System.Windows.Forms.StatusStrip();
            this.tsStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsProgress = new System.Windows.Forms.ToolStripProgressBar();
            this.stripMenu.SuspendLayout();
            this.stripToolBar.SuspendLayout();
            this.stripStatus.SuspendLayout();
            this.SuspendLayout();
            // 
            // stripMenu
            // 
            this.stripMenu.GripMargin = new System.Windows.Forms.Padding(2);
            this.stripMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuFile,
            this.menuEdit,
            this.menuView,
            this.menuTools,
            this.menuHelp});
            resources.ApplyResources(this.stripMenu, "stripMenu");
            this.stripMenu.Name = "stripMenu";
            // 
            // menuFile
            // 
            this.menuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuFileOpen,
            this.menuFileAdd,
            this.menuFileSave,
            this.menuFileSaveAs,
            this.menuFileClose,
            this.toolStripSeparator11,
            this.menuFileMessageLog,
            this.toolStripSeparator1,
            this.menuFileOpenMap,
            this.menuFileCloseMap,
            this.toolStripSeparator6,
            this.menuFileExit});
            this.menuFile.Name = "menuFile";
            resources.ApplyResources(this.menuFile, "menuFile");
            // 
            // menuFileOpen
            // 
            this.menuFileOpen.Name = "menuFileOpen";
            resources.ApplyResources(this.menuFileOpen, "menuFileOpen");
            this.menuFileOpen.Click += new System.EventHandler(this.menuFileOpen_Click);
            // 
            // menuFileAdd
            // 
            this.menuFileAdd.Image = global::SpeedCamEdit.Properties.Resources.FileAdd;
            resources.ApplyResources(this.menuFileAdd, "menuFileAdd");
            this.menuFileAdd.Name = "menuFileAdd";
            this.menuFileAdd.Click += new System.EventHandler(this.menuFileAdd_Click);
            // 
            // menuFileSave
            // 
            this.menuFileSave.Image = global::SpeedCamEdit.Properties.Resources.FileSave;
            resources.ApplyResources(this.menuFileSave, "menuFileSave");
            this.menuFileSave.Name = "menuFileSave";
            this.menuFileSave.Click += new System.EventHandler(this.menuFileSave_Click);
            // 
            // menuFileSaveAs
            // 
            this.menuFileSaveAs.Name = "menuFileSaveAs";
            resources.ApplyResources(this.menuFileSaveAs, "menuFileSaveAs");
            this.menuFileSaveAs.Click += new System.EventHandler(this.menuFileSaveAs_Click);
            // 
            // menuFileClose
            // 
            this.menuFileClose.Image = global::SpeedCamEdit.Properties.Resources.FileClose;
            resources.ApplyResources(this.menuFileClose, "menuFileClose");
            this.menuFileClose.Name = "menuFileClose";
            this.menuFileClose.Click += new System.EventHandler(this.menuFileClose_Click);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            resources.ApplyResources(this.toolStripSeparator11, "toolStripSeparator11");
            // 
            // menuFileMessageLog
            // 
            this.menuFileMessageLog.Name = "menuFileMessageLog";
            resources.ApplyResources(this.menuFileMessageLog, "menuFileMessageLog");
            this.menuFileMessageLog.Click += new System.EventHandler(this.menuFileMessageLog_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // menuFileOpenMap
            // 
            this.menuFileOpenMap.Name = "menuFileOpenMap";
            resources.ApplyResources(this.menuFileOpenMap, "menuFileOpenMap");
            this.menuFileOpenMap.Click += new System.EventHandler(this.menuFileOpenMap_Click);
            // 
            // menuFileCloseMap
            // 
            this.menuFileCloseMap.Name = "menuFileCloseMap";
            resources.ApplyResources(this.menuFileCloseMap, "menuFileCloseMap");
            this.menuFileCloseMap.Click += new System.EventHandler(this.menuFileCloseMap_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            // 
            // menuFileExit
            // 
            this.menuFileExit.Name = "menuFileExit";
            resources.ApplyResources(this.menuFileExit, "menuFileExit");
            this.menuFileExit.Click += new System.EventHandler(this.menuFileExit_Click);
            // 
            // menuEdit
            // 
            this.menuEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuEditUndo,
            this.menuEditRedo,
            this.toolStripSeparator9,
            this.menuEditCut,
            this.menuEditCopy,
            this.menuEditPaste,
            this.menuEditDelete});
            this.menuEdit.Name = "menuEdit";
            resources.ApplyResources(this.menuEdit, "menuEdit");
            // 
            // menuEditUndo
            // 
            this.menuEditUndo.Image = global::SpeedCamEdit.Properties.Resources.Undo;
            resources.ApplyResources(this.menuEditUndo, "menuEditUndo");
            this.menuEditUndo.Name = "menuEditUndo";
            this.menuEditUndo.Click += new System.EventHandler(this.menuEditUndo_Click);
            // 
            // menuEditRedo
            // 
            this.menuEditRedo.Image = global::SpeedCamEdit.Properties.Resources.Redo;
            resources.ApplyResources(this.menuEditRedo, "menuEditRedo");
            this.menuEditRedo.Name = "menuEditRedo";
            this.menuEditRedo.Click += new System.EventHandler(this.menuEditRedo_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            resources.ApplyResources(this.toolStripSeparator9, "toolStripSeparator9");
            // 
            // menuEditCut
            // 
            this.menuEditCut.Image = global::SpeedCamEdit.Properties.Resources.EditCut;
            resources.ApplyResources(this.menuEditCut, "menuEditCut");
            this.menuEditCut.Name = "menuEditCut";
            this.menuEditCut.Click += new System.EventHandler(this.menuEditCut_Click);
            // 
            // menuEditCopy
            // 
            this.menuEditCopy.Image = global::SpeedCamEdit.Properties.Resources.EditCopy;
            resources.ApplyResources(this.menuEditCopy, "menuEditCopy");
            this.menuEditCopy.Name = "menuEditCopy";
            this.menuEditCopy.Click += new System.EventHandler(this.menuEditCopy_Click);
            // 
            // menuEditPaste
            // 
            this.menuEditPaste.Image = global::SpeedCamEdit.Properties.Resources.EditPaste;
            resources.ApplyResources(this.menuEditPaste, "menuEditPaste");
            this.menuEditPaste.Name = "menuEditPaste";
            this.menuEditPaste.Click += new System.EventHandler(this.menuEditPaste_Click);
            // 
            // menuEditDelete
            // 
            this.menuEditDelete.Image = global::SpeedCamEdit.Properties.Resources.EditDelete;
            resources.ApplyResources(this.menuEditDelete, "menuEditDelete");
            this.menuEditDelete.Name = "menuEditDelete";
            this.menuEditDelete.Click += new System.EventHandler(this.menuEditDelete_Click);
            // 
            // menuView
            // 
            this.menuView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuViewZoomIn,
            this.menuViewZoomOut,
            this.toolStripSeparator5,
            this.menuViewShowBackgroundMap,
            this.menuViewShowGoogleMaps,
            this.menuViewShowGrid,
            this.toolStripSeparator10,
            this.menuViewRefresh});
            this.menuView.Name = "menuView";
            resources.ApplyResources(this.menuView, "menuView");
            // 
            // menuViewZoomIn
            // 
            this.menuViewZoomIn.Image = global::SpeedCamEdit.Properties.Resources.ZoomIn;
            resources.ApplyResources(this.menuViewZoomIn, "menuViewZoomIn");
            this.menuViewZoomIn.Name = "menuViewZoomIn";
            this.menuViewZoomIn.Click += new System.EventHandler(this.menuViewZoomIn_Click);
            // 
            // menuViewZoomOut
            // 
            this.menuViewZoomOut.Image = global::SpeedCamEdit.Properties.Resources.ZoomOut;
            resources.ApplyResources(this.menuViewZoomOut, "menuViewZoomOut");
            this.menuViewZoomOut.Name = "menuViewZoomOut";
            this.menuViewZoomOut.Click += new System.EventHandler(this.menuViewZoomOut_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // menuViewShowBackgroundMap
            // 
            this.menuViewShowBackgroundMap.Image = global::SpeedCamEdit.Properties.Resources.ShowMap;
            resources.ApplyResources(this.menuViewShowBackgroundMap, "menuViewShowBackgroundMap");
            this.menuViewShowBackgroundMap.Name = "menuViewShowBackgroundMap";
            this.menuViewShowBackgroundMap.Click += new System.EventHandler(this.menuViewShowBackgroundMap_Click);
            // 
            // menuViewShowGoogleMaps
            // 
            this.menuViewShowGoogleMaps.Image = global::SpeedCamEdit.Properties.Resources.GoogleMaps;
            resources.ApplyResources(this.menuViewShowGoogleMaps, "menuViewShowGoogleMaps");
            this.menuViewShowGoogleMaps.Name = "menuViewShowGoogleMaps";
            this.menuViewShowGoogleMaps.Click += new System.EventHandler(this.menuViewShowGoogleMaps_Click);
            // 
            // menuViewShowGrid
            // 
            this.menuViewShowGrid.Image = global::SpeedCamEdit.Properties.Resources.ShowGrid;
            resources.ApplyResources(this.menuViewShowGrid, "menuViewShowGrid");
            this.menuViewShowGrid.Name = "menuViewShowGrid";
            this.menuViewShowGrid.Click += new System.EventHandler(this.menuViewShowGrid_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            resources.ApplyResources(this.toolStripSeparator10, "toolStripSeparator10");
            // 
            // menuViewRefresh
            // 
            this.menuViewRefresh.Name = "menuViewRefresh";
            resources.ApplyResources(this.menuViewRefresh, "menuViewRefresh");
            this.menuViewRefresh.Click += new System.EventHandler(this.menuViewRefresh_Click);
            // 
            // menuTools
            // 
            this.menuTools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuToolsDragMap,
            this.menuToolsZoom,
            this.menuToolsSelect,
            this.toolStripSeparator8,
            this.menuStatistics,
            this.menuRemoveDuplicates});
            this.menuTools.Name = "menuTools";
            resources.ApplyResources(this.menuTools, "menuTools");
            // 
            // menuToolsDragMap
            // 
            this.menuToolsDragMap.Image = global::SpeedCamEdit.Properties.Resources.Drag;
            resources.ApplyResources(this.menuToolsDragMap, "menuToolsDragMap");
            this.menuToolsDragMap.Name = "menuToolsDragMap";
            this.menuToolsDragMap.Click += new System.EventHandler(this.menuToolsDragMap_Click);
            // 
            // menuToolsZoom
            // 
            this.menuToolsZoom.Image = global::SpeedCamEdit.Properties.Resources.Zoom;
            resources.ApplyResources(this.menuToolsZoom, "menuToolsZoom");
            this.menuToolsZoom.Name = "menuToolsZoom";
            this.menuToolsZoom.Click += new System.EventHandler(this.menuToolsZoom_Click);
            // 
            // menuToolsSelect
            // 
            this.menuToolsSelect.Image = global::SpeedCamEdit.Properties.Resources.Select;
            resources.ApplyResources(this.menuToolsSelect, "menuToolsSelect");
            this.menuToolsSelect.Name = "menuToolsSelect";
            this.menuToolsSelect.Click += new System.EventHandler(this.menuToolsSelect_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
            // 
            // menuStatistics
            // 
            this.menuStatistics.Name = "menuStatistics";
            resources.ApplyResources(this.menuStatistics, "menuStatistics");
            this.menuStatistics.Click += new System.EventHandler(this.menuStatistics_Click);
            // 
            // menuRemoveDuplicates
            // 
            this.menuRemoveDuplicates.Name = "menuRemoveDuplicates";
            resources.ApplyResources(this.menuRemoveDuplicates, "menuRemoveDuplicates");
            this.menuRemoveDuplicates.Click += new System.EventHandler(this.menuRemoveDuplicates_Click);
            // 
            // menuHelp
            // 
            this.menuHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuHelpAbout});
            this.menuHelp.Name = "menuHelp";
            resources.ApplyResources(this.menuHelp, "menuHelp");
            // 
            // menuHelpAbout
            // 
            this.menuHelpAbout.Name = "menuHelpAbout";
            resources.ApplyResources(this.menuHelpAbout, "menuHelpAbout");
            this.menuHelpAbout.Click += new System.EventHandler(this.menuHelpAbout_Click);
            // 
            // stripToolBar
            // 
            this.stripToolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbFileAdd,
            this.tbFileSave,
            this.tbFileClose,
            this.toolStripSeparator4,
            this.tbEditCut,
            this.tbEditCopy,
            this.tbEditPaste,
            this.tbEditDelete,
            this.toolStripSeparator12,
            this.tbZoomIn,
            this.tbZoomOut,
            this.toolStripSeparator2,
            this.tbDrag,
            this.tbZoom,
            this.tbSelect,
            this.toolStripSeparator3,
            this.tbShowBackgroundMap,
            this.tbShowGoogleMaps,
            this.toolStripSeparator7,
            this.tbUndo,
            this.tbRedo});
            resources.ApplyResources(this.stripToolBar, "stripToolBar");
            this.stripToolBar.Name = "stripToolBar";
            // 
            // tbFileAdd
            // 
            this.tbFileAdd.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbFileAdd.Image = global::SpeedCamEdit.Properties.Resources.FileAdd;
            resources.ApplyResources(this.tbFileAdd, "tbFileAdd");
            this.tbFileAdd.Name = "tbFileAdd";
            this.tbFileAdd.Click += new System.EventHandler(this.tbFileAdd_Click);
            // 
            // tbFileSave
            // 
            this.tbFileSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbFileSave.Image = global::SpeedCamEdit.Properties.Resources.FileSave;
            resources.ApplyResources(this.tbFileSave, "tbFileSave");
            this.tbFileSave.Name = "tbFileSave";
            this.tbFileSave.Click += new System.EventHandler(this.tbFileSave_Click);
            // 
            // tbFileClose
            // 
            this.tbFileClose.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbFileClose.Image = global::SpeedCamEdit.Properties.Resources.FileClose;
            resources.ApplyResources(this.tbFileClose, "tbFileClose");
            this.tbFileClose.Name = "tbFileClose";
            this.tbFileClose.Click += new System.EventHandler(this.tbFileClose_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // tbEditCut
            // 
            this.tbEditCut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tbEditCut, "tbEditCut");
            this.tbEditCut.Name = "tbEditCut";
            this.tbEditCut.Click += new System.EventHandler(this.menuEditCut_Click);
            // 
            // tbEditCopy
            // 
            this.tbEditCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tbEditCopy, "tbEditCopy");
            this.tbEditCopy.Name = "tbEditCopy";
            this.tbEditCopy.Click += new System.EventHandler(this.menuEditCopy_Click);
            // 
            // tbEditPaste
            // 
            this.tbEditPaste.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tbEditPaste, "tbEditPaste");
            this.tbEditPaste.Name = "tbEditPaste";
            this.tbEditPaste.Click += new System.EventHandler(this.menuEditPaste_Click);
            // 
            // tbEditDelete
            // 
            this.tbEditDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tbEditDelete, "tbEditDelete");
            this.tbEditDelete.Name = "tbEditDelete";
            this.tbEditDelete.Click += new System.EventHandler(this.menuEditDelete_Click);
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            resources.ApplyResources(this.toolStripSeparator12, "toolStripSeparator12");
            // 
            // tbZoomIn
            // 
            this.tbZoomIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbZoomIn.Image = global::SpeedCamEdit.Properties.Resources.ZoomIn;
            resources.ApplyResources(this.tbZoomIn, "tbZoomIn");
            this.tbZoomIn.Name = "tbZoomIn";
            this.tbZoomIn.Click += new System.EventHandler(this.tbZoomIn_Click);
            // 
            // tbZoomOut
            // 
            this.tbZoomOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbZoomOut.Image = global::SpeedCamEdit.Properties.Resources.ZoomOut;
            resources.ApplyResources(this.tbZoomOut, "tbZoomOut");
            this.tbZoomOut.Name = "tbZoomOut";
            this.tbZoomOut.Click += new System.EventHandler(this.tbZoomOut_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // tbDrag
            // 
            this.tbDrag.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbDrag.Image = global::SpeedCamEdit.Properties.Resources.Drag;
            resources.ApplyResources(this.tbDrag, "tbDrag");
            this.tbDrag.Name = "tbDrag";
            this.tbDrag.Click += new System.EventHandler(this.tbDrag_Click);
            // 
            // tbZoom
            // 
            this.tbZoom.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbZoom.Image = global::SpeedCamEdit.Properties.Resources.Zoom;
            resources.ApplyResources(this.tbZoom, "tbZoom");
            this.tbZoom.Name = "tbZoom";
            this.tbZoom.Click += new System.EventHandler(this.tbZoom_Click);
            // 
            // tbSelect
            // 
            this.tbSelect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbSelect.Image = global::SpeedCamEdit.Properties.Resources.Select;
            resources.ApplyResources(this.tbSelect, "tbSelect");
            this.tbSelect.Name = "tbSelect";
            this.tbSelect.Click += new System.EventHandler(this.tbSelect_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // tbShowBackgroundMap
            // 
            this.tbShowBackgroundMap.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbShowBackgroundMap.Image = global::SpeedCamEdit.Properties.Resources.ShowMap;
            resources.ApplyResources(this.tbShowBackgroundMap, "tbShowBackgroundMap");
            this.tbShowBackgroundMap.Name = "tbShowBackgroundMap";
            this.tbShowBackgroundMap.Click += new System.EventHandler(this.tbShowBackgroundMap_Click);
            // 
            // tbShowGoogleMaps
            // 
            this.tbShowGoogleMaps.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbShowGoogleMaps.Image = global::SpeedCamEdit.Properties.Resources.GoogleMaps;
            resources.ApplyResources(this.tbShowGoogleMaps, "tbShowGoogleMaps");
            this.tbShowGoogleMaps.Name = "tbShowGoogleMaps";
            this.tbShowGoogleMaps.Click += new System.EventHandler(this.tbGoogleMaps_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
            // 
            // tbUndo
            // 
            this.tbUndo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbUndo.Image = global::SpeedCamEdit.Properties.Resources.Undo;
            resources.ApplyResources(this.tbUndo, "tbUndo");
            this.tbUndo.Name = "tbUndo";
            this.tbUndo.ButtonClick += new System.EventHandler(this.tbUndo_ButtonClick);
            this.tbUndo.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.tbUndo_DropDownItemClicked);
            // 
            // tbRedo
            // 
            this.tbRedo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbRedo.Image = global::SpeedCamEdit.Properties.Resources.Redo;
            resources.ApplyResources(this.tbRedo, "tbRedo");
            this.tbRedo.Name = "tbRedo";
            this.tbRedo.ButtonClick += new System.EventHandler(this.tbRedo_ButtonClick);
            this.tbRedo.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.tbRedo_DropDownItemClicked);
            // 
            // stripStatus
            // 
            this.stripStatus.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsStatus,
            this.tsProgress});
            resources.ApplyResources(this.stripStatus, "stripStatus");
            this.stripStatus.Name = "stripStatus";
            // 
            // tsStatus
            // 
            resources.ApplyResources(this.tsStatus, "tsStatus");
            this.tsStatus.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.tsStatus.BorderStyle = System.Windows.Forms.Border3DStyle.Sunken;
            this.tsStatus.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsStatus.Margin = new System.Windows.Forms.Padding(0, 4, 0, 1);
            this.tsStatus.Name = "tsStatus";
            // 
            // tsProgress
            // 
            this.tsProgress.Margin = new System.Windows.Forms.Padding(1, 4, 1, 2);
            this.tsProgress.Name = "tsProgress";
            resources.ApplyResources(this.tsProgress, "tsProgress");
            this.tsProgress.Step = 1;
            this.tsProgress.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            // 
            // FormMain
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.stripStatus);
            this.Controls.Add(this.stripToolBar);
            this.Controls.Add(this.stripMenu);
            this.MainMenuStrip = this.stripMenu;
            this.Name = "FormMain";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
            this.stripMenu.ResumeLayout(false);
            this.stripMenu.PerformLayout();
            this.stripToolBar.ResumeLayout(false);
            this.stripToolBar.PerformLayout();
            this.stripStatus.ResumeLayout(false);
            this.stripStatus.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        // *** MEMBERS ***
        public static FormMain Current;

        /// <summary>
        /// Application object of the automation server; it stays null if creation fails in the
        /// constructor and is set to null again by ExitGME.
        /// </summary>
        GPSMapEdit.Application m_pGME;
        /// <summary>
        /// Map view embedded in this form; almost every map, cursor and selection method uses it
        /// directly, and IsOK reports whether the connection succeeded.
        /// </summary>
        GPSMapEdit.View m_pView;
        /// <summary>
        /// Status bar object whose OnStatus and OnProgress events drive tsStatus and tsProgress.
        /// </summary>
        GPSMapEdit.StatusBar m_pSB;
        /// <summary>
        /// ExitGME detaches the sinks only when this is set, so it is raised only after all three
        /// _Advise calls have run.
        /// </summary>
        bool m_bEvents;            // TRUE if event sinks are connected
        IntPtr m_hwndView;

        FormProps m_frmProperties;
        FormStats m_frmStats;
        ClipboardViewer m_ClipboardViewer;

        /// <summary>
        /// Set by _OnFileLoaded and cleared by FileCloseMap; it enables Close Map and the
        /// background toggles, and it allows the right-click menu on an empty document.
        /// </summary>
        bool m_bHaveBackgroundMap;
        /// <summary>
        /// An empty name makes FileSave fall through to FileSaveAs and disables the Save menu item.
        /// </summary>
        string m_strFileName = "";      // name of file to be saved
        string m_strTitle;         // window title

        /// <summary>
        /// Started is raised when the left button goes down with nothing to drag; Valid is raised
        /// only once the pointer has moved more than one pixel on both axes, so a plain click never
        /// selects by rectangle.
        /// </summary>
        bool m_bSelRectangleStarted; // selection rectangle defined by mouse drag has been started
        bool m_bSelRectangleValid;   // defined

        /// <summary>
        /// Holds the start point in view pixel coordinates, because StartSelectionRectangle shifts
        /// the client point with Form2GME.
        /// </summary>
        private Point m_ptSelRectStart = new Point(); // screen point
        /// <summary>
        /// Geographic corner where the selection rectangle started; StartSelectionRectangle
        /// overwrites these values and GetSelectionRectangleCorners reads them.
        /// </summary>
        private double m_fSelRectLatitude1 = -1;
        private double m_fSelRectLongitude1 = -1;

        /// <summary>
        /// View pixel position and time of the press that began a drag of the selected cursors;
        /// DragThreshold and both drag handlers measure from these values.
        /// </summary>
        int m_nDragStartX;
        int m_nDragStartY;
        DateTime m_dtDragStart;

        Dictionary<int, GPSMapEdit.ICursor> m_cursorsToDrag = new Dictionary<int, GPSMapEdit.ICursor>(); // dragged cursors; key = cursor id

        /// <summary>
        /// Copies of the records taken at mouse-down, so each mouse move can place a cursor at its
        /// original position plus the total offset instead of adding up small steps.
        /// </summary>
        Dictionary<int, SpeedCam> m_speedCamsToDragIni = new Dictionary<int, SpeedCam>(); // initial state of dragged cursors
        /// <summary>
        /// Current selection keyed by cursor id; copy, cut, delete, the start of a drag and the
        /// menu state all read it, and SelectCursors may replace it with a new dictionary.
        /// </summary>
        Dictionary<int, GPSMapEdit.ICursor> m_dictSelectedCursors = new Dictionary<int, GPSMapEdit.ICursor>();

        /// <summary>
        /// Cursor and position where the right-click menu was opened; the menu handlers run after
        /// the popup closes and read these values instead of the current mouse state.
        /// </summary>
        GPSMapEdit.ICursor m_pCursor_ctx;
        double m_Latitude_ctx;
        double m_Longitude_ctx;

        /// <summary>
        /// Copy of the view's active tool kept by SetTool; the view mouse handlers do nothing
        /// unless it is toolSelect.
        /// </summary>
        GPSMapEdit.Tool m_Tool;

        /// <summary>
        /// Created on first use by _InitMessageLog; while it is null, ThereAreWarnings is false.
        /// </summary>
        FormMessageLog m_frmMessageLog;

        // *** MEMBER FUNCTIONS ***

        // *** CONSTRUCTION/DESTRUCTION ***
        public FormMain()
        {
            // Published first, so that code elsewhere which goes through FormMain.Current reaches
            // this instance even while the constructor is still running.
            FormMain.Current = this;

            m_strTitle = "SpeedCamEdit";

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            //
            // Forms associated with this one
            //
            m_frmProperties = new FormProps();
            m_frmStats = new FormStats();
            // Gets this form's window handle; from here on WndProc sends every message through
            // this viewer.
            m_ClipboardViewer = new ClipboardViewer(Handle);

            //
            // other init
            //
            m_bHaveBackgroundMap = false;
            // Safe to call before the view exists, since UpdateMenu reads only the document, undo
            // stack, selection, clipboard state, tool and background flag, and never m_pView.
            UpdateMenu();

            //
            // GPSMapEdit specific code
            //
            SetDesktopBounds(Location.X, Location.Y,
                Program.GetSetting("MainWidth", Size.Width), Program.GetSetting("MainHeight", Size.Height));
            // The saved size is applied first and the saved maximized state after it; OnResize
            // does not store these values yet because m_pView is still null.
            if (Program.GetSetting("MainMaximized", false))
            {
                WindowState = FormWindowState.Maximized;
            }

            // Creating the application object throws when the automation server cannot be created;
            // the user is then shown FormGME and the form closes without connecting anything.
            try
            {
                m_pGME = new GPSMapEdit.Application();
            }
            catch (Exception)
            {
                FormGME frm = new FormGME();
                frm.ShowDialog(this);
                Close();
                return;
            }

            // check GME version
            string strVersion = m_pGME.Version;
            // A version string ending in "AS" loses those two characters, so that System.Version
            // can parse the numeric part.
            if (strVersion.EndsWith("AS")) // win64 specific suffix
            {
                strVersion = strVersion.Substring(0, strVersion.Length - 2);
            }
            Version ver = new Version(strVersion);
            // CompareTo returns a positive value when the required minimum is newer than the
            // installed version, and in that case the form refuses to continue.
            if (new Version("1.0.54.1").CompareTo(ver) > 0)
            {
                ErrorMsgBox(Properties.Resources.strGMEObsolete);
                Close();
                return;
            }

            // Connects a view as a child of this form's window; a null result means no view, so
            // the form closes.
            m_pView = m_pGME.ConnectView("YOUR_GPSMAPEDIT_KEY", (int)Handle);
            if (m_pView == null)
            {
                ErrorMsgBox(Properties.Resources.strGMECantConnect);
                Close();
                return;
            }

            // The view's window handle is kept as an IntPtr; ResizeGME then fits the view between
            // the toolbars and the status strip.
            m_hwndView = new IntPtr(m_pView.hWnd);
            ResizeGME();
            // Focus goes back to this form after view interaction, so OnKeyDown keeps receiving
            // the keyboard shortcuts.
            m_pView.AutoReturnFocusToParent = true;
            m_pView.SetDefaultViewerSettings();
            // The comment is added to the view's map tips; other options are kept.
            m_pView.MaptipOptions |= (int)GPSMapEdit.MaptipOptions.mtoShowComment;
            // Temporary default tool; SetTool below replaces it with the tool stored in the
            // settings.
            m_pView.Tool = GPSMapEdit.Tool.toolDragMap;
            m_pSB = m_pGME.StatusBar;

            // From here on the three objects may call the sink methods; m_bEvents records this for
            // ExitGME.
            m_pGME._Advise(this);
            m_pView._Advise(this);
            m_pSB._Advise(this);
            m_bEvents = true;

            // make sure that all objects have been created (for correct memory handling)
            SetTool((GPSMapEdit.Tool)Program.GetSetting("Tool", (int)GPSMapEdit.Tool.toolDragMap));
            // The background map is always switched on at startup, while the Google Maps layer and
            // the grid come from saved settings.
            ShowBackgroundMap(true);
            ShowGoogleMaps(Program.GetSetting("ShowGoogleMaps", false));
            ShowGrid(Program.GetSetting("ShowGrid", true));

            // Order matters: LoadIcons fills each nIdx from the view, and FormSpeedCamTypeInfos
            // then keys m_dictCamTypesByIdx by those indexes.
            LoadIcons();
            FormSpeedCamTypeInfos();
        }

        /// <summary>
        /// Releases references in a fixed order: it drops the context cursor and the selection
        /// while the view still exists, clears the drag set, detaches the sinks only if they were
        /// attached, drops the view and status bar, and then resets the application's modified
        /// state and exits it.
        /// </summary>
        public void ExitGME()
        {
            // make sure that all objects have been destroyed (for correct memory handling)
            m_pCursor_ctx = null;
            if (m_pView != null)
            {
                SelectCursors(null);
            }
            m_cursorsToDrag.Clear();

            if (m_pGME != null)
            {
                // If the constructor stopped before _Advise, the sinks were never attached, so
                // they are not detached.
                if (m_bEvents)
                {
                    m_pGME._Advise(null);
                    m_pView._Advise(null);
                    m_pSB._Advise(null);
                }

                m_pView = null;
                m_pSB = null;

                // Clears the application's modified state right before Exit.
                m_pGME.ResetModified();
                m_pGME.Exit();
                m_pGME = null;
            }
        }

        /// <summary>
        /// Fits the view into the area between the menu and toolbar strips and the status strip,
        /// one pixel in from the left edge; e.g. a client area of 800x600 with strips 24, 25 and 22
        /// high gives a view at (1,49) of size 798x529.
        /// </summary>
        private void ResizeGME()
        {
            if (m_pView != null)
            {
                int width = ClientSize.Width - 2;
                int height = ClientSize.Height - stripMenu.Height - stripToolBar.Height - stripStatus.Height;
                // Very small or minimised client areas (10 pixels or less) are skipped, and COM or
                // cast errors from Move are ignored.
                if (width > 10 && height > 10)
                {
                    try
                    {
                        m_pView.Move(1, stripMenu.Height + stripToolBar.Height, width, height);
                    }
                    catch (COMException) { }
                    catch (InvalidCastException) { }
                }
            }
        }

        /// <summary>
        /// Turns a form client point into view pixel coordinates by undoing ResizeGME's offset,
        /// e.g. client (101,149) becomes view (100,100) with strips 24 and 25 high.
        /// </summary>
        private void Form2GME(ref Point _pt)
        {
            _pt.X -= 1;
            _pt.Y -= stripMenu.Height + stripToolBar.Height;
        }

        /// <summary>
        /// Inverse of Form2GME, used to place the context menu at the view point where the click
        /// happened.
        /// </summary>
        private void GME2Form(ref int _x, ref int _y)
        {
            _x = _x + 1;
            _y = _y + stripMenu.Height + stripToolBar.Height;
        }
        /// <summary>
        /// Also called during construction through SetDesktopBounds; the m_pView check keeps those
        /// early resizes from overwriting the saved settings.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            ResizeGME();
            base.OnResize(e);
            if (m_pView != null)
            {
                bool bMax = (WindowState == FormWindowState.Maximized);
                Program.SaveSetting("MainMaximized", bMax);
                // The size is stored only when the window is not maximized, so the saved restore
                // size stays the normal window size.
                if (!bMax)
                {
                    Program.SaveSetting("MainWidth", Size.Width);
                    Program.SaveSetting("MainHeight", Size.Height);
                }
            }
        }

        // user shortcuts:
        protected override void OnKeyDown(KeyEventArgs _kEvent)
        {
            Point pt;
            double latitude;
            double longitude;

            // Arrow keys scroll by 5% of the window per key event; OnKeyUp later sends the
            // end-of-scroll call.
            switch (_kEvent.KeyCode)
            {
                case Keys.Up:
                    ScrollMap(0, -0.05, false);
                    break;
                case Keys.Down:
                    ScrollMap(0, +0.05, false);
                    break;
                case Keys.Left:
                    ScrollMap(-0.05, 0, false);
                    break;
                case Keys.Right:
                    ScrollMap(+0.05, 0, false);
                    break;

                case Keys.Delete:
                    DeleteCursors();
                    break;

                // Ctrl+Insert copies and Shift+Insert pastes; Insert alone creates a record under
                // the mouse pointer and opens its property dialog.
                case Keys.Insert:
                    if (_kEvent.Control)
                    {
                        CopyCursors();
                    }
                    else if (_kEvent.Shift)
                    {
                        PasteCursors();
                    }
                    else
                    {
                        // create a new img at cursor position
                        pt = PointToClient(Control.MousePosition);
                        Form2GME(ref pt);
                        try
                        {
                            // The position is converted from the pointer's view pixel; if
                            // conversion throws, nothing is created.
                            latitude = longitude = 0;
                            m_pView.ConvertView2Position(pt.X, pt.Y, ref latitude, ref longitude);
                            CreateAtCoordinates(latitude, longitude);
                        }
                        catch (COMException) { }
                        catch (InvalidCastException) { }
                    }
                    break;

                // Escape clears the whole selection.
                case Keys.Escape:
                    SelectCursors(null);
                    break;

                case Keys.C:
                    if (_kEvent.Control)
                    {
                        CopyCursors();
                    }
                    break;
                case Keys.V:
                    if (_kEvent.Control)
                    {
                        PasteCursors();
                    }
                    break;
                case Keys.X:
                    if (_kEvent.Control)
                    {
                        CutCursors();
                    }
                    break;

                // Alt+Backspace and Ctrl+Z both undo one step.
                case Keys.Back:
                    if (_kEvent.Alt) // alt backspace
                    {
                        EditUndo();
                    }
                    break;
                case Keys.Z:
                    if (_kEvent.Control)
                    {
                        EditUndo();
                    }
                    break;
                case Keys.Y:
                    if (_kEvent.Control)
                    {
                        EditRedo();
                    }
                    break;
                case Keys.S:
                    if (_kEvent.Control)
                    {
                        FileSave();
                    }
                    break;
                case Keys.O:
                    if (_kEvent.Control)
                    {
                        FileOpen(false);
                    }
                    break;

                // Numpad plus and minus zoom one step each.
                case Keys.Add: // "+" key on numpad
                    ZoomIn();
                    break;
                case Keys.Subtract: // "-" key on numpad
                    ZoomOut();
                    break;

                case Keys.F5:
                    RefreshMap();
                    break;

                case Keys.F2:
                    FileSave();
                    break;
            }
        }

        protected override void OnKeyUp(KeyEventArgs _kEvent)
        {
            // Releasing any arrow key sends a zero scroll with the end flag set, which closes the
            // scroll started in OnKeyDown.
            switch (_kEvent.KeyCode)
            {
                case Keys.Down:
                case Keys.Up:
                case Keys.Left:
                case Keys.Right:
                    ScrollMap(0, 0, true);
                    break;
            }
        }

        /// <summary>
        /// Runs on a worker thread started by ZoomIn; COM and cast errors are ignored because there
        /// is no caller to report to.
        /// </summary>
        private void _ZoomIn()
        {
            try
            {
                m_pView.ZoomIn();
            }
            catch (COMException) { }
            catch (InvalidCastException) { }
        }

        private void _ZoomOut()
        {
            try
            {
                m_pView.ZoomOut();
            }
            catch (COMException) { }
            catch (InvalidCastException) { }
        }

        private void ZoomIn()
        {
            // The zoom itself runs on a new thread through RunInParallel, so ZoomIn returns before
            // the view has zoomed.
            Thread.Sleep(10); // without sleeping the value of Scale will be incorrect
            RunInParallel(_ZoomIn);
        }

        private void ZoomOut()
        {
            Thread.Sleep(10);
            RunInParallel(_ZoomOut);
        }

        /// <summary>
        /// Unpacks the object array built by ScrollMap in its fixed order: X fraction, Y fraction,
        /// end-of-scroll flag.
        /// </summary>
        private void _Scroll(object _o)
        {
            object[] oa = (object[])_o;
            try
            {
                m_pView.Scroll((double)oa[0], (double)oa[1], (bool)oa[2]);
            }
            catch (COMException) { }
            catch (InvalidCastException) { }
        }

        /// <summary>
        /// Starts a new thread for every call, so each key repeat or wheel event becomes its own
        /// scroll request.
        /// </summary>
        private void ScrollMap(double _XPartOfWindow, double _YPartOfWindow, bool _bEndOfScroll)
        {
            Thread thread = new Thread(_Scroll);
            thread.Start(new object[3] { _XPartOfWindow, _YPartOfWindow, _bEndOfScroll });
        }

        protected override void WndProc(ref System.Windows.Forms.Message _msg)
        {
            // Once the clipboard viewer exists, each message goes to it together with base.WndProc
            // as the default handler; before that the base handler runs directly.
            if (m_ClipboardViewer != null)
            {
                m_ClipboardViewer.WndProc(base.WndProc, ref _msg);
            }
            else
            {
                base.WndProc(ref _msg); // default
            }
        }

        /// <summary>
        /// Parameterless void delegate used both for RunInParallel and for Invoke calls with no
        /// arguments.
        /// </summary>
        public delegate void VVF_d();

        /// <summary>
        /// Signature shared by the view mouse handlers that are passed to the UI thread.
        /// </summary>
        public delegate void OnViewEvent_d(double _Latitude, double _Longitude, GPSMapEdit.ICursor _pCursor);

        /// <summary>
        /// Maps the cursor to its record index (id minus one), loads that record into the reused
        /// property form and returns the modal result; CreateAtCoordinates relies on that result to
        /// roll back.
        /// </summary>
        private DialogResult ShowProperties(GPSMapEdit.ICursor _pCursor, bool _bJustCreated)
        {
            int nDocIdx = Cursor2Idx(_pCursor);
            m_frmProperties.Init(nDocIdx, Document.Current.Item(nDocIdx), _pCursor, _bJustCreated);
            return m_frmProperties.ShowDialog(this);
        }

        /// <summary>
        /// Builds clipboard text with one SpeedCam.ToString line per selected cursor, each ending
        /// in CRLF and in dictionary order; unlike _FileSave, no header line is written.
        /// </summary>
        public void CopyCursors()
        {
            if (HasSelection())
            {
                string str = "";
                int nDocIdx;
                SpeedCam sc;
                foreach (GPSMapEdit.ICursor c in m_dictSelectedCursors.Values)
                {
                    nDocIdx = Cursor2Idx(c);
                    sc = Document.Current.Item(nDocIdx);
                    str += sc.ToString() + "\r\n";
                }
                // Clipboard.SetText throws on an empty string, but the HasSelection check ensures
                // at least one line has been added.
                Clipboard.SetText(str);

                UpdateMenu(); // to update Paste button state
            }
        }

        /// <summary>
        /// Parses the clipboard text into records, wraps them in a throwaway Document and lets
        /// ActionPaste do the insertion and undo bookkeeping.
        /// </summary>
        private void PasteCursors()
        {
            List<SpeedCam> sclist = new List<SpeedCam>();
            ClipboardViewer.Clipboard2Speedcams(-1, ref sclist);

            Document doc = new Document();
            doc.SetItems(sclist.ToArray());

            ActionPaste.Execute(doc);
        }

        private void CutCursors()
        {
            if (HasSelection())
            {
                // Copy runs before delete, so the clipboard gets the records while they still
                // exist.
                CopyCursors();
                ActionDelete.Execute(SelectedCursors);
            }
        }

        private void DeleteCursors()
        {
            if (HasSelection())
            {
                ActionDelete.Execute(SelectedCursors);
            }
        }

        /// <summary>
        /// Adds a view cursor at the position with the "Unknown" image; its id comes from the view,
        /// and the caller must keep record and id in line.
        /// </summary>
        public GPSMapEdit.ICursor CreateCursor(double _Latitude, double _Longitude)
        {
            GPSMapEdit.Cursor pCursor = m_pView.AddCursor();
            pCursor.SetPosition(_Latitude, _Longitude);
            pCursor.Image = m_dictCamTypesByName["Unknown"].nIdx;
            return pCursor;
        }

        /// <summary>
        /// Creation and the property dialog form one combined undo step labelled with the new
        /// record index; if the dialog is not confirmed, Undo(1) removes that whole step, including
        /// the creation.
        /// </summary>
        public void CreateAtCoordinates(double _Latitude, double _Longitude)
        {
            GPSMapEdit.ICursor pCursor = CreateCursor(_Latitude, _Longitude);

            int id = UndoRedoStack.BeginCombinedAction();
            ActionCreate.Execute(_Latitude, _Longitude, pCursor);
            DialogResult dr = ShowProperties(pCursor, true);
            UndoRedoStack.EndCombinedAction(id, "Create [#" + Cursor2Idx(pCursor) + "]");
            if (dr != DialogResult.OK)
            {
                UndoRedoStack.Undo(1);
            }
        }

        #region IViewEventsSink Members

        public void OnScaleChange(double NewScale)
        {
            // let it be
        }

        public void OnPositionChange(double Latitude, double Longitude)
        {
            // don't need this, we can access the View to get position whenever we need
        }

        public bool OnLeftUp(double _Latitude, double _Longitude, GPSMapEdit.Cursor _pCursor)
        {
            return false;
        }


        public bool OnRightDown(double _Latitude, double _Longitude, GPSMapEdit.Cursor _pCursor)
        {
            return false;
        }

        public string OnHover(double _Latitude, double _Longitude, GPSMapEdit.Cursor _pCursor)
        {
            return "";
        }

        // exec in main thread, but not in the event handler

        public bool OnLeftDown(double _Latitude, double _Longitude, GPSMapEdit.Cursor _pCursor)
        {

            // Invoke blocks until _OnLeftDown has finished on the UI thread, so the view receives
            // the return value only after selection and drag setup are done.
            Invoke(new OnViewEvent_d(_OnLeftDown), new object[3] { _Latitude, _Longitude, _pCursor });

            return false;
        }

        public bool OnDoubleClick(double _Latitude, double _Longitude, GPSMapEdit.Cursor _pCursor)
        {
            Invoke(new OnViewEvent_d(_OnDoubleClick), new object[3] { _Latitude, _Longitude, _pCursor });

            return false;
        }

        public bool OnRightUp(double _Latitude, double _Longitude, GPSMapEdit.Cursor _pCursor)
        {
            Invoke(new OnViewEvent_d(_OnRightUp), new object[3] { _Latitude, _Longitude, _pCursor });

            return false;
        }

        /// <summary>
        /// Returns true once the pointer has left the system drag rectangle on either axis, or once
        /// more than the double-click time has passed since the press. E.g. with a drag size of 4x4
        /// and a start at (100,100), a pointer at (103,106) passes on Y.
        /// </summary>
        private bool DragThreshold(MouseEventArgs _e)
        {
            Size size = SystemInformation.DragSize;
            Point pt = _e.Location;
            Form2GME(ref pt);
            // _e.Location is in form client pixels and is first converted to view pixels, so it
            // can be compared with m_nDragStartX and m_nDragStartY.
            if (Math.Abs(pt.X - m_nDragStartX) > size.Width || Math.Abs(pt.Y - m_nDragStartY) > size.Height)
            {
                return true;
            }
            // Time rule: with a double-click time of 500 ms, a press held still for more than
            // 5,000,000 ticks also counts as a drag.
            long lTicks = DateTime.Now.Ticks - m_dtDragStart.Ticks;
            return lTicks > SystemInformation.DoubleClickTime * TimeSpan.TicksPerMillisecond;
        }

        /// <summary>
        /// Orders the corners so that lat1 &lt;= lat2 and long1 &lt;= long2 whatever the drag
        /// direction; e.g. a start at (50.2, 30.1) and an end at (50.0, 30.4) give lat 50.0 to 50.2
        /// and long 30.1 to 30.4.
        /// </summary>
        private void GetSelectionRectangleCorners(Point pt, out double _lat1, out double _lat2, out double _long1, out double _long2)
        {
            double lat2 = 0, long2 = 0;
            m_pView.ConvertView2Position(pt.X, pt.Y, ref lat2, ref long2);

            _lat1 = Math.Min(m_fSelRectLatitude1, lat2);
            _lat2 = Math.Max(m_fSelRectLatitude1, lat2);
            _long1 = Math.Min(m_fSelRectLongitude1, long2);
            _long2 = Math.Max(m_fSelRectLongitude1, long2);
        }

        private void StartSelectionRectangle()
        {
            m_ptSelRectStart = PointToClient(Control.MousePosition);
            Form2GME(ref m_ptSelRectStart);
            // The start is stored both in pixels, for the movement threshold, and as a geographic
            // position, for the corners.
            m_pView.ConvertView2Position(m_ptSelRectStart.X, m_ptSelRectStart.Y, ref m_fSelRectLatitude1, ref m_fSelRectLongitude1);
            m_bSelRectangleStarted = true;
        }

        /// <summary>
        /// Called on every mouse move while no cursors are being dragged; it redraws the rectangle
        /// from the start point to the current pointer position.
        /// </summary>
        private void UpdateSelectionRectangle()
        {
            if (m_bSelRectangleStarted)
            {
                // If the left button has already been released, for example when the button-up
                // went elsewhere, the rectangle is dropped instead of finished.
                if ((Control.MouseButtons & MouseButtons.Left) == 0)
                {
                    m_pView.RemoveSelectionRect();
                    m_bSelRectangleStarted = false;
                    m_bSelRectangleValid = false;

                    return;
                }

                Point ptCursor = PointToClient(Control.MousePosition);
                Form2GME(ref ptCursor);
                // Both axes must move more than one pixel before a rectangle counts as valid.
                if (Math.Abs(ptCursor.X - m_ptSelRectStart.X) > 1 && Math.Abs(ptCursor.Y - m_ptSelRectStart.Y) > 1)
                {
                    double lat1, lat2, long1, long2;
                    GetSelectionRectangleCorners(ptCursor, out lat1, out lat2, out long1, out long2);
                    m_pView.SetSelectionRect(lat1, long1, lat2, long2);
                    m_bSelRectangleValid = true;

                    // The old selection is cleared on every move; while Ctrl or Shift is held with
                    // a rectangle started, SelectCursors(null) keeps the existing selection.
                    SelectCursors(null); // not so elegant, but at least it gets the job done

                    m_pView.Redraw();
                }
            }
        }

        /// <summary>
        /// Hands the final rectangle to Document.SelectItemsInRectangle; the flags are reset even
        /// when no valid rectangle was drawn.
        /// </summary>
        private void EndSelectionRectangle()
        {
            if (m_bSelRectangleValid)
            {
                Point pt = PointToClient(Control.MousePosition);
                Form2GME(ref pt);
                m_pView.RemoveSelectionRect();

                double lat1, lat2, long1, long2;
                GetSelectionRectangleCorners(pt, out lat1, out lat2, out long1, out long2);
                Document.Current.SelectItemsInRectangle(lat1, long1, lat2, long2);

                m_pView.Redraw();
            }
            m_bSelRectangleStarted = false;
            m_bSelRectangleValid = false;
        }

        /// <summary>
        /// Runs on the UI thread through OnLeftDown. It either prepares a drag of the whole current
        /// selection or starts a selection rectangle.
        /// </summary>
        private void _OnLeftDown(double _Latitude, double _Longitude, GPSMapEdit.ICursor _pCursor)
        {
            if (m_Tool != GPSMapEdit.Tool.toolSelect)
            {
                return;
            }

            // On empty space this passes null and false, which clears the selection unless Ctrl or
            // Shift is held; on a cursor that is already selected, the group is kept so it can be
            // dragged together.
            SelectCursor(_pCursor, _pCursor != null); // do not deselect the cursor!

            // Either Ctrl or Shift counts as the extend-selection modifier here.
            bool bShift = ((Control.ModifierKeys & Keys.Control) != 0) || ((Control.ModifierKeys & Keys.Shift) != 0);
            // capture mouse until button is up
            Capture = true;
            // Without a modifier and with something selected, every selected cursor is dragged,
            // not just the one under the pointer.
            if (HasSelection() && !bShift)
            {
                // prepare drag
                GPSMapEdit.ICursor pc;
                foreach (int id in m_dictSelectedCursors.Keys)
                {
                    pc = m_dictSelectedCursors[id];

                    m_cursorsToDrag.Add(id, pc);
                    // Snapshots each record before the move; OnMouseMove places cursors relative
                    // to these copies, and the sets are emptied again in OnMouseUp.
                    m_speedCamsToDragIni.Add(id, new SpeedCam(Document.Current.Item(Cursor2Idx(pc))));
                }

                // The drag origin is taken from the live mouse position converted to view pixels,
                // the same space DragThreshold uses.
                Point pt = PointToClient(Control.MousePosition);
                Form2GME(ref pt);
                m_nDragStartX = pt.X;
                m_nDragStartY = pt.Y;
                m_dtDragStart = DateTime.Now;
            }
            else
            {
                // With a modifier held, or with nothing selected, the press starts a rectangle,
                // and the drag set is emptied so OnMouseMove takes the rectangle path.
                m_cursorsToDrag.Clear(); // sanity check
                StartSelectionRectangle();
            }
        }

        protected override void OnMouseMove(MouseEventArgs _e)
        {
            // Moves without a pressed button over the one-pixel strips at the left and right
            // edges, where the view does not reach, are ignored.
            if (_e.Button == MouseButtons.None)
            {
                if (_e.X < 1 || _e.X > ClientSize.Width - 2)
                {
                    return;
                }
            }

            // While dragging, only the view cursors move; the document keeps the old positions
            // until OnMouseUp commits the change.
            if (m_cursorsToDrag.Count > 0 && DragThreshold(_e))
            {
                Point pt = _e.Location;
                Form2GME(ref pt);

                double lat1 = 0, long1 = 0, lat2 = 0, long2 = 0;
                try
                {
                    // convert coords
                    m_pView.ConvertView2Position(m_nDragStartX, m_nDragStartY, ref lat1, ref long1);
                    m_pView.ConvertView2Position(pt.X, pt.Y, ref lat2, ref long2);

                    // Offset is the geographic difference between the drag origin and the current
                    // pointer, e.g. from lat 50.00 to lat 50.01 gives distLat 0.01.
                    double distLat = lat2 - lat1;
                    double distLong = long2 - long1;

                    // move cursors
                    foreach (int id in m_cursorsToDrag.Keys)
                    {
                        // y holds latitude and x longitude, matching the argument order of
                        // SetPosition; a snapshot at y 49.5 with distLat 0.01 is placed at 49.51.
                        m_cursorsToDrag[id].SetPosition(m_speedCamsToDragIni[id].y + distLat, m_speedCamsToDragIni[id].x + distLong);
                    }
                    m_pView.Redraw();
                }
                catch (COMException) { }
                catch (InvalidCastException) { }
            }
            else if (m_cursorsToDrag.Count == 0)
            {
                UpdateSelectionRectangle();
            }
        }

        /// <summary>
        /// Commits a drag that passed the threshold as ActionChange steps on the document, then
        /// empties the drag state and always finishes any selection rectangle.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs _e)
        {
            // Releases the capture taken in _OnLeftDown.
            this.Capture = false;

            if (m_cursorsToDrag.Count > 0)
            {
                // Below the threshold nothing is committed and the records stay unchanged.
                if (DragThreshold(_e))
                {
                    Point pt = _e.Location;
                    Form2GME(ref pt);

                    double lat1 = 0, long1 = 0, lat2 = 0, long2 = 0;
                    try
                    {
                        // convert coords
                        m_pView.ConvertView2Position(m_nDragStartX, m_nDragStartY, ref lat1, ref long1);
                        m_pView.ConvertView2Position(pt.X, pt.Y, ref lat2, ref long2);

                        double distLat = lat2 - lat1;
                        double distLong = long2 - long1;

                        // A combined undo step is opened only when more than one cursor moves; for
                        // a single cursor id stays 0, so a single ActionChange stands alone and
                        // the End call is skipped.
                        int id = m_cursorsToDrag.Count > 1 ? UndoRedoStack.BeginCombinedAction() : 0;
                        int nDocIdx;
                        SpeedCam sc;
                        foreach (int nCursorId in m_cursorsToDrag.Keys)
                        {
                            // The offset is added to the document's record, which still holds the
                            // pre-drag position because OnMouseMove moved only the cursors.
                            nDocIdx = Cursor2Idx(m_cursorsToDrag[nCursorId]);
                            sc = Document.Current.Item(nDocIdx);
                            SpeedCam ncs = new SpeedCam(sc);
                            ncs.y += distLat;
                            ncs.x += distLong;
                            ActionChange.Execute(nDocIdx, ncs, m_cursorsToDrag[nCursorId]);
                        }
                        if (id > 0)
                        {
                            UndoRedoStack.EndCombinedAction(id, "Move Item(s)");
                        }
                    }
                    catch (COMException) { }
                    catch (InvalidCastException) { }
                }

                // Both drag dictionaries must be emptied, because _OnLeftDown adds to them with
                // Add, which throws on an id that is already present.
                m_cursorsToDrag.Clear();
                m_speedCamsToDragIni.Clear();
            }
            EndSelectionRectangle();
        }

        /// <summary>
        /// Ctrl with the wheel zooms one step per notch, Shift scrolls sideways, and the plain
        /// wheel scrolls vertically.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs _e)
        {
            // A delta of two wheel notches gives two zoom steps or a 10% scroll.
            int nWheelNotches = _e.Delta / SystemInformation.MouseWheelScrollDelta;

            // The division is an integer division, so a delta smaller than one notch (e.g. 60 with
            // a notch size of 120) gives 0 and does nothing.
            if ((Control.ModifierKeys & Keys.Control) != 0)
            {
                if (nWheelNotches > 0)
                {
                    for (int i = 0; i < nWheelNotches; i++)
                    {
                        ZoomIn();
                    }
                }
                else
                {
                    for (int i = 0; i < -nWheelNotches; i++)
                    {
                        ZoomOut();
                    }
                }
            }
            else if ((Control.ModifierKeys & Keys.Shift) != 0) // not sure why but Keys.Shift works here, SHIFT_MASK is not OK
            {
                // Horizontal scroll of 5% of the window per notch, with the sign taken from the
                // wheel direction.
                ScrollMap(nWheelNotches * 0.05, 0, true);
            }
            else
            {
                // The sign is inverted so that turning the wheel forward gives the same negative Y
                // fraction as the Up arrow key.
                ScrollMap(0, -nWheelNotches * 0.05, true);
            }
        }

        /// <summary>
        /// Opens the property dialog for the cursor under the pointer; empty space is ignored,
        /// because creating records happens through Insert or the context menu.
        /// </summary>
        private void _OnDoubleClick(double _Latitude, double _Longitude, GPSMapEdit.ICursor _pCursor)
        {
            if (m_Tool != GPSMapEdit.Tool.toolSelect)
            {
                return;
            }

            if (_pCursor == null)
            {
                return; // user cannot create cursor through mouse-dbl-click (use Keys.Insert)
            }

            SelectCursor(_pCursor, true);
            ShowProperties(_pCursor, false);
        }

        /// <summary>
        /// Builds a context menu for the click point, or returns early when there is nothing to act
        /// on.
        /// </summary>
        private void _OnRightUp(double _Latitude, double _Longitude, GPSMapEdit.ICursor _pCursor)
        {
            if (m_Tool != GPSMapEdit.Tool.toolSelect)
            {
                return;
            }

            // With no background map and an empty document, no menu is shown.
            if (!m_bHaveBackgroundMap && Document.Current.Empty())
            {
                return;
            }

            // select the item, if we are on it
            SelectCursor(_pCursor, true);

            // construct, show, and delete popup
            int x = 0;
            // If converting the position fails, x and y stay 0 and the menu appears at the form's
            // top-left corner.
            int y = 0;
            try
            {
                m_pView.ConvertPosition2View(_Latitude, _Longitude, ref x, ref y);
                GME2Form(ref x, ref y);
            }
            catch (COMException) { }
            catch (InvalidCastException) { }
            // The click position and cursor are kept for the menu handlers, which run after the
            // popup has closed.
            m_Longitude_ctx = _Longitude;
            m_Latitude_ctx = _Latitude;
            m_pCursor_ctx = _pCursor;

            // The Paste item is shared by both layouts; it is enabled only while the clipboard
            // viewer reports usable content.
            ContextMenu ctxMenu = new ContextMenu();
            // first create is no context, allow paste only
            MenuItem miPaste = new MenuItem(Properties.Resources.strCtxMenuPaste,
                new EventHandler(OnCtxMenuPaste), Shortcut.CtrlV);
            miPaste.Enabled = ClipboardViewer.bValid;
            if (_pCursor != null)
            {
                ctxMenu.MenuItems.Add(
                    new MenuItem(Properties.Resources.strCtxMenuCut, new EventHandler(OnCtxMenuCut), Shortcut.CtrlX));
                ctxMenu.MenuItems.Add(
                    new MenuItem(Properties.Resources.strCtxMenuCopy, new EventHandler(OnCtxMenuCopy), Shortcut.CtrlC));
                ctxMenu.MenuItems.Add(miPaste);
                ctxMenu.MenuItems.Add(
                    new MenuItem(Properties.Resources.strCtxMenuDelete, new EventHandler(OnCtxMenuDelete), Shortcut.Del));
                ctxMenu.MenuItems.Add(@"-");
                MenuItem miProp = new MenuItem(
                    Properties.Resources.strCtxMenuProperties, new EventHandler(OnCtxMenuProperties));
                // Properties is enabled only for a single selected cursor, although it opens the
                // clicked cursor.
                miProp.Enabled = (m_dictSelectedCursors.Count == 1);
                miProp.DefaultItem = true;
                ctxMenu.MenuItems.Add(miProp);
            }
            else
            {
                ctxMenu.MenuItems.Add(
                    new MenuItem(Properties.Resources.strCtxMenuCreate, new EventHandler(OnCtxMenuCreate)));
                // On empty space the menu offers only Create and Paste.
                ctxMenu.MenuItems.Add(miPaste);
            }
            ctxMenu.Show(this, new Point(x, y), LeftRightAlignment.Right);
        }

        private void OnCtxMenuProperties(Object _sender, EventArgs _e)
        {
            // Uses the cursor saved when the menu opened, not the current selection.
            ShowProperties(m_pCursor_ctx, false);
        }

        private void OnCtxMenuCut(Object _sender, EventArgs _e)
        {
            CutCursors();
        }

        private void OnCtxMenuCopy(Object _sender, EventArgs _e)
        {
            CopyCursors();
        }

        private void OnCtxMenuPaste(Object _sender, EventArgs _e)
        {
            PasteCursors();
        }

        private void OnCtxMenuDelete(Object _sender, EventArgs _e)
        {
            DeleteCursors();
        }

        private void OnCtxMenuCreate(Object _sender, EventArgs _e)
        {
            // Creates the record at the right-click position saved in _OnRightUp, not where the
            // pointer is when the item is chosen.
            CreateAtCoordinates(m_Latitude_ctx, m_Longitude_ctx);
        }
        #endregion

        #region IStatusEventsSink members

        /// <summary>
        /// Delegates used to pass status-bar events to the UI thread.
        /// </summary>
        private delegate void OnStatus_d(string _strStatus);

        private delegate void OnProgress_d(int _lProgress);

        public void OnStatus(string _strStatus)
        {
            // Invoke blocks until the label has been updated on the UI thread.
            Invoke(new OnStatus_d(_OnStatus), new object[1] { _strStatus });
        }

        public void OnProgress(int _lProgress)
        {
            Invoke(new OnProgress_d(_OnProgress), new object[1] { _lProgress });
        }

        public void OnStatusInfo(string _strStatus)
        {
            // we don't need this one
        }

        private void _OnStatus(string _strStatus)
        {
            tsStatus.Text = _strStatus;
        }

        private void _OnProgress(int _lProgress)
        {
            // The value must lie within the bar's Minimum..Maximum, otherwise the setter throws
            // ArgumentOutOfRangeException.
            tsProgress.Value = _lProgress;
        }
        #endregion

        // *** GENERAL ***

        // utils
        public void RunInParallel(VVF_d _vvf)
        {
            // Starts a new unnamed thread for each call and does not wait for it, so the caller
            // continues right away.
            Thread thread = new Thread(_vvf.Invoke);
            thread.Start();
        }

        /// <summary>
        /// Modal error box owned by this form, with the application title as caption.
        /// </summary>
        public void ErrorMsgBox(string _strText)
        {
            MessageBox.Show(this, _strText, m_strTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public void InfoMsgBox(string _strText)
        {
            MessageBox.Show(this, _strText, m_strTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        // File operations
        private int LoadIcon(string _strId)
        {
            // Fetches the icon resource by name, serialises it into memory and hands the bytes to
            // the view; the returned value is the view's image index.
            Icon icon = Properties.Resources.ResourceManager.GetObject(_strId) as Icon;
            MemoryStream ms = new MemoryStream();
            icon.Save(ms);
            // GetBuffer hands over the stream's underlying array rather than a fresh copy.
            object oImageData = ms.GetBuffer();
            return m_pView.LoadImageFromData(ref oImageData);
        }

        /// <summary>
        /// Each table entry's icon name doubles as its resource name, and the loaded index is
        /// written back into the shared static entry.
        /// </summary>
        private void LoadIcons()
        {
            foreach (SpeedCamTypeInfo info in arrSpeedCamTypeInfos)
            {
                info.nIdx = LoadIcon(info.strIconName);
            }
        }

        /// <summary>
        /// Fills the three lookups from the static table, so it must run only once, after
        /// LoadIcons; a second run would throw on duplicate keys.
        /// </summary>
        private void FormSpeedCamTypeInfos()
        {
            foreach (SpeedCamTypeInfo info in arrSpeedCamTypeInfos)
            {
                m_lstSpeedCamTypeInfos.Add(info, info);
                m_dictCamTypesByName.Add(info.strIconName, info);
                m_dictCamTypesByIdx.Add(info.nIdx, info);
            }
            // also add an entry, describing speed zone which is not supported (eg. 65)
            {
                // The SpeedNoIcon entry goes only into the sorted list, so it cannot be found by
                // name or by image index.
                SpeedCamTypeInfo info = new SpeedCamTypeInfo(101, SPEED_NO_ICON, "SpeedNoIcon");
                m_lstSpeedCamTypeInfos.Add(info, info);
            }
        }

        private bool _IsTypeValid(int _n)
        {
            // Accepts 1..5 and 101..106 only, so type 0 ("Unknown" in the table) draws a warning
            // when read from a file.
            return (1 <= _n && _n <= 5) || (101 <= _n && _n <= 106);
        }

        private bool _IsSpeedValid(double _fSpeed)
        {
            // Only positive speeds count as valid here; 0 and negative speeds are kept unchanged
            // by GetSpeedCamTypeInfo.
            return _fSpeed > 0;
        }

        /// <summary>
        /// True for 5 and for multiples of ten from 20 to 110, e.g. 60 yes, 65 no, 10 no, 120 no;
        /// the ten test uses the integer part of the speed.
        /// </summary>
        public bool IsSpeedWithIcon(double _fSpeed)
        {
            return (_fSpeed == 5
                || ((int)_fSpeed % 10 == 0 && _fSpeed >= 20 && _fSpeed <= 110)
            );
        }

        public int GetIcon(SpeedCam _sc)
        {
            return GetIcon(_sc.nType, _sc.speed);
        }

        /// <summary>
        /// Falls back to the "Unknown" image index when no table entry matches the type and speed.
        /// </summary>
        public int GetIcon(int _nType, double _fSpeed)
        {
            SpeedCamTypeInfo info = GetSpeedCamTypeInfo(_nType, _fSpeed);
            if (info == null)
            {
                return m_dictCamTypesByName["Unknown"].nIdx;
            }
            return info.nIdx;
        }

        /// <summary>
        /// Same lookup as GetIcon, but returns the icon name, again falling back to "Unknown".
        /// </summary>
        public string GetIconName(int _nType, double _fSpeed)
        {
            SpeedCamTypeInfo info = GetSpeedCamTypeInfo(_nType, _fSpeed);
            if (info == null)
            {
                return m_dictCamTypesByName["Unknown"].strIconName;
            }
            return info.strIconName;
        }

        public SpeedCamTypeInfo GetSpeedCamTypeInfo(int _nType, double _fSpeed)
        {
            // if the speed is not one of 5, 20, 30, ..., 110 => first convert to the special speed type (unknown speed)
            double fSpeedToTest = (IsSpeedWithIcon(_fSpeed) || !_IsSpeedValid(_fSpeed)) ? _fSpeed : SPEED_NO_ICON;
            // A positive speed without its own icon is replaced by SPEED_NO_ICON, e.g. type 101 at
            // 65 looks for (101, 1000), while type 101 at 50 looks for (101, 50).
            SpeedCamTypeInfo info = new SpeedCamTypeInfo(_nType, fSpeedToTest, "");
            // A missing key gives null; GetIcon and GetIconName turn null into the "Unknown"
            // entry.
            if (!m_lstSpeedCamTypeInfos.ContainsKey(info))
            {
                return null;
            }
            return m_lstSpeedCamTypeInfos[info];
        }

        /// <summary>
        /// Maps the record's direction type to an arrow: 0 none, 1 one triangle, 2 triangles in
        /// both directions.
        /// </summary>
        public static GPSMapEdit.ArrowShape GetArrowShape(int _nDirType)
        {
            switch (_nDirType)
            {
                case 0:
                    return GPSMapEdit.ArrowShape.asOuterNo;

                case 1:
                    return GPSMapEdit.ArrowShape.asOuterTriangle;

                case 2:
                    return GPSMapEdit.ArrowShape.asOuterTriangle2Dir;
            }
            // Any other direction type, including negative values, also draws no arrow.
            return GPSMapEdit.ArrowShape.asOuterNo;
        }

        // cursor <-> doc string operations
        public static int Cursor2Idx(GPSMapEdit.ICursor _pCursor)
        {
            // Cursor ids run one ahead of record indexes, e.g. cursor id 1 is record 0; every
            // caller uses this mapping to reach the document.
            return _pCursor.Id - 1;
        }

        /// <summary>
        /// Inverse of Cursor2Idx: record index 4 becomes cursor id 5.
        /// </summary>
        public static int Idx2CursorId(int _nIdx)
        {
            return _nIdx + 1;
        }


        // *** EXTERNAL MANIPULATIONS ***
        public bool IsOK()
        {
            // False when the constructor could not connect a view.
            return m_pView != null;
        }

        // File operations
        private void FileOpen(bool _bAdd)
        {
            // The file dialog comes first, and when replacing the document FileClose runs only
            // after a file has been chosen, so cancelling the dialog leaves the current document
            // open.
            OpenFileDialog dlg = new OpenFileDialog();
            if (_bAdd)
            {
                dlg.Title = Properties.Resources.strFileAddTitle;
            }
            dlg.Filter = Properties.Resources.strFileFilter;
            dlg.FilterIndex = 1;
            dlg.RestoreDirectory = true;
            dlg.Multiselect = false;

            if (dlg.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // When replacing the document, FileClose may itself be cancelled through the save
            // prompt, which aborts the open as well.
            if (!_bAdd)
            {
                // close current file, if there is any
                if (!FileClose()) // cancelled
                {
                    return;
                }
            }

            FileOpen(dlg.FileName, _bAdd);
        }

        /// <summary>
        /// Loads a file into a new Document and then either adds it to the current one or makes it
        /// the current one.
        /// </summary>
        public void FileOpen(string _strFileName, bool _bAdd)
        {
            // A plain open clears earlier messages; an add keeps them, so warnings from several
            // files collect in one log.
            if (!_bAdd)
            {
                ClearMessageLog();
            }

            tsStatus.Text = Properties.Resources.strStatusLoading;

            // open it
            Document doc = new Document();
            // Cursor ids for the loaded records are started from the current document's item
            // count.
            if (!_FileOpen(_strFileName, doc, Document.Current.Items())) // doc and Document.Current are separate here
            {
                tsStatus.Text = Properties.Resources.strStatusReady;
                tsProgress.Value = 0;
                return;
            }
            tsStatus.Text = Properties.Resources.strStatusReady;
            tsProgress.Value = 0;

            // MAIN ACTION
            if (_bAdd && !Document.Current.Empty())
            {
                // Adding to a non-empty document goes through ActionAdd, so it can be undone; the
                // file name and title stay those of the first file.
                ActionAdd.Execute(doc, _strFileName);
            }
            else
            {
                // Otherwise the loaded document replaces the current one and its file becomes the
                // save target, even when this was an Add into an empty document.
                Document.Current = doc;
                m_strFileName = _strFileName;
                UpdateTitle();
            }

            // The map bounds are widened to include the new cursors before the refresh, and the
            // log opens on its own if loading produced warnings.
            m_pView.ExtendMapBoundRectToCursorsAndPaths();
            RefreshMap();
            UpdateMenu();
            if (ThereAreWarnings())
            {
                ShowMessageLog();
            }
        }

        /// <summary>
        /// Two passes over the file: the first counts lines to size the document and scale the
        /// progress bar, the second parses the records. Rejected lines reuse the same slot, and the
        /// unused tail is split off at the end.
        /// </summary>
        private bool _FileOpen(string _strFileName, Document _doc, int _nStartId)
        {
            // open file
            StreamReader sr;
            try
            {
                // Reading uses the same code page that _FileSave writes with.
                sr = new StreamReader(_strFileName, Encoding.GetEncoding(1251));
            }
            catch (Exception ex)
            {
                ErrorMsgBox(Properties.Resources.strFileOpenFailed + ex.Message);
                return false;
            }

            // Each load adds a notice line naming the file to the message log.
            ReportText(_strFileName, Properties.Resources.strMessageLoading);

            // count the number of lines in advance
            string strLine;
            int nNumLines = 0;
            while ((strLine = sr.ReadLine()) != null)
            {
                nNumLines++;
            }
            // Rewinds the underlying stream so the second loop reads from the first line again.
            sr.BaseStream.Position = 0; // seek back
            // An empty file has no header line and is rejected.
            if (nNumLines == 0)
            {
                sr.Close();
                ErrorMsgBox(Properties.Resources.strIncorrectFormat);
                return false;
            }

            _doc.Clear();
            // One slot for each line after the header, e.g. a file of 11 lines gets 10 slots.
            _doc.CreateItems(nNumLines - 1);

            // read and populate document
            int nDocSpeedCamCount = 0;
            int nLine = 1;
            while ((strLine = sr.ReadLine()) != null)
            {
                // The first line must contain "IDX," in any letter case; other text around it is
                // allowed.
                if (nLine == 1)
                {
                    // file format (make it loose so as to paste html in the text file)
                    if (!strLine.ToUpper().Contains("IDX,"))
                    {
                        sr.Close();
                        ErrorMsgBox(Properties.Resources.strIncorrectFormat);
                        return false;
                    }
                }
                else // any other line
                {
                    // speed cam entry
                    SpeedCam sc = _doc.Item(nDocSpeedCamCount);
                    // The counter does not advance past a rejected line, so a slot marked as
                    // deleted gets a fresh SpeedCam before reuse and no values from the rejected
                    // line carry over.
                    if (sc.bDeleted)
                    {
                        sc = new SpeedCam();
                        sc.bDeleted = false;
                        _doc.SetItem(nDocSpeedCamCount, sc);
                    }
                    // The source line number is kept on the record.
                    sc.nLine = nLine;

                    // A blank line marks the slot deleted, so the next line overwrites it.
                    if (strLine.Length == 0)
                    {
                        sc.bDeleted = true;
                    }
                    else
                    {
                        // Parser warnings are collected per line and logged with the file name and
                        // line number; an exception becomes one "INNER ERROR" warning, and the
                        // fields parsed before it stay in the record.
                        ArrayList alReportMessages = new ArrayList();
                        try
                        {
                            UnserializeSpeedCam(strLine, sc, ref alReportMessages);
                        }
                        catch (Exception _e)
                        {
                            ReportWarning(_strFileName, nLine, "INNER ERROR: " + _e.Message);
                        }
                        foreach (string strReportMessage in alReportMessages)
                        {
                            ReportWarning(_strFileName, nLine, strReportMessage);
                        }

                        if (!sc.bDeleted)
                        {
                            nDocSpeedCamCount++;
                            tsProgress.Value = tsProgress.Maximum * nLine / nNumLines;
                        }
                    }
                }
                nLine++;
            }
            sr.Close();

            // When some lines were rejected, Split is called with the accepted count and a new
            // Document that is not used afterwards.
            if (nDocSpeedCamCount != _doc.Items())
            {
                Document pDocNew = new Document();
                _doc.Split(nDocSpeedCamCount, pDocNew);
            }

            // Cursors are created only for the first nDocSpeedCamCount records, the accepted ones.
            AddSpeedCamCursors(_doc, nDocSpeedCamCount, _nStartId);

            return true;
        }

        /// <summary>
        /// Builds a flat array of five numbers per record (latitude, longitude, bearing, arrow
        /// shape, image index) and adds all cursors in one call, using a temporary cursor as the
        /// template for the shared properties.
        /// </summary>
        public GPSMapEdit.ICursors AddSpeedCamCursors(Document _doc, int _nSpeedCams, int _nStartId)
        {
            // get cursor array
            double[] arrnCursors = new double[_nSpeedCams * 5];
            // Record i fills slots i*5 to i*5+4, e.g. record 3 uses slots 15 to 19; this order
            // must match the option flags passed to AddCursors.
            int i;
            SpeedCam sc;
            for (i = 0; i < _nSpeedCams; i++)
            {
                sc = _doc.Item(i);
                arrnCursors[i * 5] = sc.y;
                arrnCursors[i * 5 + 1] = sc.x;
                arrnCursors[i * 5 + 2] = sc.nBearing;
                // The arrow shape is stored as the enum's integer value in the double array.
                arrnCursors[i * 5 + 3] = (int)GetArrowShape(sc.nDirType);
                // get the image for the annotated speed (no special recognition for speed=0: check both type and speed)
                arrnCursors[i * 5 + 4] = GetIcon(sc);
            }

            //// get the cursor properties common for the all the set
            GPSMapEdit.Cursor tempCursor = m_pView.AddCursor();
            // The template id is the start value for acoAutoIncrementIds.
            tempCursor.Id = _nStartId;
            tempCursor.Radius = 10;
            tempCursor.ContourColor = 0x000000;
            tempCursor.ArrowColor = 0x00FF00;

            object oCursorArray = arrnCursors;
            // These flags state which of the per-cursor values the array provides after latitude
            // and longitude.
            int nFormatSet = (int)(GPSMapEdit.AddCursorsOptions.acoAutoIncrementIds | GPSMapEdit.AddCursorsOptions.acoProvideHeading
                | GPSMapEdit.AddCursorsOptions.acoProvideArrowShape | GPSMapEdit.AddCursorsOptions.acoProvideImage);
            // The array is passed by reference as an object, which AddCursors requires for its
            // variant argument.
            GPSMapEdit.ICursors pCursors = m_pView.AddCursors(tempCursor, ref oCursorArray, nFormatSet, "", "");
            // delete the temporary item
            tempCursor.Delete();

            // The template was only a carrier of shared properties and is deleted before the
            // collection is returned.
            return pCursors;
        }

        /// <summary>
        /// Looks up each id from _nStartId to _nStartId + _nCursors - 1 in the view, e.g. start 5
        /// and count 3 give ids 5, 6 and 7, keyed by each cursor's own id.
        /// </summary>
        public Dictionary<int, GPSMapEdit.ICursor> CursorCollectionByRange(int _nStartId, int _nCursors)
        {
            Dictionary<int, GPSMapEdit.ICursor> dictOut = new Dictionary<int, GPSMapEdit.ICursor>();

            for (int i = _nStartId; i < (_nStartId + _nCursors); ++i)
            {
                GPSMapEdit.ICursor pCursor = m_pView.FindCursorByID(i);
                dictOut.Add(pCursor.Id, pCursor);
            }

            return dictOut;
        }

        /// <summary>
        /// Without a file name, saving becomes Save As.
        /// </summary>
        private void FileSave()
        {
            if (m_strFileName.Length == 0)
            {
                FileSaveAs();
                return;
            }
            _FileSave(m_strFileName);
        }

        private void FileSaveAs()
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = Properties.Resources.strFileFilter;
            dlg.FilterIndex = 1;
            dlg.RestoreDirectory = true;
            dlg.FileName = m_strFileName;

            // Cancelling the dialog keeps the old name and writes nothing.
            if (dlg.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // The new name and title are set before the write, so they stay set even if _FileSave
            // fails to open the file.
            m_strFileName = dlg.FileName;
            UpdateTitle();
            _FileSave(m_strFileName);
        }

        /// <summary>
        /// Counts how many characters from the start position are digits, '.', '-' or '+'; e.g.
        /// "12.5,3" from 0 gives 4, and Double.Parse later checks whether they form a number.
        /// </summary>
        private int GetNumberLen(string _str, int _nStartPos)
        {
            int nEnd = _str.Length;
            for (int i = _nStartPos; i < nEnd; ++i)
            {
                char c = _str[i];
                if (!char.IsDigit(c) && c != '.' && c != '-' && c != '+')
                {
                    return i - _nStartPos;
                }
            }
            // If the line ends inside the number, the rest of the line counts.
            return nEnd - _nStartPos;
        }

        /// <summary>
        /// Advances the position past spaces and tabs only; other whitespace stops it.
        /// </summary>
        private void OmitSpaces(string _str, ref int _nPos)
        {
            int nEnd = _str.Length;
            while (_nPos < nEnd)
            {
                char c = _str[_nPos];
                if (c != ' ' && c != '\t')
                {
                    break;
                }
                _nPos++;
            }
        }

        /// <summary>
        /// Carries a file name and line number as one object, so ReportWarningDeleg can take them
        /// through an untyped state argument.
        /// </summary>
        private class ReportWarningData
        {
            public string strFileName;
            public int nLine;

            public ReportWarningData(string _strFileName, int _nLine)
            {
                strFileName = _strFileName;
                nLine = _nLine;
            }
        }

        /// <summary>
        /// Parses one comma-separated line into _scOut: index, longitude, latitude, type, speed,
        /// direction type and bearing, in that order. Problems are added to _saErrors; bad
        /// coordinates or fewer than five fields also mark the record as deleted. Fields after the
        /// seventh are parsed but not stored.
        /// </summary>
        public void UnserializeSpeedCam(string _strLine, SpeedCam _scOut, ref ArrayList _saErrors)
        {
            // A NumberFormatInfo made with the default constructor is culture-independent, so '.'
            // is always the decimal separator whatever the user's locale.
            NumberFormatInfo nfi = new NumberFormatInfo();

            // Counts fields read so far; it picks the record member for each value and decides at
            // the end whether the line is complete.
            int nFieldCount = 0;
            int i = 0;

            while (i < _strLine.Length)
            {
                // get the field content
                // if the first non-space symbol is a '"', the content is quoted. Else the content is non-quoted
                string strCurField;
                int nCommaPos = -1;
                // A quoted field runs up to the next quote; without a closing quote it runs to the
                // end of the line and parsing stops after it.
                if (i < _strLine.Length && _strLine[i] == '"')
                {
                    ++i;
                    nCommaPos = _strLine.IndexOf('"', i);
                    strCurField = _strLine.Substring(i, (nCommaPos == -1 ? _strLine.Length : nCommaPos) - i);
                    if (nCommaPos != -1)
                    {
                        // After a closing quote, the next comma ends the field, and any text
                        // between the quote and that comma is skipped.
                        nCommaPos = _strLine.IndexOf(',', nCommaPos);
                    }
                }
                else // non-quoted
                {
                    // Unquoted fields are a number with optional surrounding blanks; e.g. "  45.5
                    // , 30" yields "45.5" and leaves i on the comma.
                    int nStart = i;
                    OmitSpaces(_strLine, ref i);
                    // Only number characters are taken, so text in a field ends the number there.
                    int nLen = GetNumberLen(_strLine, i);
                    strCurField = _strLine.Substring(i, nLen);
                    i += nLen;
                    // After a number, nStart moves to the character just past it, so a trailing
                    // comment begins at the following space.
                    if (nLen != 0)
                    {
                        nStart = i;
                    }
                    // After the trailing blanks, i is at a comma, at the end of the line, or at
                    // the start of a comment.
                    OmitSpaces(_strLine, ref i);

                    nCommaPos = i;
                    // Any other character starts a free-text comment that takes the rest of the
                    // line and ends the loop, e.g. "...,90 Main road" gives the comment "Main
                    // road".
                    if (i < _strLine.Length && _strLine[i] != ',') // comment field detected
                    {
                        nCommaPos = -1;
                        // One leading space is dropped from the comment; when the field had no
                        // number at all, nStart still points at the field's first character.
                        if (_strLine[nStart] == ' ')
                        {
                            ++nStart;
                        }
                        _scOut.strComment = _strLine.Substring(nStart, _strLine.Length - nStart);
                    }
                }

                // parse value
                double dVal = 0;
                // Integer view of the parsed value, truncated toward zero, e.g. 55.7 becomes 55;
                // it stays 0 for a blank field.
                int nVal = 0;
                // It stays true when the field parsed or was blank, and becomes false only when
                // parsing threw; a blank field reads as 0.
                bool bParsed = true;
                // A blank field reads as 0 without a warning; only a field that Double.Parse
                // rejects clears bParsed.
                try
                {
                    // Double.Parse throws FormatException on text such as "1-2", which
                    // GetNumberLen accepted.
                    if (strCurField != "")
                    {
                        dVal = Double.Parse(strCurField, nfi);
                        nVal = (int)dVal;
                    }
                }
                catch (Exception) { bParsed = false; }

                // valid field count
                if (nFieldCount == 0) // idx
                {
                    // A bad index is replaced by 0 and warned about, but the record is kept.
                    _scOut.nIdx = (bParsed ? nVal : 0);
                    if (!bParsed)
                    {
                        _saErrors.Add(Properties.Resources.strWarningIncorrectIdx + " (" + strCurField + ")");
                    }
                }
                else if (nFieldCount == 1) // long
                {
                    // Field 1 is longitude, stored in x; a value outside -180..180 or an
                    // unreadable one rejects the record.
                    _scOut.x = dVal;
                    if (!bParsed || _scOut.x < -180.0f || _scOut.x > +180.0f)
                    {
                        _saErrors.Add(Properties.Resources.strWarningIncorrectX + " (" + strCurField + ")");
                        _scOut.bDeleted = true;
                    }
                }
                else if (nFieldCount == 2) // lat
                {
                    // Field 2 is latitude, stored in y; values outside -90..90 reject the record.
                    _scOut.y = dVal;
                    if (!bParsed || _scOut.y < -90.0f || _scOut.y > +90.0f)
                    {
                        _saErrors.Add(Properties.Resources.strWarningIncorrectY + " (" + strCurField + ")");
                        _scOut.bDeleted = true;
                    }
                }

                else if (nFieldCount == 3) // type
                {
                    // An unknown type is warned about but still stored, so the record keeps it and
                    // gets the "Unknown" icon.
                    if (!bParsed || !_IsTypeValid(nVal))
                    {
                        _saErrors.Add(Properties.Resources.strWarningIncorrectType + " (" + strCurField + ")");
                    }
                    _scOut.nType = nVal;
                }
                else if (nFieldCount == 4) // speed
                {
                    // Speed is stored as the truncated integer, so "55.7" becomes 55; a negative
                    // speed is warned about but kept.
                    _scOut.speed = nVal;
                    if (!bParsed || nVal < 0)
                    {
                        _saErrors.Add(Properties.Resources.strWarningIncorrectSpeed + " (" + strCurField + ")");
                    }
                }
                else if (nFieldCount == 5) // dbl-cam
                {
                    // Direction types from 3 upwards, and unreadable ones, are warned about and
                    // stored as 0.
                    if (!bParsed || nVal >= 3)
                    {
                        _saErrors.Add(Properties.Resources.strWarningIncorrectDirType + " (" + strCurField + ")");
                        nVal = 0;
                    }
                    _scOut.nDirType = nVal;
                }
                else if (nFieldCount == 6) // direction
                {
                    // The raw bearing is stored first; 360 is changed to 0 only for the range
                    // check below, so a stored 360 draws no warning while 400 does.
                    _scOut.nBearing = nVal;
                    if (nVal == 360)
                    {
                        nVal = 0;
                    }
                    if (!bParsed || nVal < 0 || nVal > 359)
                    {
                        _saErrors.Add(Properties.Resources.strWarningIncorrectBearing + " (" + strCurField + ")");
                    }
                }

                // manage vars
                nFieldCount++;
                // The end of the line, a missing closing quote or a comment ends the loop;
                // otherwise parsing resumes after the comma.
                if (nCommaPos == -1)
                {
                    break;
                }
                i = nCommaPos + 1; // get rid of the comma
            }

            // Fewer than five fields rejects the line, e.g. "1,30.5,50.1,1" has four fields and
            // gets a warning.
            if (nFieldCount < 5) // less than 5 fields => no one of speedcam fields (cursor will be displayed as icon => no sence to enforce XY range check)
            {
                _saErrors.Add(Properties.Resources.strWarningIncorrectLine);
                _scOut.bDeleted = true;
            }
        }

        /// <summary>
        /// Overwrites the file with the header line and one line per record not marked as deleted,
        /// then clears the modified flag; if the file cannot be opened, the flag is left set.
        /// </summary>
        private void _FileSave(string _strFileName)
        {
            // create/recreate the file
            StreamWriter sw;
            // Writing uses the same code page that _FileOpen reads with.
            try
            {
                // create the file
                sw = new StreamWriter(_strFileName, false, Encoding.GetEncoding(1251));
            }
            catch (Exception ex)
            {
                ErrorMsgBox(Properties.Resources.strFileOpenFailed + ex.Message);
                return;
            }
            // This header contains "IDX,", which _FileOpen requires on the first line.
            sw.WriteLine("IDX,X,Y,TYPE,SPEED,DirType,Direction");

            // Records marked as deleted stay in the document, and only the check below leaves them
            // out of the file.
            int nMax = Document.Current.Items();
            for (int i = 0; i < nMax; ++i)
            {
                SpeedCam sc = Document.Current.Item(i);
                if (!sc.bDeleted)
                {
                    sw.Write(sc.ToString());
                    sw.Write("\r\n");
                }
            }

            // cleanup
            sw.Close();

            // reset modified flag
            Document.bModified = false;
            // The Save entries are disabled again now that nothing is unsaved.
            UpdateMenu();
        }

        /// <summary>
        /// Returns false only when the user cancels the save prompt; after that point the document,
        /// undo history, message log and all view cursors are cleared.
        /// </summary>
        private bool FileClose()
        {
            // Nothing is closed until the save question has been answered.
            if (!RequestSave())
            {
                return false; // the user cancelled saving => close nothing!
            }

            // make sure that all objects have been destroyed (for correct memory handling)
            m_pCursor_ctx = null;
            // References to cursors are dropped before DeleteAllCursors removes the cursors from
            // the view.
            SelectCursors(null);
            m_cursorsToDrag.Clear();

            // close the file
            Document.Current.Clear();
            // The undo history belongs to the closed document and is cleared with it.
            UndoRedoStack.Clear();

            // clear the potential message box entries
            ClearMessageLog();

            m_strFileName = "";
            UpdateTitle();
            UpdateMenu();

            // The map bounds are recomputed without the cursors and the map is refreshed.
            m_pView.DeleteAllCursors();
            m_pView.ExtendMapBoundRectToCursorsAndPaths();
            RefreshMap();

            return true;
        }

        /// <summary>
        /// Asks only when the document is modified; Yes saves and continues, No continues, Cancel
        /// returns false so the caller stops.
        /// </summary>
        private bool RequestSave()
        {
            if (Document.bModified)
            {
                DialogResult dlgRes = MessageBox.Show(this, Properties.Resources.strRequestSaving,
                    m_strTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                switch (dlgRes)
                {
                    // Yes saves to the known file, or asks for a name when there is none.
                    case DialogResult.Yes:
                        if (m_strFileName.Length != 0)
                        {
                            FileSave();
                        }
                        else
                        {
                            FileSaveAs();
                        }
                        break;
                    case DialogResult.No:
                        break;
                    // Only Cancel returns false; FileClose and FormMain_FormClosing both stop on
                    // it.
                    case DialogResult.Cancel:
                        return false;
                }
            }
            // Also reached when nothing was modified.
            return true;
        }

        // GPSMapEdit.Application operations
        private void menuFileOpen_Click(object sender, EventArgs e)
        {
            FileOpen(false);
        }

        private void menuFileAdd_Click(object sender, EventArgs e)
        {
            FileOpen(true);
        }

        private void tbFileAdd_Click(object sender, EventArgs e)
        {
            FileOpen(true);
        }

        private void menuFileSaveAs_Click(object sender, EventArgs e)
        {
            FileSaveAs();
        }

        private void tbFileSave_Click(object sender, EventArgs e)
        {
            FileSave();
        }

        private void menuFileSave_Click(object sender, EventArgs e)
        {
            FileSave();
        }

        private void menuFileClose_Click(object sender, EventArgs e)
        {
            FileClose();
        }

        private void tbFileClose_Click(object sender, EventArgs e)
        {
            FileClose();
        }

        private void _FileOpenMap()
        {
            // Runs on a worker thread; the result comes back through OnFileLoaded or
            // OnFileLoadFailed.
            m_pGME.Open("", true, false);
        }

        private void FileOpenMap()
        {
            // Returns at once, and the menu is updated later by the load callbacks.
            RunInParallel(_FileOpenMap);
        }

        /// <summary>
        /// Runs on the UI thread once a background map has loaded: it shows the map, widens the
        /// bounds, refreshes and enables the map entries.
        /// </summary>
        private void _OnFileLoaded()
        {
            ShowBackgroundMap(true);
            m_pView.ExtendMapBoundRectToCursorsAndPaths();
            RefreshMap();

            m_bHaveBackgroundMap = true;
            UpdateMenu();
        }

        /// <summary>
        /// Reports the failed background-map load in a modal box.
        /// </summary>
        private void _OnFileLoadFailed()
        {
            ErrorMsgBox("Background map file loading failed.");
        }

        public void OnFileLoaded()
        {
            // The load callback is passed to the UI thread with Invoke before any controls are
            // touched.
            Invoke(new VVF_d(_OnFileLoaded));
        }

        public void OnFileLoadFailed()
        {
            Invoke(new VVF_d(_OnFileLoadFailed));
        }

        /// <summary>
        /// Clears the application's modified state before closing the map, then recomputes bounds
        /// from the remaining cursors and disables the map entries.
        /// </summary>
        private void FileCloseMap()
        {
            m_pGME.ResetModified();
            m_pGME.Close();
            m_pView.ExtendMapBoundRectToCursorsAndPaths();
            RefreshMap();

            m_bHaveBackgroundMap = false;
            UpdateMenu();
        }

        private void menuFileOpenMap_Click(object sender, EventArgs e)
        {
            FileOpenMap();
        }

        private void menuFileCloseMap_Click(object sender, EventArgs e)
        {
            FileCloseMap();
        }

        private void menuFileExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        // Edit operations
        private void EditUndo()
        {
            // One step per call; the toolbar drop-downs can undo or redo several steps at once.
            UndoRedoStack.Undo(1);
        }

        private void EditRedo()
        {
            UndoRedoStack.Redo(1);
        }

        private void menuEditUndo_Click(object sender, EventArgs e)
        {
            EditUndo();
        }

        private void menuEditRedo_Click(object sender, EventArgs e)
        {
            EditRedo();
        }

        private void tbUndo_ButtonClick(object sender, EventArgs e)
        {
            EditUndo();
        }

        private void tbUndo_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // The Tag is the item's zero-based position set in UpdateMenu, so the third item (Tag
            // 2) undoes three steps.
            UndoRedoStack.Undo((int)e.ClickedItem.Tag + 1);
        }

        private void tbRedo_ButtonClick(object sender, EventArgs e)
        {
            EditRedo();
        }

        private void tbRedo_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Same as undo: the item at position j redoes j + 1 steps.
            UndoRedoStack.Redo((int)e.ClickedItem.Tag + 1);
        }

        private void menuEditCopy_Click(object sender, EventArgs e)
        {
            CopyCursors();
        }

        private void menuEditPaste_Click(object sender, EventArgs e)
        {
            PasteCursors();
        }

        private void menuEditCut_Click(object sender, EventArgs e)
        {
            CutCursors();
        }

        private void menuEditDelete_Click(object sender, EventArgs e)
        {
            DeleteCursors();
        }

        // Tools operations
        private void SetTool(GPSMapEdit.Tool _Tool)
        {
            // Keeps m_Tool and the view's tool the same, since the mouse handlers check m_Tool,
            // and stores the choice for the next start.
            m_Tool = _Tool;
            m_pView.Tool = _Tool;

            Program.SaveSetting("Tool", (int)_Tool);
            UpdateMenu();
        }

        private void menuToolsDragMap_Click(object sender, EventArgs e)
        {
            SetTool(GPSMapEdit.Tool.toolDragMap);
        }

        private void menuToolsZoom_Click(object sender, EventArgs e)
        {
            SetTool(GPSMapEdit.Tool.toolZoom);
        }

        private void menuToolsSelect_Click(object sender, EventArgs e)
        {
            SetTool(GPSMapEdit.Tool.toolSelect);
        }

        private void tbDrag_Click(object sender, EventArgs e)
        {
            SetTool(GPSMapEdit.Tool.toolDragMap);
        }

        private void tbZoom_Click(object sender, EventArgs e)
        {
            SetTool(GPSMapEdit.Tool.toolZoom);
        }

        private void tbSelect_Click(object sender, EventArgs e)
        {
            SetTool(GPSMapEdit.Tool.toolSelect);
        }

        // View operations
        private void menuViewZoomIn_Click(object sender, EventArgs e)
        {
            ZoomIn();
        }

        private void menuViewZoomOut_Click(object sender, EventArgs e)
        {
            ZoomOut();
        }

        private void tbZoomIn_Click(object sender, EventArgs e)
        {
            ZoomIn();
        }

        private void tbZoomOut_Click(object sender, EventArgs e)
        {
            ZoomOut();
        }

        // Map operations
        private void ToggleGoogleMaps()
        {
            // The Google Maps layer can only be switched when the GPSMapEdit application reports
            // itself as registered; otherwise an error box is shown.
            if (!m_pGME.IsRegistered)
            {
                ErrorMsgBox(Properties.Resources.strGMIsNotLicensed);
                return;
            }
            // The new state is the opposite of what the view currently shows.
            ShowGoogleMaps(!m_pView.ShowGoogleMaps);
            RefreshMap();
        }

        /// <summary>
        /// Menu and toolbar checks and the saved setting are updated before the view's property is
        /// set.
        /// </summary>
        private void ShowGoogleMaps(bool _bShow)
        {
            menuViewShowGoogleMaps.Checked = _bShow;
            tbShowGoogleMaps.Checked = _bShow;
            Program.SaveSetting("ShowGoogleMaps", _bShow);

            m_pView.ShowGoogleMaps = _bShow;
        }

        private void menuViewShowGoogleMaps_Click(object sender, EventArgs e)
        {
            ToggleGoogleMaps();
        }

        private void tbGoogleMaps_Click(object sender, EventArgs e)
        {
            ToggleGoogleMaps();
        }

        private void ToggleShowBackgroundMap()
        {
            // The toggle reads ShowVectorMapObjects, while ShowBackgroundMap sets both vector
            // objects and attachments.
            ShowBackgroundMap(!m_pView.ShowVectorMapObjects);
            RefreshMap();
        }

        /// <summary>
        /// Unlike Google Maps and the grid, this state is not saved, so the constructor always
        /// turns the background on.
        /// </summary>
        private void ShowBackgroundMap(bool _bShow)
        {
            menuViewShowBackgroundMap.Checked = _bShow;
            tbShowBackgroundMap.Checked = _bShow;

            m_pView.ShowVectorMapObjects = _bShow;
            m_pView.ShowAttachments = _bShow; // rasters
        }

        private void menuViewShowBackgroundMap_Click(object sender, EventArgs e)
        {
            ToggleShowBackgroundMap();
        }

        private void tbShowBackgroundMap_Click(object sender, EventArgs e)
        {
            ToggleShowBackgroundMap();
        }

        /// <summary>
        /// The grid changes only the drawing, so a Redraw is enough instead of a full refresh.
        /// </summary>
        private void ToggleShowGrid()
        {
            ShowGrid(!m_pView.ShowGridLines);
            m_pView.Redraw();
        }

        private void ShowGrid(bool _bShow)
        {
            menuViewShowGrid.Checked = _bShow;
            m_pView.ShowGridLines = _bShow;
            // Saved so the constructor can restore the grid state.
            Program.SaveSetting("ShowGrid", _bShow);
        }

        private void menuViewShowGrid_Click(object sender, EventArgs e)
        {
            ToggleShowGrid();
        }

        private void menuViewRefresh_Click(object sender, EventArgs e)
        {
            RefreshMap();
        }

        // About box
        private void menuHelpAbout_Click(object sender, EventArgs e)
        {
            FormAbout frmAbout = new FormAbout();
            frmAbout.ShowDialog(this);
        }

        // GME's about box
        public void AboutGPSMapEdit(int _nWndParent)
        {
            // Shows the GPSMapEdit about box with the given window as parent.
            m_pGME.ShowAboutBox(_nWndParent);
        }

        /// <summary>
        /// Recomputes the enabled and checked state of every menu and toolbar item from the
        /// document, undo stack, selection, clipboard, background map and tool; it is called after
        /// nearly every state change.
        /// </summary>
        public void UpdateMenu()
        {
            // Document operations
            menuFileAdd.Enabled = !Document.Current.Empty();
            // The Save menu item also needs a file name, while the toolbar Save button does not,
            // because FileSave falls back to Save As.
            menuFileSave.Enabled = (!Document.Current.Empty()) && Document.bModified && m_strFileName.Length != 0;
            menuFileSaveAs.Enabled = !Document.Current.Empty();
            menuFileClose.Enabled = !Document.Current.Empty();
            tbFileSave.Enabled = (!Document.Current.Empty()) && Document.bModified;
            tbFileClose.Enabled = !Document.Current.Empty();

            // Close Map is available only while a background map is loaded.
            menuFileCloseMap.Enabled = m_bHaveBackgroundMap;

            // The Message Log entry is enabled only once a log exists and reports something to
            // show.
            menuFileMessageLog.Enabled = ThereAreWarnings();

            // Edit
            bool bCanUndo = UndoRedoStack.CanUndo();
            bool bCanRedo = UndoRedoStack.CanRedo();
            menuEditUndo.Enabled = bCanUndo;
            menuEditRedo.Enabled = bCanRedo;
            tbUndo.Enabled = bCanUndo;
            tbRedo.Enabled = bCanRedo;

            // Undo/Redo button dropdown lists
            tbUndo.DropDownItems.Clear();
            // The undo list shows at most ten entries, each tagged with its position for the click
            // handler.
            if (bCanUndo)
            {
                int i = UndoRedoStack.UndoDepth();
                for (int j = 0; j < i && j < 10; ++j)
                {
                    ToolStripItem item = tbUndo.DropDownItems.Add(UndoRedoStack.GetUndoName(j));
                    item.Tag = j;
                }
            }
            tbRedo.DropDownItems.Clear();
            // The redo list follows the same ten-entry rule.
            if (bCanRedo)
            {
                int i = UndoRedoStack.RedoDepth();
                for (int j = 0; j < i && j < 10; ++j)
                {
                    ToolStripItem item = tbRedo.DropDownItems.Add(UndoRedoStack.GetRedoName(j));
                    item.Tag = j;
                }
            }

            bool bSelection = HasSelection();
            menuEditDelete.Enabled = bSelection;
            menuEditCopy.Enabled = bSelection;
            // Paste depends only on the clipboard viewer's state, not on the selection.
            menuEditPaste.Enabled = ClipboardViewer.bValid;
            menuEditCut.Enabled = bSelection;

            tbEditCut.Enabled = bSelection;
            tbEditCopy.Enabled = bSelection;
            tbEditPaste.Enabled = ClipboardViewer.bValid;
            tbEditDelete.Enabled = bSelection;

            // View
            bool bDataLoaded = !Document.Current.Empty() || m_bHaveBackgroundMap;

            // Zooming needs either records or a background map to look at.
            menuViewZoomIn.Enabled = bDataLoaded; // zoom when the data is loaded only
            menuViewZoomOut.Enabled = bDataLoaded;

            tbZoomIn.Enabled = bDataLoaded;
            tbZoomOut.Enabled = bDataLoaded;

            // The background toggle only makes sense once a background map exists.
            menuViewShowBackgroundMap.Enabled = bDataLoaded && m_bHaveBackgroundMap; // this has sense when only vector map data exists
            menuViewShowGoogleMaps.Enabled = bDataLoaded;

            tbShowBackgroundMap.Enabled = bDataLoaded && m_bHaveBackgroundMap;
            tbShowGoogleMaps.Enabled = bDataLoaded;

            // Tools
            menuToolsDragMap.Checked = m_Tool == GPSMapEdit.Tool.toolDragMap;
            // Exactly one tool item is checked, following m_Tool.
            menuToolsZoom.Checked = m_Tool == GPSMapEdit.Tool.toolZoom;
            menuToolsSelect.Checked = m_Tool == GPSMapEdit.Tool.toolSelect;

            tbDrag.Checked = m_Tool == GPSMapEdit.Tool.toolDragMap;
            tbZoom.Checked = m_Tool == GPSMapEdit.Tool.toolZoom;
            tbSelect.Checked = m_Tool == GPSMapEdit.Tool.toolSelect;

            // Statistics
            menuStatistics.Enabled = !Document.Current.Empty();
        }

        /// <summary>
        /// Shows "file - title" while a file is named, otherwise only the title.
        /// </summary>
        private void UpdateTitle()
        {
            if (m_strFileName.Length == 0)
            {
                this.Text = m_strTitle;
            }
            else
            {
                this.Text = m_strFileName + " - " + m_strTitle;
            }
        }

        /// <summary>
        /// Runs on the thread started by RefreshMap; COM and cast errors are ignored.
        /// </summary>
        private void _RefreshMap()
        {
            try
            {
                m_pView.Refresh();
            }
            catch (COMException) { }
            catch (InvalidCastException) { }
        }

        public void RefreshMap()
        {
            // Returns before the refresh has finished.
            RunInParallel(_RefreshMap);
        }

        // Positional funcs
        public string PositionToString(double _Latitude, double _Longitude)
        {
            // Formats the position in degrees using GPSMapEdit's own formatter.
            return m_pGME.PositionToString(_Latitude, _Longitude, GPSMapEdit.PositionFormat.pfltDegree);
        }

        public bool StringToPosition(string _strPosition, out double _Latitude, out double _Longitude)
        {
            // The outputs start at 0 because the COM call takes them by reference.
            _Latitude = 0;
            _Longitude = 0;
            return m_pGME.StringToPosition(_strPosition, ref _Latitude, ref _Longitude);
        }

        // Cursor operations
        public void ShowCursors(int _nIDFrom, int _nIDTo, bool _bShow)
        {
            // Shows or hides a range of cursors by id, passed straight to the view.
            m_pView.ShowCursors(_nIDFrom, _nIDTo, _bShow);
        }

        public void DeleteCursors(int _nIDFrom, int _nIDTo)
        {
            // Deletes a range of cursor ids in the view; the document is not changed here.
            m_pView.DeleteCursors(_nIDFrom, _nIDTo);
        }

        public void GetCursor(int _nID, ref GPSMapEdit.ICursor _cursor)
        {
            // Sets _cursor to the view's cursor with the given id.
            _cursor = m_pView.FindCursorByID(_nID);
        }

        /// <summary>
        /// Returns the live dictionary, not a copy; SelectCursors can replace it with a new
        /// instance, so a reference kept from earlier can become stale.
        /// </summary>
        public Dictionary<int, GPSMapEdit.ICursor> SelectedCursors
        {
            get
            {
                return m_dictSelectedCursors;
            }
        }

        /// <summary>
        /// Selects or deselects one cursor and returns whether anything changed, so callers can
        /// tell whether a click changed the selection.
        /// </summary>
        public bool SelectCursor(GPSMapEdit.ICursor _cursor, bool _bSelect)
        {
            // Ctrl or Shift turns the call into a toggle: a cursor is selected only if it is not
            // selected yet, so clicking a selected cursor deselects it.
            bool bMulti = ((Control.ModifierKeys & Keys.Control) != 0) || ((Control.ModifierKeys & Keys.Shift) != 0);
            bool bSelect = bMulti ? (_bSelect && _cursor != null && !_cursor.Selected) : _bSelect;

            bool bRes = false;

            // if no shift/ctrl or deselecting --> full deselect first
            if (!bMulti)
            {
                // Without a modifier the old selection is cleared unless the cursor is already
                // selected and is being selected again; that keeps a multi-selection intact when
                // its member is pressed to start a drag.
                if (_cursor == null || !(bSelect && _cursor.Selected))
                {
                    foreach (GPSMapEdit.ICursor c in m_dictSelectedCursors.Values)
                    {
                        c.Selected = false;
                    }
                    m_dictSelectedCursors.Clear();
                    bRes = true;
                }
            }

            // select/deselect the specified cursor
            if (_cursor != null)
            {
                // The dictionary and the cursor's own Selected flag are updated together, so they
                // stay in step.
                if (bSelect && !_cursor.Selected)
                {
                    m_dictSelectedCursors.Add(_cursor.Id, _cursor);
                    _cursor.Selected = true;
                    bRes = true;
                }
                else if (!bSelect)
                {
                    // Deselecting removes the id from the dictionary; Remove does nothing if the
                    // id is absent.
                    m_dictSelectedCursors.Remove(_cursor.Id);
                    _cursor.Selected = false;
                    bRes = true;
                }
            }

            // Menu state and the view are refreshed on every call, even when nothing changed.
            UpdateMenu();
            m_pView.Redraw();

            return bRes;
        }

        /// <summary>
        /// Replaces the selection with the given cursors, or with nothing when null; while a
        /// rectangle is in progress with Ctrl or Shift held, it toggles them into the existing
        /// selection instead.
        /// </summary>
        public void SelectCursors(Dictionary<int, GPSMapEdit.ICursor> _dictCursors)
        {
            // Extend mode applies only during a rectangle selection, so Escape or other callers
            // always clear the selection first.
            bool bMulti = m_bSelRectangleStarted && ((Control.ModifierKeys & Keys.Control) != 0 || (Control.ModifierKeys & Keys.Shift) != 0);

            int[] arrn = null;
            object ids = null;
            int i = 0;

            // deselect previous selection
            if (!bMulti)
            {
                // All old ids are collected into an int array, and the view deselects them in one
                // call.
                arrn = new int[m_dictSelectedCursors.Count];
                foreach (int id in m_dictSelectedCursors.Keys)
                {
                    arrn[i++] = id;
                }
                ids = arrn;
                m_pView.SelectCursors(ref ids, false);
                m_dictSelectedCursors.Clear();
            }

            // select new selection
            if (_dictCursors != null)
            {
                // The new ids are marked selected in the view before the dictionary is updated.
                arrn = new int[_dictCursors.Count];
                i = 0;
                foreach (int id in _dictCursors.Keys)
                {
                    arrn[i++] = id;
                }
                ids = arrn;
                m_pView.SelectCursors(ref ids, true);

                // In extend mode a cursor that was already selected is toggled off through
                // SelectCursor, while new ones are added.
                if (bMulti)
                {
                    foreach (GPSMapEdit.ICursor pc in _dictCursors.Values)
                    {
                        if (m_dictSelectedCursors.ContainsKey(pc.Id))
                        {
                            SelectCursor(pc, false);
                        }
                        else
                        {
                            m_dictSelectedCursors.Add(pc.Id, pc);
                        }
                    }
                }
                else
                {
                    // Outside extend mode the selection becomes a copy, so later changes to the
                    // caller's dictionary do not affect it.
                    m_dictSelectedCursors = new Dictionary<int, GPSMapEdit.ICursor>(_dictCursors);
                }
            }
        }

        /// <summary>
        /// True when at least one cursor is selected; it gates copy, cut, delete and dragging.
        /// </summary>
        public bool HasSelection()
        {
            return m_dictSelectedCursors.Count > 0;
        }

        private void menuStatistics_Click(object sender, EventArgs e)
        {
            // The statistics are computed right before the dialog is shown, so they reflect the
            // current document.
            m_frmStats.Calculate(this);
            m_frmStats.ShowDialog(this);
        }

        private void menuRemoveDuplicates_Click(object sender, EventArgs e)
        {
            // Duplicate removal is left entirely to the document.
            Document.Current.RemoveDuplicates();
        }

        private void FormMain_FormClosing(object sender, FormClosingEventArgs _e)
        {
            // Closing is cancelled when the user cancels the save prompt.
            if (RequestSave() == false)
            {
                _e.Cancel = true;
            }
        }

        // *** Message log ***
        private void _InitMessageLog()
        {
            // Creates the log form on first use; every reporting method calls this first.
            if (m_frmMessageLog == null)
            {
                m_frmMessageLog = new FormMessageLog();
            }
        }

        private void menuFileMessageLog_Click(object sender, EventArgs e)
        {
            ShowMessageLog();
        }

        private void ShowMessageLog()
        {
            _InitMessageLog();
            // The log form is prepared before being shown modally.
            m_frmMessageLog.BeforeShow();
            m_frmMessageLog.ShowDialog(this);
        }

        private bool ThereAreWarnings()
        {
            // False when no log form exists yet, so no message has been reported.
            return m_frmMessageLog != null && m_frmMessageLog.ShouldDisplay();
        }

        /// <summary>
        /// Creates the log if needed, so clearing before the first load also works.
        /// </summary>
        private void ClearMessageLog()
        {
            _InitMessageLog();
            m_frmMessageLog.Clear();
        }

        /// <summary>
        /// Unpacks the file and line from the state object and reports through ReportWarning.
        /// </summary>
        private void ReportWarningDeleg(object _reportData, string _strText)
        {
            ReportWarningData rd = (ReportWarningData)_reportData;
            ReportWarning(rd.strFileName, rd.nLine, _strText);
        }

        /// <summary>
        /// Adds a warning tied to a file line, creating the log on demand.
        /// </summary>
        private void ReportWarning(string _strFileName, int _nLine, string _strText)
        {
            _InitMessageLog();
            m_frmMessageLog.ReportWarning(_strFileName, _nLine, _strText);
        }

        private void ReportText(string _strFileName, string _strText)
        {
            _InitMessageLog();
            m_frmMessageLog.ReportText(_strFileName, _strText, FormMessageLog.LogMsgType.MsgNotice);
        }
    }
}
