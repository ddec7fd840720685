/*
 * Main window of an MVP Windows Forms app. It shows a logo and a tab control stacked in a flow
 * panel, with a menu bar and a two-panel status bar. UpdateView runs one-time setup from the
 * model: logo, icon, and a tab page for Devices plus one for each enabled feature flag. Menu
 * clicks and tab selections are turned into events for the presenter. Status and connection
 * updates can arrive from any thread and are marshalled onto the UI thread. EnableSwitching
 * disables leaf controls and makes tab pages cancel validation, so the user cannot leave the
 * current page while it is locked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ControllerTools.Common.Configuration;
using ControllerTools.Common.Parameters;
using ControllerTools.Models;
using ControllerTools.Presenters;
using NLog;
using WinFormsMvp;
using WinFormsMvp.Forms;

namespace ControllerTools.Views
{
  /// <summary>
  /// The binding attribute has WinFormsMvp create a MainViewPresenter for this form; UpdateView and
  /// UpdateControls read Model from the MvpForm base, so they assume it has already been set.
  /// </summary>
  [PresenterBinding(typeof(MainViewPresenter))]

  public class MainView : MainViewSlice, IMainView
  {
    // ReSharper disable once InconsistentNaming
    private static readonly Logger Log = LogManager.GetLogger("MainView");
    private const int LOGO_HEIGHT = 150;

    private int LogoHeight => LOGO_HEIGHT;
    /// <summary>
    /// Form width minus left and right padding, clamped at zero; e.g. width 1024 with padding 10
    /// and 10 gives 1004, and a negative result becomes 0.
    /// </summary>
    private int LogoWidth => Width - Padding.Left - Padding.Right > 0 ? Width - Padding.Left - Padding.Right : 0;

    public event EventHandler OpenConfiguration;
    public event EventHandler ViewDevicesSelected;
    /// <summary>
    /// These events have empty add and remove accessors, so subscriptions are dropped and any
    /// handler attached to them never runs.
    /// </summary>
    public event EventHandler ViewDateTimeSelected { add { } remove { } }
    public event EventHandler ViewMessagesSelected { add { } remove { } }
    public event EventHandler ViewParametersSelected;
    public event EventHandler ViewReprogrammingSelected { add { } remove { } }
    public event EventHandler ViewLiveDataSelected { add { } remove { } }
    public event EventHandler ViewDataLoggingSelected { add { } remove { } }
    public event EventHandler ViewConfigurationInfoSelected;

    /// <summary>
    /// Part view hosted in the currently selected tab; it is told Deactivated before another tab's
    /// view is Activated.
    /// </summary>
    private IMainPartView _currentPartView;

    public MainView()
    {
      InitializeComponent();
    }

    public void UpdateView()
    {
      // Guarded by _setupCompleted so that repeat calls do nothing; running UpdateControls a
      // second time would add every tab page again.
      if (!_setupCompleted)
      {
        // Model.LogoImage must not be null, because its Height is read on the next line.
        logoPictureBox.BackgroundImage = Model.LogoImage;
        logoPictureBox.Height = Model.LogoImage.Height;
        logoPictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
        logoPictureBox.BackgroundImageLayout = ImageLayout.Center;
        logoPictureBox.BackColor = Color.FromArgb(Model.LogoBackground.R, Model.LogoBackground.G, Model.LogoBackground.B);

        // An icon object in the model takes priority over an icon file path; if neither is usable,
        // the form keeps its current icon.
        if (Model.TaskbarIcon != null)
        {
          Icon = Model.TaskbarIcon;
        }
        else if (Model.TaskbarIconName != null && File.Exists((Model.TaskbarIconName)))
        {
          Icon = new Icon(Model.TaskbarIconName);
        }

        // update the layout
        UpdateControls();

        _setupCompleted = true;

        if (!Model.EnableChangeConfiguration)
        {
          // With configuration changes disabled, the Open item is removed, so OpenConfiguration
          // can no longer be raised from the menu.
          fileMenu.DropDownItems.Remove(fileOpenMenuItem);
        }
      }
    }

    private delegate void UpdateStatusMessageDelegate(string message, KnownColor textColor);

    public void UpdateStatusMessage(string message, KnownColor textColor)
    {
      if (mainStatusBar.InvokeRequired)
      {
        // Invoke is synchronous, so the calling thread waits until the UI thread has applied the
        // message and color.
        UpdateStatusMessageDelegate updateDelegate = UpdateStatusMessage;
        mainStatusBar.Invoke(updateDelegate, message, textColor);
      }
      else
      {
        // The brush is assigned before the panel switches to owner-draw.
        // DrawCustomStatusBarMessagePanel therefore always finds a brush when it paints.
        statusBarMessagePanelColor = new SolidBrush(Color.FromKnownColor(textColor));
        statusBarMessagePanel.Text = message;
        statusBarMessagePanel.Style = StatusBarPanelStyle.OwnerDraw;
      }
    }

    public void UpdateCurrentConnection(string description)
    {
      if (mainStatusBar.InvokeRequired)
      {
        // Same marshalling pattern as UpdateStatusMessage, but it wraps the call in a closure
        // instead of a declared delegate type.
        mainStatusBar.Invoke(new MethodInvoker(() => UpdateCurrentConnection(description)));
      }
      else
      {
        statusBarConnectionPanel.Text = description;
      }
    }

    /// <summary>
    /// Devices is always the first page; the other pages follow in a fixed order, each added only
    /// when its model flag is set. Most pages start at the tab control's display size minus twice
    /// its padding; e.g. display width 1000 and Padding.X 6 give 988.
    /// </summary>
    public void UpdateControls()
    {
      Text = Model.Title;
      mainStatusBar.Text = string.Format("Loaded configuration: {0}", Model.ConfigurationDescription);

      TabPage devicesPage = new TabPage("Devices");
      UserControl devicesView = new DevicesView();

      // Only the Devices, Files and Data Logging pages hook Validating, so these are the pages
      // that tab_Validating can hold while switching is disabled.
      devicesPage.Validating += tab_Validating;

      pagesTabControl.TabPages.Add(devicesPage);

      devicesPage.Dock = DockStyle.Fill;

      devicesView.Dock = DockStyle.Fill;
      devicesPage.Controls.Add(devicesView);

      if (Model.EnableParameters)
      {
        // edit parameters
        TabPage parametersPage = new TabPage("Parameters");
        // The parameters view gets no explicit size here; it is resized to fill the page only when
        // TabPage_Resize fires.
        var parametersView = Activator.CreateInstance(typeof (EditParametersView)) as MvpUserControl<EditParametersModel>;

        parametersPage.Width = pagesTabControl.DisplayRectangle.Width - (pagesTabControl.Padding.X*2);
        parametersPage.Height = pagesTabControl.DisplayRectangle.Height - (pagesTabControl.Padding.Y*2);

        pagesTabControl.TabPages.Add(parametersPage);

        parametersPage.Resize += TabPage_Resize;
        parametersPage.Controls.Add(parametersView);
      }

      if (Model.EnableDateTime)
      {
        // edit system date/time
        TabPage datetimePage = new TabPage("Date/Time");

        // Layout is suspended while the page and its view are built and sized, then resumed with
        // an immediate layout pass.
        SuspendLayout();
        var dateTimeView = Activator.CreateInstance(typeof(DateTimeView)) as MvpUserControl<SystemDateTimeModel>;

        datetimePage.Width = pagesTabControl.DisplayRectangle.Width - (pagesTabControl.Padding.X*2);
        datetimePage.Height = pagesTabControl.DisplayRectangle.Height - (pagesTabControl.Padding.Y*2);

        pagesTabControl.TabPages.Add(datetimePage);

        // The as-cast yields null if the created instance is not an MvpUserControl of this model
        // type; in that case the page is added empty.
        if (dateTimeView != null)
        {
          datetimePage.Controls.Add(dateTimeView);
          dateTimeView.Size = new Size(datetimePage.Size.Width, datetimePage.Size.Height);
        }

        datetimePage.Resize += TabPage_Resize;
        ResumeLayout(true);
      }

      if (Model.EnableFiles)
      {
        // edit files
        TabPage filePage = new TabPage("Files");
        
        SuspendLayout();
        var fileOperationsView = Activator.CreateInstance(typeof(FileOperationsView)) as MvpUserControl<FileOperationsModel>;

        filePage.Width = pagesTabControl.DisplayRectangle.Width - (pagesTabControl.Padding.X * 2);
        filePage.Height = pagesTabControl.DisplayRectangle.Height - (pagesTabControl.Padding.Y * 2);

        filePage.Validating += tab_Validating;
        pagesTabControl.TabPages.Add(filePage);

        filePage.Controls.Add(fileOperationsView);
        fileOperationsView.Size = new Size(filePage.Size.Width, filePage.Size.Height);

        filePage.Resize += TabPage_Resize;
        ResumeLayout(true);
      }

      if (Model.EnableLiveData)
      {
        TabPage liveDataPage = new TabPage("Live Data");

        SuspendLayout();
        var liveDataView = Activator.CreateInstance(typeof(LiveDataView)) as MvpUserControl<LiveDataPagesModel>;

        liveDataPage.Width = pagesTabControl.DisplayRectangle.Width - (pagesTabControl.Padding.X * 2);
        liveDataPage.Height = pagesTabControl.DisplayRectangle.Height - (pagesTabControl.Padding.Y * 2);

        pagesTabControl.TabPages.Add(liveDataPage);

        liveDataPage.Controls.Add(liveDataView);
        liveDataView.Size = new Size(liveDataPage.Size.Width, liveDataPage.Size.Height);

        liveDataPage.Resize += TabPage_Resize;
        ResumeLayout(true);
      }

      // Unlike the other pages, the event log relies on docking and grow-only auto-size instead of
      // the Resize handler to fill its page.
      if (Model.EnableEventLog)
      {
        TabPage eventLogPage = new TabPage("Event Log");
        eventLogPage.AutoSize = true;
        eventLogPage.AutoSizeMode = AutoSizeMode.GrowOnly;

        SuspendLayout();
        var eventLogView = Activator.CreateInstance(typeof (EventLogView)) as MvpUserControl<EventLogModel>;

        if (eventLogView != null)
        {
          eventLogView.Margin = new Padding(2, 2, 2, 2);
          eventLogView.Padding = new Padding(2, 2, 2, 2);
          eventLogView.BorderStyle = BorderStyle.FixedSingle;
          eventLogView.Dock = DockStyle.Fill;
        }

        eventLogPage.Margin = new Padding(2, 2, 2, 2);
        eventLogPage.Padding = new Padding(2, 2, 2, 2);

        pagesTabControl.TabPages.Add(eventLogPage);

        eventLogPage.Dock = DockStyle.Fill;

        eventLogPage.Anchor = AnchorStyles.None;

        if (eventLogView != null)
        {
          eventLogView.AutoSize = true;
          eventLogView.AutoSizeMode = AutoSizeMode.GrowOnly;

          eventLogPage.Controls.Add(eventLogView);
        }

        ResumeLayout(true);
      }

      if (Model.EnableDataLogging)
      {
        TabPage dataLoggingPage = new TabPage("Data Logging");
        SuspendLayout();
        var dataLoggingView = Activator.CreateInstance(typeof(DataLoggingView)) as MvpUserControl<DataLoggingModel>;

        dataLoggingPage.Width = pagesTabControl.DisplayRectangle.Width - (pagesTabControl.Padding.X * 2);
        dataLoggingPage.Height = pagesTabControl.DisplayRectangle.Height - (pagesTabControl.Padding.Y * 2);

        dataLoggingPage.Validating += tab_Validating;
        pagesTabControl.TabPages.Add(dataLoggingPage);

        dataLoggingPage.Controls.Add(dataLoggingView);
        dataLoggingView.Size = new Size(dataLoggingPage.Size.Width, dataLoggingPage.Size.Height);

        dataLoggingPage.Resize += TabPage_Resize;
        ResumeLayout(true);
      }

      if (Model.EnableControllerDiagnostics)
      {
        // diagnostics
        TabPage diagnosticsPage = new TabPage("Diagnostics");

        SuspendLayout();
        var diagnosticsView = Activator.CreateInstance(typeof(DiagnosticsView)) as MvpUserControl<DiagnosticsModel>;

        diagnosticsPage.Width = pagesTabControl.DisplayRectangle.Width - (pagesTabControl.Padding.X * 2);
        diagnosticsPage.Height = pagesTabControl.DisplayRectangle.Height - (pagesTabControl.Padding.Y * 2);

        pagesTabControl.TabPages.Add(diagnosticsPage);

        diagnosticsPage.Controls.Add(diagnosticsView);
        diagnosticsView.Size = new Size(diagnosticsPage.Size.Width, diagnosticsPage.Size.Height);

        diagnosticsPage.Resize += TabPage_Resize;
        ResumeLayout(true);
      }
    }

    /// <summary>
    /// Shown modally and centered on this form; the call returns only after the dialog closes.
    /// </summary>
    public void ShowConfigurationInfoView()
    {
      var form = new ConfigurationInfoView();

      if (form != null)
      {
        form.StartPosition = FormStartPosition.CenterParent;
        form.ShowDialog(this);
      }
    }

    private delegate void TabControlEnable(bool enable);

    /// <summary>
    /// When called off the UI thread, it re-invokes itself on the tab control's thread. The
    /// controls and the flag are therefore always changed on the UI thread.
    /// </summary>
    public void EnableSwitching(bool enable)
    {
      if (pagesTabControl.InvokeRequired)
      {
        TabControlEnable updateDelegate = EnableSwitching;
        pagesTabControl.Invoke(updateDelegate, enable);
      }
      else
      {
        EnableControls(pagesTabControl, enable);
        // This flag is read by tab_Validating, so a page with that handler refuses to lose focus
        // while switching is off.
        _enableTabSwitching = enable;
      }
    }

    /// <summary>
    /// Recurses depth-first and toggles only leaf controls; containers keep their own Enabled
    /// state. For example, in a panel holding a textbox and a control named stopButton, only the
    /// textbox changes.
    /// </summary>
    private void EnableControls(Control con, bool enable)
    {
      foreach (Control c in con.Controls)
      {
        EnableControls(c, enable);
      }

      // A leaf named stopButton is never toggled, so it stays usable while everything else is
      // disabled.
      if ((con.Controls.Count == 0) && (con.Name != "stopButton"))
      {
        con.Enabled = enable;
      }
    }

    #region Designer Stuff

    private FlowLayoutPanel layout;
    private TabControl pagesTabControl;
    private MenuStrip formMenuStrip;
    private ToolStripMenuItem fileMenu;
    private ToolStripMenuItem fileOpenMenuItem;
    private ToolStripMenuItem fileExitMenuItem;
    private ToolStripMenuItem helpMenu;
    private ToolStripMenuItem helpAboutMenuItem;
    private StatusBar mainStatusBar;
    private PictureBox logoPictureBox;
    private StatusBarPanel statusBarMessagePanel;
    /// <summary>
    /// Stays null until the first UpdateStatusMessage; that same call makes the panel owner-drawn.
    /// </summary>
    private SolidBrush statusBarMessagePanelColor;
    private StatusBarPanel statusBarConnectionPanel;
    private FlowLayoutPanel flowLayoutPanel2;

    /// <summary>
    /// The logo and the tab control sit in flowLayoutPanel2 with flow breaks so they stack
    /// vertically. The flow panel fills the area between the menu strip and the status bar, and its
    /// Layout and SizeChanged handlers do the actual sizing.
    /// </summary>
    private void InitializeComponent()
    {
      logoPictureBox = new PictureBox();
      layout = new FlowLayoutPanel();
      pagesTabControl = new TabControl();
      formMenuStrip = new MenuStrip();
      fileMenu = new ToolStripMenuItem();
      fileOpenMenuItem = new ToolStripMenuItem();
      fileExitMenuItem = new ToolStripMenuItem();
      helpMenu = new ToolStripMenuItem();
      helpAboutMenuItem = new ToolStripMenuItem();
      mainStatusBar = new StatusBar();
      statusBarMessagePanel = new StatusBarPanel();
      statusBarConnectionPanel = new StatusBarPanel();
      flowLayoutPanel2 = new FlowLayoutPanel();
      ((System.ComponentModel.ISupportInitialize) (logoPictureBox)).BeginInit();
      formMenuStrip.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize) (statusBarMessagePanel)).BeginInit();
      ((System.ComponentModel.ISupportInitialize) (statusBarConnectionPanel)).BeginInit();
      flowLayoutPanel2.SuspendLayout();
      SuspendLayout();
      // 
      // logoPictureBox
      // 
      logoPictureBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
      flowLayoutPanel2.SetFlowBreak(logoPictureBox, true);
      logoPictureBox.Location = new Point(3, 3);
      logoPictureBox.Name = "logoPictureBox";
      logoPictureBox.Size = new Size(0, 50);
      logoPictureBox.TabIndex = 0;
      logoPictureBox.TabStop = false;
      // 
      // layout
      // 
      layout.Anchor = ((AnchorStyles) ((((AnchorStyles.Top | AnchorStyles.Bottom)
                                         | AnchorStyles.Left)
                                        | AnchorStyles.Right)));
      layout.AutoSize = true;
      layout.Location = new Point(0, 0);
      layout.Name = "layout";
      layout.Size = new Size(200, 100);
      layout.TabIndex = 0;
      // 
      // pagesTabControl
      // 
      pagesTabControl.Anchor = AnchorStyles.None;
      flowLayoutPanel2.SetFlowBreak(pagesTabControl, true);
      pagesTabControl.Location = new Point(3, 59);
      pagesTabControl.Name = "pagesTabControl";
      pagesTabControl.SelectedIndex = 0;
      pagesTabControl.Size = new Size(1008, 0);
      pagesTabControl.SizeMode = TabSizeMode.FillToRight;
      pagesTabControl.TabIndex = 1;
      // 
      // formMenuStrip
      // 
      formMenuStrip.Items.AddRange(new ToolStripItem[] {
            fileMenu,
            helpMenu});
      formMenuStrip.Location = new Point(0, 0);
      formMenuStrip.Name = "formMenuStrip";
      formMenuStrip.Size = new Size(1008, 24);
      formMenuStrip.TabIndex = 0;
      // 
      // fileMenu
      // 
      fileMenu.DropDownItems.AddRange(new ToolStripItem[] {
            fileOpenMenuItem,
            fileExitMenuItem});
      fileMenu.Name = "fileMenu";
      fileMenu.Size = new Size(37, 20);
      fileMenu.Text = "File";
      fileMenu.DropDownItemClicked += fileMenu_DropDownItemClicked;
      // 
      // fileOpenMenuItem
      // 
      fileOpenMenuItem.Name = "fileOpenMenuItem";
      fileOpenMenuItem.Size = new Size(103, 22);
      fileOpenMenuItem.Text = "Open";
      // 
      // fileExitMenuItem
      // 
      fileExitMenuItem.Name = "fileExitMenuItem";
      fileExitMenuItem.Size = new Size(103, 22);
      fileExitMenuItem.Text = "Exit";
      // 
      // helpMenu
      // 
      helpMenu.DropDownItems.AddRange(new ToolStripItem[] {
            helpAboutMenuItem});
      helpMenu.Name = "helpMenu";
      helpMenu.Size = new Size(44, 20);
      helpMenu.Text = "Help";
      helpMenu.DropDownItemClicked += HelpMenuOnDropDownItemClicked;
      // 
      // helpAboutMenuItem
      // 
      helpAboutMenuItem.Name = "helpAboutMenuItem";
      helpAboutMenuItem.Size = new Size(107, 22);
      helpAboutMenuItem.Text = "About";
      // 
      // mainStatusBar
      // 
      mainStatusBar.Location = new Point(0, 707);
      mainStatusBar.Name = "mainStatusBar";
      mainStatusBar.Panels.AddRange(new [] {
            statusBarMessagePanel,
            statusBarConnectionPanel});
      mainStatusBar.ShowPanels = true;
      mainStatusBar.Size = new Size(1008, 22);
      mainStatusBar.TabIndex = 2;
      mainStatusBar.DrawItem += DrawCustomStatusBarMessagePanel;
      // 
      // statusBarMessagePanel
      // 
      statusBarMessagePanel.AutoSize = StatusBarPanelAutoSize.Spring;
      statusBarMessagePanel.Name = "statusBarMessagePanel";
      statusBarMessagePanel.Width = 910;
      // 
      // statusBarConnectionPanel
      // 
      statusBarConnectionPanel.AutoSize = StatusBarPanelAutoSize.Contents;
      statusBarConnectionPanel.Name = "statusBarConnectionPanel";
      statusBarConnectionPanel.Text = "Unconnected";
      statusBarConnectionPanel.Width = 81;
      // 
      // flowLayoutPanel2
      // 
      flowLayoutPanel2.BackColor = SystemColors.Control;
      flowLayoutPanel2.Controls.Add(logoPictureBox);
      flowLayoutPanel2.Controls.Add(pagesTabControl);
      flowLayoutPanel2.Dock = DockStyle.Fill;
      flowLayoutPanel2.Location = new Point(0, 24);
      flowLayoutPanel2.Name = "flowLayoutPanel2";
      flowLayoutPanel2.Size = new Size(1008, 683);
      flowLayoutPanel2.TabIndex = 3;
      flowLayoutPanel2.SizeChanged += flowLayoutPanel2_SizeChanged;
      flowLayoutPanel2.Layout += flowLayoutPanel2_Layout;
      // 
      // MainView
      // 
      ClientSize = new Size(1008, 729);
      Controls.Add(flowLayoutPanel2);
      Controls.Add(mainStatusBar);
      Controls.Add(formMenuStrip);
      MinimumSize = new Size(1024, 768);
      Name = "MainView";
      StartPosition = FormStartPosition.CenterScreen;
      Load += MainView_Load;
      Layout += MainView_Layout;
      ((System.ComponentModel.ISupportInitialize) (logoPictureBox)).EndInit();
      formMenuStrip.ResumeLayout(false);
      formMenuStrip.PerformLayout();
      ((System.ComponentModel.ISupportInitialize) (statusBarMessagePanel)).EndInit();
      ((System.ComponentModel.ISupportInitialize) (statusBarConnectionPanel)).EndInit();
      flowLayoutPanel2.ResumeLayout(false);
      ResumeLayout(false);
      PerformLayout();
    }

    #endregion Designer Stuff

    #region Event sinks

    /// <summary>
    /// Open is forwarded to the presenter only when someone subscribes to OpenConfiguration; Exit
    /// ends the application's message loop directly.
    /// </summary>
    private void fileMenu_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
      if (e.ClickedItem == fileOpenMenuItem)
      {
        if (OpenConfiguration != null)
        {
          OpenConfiguration(this, EventArgs.Empty);
        }
      }
      else if (e.ClickedItem == fileExitMenuItem)
      {
        Application.Exit();
      }
    }

    /// <summary>
    /// About maps to ViewConfigurationInfoSelected; any other Help item is only logged as a
    /// warning.
    /// </summary>
    private void HelpMenuOnDropDownItemClicked(object sender, ToolStripItemClickedEventArgs toolStripItemClickedEventArgs)
    {
      if (toolStripItemClickedEventArgs.ClickedItem == helpAboutMenuItem)
      {
        if (ViewConfigurationInfoSelected != null)
        {
          ViewConfigurationInfoSelected(this, EventArgs.Empty);
        }
      }
      else
      {
        Log.Warn("Unhandled menu item click event, target = {0} ({1})", toolStripItemClickedEventArgs.ClickedItem.Name, toolStripItemClickedEventArgs.ClickedItem.ToString());
      }
    }

    private void FormMenuStripOnItemClicked(object sender, ToolStripItemClickedEventArgs toolStripItemClickedEventArgs)
    {
    }

    private void MainView_Resize(object sender, EventArgs e)
    {
    }

    private void formMenuStrip_Layout(object sender, LayoutEventArgs e)
    {
    }

    /// <summary>
    /// The bottom padding is set to the status bar height on every layout pass, replacing the
    /// value that is already there.
    /// </summary>
    private void MainView_Layout(object sender, LayoutEventArgs e)
    {
      SuspendLayout();

      ResumeLayout();

      // Left, top and right are kept, so only the bottom changes; e.g. a status bar 22 high gives
      // bottom padding 22.
      Padding p = flowLayoutPanel2.Padding;
      flowLayoutPanel2.Padding = new Padding(p.Left, p.Top, p.Right, mainStatusBar.Height);
    }

    /// <summary>
    /// Wired to the tab control's Selected event in MainView_Load. Only the first child of the
    /// selected page is examined. A Devices or Parameters view raises its event, and any view
    /// implementing IMainPartView receives Activated after the previous one received Deactivated.
    /// </summary>
    private void tabControl_TabIndexChanged(object sender, EventArgs e)
    {
      //
      // Changed the selected tab.  Fire the appropriate event based on what tab was just selected
      //

      TabPage selectedTab = pagesTabControl.SelectedTab;
      selectedTab.Focus();
      // Turning validation on means that leaving this page raises Validating, which tab_Validating
      // can cancel.
      selectedTab.CausesValidation = true;

      if (_currentPartView != null)
      {
        _currentPartView.Deactivated();
      }
      // Cleared before the check, so a page whose first child is not an IMainPartView leaves no
      // view marked active.
      _currentPartView = null;

      if (selectedTab.HasChildren && selectedTab.Controls[0] is IView)
      {
        var holder = selectedTab.Controls[0] as IView;
        _currentPartView = selectedTab.Controls[0] as IMainPartView;

        if (holder is IDevicesView)
        {
          if (ViewDevicesSelected != null)
          {
            ViewDevicesSelected(this, EventArgs.Empty);
          }
        }
        if (holder is IEditParametersView)
        {
          if (ViewParametersSelected != null)
          {
            ViewParametersSelected(this, EventArgs.Empty);
          }
        }

        if (_currentPartView != null)
        {
          _currentPartView.Activated();
        }
      }
    }

    private bool _enableTabSwitching = true;

    /// <summary>
    /// Cancelling Validating keeps focus on the page, which blocks the tab change while
    /// EnableSwitching(false) is in effect.
    /// </summary>
    private void tab_Validating(object sender, System.ComponentModel.CancelEventArgs e)
    {
      if (!_enableTabSwitching)
        e.Cancel = true;
    }

    private bool _setupCompleted;

    #endregion Event sinks

    #region Helpers

    /// <summary>
    /// Returns the tab control's first child as IView, or null when it has no children or that
    /// child is not an IView.
    /// </summary>
    private IView GetSubView()
    {
      if (pagesTabControl.HasChildren)
      {
        return pagesTabControl.Controls[0] as IView;
      }

      return null;
    }

    #endregion Helpers

    /// <summary>
    /// Runs for owner-drawn panels and paints the panel text left-aligned and vertically centered,
    /// using the brush chosen in UpdateStatusMessage.
    /// </summary>
    private void DrawCustomStatusBarMessagePanel(object sender, StatusBarDrawItemEventArgs e)
    {
      StringFormat leftVert = new StringFormat();
      leftVert.LineAlignment = StringAlignment.Center;
      leftVert.Alignment = StringAlignment.Near;

      e.Graphics.DrawString(e.Panel.Text, mainStatusBar.Font, statusBarMessagePanelColor,
        new RectangleF(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height), leftVert);
    }

    /// <summary>
    /// Makes the page's first child fill the whole page; pages without children, and senders that
    /// are not TabPages, are ignored.
    /// </summary>
    private void TabPage_Resize(object sender, EventArgs e)
    {
      TabPage c = sender as TabPage;

      if (c == null) return;
      if (c.Controls.Count <= 0) return;

      c.Controls[0].Size = new Size(c.Width, c.Height);
    }

    /// <summary>
    /// Selection handling starts only once the form loads, so tab pages added earlier by
    /// UpdateControls raise no selection events.
    /// </summary>
    private void MainView_Load(object sender, EventArgs e)
    {
      //
      // Setup the various event handlers
      //

      pagesTabControl.Selected += tabControl_TabIndexChanged;

      pagesTabControl.SizeMode = TabSizeMode.FillToRight;
    }

    private void flowLayoutPanel2_Layout(object sender, LayoutEventArgs e)
    {
      // Logo width is the client width minus the horizontal margins; e.g. 1008 with margins of 3
      // and 3 gives 1002.
      logoPictureBox.Width = flowLayoutPanel2.ClientRectangle.Width - logoPictureBox.Margin.Horizontal;

      pagesTabControl.Location = new Point(logoPictureBox.Left, logoPictureBox.Bottom + logoPictureBox.Margin.Bottom + pagesTabControl.Margin.Top);
      // Height is the flow panel's client height less the logo, its vertical margin, the tab
      // padding and the status bar's top margin; e.g. 683 − 150 − 6 − 3 − 3 = 521.
      pagesTabControl.Height = flowLayoutPanel2.ClientRectangle.Height - logoPictureBox.Height - logoPictureBox.Margin.Vertical - pagesTabControl.Padding.Y - mainStatusBar.Margin.Top;
      pagesTabControl.Width = logoPictureBox.Width;
    }

    /// <summary>
    /// Differs from the Layout handler: X is set to 0 and the height leaves out the tab padding and
    /// status bar margin. Whichever of the two runs last decides the final position and height.
    /// </summary>
    private void flowLayoutPanel2_SizeChanged(object sender, EventArgs e)
    {
      pagesTabControl.Location = new Point(0, logoPictureBox.Bottom + logoPictureBox.Margin.Bottom + pagesTabControl.Margin.Top);
      pagesTabControl.Height = flowLayoutPanel2.ClientRectangle.Height - logoPictureBox.Height - logoPictureBox.Margin.Vertical;
    }
  }

  /// <summary>
  /// Closes MvpForm over MainWindowConfigurationModel, so Model in MainView has that type.
  /// </summary>
  public class MainViewSlice : MvpForm<MainWindowConfigurationModel>
  {
  }
}
