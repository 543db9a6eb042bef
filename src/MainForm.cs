/*
 * Main window of a tool that fetches URLs and collects results from them. The left tree lists
 * saved tasks, with their catch tasks nested by parent ID, and two list views show extracted
 * results and per-URL progress. Each task is stored as a serialized byte array in column 0 of
 * taskTable, and the root node's Tag holds that row's index. Every menu-driven edit deserializes a
 * row, changes it, serializes it back and rewrites the XML file. Clicking the tree sets
 * currentTask and treeNodeID, which the menu and toolbar handlers then act on; running a task
 * orders its catch tasks parent-first and executes them on a background thread whose events are
 * marshalled back to the UI thread.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

namespace WELVINEX.WebCatcher
{
	/// <summary>
	/// 任务主界面
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		#region 窗体
		/// <summary>
		/// Controls created and laid out by InitializeComponent; the handlers below read and toggle
		/// them directly.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem menuItem12;
		private System.Windows.Forms.MenuItem menuItem13;
		private System.Windows.Forms.MenuItem menuItem14;
		private System.Windows.Forms.MenuItem menuItem15;
		private System.Windows.Forms.StatusBar statusBar1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Splitter splitter2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.StatusBarPanel statInfo;
		private System.Windows.Forms.StatusBarPanel resultInfo;
		private System.Windows.Forms.StatusBarPanel catchInfo;
		private System.Windows.Forms.ToolBarButton tb_New;
		private System.Windows.Forms.ToolBarButton tb_Run;
		private System.Windows.Forms.ToolBarButton tb_Stop;
		private System.Windows.Forms.ToolBarButton tb_SaveResult;
		private System.Windows.Forms.ToolBarButton tb_Set;
		private System.Windows.Forms.ToolBarButton tb_Exit;
		private System.Windows.Forms.ToolBarButton space1;
		private System.Windows.Forms.ToolBarButton space2;
		private System.Windows.Forms.ToolBarButton spaces3;
		private System.Windows.Forms.MenuItem menuItem16;
		private System.Windows.Forms.MenuItem menuItem17;
		private System.Windows.Forms.ToolBar toolBar;
		private System.Windows.Forms.MenuItem menuItem10;
		private System.Windows.Forms.ContextMenu treeMenu;
		private System.Windows.Forms.TreeView treeView;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.MenuItem tm_NEW;
		private System.Windows.Forms.MenuItem tm_Edit;
		private System.Windows.Forms.MenuItem tm_Dele;
		private System.Windows.Forms.MenuItem tm_Run;
		private System.Windows.Forms.MenuItem tm_Stop;
		private System.Windows.Forms.ImageList treeViewImages;
		private MenuItem m_Edit;
		private MenuItem m_Dele;
		private MenuItem m_Run;
		private MenuItem m_Stop;
		private ListView results;
		private ListView taskings;
		private ColumnHeader url_TitleName;
		private ColumnHeader url_Link;
		private ColumnHeader url_Stat;
		private MenuItem ctm_New;
		private MenuItem ctm_Mod;
		private MenuItem ctm_Del;
		private MenuItem ctm_Space;
		private MenuItem tm_Space;
		private PictureBox pictureBox1;

		/// <summary>
		/// 标记当前的任务是否有改变，为真建提示用户退出时保存。
		/// </summary>
		private bool isChange = false;

		/// <summary>
		/// 任务的数据重，用于任务的增、删、改等。
		/// <seealso cref="WELVINEX.WebCatcher.Task.Set"/>
		/// </summary>
		private DataTable taskTable = null;

		/// <summary>
		/// 当前选择的任务
		/// </summary>
		private WELVINEX.WebCatcher.Task.Set currentTask = null;

		/// <summary>
		/// 当前选择的抓取任务
		/// </summary>
		private WELVINEX.WebCatcher.CatchTask.Set currentCatchTask = null;

		/// <summary>
		/// Row index in taskTable of the task root last clicked, or -1 when none is selected.
		/// EditTask and DeleteTask use it as the row to replace or remove.
		/// </summary>
		private int treeNodeID = -1;

		#endregion

		#region 窗体方法

		/// <summary>
		/// 抓取主窗体的构造函数
		/// </summary>
		public MainForm()
		{
			// Must run first, because every later call in the constructor touches controls it
			// creates, such as treeView and the status bar panels.
			InitializeComponent();
			// Set before LoadTaskFromXml reads the task file.
			Public.systemStartPath = Application.StartupPath;
			this.ApplyBTNStyle();
			this.SetBtnEnableToFalse();				//初始化按钮的状态
			this.Text = this.Text + " V"+Application.ProductVersion;//初始化标题后的版本号
			LoadTaskFromXml();										//读取文件中保存的任务
			// Overwrites the designer's sample status texts with real values, a zero thread count
			// and the current result count.
			ShowRunInfo("就绪",0);									//替换状态栏中的示例文字
			SetCatchTaskMenuVisible(false);
			SetTaskMenuVisible(true);
		}

		/// <summary>
		/// 清除正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器 
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItem16 = new System.Windows.Forms.MenuItem();
			this.menuItem17 = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.m_Edit = new System.Windows.Forms.MenuItem();
			this.m_Dele = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.m_Run = new System.Windows.Forms.MenuItem();
			this.m_Stop = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem12 = new System.Windows.Forms.MenuItem();
			this.menuItem10 = new System.Windows.Forms.MenuItem();
			this.menuItem13 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem14 = new System.Windows.Forms.MenuItem();
			this.menuItem15 = new System.Windows.Forms.MenuItem();
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.statInfo = new System.Windows.Forms.StatusBarPanel();
			this.catchInfo = new System.Windows.Forms.StatusBarPanel();
			this.resultInfo = new System.Windows.Forms.StatusBarPanel();
			this.toolBar = new System.Windows.Forms.ToolBar();
			this.tb_New = new System.Windows.Forms.ToolBarButton();
			this.space1 = new System.Windows.Forms.ToolBarButton();
			this.tb_Run = new System.Windows.Forms.ToolBarButton();
			this.tb_Stop = new System.Windows.Forms.ToolBarButton();
			this.space2 = new System.Windows.Forms.ToolBarButton();
			this.tb_SaveResult = new System.Windows.Forms.ToolBarButton();
			this.tb_Set = new System.Windows.Forms.ToolBarButton();
			this.spaces3 = new System.Windows.Forms.ToolBarButton();
			this.tb_Exit = new System.Windows.Forms.ToolBarButton();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.panel1 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.treeView = new System.Windows.Forms.TreeView();
			this.treeMenu = new System.Windows.Forms.ContextMenu();
			this.tm_NEW = new System.Windows.Forms.MenuItem();
			this.tm_Edit = new System.Windows.Forms.MenuItem();
			this.tm_Dele = new System.Windows.Forms.MenuItem();
			this.tm_Space = new System.Windows.Forms.MenuItem();
			this.ctm_New = new System.Windows.Forms.MenuItem();
			this.ctm_Mod = new System.Windows.Forms.MenuItem();
			this.ctm_Del = new System.Windows.Forms.MenuItem();
			this.ctm_Space = new System.Windows.Forms.MenuItem();
			this.tm_Run = new System.Windows.Forms.MenuItem();
			this.tm_Stop = new System.Windows.Forms.MenuItem();
			this.treeViewImages = new System.Windows.Forms.ImageList(this.components);
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.label2 = new System.Windows.Forms.Label();
			this.results = new System.Windows.Forms.ListView();
			this.splitter2 = new System.Windows.Forms.Splitter();
			this.taskings = new System.Windows.Forms.ListView();
			this.url_TitleName = new System.Windows.Forms.ColumnHeader();
			this.url_Link = new System.Windows.Forms.ColumnHeader();
			this.url_Stat = new System.Windows.Forms.ColumnHeader();
			this.label3 = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.statInfo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.catchInfo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.resultInfo)).BeginInit();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuItem16,
																					 this.menuItem1,
																					 this.menuItem2,
																					 this.menuItem3});
			// 
			// menuItem16
			// 
			this.menuItem16.Index = 0;
			this.menuItem16.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.menuItem17});
			this.menuItem16.Text = "文件(&F)";
			// 
			// menuItem17
			// 
			this.menuItem17.Index = 0;
			this.menuItem17.Text = "退出(&E)";
			this.menuItem17.Click += new System.EventHandler(this.menuItem17_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 1;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem4,
																					  this.m_Edit,
																					  this.m_Dele,
																					  this.menuItem7,
																					  this.m_Run,
																					  this.m_Stop});
			this.menuItem1.Text = "任务(&T)";
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 0;
			this.menuItem4.Text = "新建任务(&N)";
			this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
			// 
			// m_Edit
			// 
			this.m_Edit.Index = 1;
			this.m_Edit.Text = "修改任务(&M)";
			this.m_Edit.Click += new System.EventHandler(this.tm_Edit_Click);
			// 
			// m_Dele
			// 
			this.m_Dele.Index = 2;
			this.m_Dele.Text = "删除任务(&D)";
			this.m_Dele.Click += new System.EventHandler(this.tm_Dele_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 3;
			this.menuItem7.Text = "-";
			// 
			// m_Run
			// 
			this.m_Run.Index = 4;
			this.m_Run.Text = "执行任务(&R)";
			this.m_Run.Click += new System.EventHandler(this.m_Run_Click);
			// 
			// m_Stop
			// 
			this.m_Stop.Index = 5;
			this.m_Stop.Text = "停止任务(&S)";
			this.m_Stop.Click += new System.EventHandler(this.tm_Stop_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 2;
			this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem12,
																					  this.menuItem10,
																					  this.menuItem13});
			this.menuItem2.Text = "设置(&S)";
			// 
			// menuItem12
			// 
			this.menuItem12.Index = 0;
			this.menuItem12.Text = "默认选项(&D)";
			// 
			// menuItem10
			// 
			this.menuItem10.Index = 1;
			this.menuItem10.Text = "-";
			// 
			// menuItem13
			// 
			this.menuItem13.Index = 2;
			this.menuItem13.Text = "代理设置(&P)";
			this.menuItem13.Click += new System.EventHandler(this.menuItem13_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 3;
			this.menuItem3.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem14,
																					  this.menuItem15});
			this.menuItem3.Text = "关于(&W)";
			// 
			// menuItem14
			// 
			this.menuItem14.Index = 0;
			this.menuItem14.Text = "获取帮助(&H)";
			// 
			// menuItem15
			// 
			this.menuItem15.Index = 1;
			this.menuItem15.Text = "关于软件(&A)";
			this.menuItem15.Click += new System.EventHandler(this.menuItem15_Click);
			// 
			// statusBar1
			// 
			this.statusBar1.Location = new System.Drawing.Point(0, 307);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						  this.statInfo,
																						  this.catchInfo,
																						  this.resultInfo});
			this.statusBar1.ShowPanels = true;
			this.statusBar1.Size = new System.Drawing.Size(640, 22);
			this.statusBar1.TabIndex = 1;
			this.statusBar1.Text = "statusBar1";
			// 
			// statInfo
			// 
			this.statInfo.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.statInfo.Width = 379;
			// 
			// catchInfo
			// 
			this.catchInfo.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			this.catchInfo.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
			this.catchInfo.Text = "正在执行6个线程";
			this.catchInfo.Width = 107;
			// 
			// resultInfo
			// 
			this.resultInfo.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			this.resultInfo.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
			this.resultInfo.Text = "已抓取到234560条结果";
			this.resultInfo.Width = 138;
			// 
			// toolBar
			// 
			this.toolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																					   this.tb_New,
																					   this.space1,
																					   this.tb_Run,
																					   this.tb_Stop,
																					   this.space2,
																					   this.tb_SaveResult,
																					   this.tb_Set,
																					   this.spaces3,
																					   this.tb_Exit});
			this.toolBar.ButtonSize = new System.Drawing.Size(50, 38);
			this.toolBar.DropDownArrows = true;
			this.toolBar.ImageList = this.imageList;
			this.toolBar.Location = new System.Drawing.Point(0, 0);
			this.toolBar.Name = "toolBar";
			this.toolBar.ShowToolTips = true;
			this.toolBar.Size = new System.Drawing.Size(640, 48);
			this.toolBar.TabIndex = 0;
			this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
			// 
			// tb_New
			// 
			this.tb_New.ImageIndex = 0;
			this.tb_New.ToolTipText = "新建任务";
			// 
			// space1
			// 
			this.space1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tb_Run
			// 
			this.tb_Run.ImageIndex = 1;
			this.tb_Run.ToolTipText = "执行任务";
			// 
			// tb_Stop
			// 
			this.tb_Stop.ImageIndex = 2;
			this.tb_Stop.ToolTipText = "结束任务";
			// 
			// space2
			// 
			this.space2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tb_SaveResult
			// 
			this.tb_SaveResult.ImageIndex = 3;
			this.tb_SaveResult.ToolTipText = "导出结果";
			// 
			// tb_Set
			// 
			this.tb_Set.ImageIndex = 4;
			this.tb_Set.ToolTipText = "默认选项";
			// 
			// spaces3
			// 
			this.spaces3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tb_Exit
			// 
			this.tb_Exit.ImageIndex = 5;
			this.tb_Exit.ToolTipText = "退出系统";
			// 
			// imageList
			// 
			this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageList.ImageSize = new System.Drawing.Size(45, 36);
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// panel1
			// 
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.label1,
																				 this.treeView});
			this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel1.Location = new System.Drawing.Point(0, 48);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(160, 259);
			this.panel1.TabIndex = 4;
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.DarkSeaGreen;
			this.label1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.label1.Cursor = System.Windows.Forms.Cursors.Hand;
			this.label1.Dock = System.Windows.Forms.DockStyle.Top;
			this.label1.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold);
			this.label1.ForeColor = System.Drawing.Color.DarkSlateGray;
			this.label1.Location = new System.Drawing.Point(0, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(160, 20);
			this.label1.TabIndex = 7;
			this.label1.Text = "抓取任务";
			// 
			// treeView
			// 
			this.treeView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.treeView.ContextMenu = this.treeMenu;
			this.treeView.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.treeView.FullRowSelect = true;
			this.treeView.ImageList = this.treeViewImages;
			this.treeView.ItemHeight = 20;
			this.treeView.Location = new System.Drawing.Point(0, 20);
			this.treeView.Name = "treeView";
			this.treeView.PathSeparator = "";
			this.treeView.SelectedImageIndex = 7;
			this.treeView.Size = new System.Drawing.Size(160, 239);
			this.treeView.TabIndex = 5;
			this.treeView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeView_MouseDown);
			this.treeView.DoubleClick += new System.EventHandler(this.treeView_DoubleClick);
			// 
			// treeMenu
			// 
			this.treeMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.tm_NEW,
																					 this.tm_Edit,
																					 this.tm_Dele,
																					 this.tm_Space,
																					 this.ctm_New,
																					 this.ctm_Mod,
																					 this.ctm_Del,
																					 this.ctm_Space,
																					 this.tm_Run,
																					 this.tm_Stop});
			// 
			// tm_NEW
			// 
			this.tm_NEW.Index = 0;
			this.tm_NEW.Text = "新建任务";
			this.tm_NEW.Visible = false;
			this.tm_NEW.Click += new System.EventHandler(this.tm_NEW_Click);
			// 
			// tm_Edit
			// 
			this.tm_Edit.Enabled = false;
			this.tm_Edit.Index = 1;
			this.tm_Edit.Text = "修改任务";
			this.tm_Edit.Click += new System.EventHandler(this.tm_Edit_Click);
			// 
			// tm_Dele
			// 
			this.tm_Dele.Enabled = false;
			this.tm_Dele.Index = 2;
			this.tm_Dele.Text = "删除任务";
			this.tm_Dele.Click += new System.EventHandler(this.tm_Dele_Click);
			// 
			// tm_Space
			// 
			this.tm_Space.Index = 3;
			this.tm_Space.Text = "-";
			// 
			// ctm_New
			// 
			this.ctm_New.Index = 4;
			this.ctm_New.Text = "新建抓取任务";
			this.ctm_New.Visible = false;
			this.ctm_New.Click += new System.EventHandler(this.ctm_New_Click);
			// 
			// ctm_Mod
			// 
			this.ctm_Mod.Enabled = false;
			this.ctm_Mod.Index = 5;
			this.ctm_Mod.Text = "修改抓取任务";
			this.ctm_Mod.Visible = false;
			this.ctm_Mod.Click += new System.EventHandler(this.ctm_Mod_Click);
			// 
			// ctm_Del
			// 
			this.ctm_Del.Enabled = false;
			this.ctm_Del.Index = 6;
			this.ctm_Del.Text = "删除抓取任务";
			this.ctm_Del.Visible = false;
			this.ctm_Del.Click += new System.EventHandler(this.ctm_Del_Click);
			// 
			// ctm_Space
			// 
			this.ctm_Space.Index = 7;
			this.ctm_Space.Text = "-";
			this.ctm_Space.Visible = false;
			// 
			// tm_Run
			// 
			this.tm_Run.Index = 8;
			this.tm_Run.Text = "开始抓取";
			this.tm_Run.Click += new System.EventHandler(this.tm_Run_Click);
			// 
			// tm_Stop
			// 
			this.tm_Stop.Index = 9;
			this.tm_Stop.Text = "停止抓取";
			this.tm_Stop.Click += new System.EventHandler(this.tm_Stop_Click);
			// 
			// treeViewImages
			// 
			this.treeViewImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.treeViewImages.ImageSize = new System.Drawing.Size(16, 16);
			this.treeViewImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("treeViewImages.ImageStream")));
			this.treeViewImages.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(160, 48);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(3, 259);
			this.splitter1.TabIndex = 5;
			this.splitter1.TabStop = false;
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.Color.DarkSeaGreen;
			this.label2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.label2.Dock = System.Windows.Forms.DockStyle.Top;
			this.label2.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold);
			this.label2.ForeColor = System.Drawing.Color.DarkSlateGray;
			this.label2.Location = new System.Drawing.Point(163, 48);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(477, 20);
			this.label2.TabIndex = 10;
			this.label2.Text = "抓取结果";
			// 
			// results
			// 
			this.results.Dock = System.Windows.Forms.DockStyle.Top;
			this.results.Location = new System.Drawing.Point(163, 68);
			this.results.Name = "results";
			this.results.Size = new System.Drawing.Size(477, 136);
			this.results.TabIndex = 11;
			// 
			// splitter2
			// 
			this.splitter2.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter2.Location = new System.Drawing.Point(163, 204);
			this.splitter2.Name = "splitter2";
			this.splitter2.Size = new System.Drawing.Size(477, 3);
			this.splitter2.TabIndex = 12;
			this.splitter2.TabStop = false;
			// 
			// taskings
			// 
			this.taskings.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					   this.url_TitleName,
																					   this.url_Link,
																					   this.url_Stat});
			this.taskings.Dock = System.Windows.Forms.DockStyle.Fill;
			this.taskings.FullRowSelect = true;
			this.taskings.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.taskings.Location = new System.Drawing.Point(163, 227);
			this.taskings.MultiSelect = false;
			this.taskings.Name = "taskings";
			this.taskings.Size = new System.Drawing.Size(477, 80);
			this.taskings.TabIndex = 16;
			this.taskings.View = System.Windows.Forms.View.Details;
			// 
			// url_TitleName
			// 
			this.url_TitleName.Text = "标题/名称";
			this.url_TitleName.Width = 250;
			// 
			// url_Link
			// 
			this.url_Link.Text = "链接";
			this.url_Link.Width = 212;
			// 
			// url_Stat
			// 
			this.url_Stat.Text = "状态";
			this.url_Stat.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.url_Stat.Width = 98;
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.Color.DarkSeaGreen;
			this.label3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.label3.Dock = System.Windows.Forms.DockStyle.Top;
			this.label3.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold);
			this.label3.ForeColor = System.Drawing.Color.DarkSlateGray;
			this.label3.Location = new System.Drawing.Point(163, 207);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(477, 20);
			this.label3.TabIndex = 15;
			this.label3.Text = "抓取进度";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.pictureBox1.BackColor = System.Drawing.Color.PowderBlue;
			this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pictureBox1.Location = new System.Drawing.Point(344, 5);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(288, 40);
			this.pictureBox1.TabIndex = 17;
			this.pictureBox1.TabStop = false;
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(640, 329);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.pictureBox1,
																		  this.taskings,
																		  this.label3,
																		  this.splitter2,
																		  this.results,
																		  this.label2,
																		  this.splitter1,
																		  this.panel1,
																		  this.statusBar1,
																		  this.toolBar});
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu;
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "WebCatcher";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Click += new System.EventHandler(this.MainForm_Click);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
			this.SizeChanged += new System.EventHandler(this.MainForm_SizeChanged);
			((System.ComponentModel.ISupportInitialize)(this.statInfo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.catchInfo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.resultInfo)).EndInit();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// 应用程序的主入口点。
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Blocks until the main form closes.
			Application.Run(new MainForm());
		}

		#endregion

		#region 控件事件

		private void treeView1_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
		
		}
		#region menuItem


		private void menuItem15_Click(object sender, System.EventArgs e)
		{
			WELVINEX.WebCatcher.AboutSoft about=new AboutSoft();
			about.ShowDialog();
		}

		private void menuItem11_Click(object sender, System.EventArgs e)
		{
			Exit(null);
		}

		/// <summary>
		/// isChange is set whenever a result arrives and cleared after an export. The prompt
		/// therefore appears only while some results have not been exported; otherwise the close
		/// goes ahead without asking.
		/// </summary>
		private void Exit(System.ComponentModel.CancelEventArgs e)
		{
			// Menu and toolbar calls pass null and close the form; its Closing event then asks
			// once, and answering No cancels the close.
			if(e==null)
				this.Close();
			else if(isChange&&
				System.Windows.Forms.MessageBox.Show("退出后可能会丢失一些你尚未导出或保存的数据。\n\n确定退出吗？","退出确认",
				System.Windows.Forms.MessageBoxButtons.YesNo,System.Windows.Forms.MessageBoxIcon.Question)==System.Windows.Forms.DialogResult.No)
			{
				e.Cancel=true;
			}
		}

		/// <summary>
		/// 点击关闭按钮，响应退出操作
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Exit(e);
		}

		/// <summary>
		/// 退出操作
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void menuItem17_Click(object sender, System.EventArgs e)
		{
			Exit(null);
		}

		/// <summary>
		/// 工具栏按钮点击事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void toolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Buttons are dispatched by their tooltip text, so changing a ToolTipText disconnects
			// its button. tb_Set's text matches no case here and its click does nothing.
			switch(e.Button.ToolTipText)
			{
				case "新建任务":
					NewTask();
					break;
				case "执行任务":
					RunTask();
					break;
				case "结束任务":
					StopTask();
					break;
				case "导出结果":
					SaveResult();
					break;
				case "退出系统":
					Exit(null);
					break;
			}
		}
		#endregion
		#endregion

		#region 自定义方法

		/// <summary>
		/// 初始化按钮的状态 
		/// </summary>
		private void SetBtnEnableToFalse()
		{
		}
		/// <summary>
		/// 应用并更改按钮的风格
		/// </summary>
		private void ApplyBTNStyle()
		{
		}
		#endregion

		/// <summary>
		/// 窗体大小改变控制函数
		/// 保证界面的可用性
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MainForm_SizeChanged(object sender, System.EventArgs e)
		{
			// Keeps the window at least 650x350 and gives the results list half of the height left
			// after 100 pixels. For example, Height 350 gives (350-100)/2 = 125, and Height 800
			// gives 350.
			if(this.Width<650)
			{
				this.Width=650;
			}

			if(this.Height<350)
			{
				this.Height = 350;
			}
			this.results.Height=(this.Height-100)/2;
		}

		/// <summary>
		/// 代理设置对话框
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>

		private void menuItem13_Click(object sender, System.EventArgs e)
		{
			WELVINEX.WebCatcher.ProxyManage proxy=new ProxyManage();
			proxy.ShowDialog();
		}

		#region 数据处理的方法群

		/// <summary>
		/// 把taskTable中的任务显示到左边的TreeView上
		/// </summary>
		private void TaskToTreeView()
		{
			// Rebuilds the whole tree from taskTable. Menus stay disabled until the user clicks a
			// node, even though the first node is selected at the end.
			treeView.Nodes.Clear();
			SetTMStat(false);

			if(taskTable!=null&&taskTable.Rows.Count>0)
			{

				for(int i=0;i<taskTable.Rows.Count;i++)
				{
					DataRow row=taskTable.Rows[i];
					TreeNode taskRoot=new TreeNode();

					WELVINEX.WebCatcher.Task.Set task=Task.Set.DeSerialize((byte[])row[0]);
					taskRoot.Text=task.taskName;							//任务名称是节点的标题
					// This index is how every handler maps a node back to its taskTable row, so
					// any change in row order needs a rebuild.
					taskRoot.Tag=i.ToString();	//当前任务的索引是节点的Tag
					taskRoot.ImageIndex=0;
				
					treeView.Nodes.Add(taskRoot);

					//抓取任务的主节点
					TreeNode catchTaskRoot=new TreeNode();
					catchTaskRoot.Text="抓取任务";
					catchTaskRoot.Tag="-1";
					catchTaskRoot.ImageIndex=1;
					// Must be added before CreateCatchTaskNodes runs, because that method looks
					// for this "-1" child under taskRoot.
					taskRoot.Nodes.Add(catchTaskRoot);

					//把抓取任务放到对应的节点中
					CreateCatchTaskNodes(taskRoot);

					//已经提取到的网址
					TreeNode uRoot=new TreeNode();
					uRoot.Text="已提取的网址";
					// Tags "-2", "-3", "END_URL" and "WAIT_URL" reach only the final branch of
					// treeView_MouseDown. Clicking them clears currentTask and hides the task
					// menus.
					uRoot.Tag="-2";
					uRoot.ImageIndex=2;
					
					//已经处理掉的网址
					TreeNode endUrl=new TreeNode();
					endUrl.Text="已处理网址";
					endUrl.Tag="END_URL";
					endUrl.ImageIndex=5;
					uRoot.Nodes.Add(endUrl);
					
					//等待处理的网址
					endUrl=new TreeNode();
					endUrl.Text="未处理网址";
					endUrl.Tag="WAIT_URL";
					endUrl.ImageIndex=6;
					uRoot.Nodes.Add(endUrl);
					taskRoot.Nodes.Add(uRoot);

					//提取到的结果
					TreeNode rRoot=new TreeNode();
					rRoot.Text="已提取的结果";
					rRoot.Tag="-3";
					rRoot.ImageIndex=3;
					taskRoot.Nodes.Add(rRoot);

					taskRoot.Expand();
				}
				// Runs only when at least one task exists, so Nodes[0] is present.
				treeView.SelectedNode=treeView.Nodes[0];
			}
		}

		/// <summary>
		/// 把当前的任务保存到XML文件中
		/// </summary>
		private void SaveTaskToXml()
		{
			if(taskTable!=null)
				Public.SaveDataTableToXML(taskTable,Public.TaskDataXmlFile);
		}

		/// <summary>
		/// 在程序开始的时候读取XML文件中保存的任务信息
		/// </summary>
		private void LoadTaskFromXml()
		{
			// Starts from an empty table with the task schema. The XML file holds column 0 as
			// Base64 text, so each row is converted back to bytes. A missing or empty file leaves
			// the table empty.
			taskTable=CreateTable.Task();
			DataTable temp=Public.ReadDataTaBleFromXML(Public.TaskDataXmlFile);
			if(temp!=null&&temp.Rows.Count>0)
			{
				foreach(DataRow item in temp.Rows)
				{
					DataRow row=taskTable.NewRow();
					row[0]=System.Convert.FromBase64String(item[0].ToString());
					taskTable.Rows.Add(row);
				}
				temp=null;
			}
			TaskToTreeView();
		}

		/// <summary>
		/// 修改DataTable中的任务记录
		/// </summary>
		/// <param name="taskRow"></param>
		/// <param name="index"></param>
		private void UpdateTask(DataRow taskRow , int index)
		{
			// Copies only column 0, the serialized task, into the row at index.
			taskTable.Rows[index][0]=taskRow[0];
		}

		/// <summary>
		/// 在DataTable中添加行
		/// </summary>
		/// <param name="task"></param>
		private void AddTask(DataRow task)
		{
			taskTable.Rows.Add(task);
		}
		#endregion

		#region 操作任务记录
		/// <summary>
		/// 新建任务
		/// </summary>
		private void NewTask()
		{
			// A null task after the dialog leaves the table, tree and file untouched. Otherwise
			// the new row is appended, the tree is rebuilt and the file is saved.
			if(taskTable==null)
				taskTable=CreateTable.Task();
			WELVINEX.WebCatcher.Task.EditTask editTask=new WELVINEX.WebCatcher.Task.EditTask();
			editTask.ShowDialog();
            if(editTask.task!=null)
            {
				//把新建的任务放到任务DataTable中
				AddTask(WELVINEX.WebCatcher.Task.Set.Serialize(taskTable.NewRow(),editTask.task));
				TaskToTreeView();
				//把增加的任务保存到XML文件中
				SaveTaskToXml();
				editTask=null;
			}
		}
		/// <summary>
		/// 修改任务
		/// </summary>
		private void EditTask()
		{
			// Removing and reinserting at the same index keeps every other row's index, so
			// existing node Tags stay valid and only the selected node's text changes. treeNodeID
			// comes from the last click on a task root.
			if(currentTask!=null)
			{
				WELVINEX.WebCatcher.Task.EditTask editTask=new WELVINEX.WebCatcher.Task.EditTask();
				editTask.task=this.currentTask;
				editTask.LoadTaskData();
				editTask.ShowDialog();
			
				//把任务从DataTable中删除
				taskTable.Rows.RemoveAt(treeNodeID);
				//把編辑之后的任务重新放回到DataTable中
				taskTable.Rows.InsertAt(WELVINEX.WebCatcher.Task.Set.Serialize(taskTable.NewRow(),editTask.task),treeNodeID);
				//把DataTable保存到XML文件中
				SaveTaskToXml();
				//修改任务节点的名称
				treeView.SelectedNode.Text=editTask.task.taskName;
			}
		}
		/// <summary>
		/// 删除任务
		/// </summary>
		private void DeleteTask()
		{
			// Removing a row shifts later rows down by one, so the tree is rebuilt to renumber the
			// root Tags. For example, deleting row 1 of 3 makes the old row 2 become row 1.
			if(currentTask!=null)
			{
				DialogResult result=MessageBox.Show("删除后不可恢复，确定删除吗？","删除确认！",MessageBoxButtons.OKCancel,MessageBoxIcon.Question);
				if(result==DialogResult.OK)
				{
					taskTable.Rows.RemoveAt(treeNodeID);
					SaveTaskToXml();
					TaskToTreeView();
				}
			}
		}
		#endregion

		private void menuItem4_Click(object sender, System.EventArgs e)
		{
			NewTask();
		}

		private void tm_NEW_Click(object sender, System.EventArgs e)
		{
			NewTask();
		}

		private void tm_Edit_Click(object sender, System.EventArgs e)
		{
			EditTask();
		}

		private void tm_Dele_Click(object sender, System.EventArgs e)
		{
			DeleteTask();
		}

		private void MainForm_Click(object sender, System.EventArgs e)
		{
			// Enables the task menus only while a tree node is selected.
			if(treeView.SelectedNode!=null)
				SetTMStat(true);
			else
				SetTMStat(false);
		}

		/// <summary>
		/// 在树上按下鼠标时选中节点，并按节点的类型设置弹出菜单
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void treeView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The node under the cursor is selected on any button, so a right-click opens the
			// context menu for that node.
			TreeNode node=treeView.GetNodeAt(e.X,e.Y);
			if(node!=null)
			{
				treeView.SelectedNode=node;

				// Whatever node is clicked, its task is found through the root ancestor's Tag.
				TreeNode rootNode=GetRootNode(node);
				//获取点击节点的任务
				currentTask=WELVINEX.WebCatcher.Task.Set.DeSerialize((byte[])taskTable.Rows[int.Parse(rootNode.Tag.ToString())][0]);
			}
			// Only a root click updates treeNodeID; clicks on catch-task nodes keep the previous
			// value.
			if(node!=null&&node.Parent==null)
			{
				//节点时抓取任务的根
				SetTMStat(true);
				SetCatchTaskMenuVisible(false);
				SetTaskMenuVisible(true);
				treeNodeID=int.Parse(node.Tag.ToString());//记录当前选择的任务的节点ID（索引）

				//获取点击节点的任务
				currentTask=WELVINEX.WebCatcher.Task.Set.DeSerialize((byte[])taskTable.Rows[int.Parse(node.Tag.ToString())][0]);
			}
			else if(node!=null&&node.Tag.ToString().Equals ("-1"))
			{
				//当结点的Tag为－1的时候是抓取任务的主结点
				//必须设置当点击抓取任务的节点的时候发生任务的编辑、删除等操作
				SetCatchTaskMenuVisible(true);
				SetTaskMenuVisible(false);
				// The "-1" node is not itself a catch task, so only creating a new catch task
				// stays enabled.
				SetCTMMenu(false);
			}
			else if(node!=null&&node.Tag.ToString().IndexOf("_")==0)
			{
				//抓取任务的子节点
				SetCatchTaskMenuVisible(true);
				SetTaskMenuVisible(false);
				// Catch-task nodes have Tags of the form "_" plus their catch task ID.
				SetCTMMenu(true);
			}
			else
			{
				// Clears the selection state, so run, edit and delete have no task to act on.
				SetTMStat(false);
				SetCatchTaskMenuVisible(false);
				SetTaskMenuVisible(false);
				currentTask=null;
				treeNodeID=-1;
			}
		}

		private void treeView_DoubleClick(object sender, System.EventArgs e)
		{
			
		}

		/// <summary>
		/// Applies to both the context menu and the main Task menu.
		/// </summary>
		private void SetTMStat(bool val)
		{
			tm_NEW.Enabled=val;
			tm_Edit.Enabled=val;
			tm_Dele.Enabled=val;
			tm_Run.Enabled=val;
			tm_Stop.Enabled=val;

			m_Edit.Enabled=val;
			m_Dele.Enabled=val;
			m_Run.Enabled=val;
			m_Stop.Enabled=val;
		}

		/// <summary>
		/// 设置抓取任务菜单项的可见性
		/// </summary>
		/// <param name="val"></param>
		private void SetCatchTaskMenuVisible(bool val)
		{
			ctm_New.Visible=val;
			ctm_Del.Visible=val;
			ctm_Mod.Visible=val;
		}

		/// <summary>
		/// 设置任务菜单项的可见性
		/// </summary>
		/// <param name="val"></param>
		private void SetTaskMenuVisible(bool val)
		{
			tm_Dele.Visible=val;
			tm_Edit.Visible=val;
			tm_Run.Visible=val;
			tm_Stop.Visible=val;
			tm_Space.Visible=val;
		}

		/// <summary>
		/// 设置抓取任务弹出菜单的状态
		/// </summary>
		/// <param name="val"></param>
		private void SetCTMMenu(bool val)
		{
			ctm_Del.Enabled=val;
			ctm_Mod.Enabled=val;
		}

		/// <summary>
		/// 新建抓取任务
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ctm_New_Click(object sender, System.EventArgs e)
		{
			// Top-level catch tasks, created under the "-1" node, get the dialog with its threads
			// control disabled.
			WELVINEX.WebCatcher.CatchTask.EditCatchTask editCatchTask=new WELVINEX.WebCatcher.CatchTask.EditCatchTask(null);
			if(treeView.SelectedNode.Tag.ToString().Equals("-1"))
				editCatchTask.threads.Enabled=false;
			editCatchTask.ShowDialog();
			if(editCatchTask.catchTask!=null)
			{
				//判断选择的节点是否是抓取任务的主节点
				//是：从TreeView中获取任务和当前抓取任务，新建抓取任务放到主节点下
				//否：当前选中的节点为任务的子节点
				TreeNode taskNode=null,catchNode=null;
				// Under "-1" the task node is the direct parent. Under a catch-task node it is the
				// root, and the new task becomes that node's child.
				if(treeView.SelectedNode.Tag.ToString().Equals("-1"))
                    taskNode=treeView.SelectedNode.Parent;
				else 
				{
					taskNode=GetRootNode(treeView.SelectedNode);
					catchNode=treeView.SelectedNode;
				}
				// The parent is the numeric part of the selected Tag: "_7" gives 7. Under the "-1"
				// node parentTask is not assigned here.
				if(catchNode!=null)
					editCatchTask.catchTask.parentTask=int.Parse(treeView.SelectedNode.Tag.ToString().Replace("_",""));
				
				Task.Set ts=WELVINEX.WebCatcher.Task.Set.DeSerialize((byte[])taskTable.Rows[int.Parse(taskNode.Tag.ToString())][0]);
				
				//读取XML文件，取出信息，组装taskset
				editCatchTask.catchTask.catchTaskID=GetCatchTaskMaxID(ts);
				
				// The ID assigned just above is larger than every ID already in ts, so it cannot
				// collide with an existing one.
				ts.catchTask.Add(editCatchTask.catchTask);
				//把对任务的修改放到DataTable中
				taskTable.Rows[int.Parse(taskNode.Tag.ToString())][0]=WELVINEX.WebCatcher.Task.Set.Serialize(taskTable.NewRow(),ts)[0];
				//添加节点
				TreeNode treeNode=new TreeNode();
				treeNode.Text=editCatchTask.catchTask.catchTaskName;
				// The "_" prefix matches how treeView_MouseDown and the catch-task handlers
				// recognise and parse these Tags.
				treeNode.Tag="_"+editCatchTask.catchTask.catchTaskID;
				treeNode.ImageIndex=4;
				// The node is added to the existing tree instead of rebuilding it, so expansion
				// state is kept.
				treeView.SelectedNode.Nodes.Add(treeNode);
				//展开选择的节点，方便用户查看
				treeView.SelectedNode.Expand();
				//保存到文件中
				this.SaveTaskToXml();
			}
		}
		/// <summary>
		/// 查询当前节点的根节点
		/// </summary>
		/// <param name="node">要查询的节点</param>
		/// <returns>当前节点的根节点</returns>
		private TreeNode GetRootNode(TreeNode node)
		{
			// Walks up to the top-level node; a null node returns null.
			TreeNode parentNode=node;
			while(parentNode!=null && parentNode.Parent!=null)
			{
				parentNode=parentNode.Parent;
			}
			return parentNode;
		}

		/// <summary>
		/// 通过TreeView中的节点创建抓取任务
		/// </summary>
		/// <param name="rootNode"></param>
		private void CreateCatchTaskNodes(TreeNode rootNode)
		{
			// Finds the "-1" child of a task root and refills it from the task's serialized catch
			// tasks. Clearing first prevents duplicate nodes when it is called more than once.
			if(rootNode!=null)
			{
				TreeNode taskNode=null;
				foreach(TreeNode childNode in rootNode.Nodes )
				{
					if(childNode.Tag.ToString().Equals("-1"))
						taskNode=childNode;//多加一个判断，排除"-1"父节点不存在的可能性
				}
				if(taskNode==null)
					MessageBox.Show("找不到存放抓取任务的主节点，操作不能继续！");
				else
				{
					if(taskNode.Nodes.Count>0)
						taskNode.Nodes.Clear();
					int index=int.Parse(rootNode.Tag.ToString());
					// Skips the rebuild when the root's Tag is not a valid row index.
					if(index<taskTable.Rows.Count)
					{
						WELVINEX.WebCatcher.Task.Set task=WELVINEX.WebCatcher.Task.Set.DeSerialize((byte[])taskTable.Rows[index][0]);
						CreateTreeViewNode(task,taskNode);
					}
				}
			}
		}

		/// <summary>
		/// 根任务的信息，创建相应的抓取任务节点
		/// </summary>
		/// <param name="task"></param>
		/// <param name="parentNode"></param>
		private void CreateTreeViewNode(Task.Set task,TreeNode parentNode)
		{
			// Adds every catch task whose parentTask equals this node's numeric Tag, then recurses
			// into each new node. The "-1" node parses to -1, so top-level tasks must have
			// parentTask -1. Each call scans the whole catchTask list.
			for(int i=0;i<task.catchTask.Count;i++)
			{
				WELVINEX.WebCatcher.CatchTask.Set catchTask=(CatchTask.Set)task.catchTask[i];
				if(int.Parse(parentNode.Tag.ToString().Replace("_",""))==catchTask.parentTask)
				{
					TreeNode newNode=new TreeNode();
					newNode.Text=catchTask.catchTaskName;
					newNode.Tag="_"+catchTask.catchTaskID.ToString();
					newNode.ImageIndex=4;
					try
					{
						parentNode.Nodes.Add(newNode);
					}
					catch
					{
						// Shows the Tag of the node that could not be added, and the recursion
						// continues.
						MessageBox.Show(newNode.Tag.ToString());
					}
					CreateTreeViewNode(task,newNode);
				}
			}
		}

		/// <summary>
		/// 修改抓取任务
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ctm_Mod_Click(object sender, System.EventArgs e)
		{
			TreeNode taskNode=GetRootNode(treeView.SelectedNode);
			Task.Set ts=WELVINEX.WebCatcher.Task.Set.DeSerialize((byte[])taskTable.Rows[int.Parse(taskNode.Tag.ToString())][0]);
			// The number is the catch task's ID, not its position in ts.catchTask.
			int index=int.Parse(treeView.SelectedNode.Tag.ToString().Replace("_",""));
			WELVINEX.WebCatcher.CatchTask.Set catchTask=GetCatchTask(ts,index);
			WELVINEX.WebCatcher.CatchTask.EditCatchTask editCatchTask= new WELVINEX.WebCatcher.CatchTask.EditCatchTask(catchTask);
			// As in ctm_New_Click, a top-level catch task cannot change its threads setting.
			if(treeView.SelectedNode.Parent.Tag.ToString().Equals("-1"))
				editCatchTask.threads.Enabled=false;
			editCatchTask.ShowDialog();
			if(editCatchTask.catchTask!=null)
			{
				treeView.SelectedNode.Text=editCatchTask.catchTask.catchTaskName;
				
				// Replaces every entry whose ID matches the edited one; the edited object keeps
				// its catchTaskID only if the dialog leaves it unchanged.
				for(int i=0;i<ts.catchTask.Count;i++)
					if( ((CatchTask.Set)ts.catchTask[i]).catchTaskID==index)
						ts.catchTask[i]=editCatchTask.catchTask;
				
				taskTable.Rows[int.Parse(taskNode.Tag.ToString())][0]=WELVINEX.WebCatcher.Task.Set.Serialize(taskTable.NewRow(),ts)[0];
				SaveTaskToXml();
			}
		}

		/// <summary>
		/// 删除抓取任务
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ctm_Del_Click(object sender, System.EventArgs e)
		{
			// Deletes the selected catch task and its whole subtree from the stored task, then
			// removes the tree node.
			DialogResult result=MessageBox.Show("删除后不可恢复，确定删除吗？","删除确认",MessageBoxButtons.OKCancel,MessageBoxIcon.Question);
			if(result==DialogResult.OK)
			{
				TreeNode taskNode=GetRootNode(treeView.SelectedNode);
				Task.Set ts=WELVINEX.WebCatcher.Task.Set.DeSerialize((byte[])taskTable.Rows[int.Parse(taskNode.Tag.ToString())][0]);
				int catchIndex=int.Parse(treeView.SelectedNode.Tag.ToString().Replace("_",""));
				ArrayList arList=new ArrayList();
				arList.Add(GetCatchTask(ts,catchIndex));
				
				// Collects the selected catch task and all catch tasks below it before removing
				// them from ts; each collected node adds its own child nodes to the list.
				ArrayList nodes=new ArrayList(treeView.SelectedNode.Nodes);
				for(int i=0;i<nodes.Count;i++)
				{
					catchIndex=int.Parse(((TreeNode)nodes[i]).Tag.ToString().Replace("_",""));
					arList.Add(GetCatchTask(ts,catchIndex));
					nodes.AddRange(((TreeNode)nodes[i]).Nodes);
				}

				// GetCatchTask returns the very instances held in ts.catchTask, so Remove matches
				// them.
				for(int i=0;i<arList.Count;i++)
					ts.catchTask.Remove(arList[i]);
				
				taskTable.Rows[int.Parse(taskNode.Tag.ToString())][0]=WELVINEX.WebCatcher.Task.Set.Serialize(taskTable.NewRow(),ts)[0];
				SaveTaskToXml();
				// Removing the node also removes its child nodes, so no tree rebuild is needed.
				treeView.SelectedNode.Remove();

			}
		}

		/// <summary>
		/// 查询一个任务中已存在的抓取任务最大ID
		/// </summary>
		/// <param name="task">任务</param>
		/// <returns>任务中已存在的抓取任务最大ID</returns>
		private int GetCatchTaskMaxID(Task.Set task)
		{
			// Each pass raises index to the current ID and then adds 1, so the result is above
			// every ID but not always max+1. For example, IDs [3,1]: 3 gives 4, then 1 gives 5,
			// and 5 is returned. An empty list returns 1.
			if(task!=null)
			{
				int index=0;
				for(int i=0;i<task.catchTask.Count;i++)
				{
					int val=((CatchTask.Set)task.catchTask[i]).catchTaskID;
					if(val>index)
						index=val;
					index++;
				}
				if(index==0)index++;
				return index;
			}
			else
				return 1;
		}

		/// <summary>
		/// 查询一个任务中指定的抓取任务
		/// </summary>
		/// <param name="task">任务</param>
		/// <param name="catchTaskID">指定的抓取任务ID</param>
		/// <returns></returns>
		private WELVINEX.WebCatcher.CatchTask.Set GetCatchTask(Task.Set task,int catchTaskID)
		{
			// Returns the last catch task with the given ID, or null if none matches.
			if(task!=null)
			{
				WELVINEX.WebCatcher.CatchTask.Set catchTask=null;
				for(int i=0;i<task.catchTask.Count;i++)
				{
					if(catchTaskID==((WELVINEX.WebCatcher.CatchTask.Set)task.catchTask[i]).catchTaskID)
						catchTask=(WELVINEX.WebCatcher.CatchTask.Set)task.catchTask[i];
				}
				return catchTask;
			}
			else
				return null;
		}

		#region 抓取任务

		/// <summary>
		/// 正在执行任务的线程
		/// </summary>
		private System.Threading.Thread runThread=null;

		/// <summary>
		/// 正在执行的抓取任务
		/// </summary>
		private volatile WELVINEX.WebCatcher.CatchTask.Catcher catcher=null;

		/// <summary>
		/// 为真时不再执行后面的抓取任务
		/// </summary>
		private volatile bool isStop=false;

		/// <summary>
		/// 抓取进度中url对应的行
		/// </summary>
		private Hashtable urlItems=new Hashtable();

		private void tm_Run_Click(object sender, System.EventArgs e)
		{
			RunTask();
		}

		private void tm_Stop_Click(object sender, System.EventArgs e)
		{
			StopTask();
		}

		private void m_Run_Click(object sender, System.EventArgs e)
		{
			RunTask();
		}

		/// <summary>
		/// 执行当前选择的任务，抓取在后台线程中进行
		/// </summary>
		private void RunTask()
		{
			// Ignores the request while a previous run's thread is still alive.
			if(runThread!=null&&runThread.IsAlive)
				return;
			if(currentTask==null)
			{
				MessageBox.Show("请先在左边选择要执行的任务！");
				return;
			}
			//重新读取任务，包含选择之后对抓取任务的修改
			if(treeView.SelectedNode!=null)
				currentTask=WELVINEX.WebCatcher.Task.Set.DeSerialize((byte[])taskTable.Rows[int.Parse(GetRootNode(treeView.SelectedNode).Tag.ToString())][0]);
			// ListView.Clear also removes the columns, so result columns are rebuilt for each run.
			results.Clear();
			results.View=View.Details;
			results.FullRowSelect=true;
			taskings.Items.Clear();
			urlItems.Clear();
			//每个抓取字段为结果的一列
			foreach(CatchTask.Set catchTask in currentTask.catchTask)
				if(catchTask.catchColumns!=null)
					foreach(object column in catchTask.catchColumns)
						if(!results.Columns.ContainsKey(column.ToString()))
							results.Columns.Add(column.ToString(),column.ToString(),120);
			// Each catch column name is also the column key, so a name shared by several catch
			// tasks becomes a single column.
			ArrayList catchTasks=new ArrayList();
			// Starts from parent -1, the top level, and produces a parent-before-child order.
			GetRunOrder(currentTask,-1,catchTasks);
			isStop=false;
			runThread=new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(this.RunCatchTasks));
			// A background thread does not keep the process alive after the form closes.
			runThread.IsBackground=true;
			runThread.Start(catchTasks);
		}

		/// <summary>
		/// 按顺序执行抓取任务（在后台线程中）
		/// </summary>
		/// <param name="catchTasks">排好顺序的抓取任务</param>
		private void RunCatchTasks(object catchTasks)
		{
			// Runs on the worker thread; any UI update goes through ShowRunInfo or the event
			// handlers, which marshal to the form.
			foreach(CatchTask.Set catchTask in (ArrayList)catchTasks)
			{
				CatchTask.Catcher newCatcher=new CatchTask.Catcher(catchTask);
				newCatcher.UrlChanged+=new CatchTask.UrlsEventHandler(this.catcher_UrlChanged);
				newCatcher.ResultCatched+=new CatchTask.ResultEventHandler(this.catcher_ResultCatched);
				catcher=newCatcher;
				//先记录再判断，StopTask总能停止将要执行的抓取
				if(isStop)
					break;
				// A thread count of 0 is displayed as 1.
				ShowRunInfo("正在抓取："+catchTask.catchTaskName,Math.Max(1,catchTask.threads));
				newCatcher.Run();
			}
			// Cleared so that a later StopTask only sets the flag.
			catcher=null;
			ShowRunInfo(isStop?"抓取已停止":"抓取完成",0);
		}

		/// <summary>
		/// 停止正在执行的任务
		/// </summary>
		private void StopTask()
		{
			// The flag is set before catcher is read, so the worker either sees the flag before
			// its next task or has already published a catcher that is stopped here.
			isStop=true;
			// A local copy keeps the null check and the Stop call on the same instance if the
			// worker clears the field in between.
			CatchTask.Catcher runCatcher=catcher;
			if(runCatcher!=null)
				runCatcher.Stop();
		}

		/// <summary>
		/// 显示抓取的状态、线程数和结果数
		/// </summary>
		private void ShowRunInfo(string stat,int threads)
		{
			// Calls from the worker thread re-enter this method on the UI thread with the same
			// arguments.
			if(this.InvokeRequired)
			{
				InvokeOnForm(new RunInfoHandler(this.ShowRunInfo),stat,threads);
				return;
			}
			statInfo.Text=stat;
			catchInfo.Text="正在执行"+threads+"个线程";
			// Recounts the list each time, so the figure always matches the rows shown.
			resultInfo.Text="已抓取到"+results.Items.Count+"条结果";
		}
		private delegate void RunInfoHandler(string stat,int threads);

		/// <summary>
		/// 在界面线程中执行，抓取线程等待界面更新完毕；窗体关闭后不再执行
		/// </summary>
		private void InvokeOnForm(Delegate method,params object[] args)
		{
			// Invoke is synchronous: the worker waits until the UI thread has run the method, and
			// skips the call once the form has no handle or has been disposed.
			if(this.IsHandleCreated&&!this.IsDisposed)
				this.Invoke(method,args);
		}

		/// <summary>
		/// 在抓取进度中显示url及其状态
		/// </summary>
		private void catcher_UrlChanged(CatchTask.Catcher sender,CatchTask.Urls url)
		{
			if(this.InvokeRequired)
			{
				InvokeOnForm(new CatchTask.UrlsEventHandler(this.catcher_UrlChanged),sender,url);
				return;
			}
			// Each Urls object gets one row, reused for its later status changes.
			ListViewItem item=(ListViewItem)urlItems[url];
			if(item==null)
			{
				item=taskings.Items.Add(new ListViewItem(new string[]{url.title,url.url,""}));
				urlItems[url]=item;
			}
			switch(url.stat)
			{
				case CatchTask.UrlsStat.Wait:
					item.SubItems[2].Text="等待";
					break;
				case CatchTask.UrlsStat.Done:
					item.SubItems[2].Text="完成";
					break;
				// Any status other than Wait or Done is shown as a failure with its error message.
				default:
					item.SubItems[2].Text="失败："+url.errMsg;
					break;
			}
		}

		/// <summary>
		/// 在抓取结果中显示一条结果
		/// </summary>
		private void catcher_ResultCatched(CatchTask.Catcher sender,Hashtable result)
		{
			if(this.InvokeRequired)
			{
				InvokeOnForm(new CatchTask.ResultEventHandler(this.catcher_ResultCatched),sender,result);
				return;
			}
			// Cells follow the current column order. Each column's header text is used as the key
			// into result, and a missing or non-string value becomes an empty cell.
			string[] cells=new string[results.Columns.Count];
			for(int i=0;i<cells.Length;i++)
				cells[i]=result[results.Columns[i].Text] as string ?? "";
			results.Items.Add(new ListViewItem(cells));
			resultInfo.Text="已抓取到"+results.Items.Count+"条结果";
			// Marks results as not exported, so closing the window asks for confirmation.
			isChange=true;
		}

		/// <summary>
		/// 导出结果
		/// </summary>
		private void SaveResult()
		{
			// With no results no dialog opens; a cancelled dialog writes nothing.
			if(results.Items.Count==0)
			{
				MessageBox.Show("没有可以导出的结果！");
				return;
			}
			SaveFileDialog dialog=new SaveFileDialog();
			dialog.Filter="XML文件(*.xml)|*.xml";
			if(dialog.ShowDialog()==DialogResult.OK)
				SaveResultToXml(dialog.FileName);
		}

		/// <summary>
		/// 把抓取结果保存到XML文件
		/// </summary>
		private void SaveResultToXml(string path)
		{
			// The table's columns are named after the result list's headers in the same order,
			// then filled from its rows.
			DataTable table=new DataTable("Result");
			foreach(ColumnHeader column in results.Columns)
				table.Columns.Add(column.Text);
			Public.SaveDataTableToXML(Public.GetDataFromListViewToDataTable(table,results),path);
			// Cleared only after a successful save call, so closing no longer prompts.
			isChange=false;
		}

		/// <summary>
		/// 按树的顺序排列抓取任务，上级在下级之前，找不到上级的不执行
		/// </summary>
		private void GetRunOrder(Task.Set task,int parentTask,ArrayList catchTasks)
		{
			// Depth-first: each task is followed by its whole subtree before its next sibling.
			// Tasks A(1, parent -1), B(2, parent 1) and C(3, parent -1) give A, B, C. A task whose
			// parent is not in this chain is never added.
			foreach(CatchTask.Set catchTask in task.catchTask)
				if(catchTask.parentTask==parentTask)
				{
					catchTasks.Add(catchTask);
					GetRunOrder(task,catchTask.catchTaskID,catchTasks);
				}
		}

		#endregion
	}
}
