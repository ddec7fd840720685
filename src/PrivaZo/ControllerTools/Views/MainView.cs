/*
 * Hosts the main window: a logo strip and a tab control stacked in a fill-docked flow panel, with
 * a File/Help menu and a two-panel status bar. The presenter bound by the attribute works with the
 * view through its model and events. UpdateView works only on its first call: it applies the logo
 * and icon from the model, then builds one tab page per enabled feature and marks setup done. Menu
 * clicks and tab selections become view events for the presenter. Status, connection and
 * tab-switching updates may arrive off the UI thread and are re-run there through Invoke, while
 * layout handlers keep the logo and tab control filling the panel.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using PrivaZo.ControllerTools.Models;
using PrivaZo.ControllerTools.Presenters;
using NLog;
using WinFormsMvp;
using WinFormsMvp.Forms;

#region File Documentation

/// @file MainView.cs
/// @brief Implements the main view in the Model-View-Presenter (MVP) pattern.

#endregion

namespace PrivaZo.ControllerTools.Views
{
	/// <summary>
	///     This form contains the Parametrics User Interface. This form's only function is to provide a container
	///     for the interface. All communication with the Model-View-Presenter (MVP)
	///     framework is done by the MainViewPresenter object.
	/// </summary>
	[PresenterBinding(typeof(MainViewPresenter))]
	public class MainView : MainViewSlice, IMainView
	{
		/// <summary>
		/// These two values become the form's MinimumSize, so the window cannot be shrunk below
		/// 1024 by 768.
		/// </summary>
		private const int FORM_WIDTH = 1024;
		private const int FORM_HEIGHT = 768;
		private const int LOGO_HEIGHT = 150;
		private static readonly Logger Log = LogManager.GetLogger("MainView");
		/// <summary>
		/// Lets EnableSwitching pass itself to Invoke when called off the UI thread.
		/// </summary>
		private delegate void TabControlEnable(bool enable);
		/// <summary>
		/// The selected tab's view when it implements IMainPartView; it is told Deactivated when
		/// another tab is selected, and is null for any other tab.
		/// </summary>
		private IMainPartView _currentPartView;
		/// <summary>
		/// Set by the first UpdateView call so later calls do not add the tab pages again.
		/// </summary>
		private bool setupCompleted;

		/// <summary>Constructor for the Main form.</summary>
		public MainView()
		{
			InitializeComponent();
		}

		private int LogoHeight => LOGO_HEIGHT;

		/// <summary>
		/// Form width minus left and right padding, clamped at zero: a width of 1024 with padding
		/// of 5 on each side gives 1014, and any width not above the padding sum gives 0.
		/// </summary>
		private int LogoWidth
		{
			get
			{
				if(Width > Padding.Left + Padding.Right)
				{
					return Width - Padding.Left - Padding.Right;

				}

				return 0;
			}
		}

		/// <summary>
		/// Builds the fixed controls with layout suspended until everything is added; flow breaks
		/// put the logo and the tab control on separate rows of the flow panel. Tab pages are not
		/// created here; UpdateControls adds them from the model.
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
			((System.ComponentModel.ISupportInitialize)logoPictureBox).BeginInit();
			formMenuStrip.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)statusBarMessagePanel).BeginInit();
			((System.ComponentModel.ISupportInitialize)statusBarConnectionPanel).BeginInit();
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
			layout.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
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
			formMenuStrip.Items.AddRange(new ToolStripItem[] { fileMenu, helpMenu });
			formMenuStrip.Location = new Point(0, 0);
			formMenuStrip.Name = "formMenuStrip";
			formMenuStrip.Size = new Size(1008, 24);
			formMenuStrip.TabIndex = 0;
			// 
			// fileMenu
			// 
			fileMenu.DropDownItems.AddRange(new ToolStripItem[] { fileOpenMenuItem, fileExitMenuItem });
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
			helpMenu.DropDownItems.AddRange(new ToolStripItem[] { helpAboutMenuItem });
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
			mainStatusBar.Panels.AddRange(new StatusBarPanel[] { statusBarMessagePanel, statusBarConnectionPanel });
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
			MinimumSize = new Size(FORM_WIDTH, FORM_HEIGHT);
			Name = "MainView";
			StartPosition = FormStartPosition.CenterScreen;
			Load += MainView_Load;
			Layout += MainView_Layout;
			((System.ComponentModel.ISupportInitialize)logoPictureBox).EndInit();
			formMenuStrip.ResumeLayout(false);
			formMenuStrip.PerformLayout();
			((System.ComponentModel.ISupportInitialize)statusBarMessagePanel).EndInit();
			((System.ComponentModel.ISupportInitialize)statusBarConnectionPanel).EndInit();
			flowLayoutPanel2.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();
		}


		private PictureBox logoPictureBox;
		private FlowLayoutPanel layout;
		private TabControl pagesTabControl;
		private MenuStrip formMenuStrip;
		private ToolStripMenuItem fileMenu;
		private ToolStripMenuItem fileOpenMenuItem;
		private ToolStripMenuItem fileExitMenuItem;
		private ToolStripMenuItem helpMenu;
		private ToolStripMenuItem helpAboutMenuItem;
		private StatusBar mainStatusBar;
		/// <summary>
		/// Each page field is set only when UpdateControls creates that page and stays null when
		/// its feature is off; the Resize handlers read these fields.
		/// </summary>
		private TabPage parametersTabPage;
		private TabPage dateTimeTabPage;
		private TabPage filesTabPage;
		private TabPage devicesTabPage;
		private TabPage eventLogTabPage;
		private TabPage dataLoggingTabPage;
		private TabPage liveDataTabPage;
		private StatusBarPanel statusBarMessagePanel;
		/// <summary>
		/// Set by UpdateStatusMessage before the message panel turns owner-drawn, so the draw
		/// handler has a brush by the time it paints.
		/// </summary>
		private SolidBrush statusBarMessagePanelColor;
		private StatusBarPanel statusBarConnectionPanel;
		private FlowLayoutPanel flowLayoutPanel2;


		/// <summary>
		/// Open raises OpenConfiguration for the presenter; Exit ends the application. Any other
		/// item is ignored.
		/// </summary>
		private void fileMenu_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			if (e.ClickedItem == fileOpenMenuItem)
			{
				OpenConfiguration?.Invoke(this, EventArgs.Empty);
				return;
			}

			if (e.ClickedItem == fileExitMenuItem)
			{
				Application.Exit();
			}
		}

		/// <summary>
		/// About raises ViewConfigurationInfoSelected; any other item is logged as a warning with
		/// its name and text.
		/// </summary>
		private void HelpMenuOnDropDownItemClicked(object sender, ToolStripItemClickedEventArgs toolStripItemClickedEventArgs)
		{
			if (toolStripItemClickedEventArgs.ClickedItem == helpAboutMenuItem)
			{
				ViewConfigurationInfoSelected?.Invoke(this, EventArgs.Empty);
				return;
			}

			Log.Warn("Unhandled menu item click event, target = {0} ({1})",
				toolStripItemClickedEventArgs.ClickedItem.Name,
				toolStripItemClickedEventArgs.ClickedItem.ToString());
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
		/// Keeps the flow panel's bottom padding equal to the status bar height, preserving its
		/// left, top and right padding.
		/// </summary>
		private void MainView_Layout(object sender, LayoutEventArgs e)
		{
			SuspendLayout();
			ResumeLayout();
			var padding = flowLayoutPanel2.Padding;
			flowLayoutPanel2.Padding = new Padding(padding.Left, padding.Top, padding.Right, mainStatusBar.Height);
		}


        #region User Interface Actions

		public event EventHandler OpenConfiguration;
		/// <summary>
		/// Raised when the Devices tab becomes selected.
		/// </summary>
		public event EventHandler ViewDevicesSelected;
        /// <summary>
        /// The empty accessors discard subscriptions, so handlers attached to this and the other
        /// accessor-only events below are never called.
        /// </summary>
        public event EventHandler ViewDateTimeSelected
        {
			add { } remove { }
		}

		public event EventHandler ViewMessagesSelected
        {
			add { } remove { }
		}

		/// <summary>
		/// Raised when the Parameters tab becomes selected.
		/// </summary>
		public event EventHandler ViewParametersSelected;
	    
	    public event EventHandler ViewReprogrammingSelected
        {
			add { } remove { }
		}

		public event EventHandler ViewLiveDataSelected
        {
			add { } remove { }
		}

		public event EventHandler ViewDataLoggingSelected
        {
			add { } remove { }
		}
        
        public event EventHandler ViewConfigurationInfoSelected;
        
        #endregion

        #region IView<MainWindowConfigurationModel> Members

		/// <summary>
		/// Model.LogoImage must be set, since its Height sizes the picture box. When
		/// EnableChangeConfiguration is false, Open is removed from the File menu.
		/// </summary>
		public void UpdateView()
		{
			if (!setupCompleted)
			{
				logoPictureBox.BackgroundImage = Model.LogoImage;
				logoPictureBox.Height = Model.LogoImage.Height;
				logoPictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
				logoPictureBox.BackgroundImageLayout = ImageLayout.Center;
				// Only red, green and blue are copied, so the logo background is always fully
				// opaque.
				logoPictureBox.BackColor =
					Color.FromArgb(Model.LogoBackground.R, Model.LogoBackground.G, Model.LogoBackground.B);


				// A ready-made icon wins; otherwise an icon is loaded from the named file if it
				// exists; otherwise the form keeps its current icon.
				if (Model.TaskbarIcon != null)
				{
					Icon = Model.TaskbarIcon;
				}
				else if (Model.TaskbarIconName != null && File.Exists(Model.TaskbarIconName))
				{
					Icon = new Icon(Model.TaskbarIconName);
				}


				UpdateControls();
				setupCompleted = true;

				if (!Model.EnableChangeConfiguration)
				{
					fileMenu.DropDownItems.Remove(fileOpenMenuItem);
				}
			}
		}

		/// <summary>
		/// Off the UI thread, the call repeats itself through Invoke with the same arguments, so
		/// the panel is only touched on the UI thread.
		/// </summary>
		public void UpdateStatusMessage(string message, KnownColor textColor)
		{
			if(mainStatusBar.InvokeRequired)
			{
				var deleutUpdater = new UpdateStatusMessageDelegate(UpdateStatusMessage);
				mainStatusBar.Invoke(deleutUpdater, message, textColor);
			}
			else
			{
				// The text color is kept in a new brush for the draw handler, and the panel
				// switches to owner draw after the brush is set.
				statusBarMessagePanelColor = new SolidBrush(Color.FromKnownColor(textColor));
				statusBarMessagePanel.Text = message;

				statusBarMessagePanel.Style = StatusBarPanelStyle.OwnerDraw;
			}
		}

		private delegate void UpdateStatusMessageDelegate(string message, KnownColor textColor);

		/// <summary>
		/// Paints the panel text vertically centred and left-aligned in the panel bounds, using the
		/// status bar font and the brush stored by UpdateStatusMessage.
		/// </summary>
		private void DrawCustomStatusBarMessagePanel(object sender, StatusBarDrawItemEventArgs e)
		{
			var stringFormat = new StringFormat();
			stringFormat.LineAlignment = StringAlignment.Center;
			stringFormat.Alignment = StringAlignment.Near;

			e.Graphics.DrawString(e.Panel.Text, mainStatusBar.Font, statusBarMessagePanelColor, new RectangleF(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height), stringFormat);
		}

		/// <summary>
		/// Same thread marshalling as UpdateStatusMessage, using a lambda that captures the
		/// description.
		/// </summary>
		public void UpdateCurrentConnection(string description)
		{
			if (mainStatusBar.InvokeRequired)
			{
				mainStatusBar.Invoke(new MethodInvoker(() => UpdateCurrentConnection(description)));
			}
			else
			{
				statusBarConnectionPanel.Text = description;
			}
		}

		/// <summary>
		/// Sets the title and status text, then adds pages in a fixed order: Devices always, then
		/// Parameters, Date/Time, Files, Live Data, Event Log and Data Logging, each only when its
		/// model flag is on. Each view is created with Activator and cast to its MvpUserControl
		/// type.
		/// </summary>
		public void UpdateControls()
		{
			Text = Model.Title;
			mainStatusBar.Text = string.Format("Loaded configuration: {0}", Model.ConfigurationDescription);

			// The Devices view is docked to fill its page, so docking, not a Resize handler, keeps
			// it sized.
			var devicesPageTab = new TabPage("Devices");
			devicesTabPage = devicesPageTab;
			var devicesView = new DevicesView();
			pagesTabControl.TabPages.Add(devicesPageTab);
			devicesPageTab.Dock = DockStyle.Fill;
			devicesView.Dock = DockStyle.Fill;
			devicesPageTab.Controls.Add(devicesView);

			if (Model.EnableParameters)
			{
				var parameterPageTab = new TabPage("Parameters");
				parametersTabPage = parameterPageTab;

				var parameterView = Activator.CreateInstance(typeof(EditParametersView)) as MvpUserControl<EditParametersModel>;

				// The page starts at the tab control's display area less twice its padding: a
				// display width of 1000 with Padding.X of 6 gives 988.
				parameterPageTab.Width = pagesTabControl.DisplayRectangle.Width - pagesTabControl.Padding.X *2;
				parameterPageTab.Height = pagesTabControl.DisplayRectangle.Height - pagesTabControl.Padding.Y *2;

				pagesTabControl.TabPages.Add(parameterPageTab);

				parametersTabPage.Resize += parametersTabPage_Resize;

				parameterPageTab.Controls.Add(parameterView);
				// The page may already have its final size, so the view is sized to it once here.
				parametersTabPage_Resize(parametersTabPage, EventArgs.Empty);
			}

			if (Model.EnableDateTime)
			{
				var dateTimePageTab = new TabPage("Date/Time");
				dateTimeTabPage = dateTimePageTab;
                SuspendLayout();
                var dateTimeView = Activator.CreateInstance(typeof(DateTimeView)) as MvpUserControl<SystemDateTimeModel>;

				dateTimePageTab.Width = pagesTabControl.DisplayRectangle.Width - pagesTabControl.Padding.X*2;
				dateTimePageTab.Height = pagesTabControl.DisplayRectangle.Height - pagesTabControl.Padding.Y*2;
                pagesTabControl.TabPages.Add(dateTimePageTab);
				// The view is added only when the cast produced a control; the Resize handler is
				// attached either way.
				if (dateTimeView != null)
				{
					dateTimePageTab.Controls.Add(dateTimeView);
					dateTimeView.Size = new Size(dateTimePageTab.Size.Width, dateTimePageTab.Size.Height);
				}
				dateTimeTabPage.Resize += dateTimeTabPage_Resize;
			    ResumeLayout(true);
			}

			if (Model.EnableFiles)
			{
				var filesPageTab = new TabPage("Files");
				filesTabPage = filesPageTab;

			    SuspendLayout();
				var filesView = Activator.CreateInstance(typeof(FileOperationsView)) as MvpUserControl<FileOperationsModel>;

				filesPageTab.Width = pagesTabControl.DisplayRectangle.Width - pagesTabControl.Padding.X * 2;
                filesPageTab.Height = pagesTabControl.DisplayRectangle.Height - pagesTabControl.Padding.Y * 2;

                pagesTabControl.TabPages.Add(filesPageTab);

				filesPageTab.Controls.Add(filesView);
                filesView.Size = new Size(filesPageTab.Size.Width, filesPageTab.Size.Height);
				
                filesTabPage.Resize += FilesTabPageOnResize;
				ResumeLayout(true);
			}

			if (Model.EnableLiveData)
			{
				var liveDataPageTab = new TabPage("Live Data");
				liveDataTabPage = liveDataPageTab;

			    SuspendLayout();
				var liveDataView = Activator.CreateInstance(typeof (LiveDataView)) as MvpUserControl<LiveDataPagesModel>;

				liveDataPageTab.Width = pagesTabControl.DisplayRectangle.Width - pagesTabControl.Padding.X * 2;
                liveDataPageTab.Height = pagesTabControl.DisplayRectangle.Height - pagesTabControl.Padding.Y * 2;

                pagesTabControl.TabPages.Add(liveDataPageTab);

				liveDataPageTab.Controls.Add(liveDataView);
				liveDataView.Size = new Size(liveDataPageTab.Size.Width, liveDataPageTab.Size.Height);

				liveDataTabPage.Resize += liveDataTabPage_Resize;
			    ResumeLayout(true);
			}

			// The event log page relies on docking and grow-only auto-sizing instead of a Resize
			// handler.
			if (Model.EnableEventLog)
			{
				var eventLogPageTab = new TabPage("Event Log");
				eventLogTabPage = eventLogPageTab;

			    eventLogTabPage.AutoSize = true;
                eventLogTabPage.AutoSizeMode = AutoSizeMode.GrowOnly;

			    SuspendLayout();
                var eventLogView = Activator.CreateInstance(typeof (EventLogView)) as MvpUserControl<EventLogModel>;
			    if (eventLogView != null)
			    {
                    eventLogView.Margin = new Padding(2);
                    eventLogView.Padding = new Padding(2);
                    eventLogView.BorderStyle = BorderStyle.FixedSingle;
                    eventLogView.Dock = DockStyle.Fill;
                }

                eventLogPageTab.Margin = new Padding(2);
                eventLogPageTab.Padding = new Padding(2);

                pagesTabControl.TabPages.Add(eventLogPageTab);
				eventLogPageTab.Dock = DockStyle.Fill;
				eventLogPageTab.Anchor = AnchorStyles.None;

			    if (eventLogView != null)
			    {
                    eventLogView.AutoSize = true;
                    eventLogView.AutoSizeMode = AutoSizeMode.GrowOnly;

                    eventLogPageTab.Controls.Add(eventLogView);
                }

			    ResumeLayout(true);
			}

		    if (Model.EnableDataLogging)
		    {
		        var dataPageTab = new TabPage("Data Logging");
                dataLoggingTabPage = dataPageTab;

                SuspendLayout();
		        var eventLogView = Activator.CreateInstance(typeof(DataLoggingView)) as MvpUserControl<DataLoggingModel>;

		        dataPageTab.Width = pagesTabControl.DisplayRectangle.Width - pagesTabControl.Padding.X * 2;
                dataPageTab.Height = pagesTabControl.DisplayRectangle.Height - pagesTabControl.Padding.Y * 2;
                pagesTabControl.TabPages.Add(dataPageTab);

		        dataPageTab.Controls.Add(eventLogView);
		        eventLogView.Size = new Size(dataPageTab.Size.Width, dataPageTab.Size.Height);

                dataLoggingTabPage.Resize += DataLoggingTabPageOnResize;
                ResumeLayout(true);
            }
		}


		private void EventLogTabPageOnResize(object sender, EventArgs eventArgs)
		{
		}


		private void devicesTabPage_Resize(object sender, EventArgs e)
		{
			// Each of these handlers assumes the page's view is its first child and sizes it to
			// the page's full width and height.
			devicesTabPage.Controls[0].Size = new Size(devicesTabPage.Width, devicesTabPage.Height);
		}

		private void FilesTabPageOnResize(object sender, EventArgs eventArgs)
		{
			filesTabPage.Controls[0].Size = new Size(filesTabPage.Width, filesTabPage.Height);
		}

		private void DataLoggingTabPageOnResize(object sender, EventArgs eventArgs)
		{
			dataLoggingTabPage.Controls[0].Size = new Size(dataLoggingTabPage.Width, dataLoggingTabPage.Height);
		}

		private void parametersTabPage_Resize(object sender, EventArgs e)
		{
			parametersTabPage.Controls[0].Size = new Size(parametersTabPage.Width, parametersTabPage.Height);
		}

		private void dateTimeTabPage_Resize(object sender, EventArgs e)
		{
			dateTimeTabPage.Controls[0].Size = new Size(dateTimeTabPage.Width, dateTimeTabPage.Height);
		}

		private void liveDataTabPage_Resize(object sender, EventArgs e)
		{
			// Uses DisplayRectangle, so the live data view is sized to the page's interior rather
			// than its full outer size.
			liveDataTabPage.Controls[0].Size = new Size(liveDataTabPage.DisplayRectangle.Width, liveDataTabPage.DisplayRectangle.Height);
		}
            
		#endregion

		/// <summary>Shows the parameters configuration information view.</summary>
		public void ShowConfigurationInfoView()
		{
            // Shown modally and centred on this form; ShowDialog blocks until the dialog closes.
            var configurationInfo = new ConfigurationInfoView();
			configurationInfo.StartPosition = FormStartPosition.CenterParent;
			configurationInfo.ShowDialog (this);
		}

		/// <summary>
		/// Off the UI thread the call re-runs itself through Invoke; a disabled tab control stops
		/// the user from switching tabs.
		/// </summary>
		public void EnableSwitching(bool enable)
		{
			if (pagesTabControl.InvokeRequired)
			{
				var deleutUpdater = new TabControlEnable(EnableSwitching);
				pagesTabControl.Invoke(deleutUpdater, enable);
			}
			else
			{
				pagesTabControl.Enabled = enable;
			}
		}

		/// <summary>
		/// Attached to Selected in MainView_Load. The previous view is deactivated first; the new
		/// page's first child decides which selection event is raised, and Activated comes after
		/// that event.
		/// </summary>
		private void tabControl_TabIndexChanged(object sender, EventArgs e)
		{
			var selectedTab = pagesTabControl.SelectedTab;

			// Deactivate the tab that the user is leaving.
			if(_currentPartView != null)
            {
                _currentPartView.Deactivated();
            }

		    // Cleared before the checks, so a tab whose view is not an IMainPartView leaves
		    // nothing to deactivate on the next switch.
		    _currentPartView = null;
			
			// If the tab has children (expected) and the tab child is a view.
            if (selectedTab.HasChildren && selectedTab.Controls[0] is IView)
            {
                var type = selectedTab.Controls[0] as IView;
                _currentPartView = type as IMainPartView;

                // See if this is the devices view.
                if (type is IDevicesView)
                {
                    // Tell the parent that we have become selected.
                    if (ViewDevicesSelected != null) ViewDevicesSelected(this, EventArgs.Empty);

                    UpdateDevicesView();
                }

                // If this is the edit parameters view. 
                if (type is IEditParametersView)
                {
                    // Tell the parent that we have become selected.
                    if (ViewParametersSelected != null) ViewParametersSelected(this, EventArgs.Empty);
                }

                if(_currentPartView != null)
                {
                    _currentPartView.Activated();
                }
            }
        }

		/// <summary>
		/// Returns the tab control's first child as an IView, or null when it has no children or
		/// the cast fails.
		/// </summary>
		private IView GetSubView()
		{
			if (pagesTabControl.HasChildren)
				return pagesTabControl.Controls[0] as IView;

			return null;
		}

		/// <summary>
		/// Throws when the Devices page's first child is not a DevicesView, so a selection of that
		/// tab stops there.
		/// </summary>
		public void UpdateDevicesView()
		{
			if (!(devicesTabPage.Controls[0] is DevicesView))
			{
				throw new Exception ("Unexpected type binding on the values there.");
			}
		}

		/// <summary>
		/// The selection handler is attached here, so tab selections are handled only from Load
		/// onward.
		/// </summary>
		private void MainView_Load(object sender, EventArgs e)
		{
			this.pagesTabControl.Selected += new TabControlEventHandler (tabControl_TabIndexChanged);
			pagesTabControl.SizeMode = TabSizeMode.FillToRight;
		}

		/// <summary>
		/// The logo spans the panel's client width less its margins. The tab control sits under it,
		/// aligned with it and as wide, and takes the remaining height. With a 1008 by 683 client
		/// area, margins of 3, Padding.Y of 3 and a 150-pixel logo, the logo is 1002 wide and the
		/// tabs are 683 − 150 − 6 − 3 − 3 = 521 high.
		/// </summary>
		private void flowLayoutPanel2_Layout(object sender, LayoutEventArgs e)
		{
			logoPictureBox.Width = flowLayoutPanel2.ClientRectangle.Width - logoPictureBox.Margin.Horizontal;

			pagesTabControl.Location = new Point(logoPictureBox.Left, logoPictureBox.Bottom + logoPictureBox.Margin.Bottom + pagesTabControl.Margin.Top);
			pagesTabControl.Height = flowLayoutPanel2.ClientRectangle.Height - logoPictureBox.Height - logoPictureBox.Margin.Vertical - pagesTabControl.Padding.Y - mainStatusBar.Margin.Top;
			pagesTabControl.Width = logoPictureBox.Width;


		}

		/// <summary>
		/// Unlike the Layout handler, this puts the tab control at x = 0 and leaves the tab padding
		/// and the status bar margin out of its height.
		/// </summary>
		private void flowLayoutPanel2_SizeChanged(object sender, EventArgs e)
		{
			pagesTabControl.Location = new Point(0, logoPictureBox.Bottom + logoPictureBox.Margin.Bottom + pagesTabControl.Margin.Top);
			pagesTabControl.Height = flowLayoutPanel2.ClientRectangle.Height - logoPictureBox.Height - logoPictureBox.Margin.Vertical;

		}
	}

	/// <summary>
	/// Closes MvpForm over MainWindowConfigurationModel, which gives MainView its typed Model
	/// property.
	/// </summary>
	public class MainViewSlice : MvpForm<MainWindowConfigurationModel>
	{
	}
}
