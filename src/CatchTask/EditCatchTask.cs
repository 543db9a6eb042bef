/*
 * Implements a modal dialog that edits one crawl task, a Set, and writes the result back into the
 * public catchTask field when Save is pressed. The constructor builds the controls, sets the two
 * combo boxes to their first entry and calls LoadCatchTask. LoadCatchTask copies the task's fields
 * into the controls and its paging rules into six CatchRule fields. The "set rule" buttons replace
 * those fields through SetPagesRule, and the rules list is edited in the catchRules copy.
 * button1_Click runs CheckInput, then copies controls, fields and list into catchTask (creating a
 * new Set when it is null) and closes the form.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace WELVINEX.WebCatcher.CatchTask
{
	/// <summary>
	/// EditCatchTask 的摘要说明。
	/// </summary>
	public class EditCatchTask : System.Windows.Forms.Form
	{
		#region 界面控件
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tp_BaseInfo;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox catchTaskName;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		public System.Windows.Forms.TextBox threads;
		private System.Windows.Forms.ComboBox objectType;
		private System.Windows.Forms.TextBox cycQuery;
		private System.Windows.Forms.TextBox catchUrl;
		private System.Windows.Forms.CheckBox saveToDisk;
		private System.Windows.Forms.TabPage tp_Rules;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.ContextMenu contextMenu;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.TextBox startPage;
		private System.Windows.Forms.TextBox endPage;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Button button4;
		private System.Windows.Forms.Button button5;
		private System.Windows.Forms.Button button6;
		private System.Windows.Forms.Button button7;
		private System.Windows.Forms.Panel handSetPan;
		private System.Windows.Forms.Panel rulePan;
		private System.Windows.Forms.ComboBox getPagesType;
		private System.Windows.Forms.CheckBox isMorePages;
		private System.Windows.Forms.CheckBox contentHaveMorePages;
		private System.Windows.Forms.GroupBox pageGroup;
		private System.Windows.Forms.GroupBox cpGroup;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.Button button8;
		private System.Windows.Forms.Label label19;
		private System.Windows.Forms.Button button9;
		private System.Windows.Forms.Label label22;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label23;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Label ca_PagesCount;
		private System.Windows.Forms.Label ca_NextPage;
		private System.Windows.Forms.Label a_Pagesize;
		private System.Windows.Forms.Label a_RecordsCount;
		private System.Windows.Forms.Label a_PagesCount;
		private System.Windows.Forms.Label a_NextPage;
		#endregion
		/// <summary>
		/// Null means a new task; button1_Click creates the Set on Save, so after the dialog closes
		/// the caller finds the saved task here.
		/// </summary>
		public Set catchTask;
		private System.Windows.Forms.TextBox contentMorePagesConvertColumn;
		private System.Windows.Forms.CheckBox convertContentMorePagesContent;
		private System.Windows.Forms.TextBox catchColumns;
		private System.Windows.Forms.ListView rules;
		private System.Windows.Forms.ColumnHeader cl_Name;
		private System.Windows.Forms.ColumnHeader cl_SaveToColumn;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// These six fields hold the paging rules while the dialog is open: LoadCatchTask fills
		/// them from the task, SetPagesRule replaces or clears them, and button1_Click writes them
		/// back.
		/// </summary>
		private CatchRule nextPageRule=null;
		private CatchRule pagesCountRule=null;
		private CatchRule recordsetCountRule=null;
		private CatchRule pagesizeRule=null;
		private CatchRule c_NextPageRule=null;
		private CatchRule c_PagesCountRule=null;
		/// <summary>
		/// When the task passed in is null this empty list is kept, so the saved rule list is
		/// whatever was added on the rules page.
		/// </summary>
		ArrayList catchRules=new ArrayList();
		public  EditCatchTask(Set catchTask)
		{
			//
			// Windows 窗体设计器支持所必需的
			//
				InitializeComponent();
			// InitializeComponent must run first because every later line touches controls it
			// creates.
			this.catchTask=catchTask;
			rulePan.Visible=false;handSetPan.Visible=false;
			// Setting SelectedIndex from -1 to 0 raises objectType_SelectedIndexChanged, which
			// disables the content-paging group and its checkbox; the next line likewise raises
			// getPagesType_SelectedIndexChanged, which shows handSetPan.
			objectType.SelectedIndex=0;
			getPagesType.SelectedIndex=0;
			// Runs after the defaults so that values loaded from an existing task override them
			// and fire the same handlers.
			LoadCatchTask();
		}
		/// <summary>
		/// 把所有信息加载到界面
		/// </summary>
		private void LoadCatchTask()
		{
			// With no task the controls keep their designer defaults, apart from the page range
			// below.
			if(catchTask!=null)
			{
				this.catchTaskName.Text=catchTask.catchTaskName;
				this.catchUrl.Text=catchTask.catchUrl;
				this.cycQuery.Text=catchTask.cycQuerystring;
				this.saveToDisk.Checked=catchTask.isSave;
				this.threads.Text=catchTask.threads.ToString();
				// Any object type other than List is shown as the second entry, the content type.
				if(catchTask.catchObjectType==CatchObjectType.List)
					this.objectType.SelectedIndex=0;
				else
					this.objectType.SelectedIndex=1;
				// Clearing this box raises isMorePages_CheckedChanged, which disables the whole
				// paging group.
				this.isMorePages.Checked=catchTask.isMorePages;
				// The page range and all four rules are loaded whatever the paging type is, so
				// switching the combo in the dialog keeps both sets of values; each tick label is
				// shown only for a rule that exists.
				if(catchTask.morePages!=null)
				{
					if(catchTask.morePages.getMorePagesType==GetMorePagesType.HandSet)
						this.getPagesType.SelectedIndex=0;
					else
						this.getPagesType.SelectedIndex=1;
					this.startPage.Text=catchTask.morePages.MinPages.ToString();
					this.endPage.Text=catchTask.morePages.MaxPages.ToString();
					if(catchTask.morePages.pagesCountRule!=null)
					{
						this.pagesCountRule=catchTask.morePages.pagesCountRule;
						this.a_PagesCount.Visible=true;
					}
					if(catchTask.morePages.pageSizeRule!=null)
					{
						this.pagesizeRule=catchTask.morePages.pageSizeRule;
						this.a_Pagesize.Visible=true;
					}
					if(catchTask.morePages.nextPageRule!=null)
					{
						this.nextPageRule=catchTask.morePages.nextPageRule;
						this.a_NextPage.Visible=true;
					}
					if(catchTask.morePages.recordCountRule!=null)
					{
						this.recordsetCountRule=catchTask.morePages.recordCountRule;
						this.a_RecordsCount.Visible=true;
					}
				}
				// Set after objectType, so cpGroup ends up enabled or disabled according to this
				// box.
				this.contentHaveMorePages.Checked=catchTask.contentIsMorePages;
				this.convertContentMorePagesContent.Checked=catchTask.uniteMorePagesContent;
				this.contentMorePagesConvertColumn.Text=catchTask.uniteMorePagesContentKey;
				if(catchTask.contentMorePages!=null)
				{
					if(catchTask.contentMorePages.nextPageRule!=null)
					{
						this.c_NextPageRule=catchTask.contentMorePages.nextPageRule;
						this.ca_NextPage.Visible=true;
					}
					if(catchTask.contentMorePages.pagesCountRule!=null)
					{
						this.c_PagesCountRule=catchTask.contentMorePages.pagesCountRule;
						this.ca_PagesCount.Visible=true;
					}
				}
				if(catchTask.catchColumns!=null)
				{
					// Joins the column names with commas; for example ["title","date"] becomes
					// "title,date", the first name being written without a leading comma because
					// the box starts empty.
					foreach(object o in catchTask.catchColumns)
						if(this.catchColumns.Text.Trim()=="")
							this.catchColumns.Text=o.ToString();
						else
							this.catchColumns.Text+=","+o.ToString();
				}
				// The form works on a copy of the task's list, so adding or deleting rules changes
				// the task only when Save is pressed.
				this.catchRules=new ArrayList(catchTask.catchRules);
				LoadCatchRulesToList();
			}
			else
			{
				// A new task starts with page range 1 to 1.
				this.startPage.Text="1";this.endPage.Text="1";
			}

		}

		private void ActionPagesRule()
		{
		}

		/// <summary>
		/// Rebuilds the list with one row per rule, in catchRules order, so a row index equals the
		/// rule's index in catchRules; menuItem3_Click and rules_DoubleClick depend on this.
		/// </summary>
		private void LoadCatchRulesToList()
		{
			if(this.rules.Items.Count>0)
				this.rules.Items.Clear();
			for(int i=0;i<this.catchRules.Count;i++)
			{
				CatchRule iCatchRule=(CatchRule)catchRules[i];
				// The row shows the rule name in the first column and its target column in the
				// second.
				ListViewItem item=new ListViewItem(new string[]{iCatchRule.ruleName,iCatchRule.saveToColumn});
				this.rules.Items.Add(item);
			}
		}
		/// <summary>
		/// 清理所有正在使用的资源。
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
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tp_BaseInfo = new System.Windows.Forms.TabPage();
			this.contentHaveMorePages = new System.Windows.Forms.CheckBox();
			this.isMorePages = new System.Windows.Forms.CheckBox();
			this.cpGroup = new System.Windows.Forms.GroupBox();
			this.ca_PagesCount = new System.Windows.Forms.Label();
			this.button9 = new System.Windows.Forms.Button();
			this.label22 = new System.Windows.Forms.Label();
			this.ca_NextPage = new System.Windows.Forms.Label();
			this.button8 = new System.Windows.Forms.Button();
			this.label19 = new System.Windows.Forms.Label();
			this.contentMorePagesConvertColumn = new System.Windows.Forms.TextBox();
			this.label18 = new System.Windows.Forms.Label();
			this.convertContentMorePagesContent = new System.Windows.Forms.CheckBox();
			this.pageGroup = new System.Windows.Forms.GroupBox();
			this.rulePan = new System.Windows.Forms.Panel();
			this.a_Pagesize = new System.Windows.Forms.Label();
			this.a_RecordsCount = new System.Windows.Forms.Label();
			this.a_PagesCount = new System.Windows.Forms.Label();
			this.a_NextPage = new System.Windows.Forms.Label();
			this.button7 = new System.Windows.Forms.Button();
			this.button6 = new System.Windows.Forms.Button();
			this.button5 = new System.Windows.Forms.Button();
			this.button4 = new System.Windows.Forms.Button();
			this.label13 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.handSetPan = new System.Windows.Forms.Panel();
			this.endPage = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.startPage = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.getPagesType = new System.Windows.Forms.ComboBox();
			this.label7 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.saveToDisk = new System.Windows.Forms.CheckBox();
			this.threads = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.objectType = new System.Windows.Forms.ComboBox();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.cycQuery = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.catchUrl = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.catchTaskName = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.tp_Rules = new System.Windows.Forms.TabPage();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.rules = new System.Windows.Forms.ListView();
			this.cl_Name = new System.Windows.Forms.ColumnHeader();
			this.cl_SaveToColumn = new System.Windows.Forms.ColumnHeader();
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.label23 = new System.Windows.Forms.Label();
			this.catchColumns = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.tabControl1.SuspendLayout();
			this.tp_BaseInfo.SuspendLayout();
			this.cpGroup.SuspendLayout();
			this.pageGroup.SuspendLayout();
			this.rulePan.SuspendLayout();
			this.handSetPan.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.tp_Rules.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.tp_BaseInfo,
																					  this.tp_Rules});
			this.tabControl1.Location = new System.Drawing.Point(8, 8);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(448, 328);
			this.tabControl1.TabIndex = 0;
			// 
			// tp_BaseInfo
			// 
			this.tp_BaseInfo.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.contentHaveMorePages,
																					  this.isMorePages,
																					  this.cpGroup,
																					  this.pageGroup,
																					  this.groupBox1});
			this.tp_BaseInfo.Location = new System.Drawing.Point(4, 21);
			this.tp_BaseInfo.Name = "tp_BaseInfo";
			this.tp_BaseInfo.Size = new System.Drawing.Size(440, 303);
			this.tp_BaseInfo.TabIndex = 0;
			this.tp_BaseInfo.Text = "任务信息";
			// 
			// contentHaveMorePages
			// 
			this.contentHaveMorePages.Location = new System.Drawing.Point(272, 132);
			this.contentHaveMorePages.Name = "contentHaveMorePages";
			this.contentHaveMorePages.Size = new System.Drawing.Size(80, 24);
			this.contentHaveMorePages.TabIndex = 4;
			this.contentHaveMorePages.Text = "内容分页";
			this.contentHaveMorePages.CheckedChanged += new System.EventHandler(this.contentHaveMorePages_CheckedChanged);
			// 
			// isMorePages
			// 
			this.isMorePages.Checked = true;
			this.isMorePages.CheckState = System.Windows.Forms.CheckState.Checked;
			this.isMorePages.Location = new System.Drawing.Point(16, 132);
			this.isMorePages.Name = "isMorePages";
			this.isMorePages.Size = new System.Drawing.Size(48, 24);
			this.isMorePages.TabIndex = 3;
			this.isMorePages.Text = "分页";
			this.isMorePages.CheckedChanged += new System.EventHandler(this.isMorePages_CheckedChanged);
			// 
			// cpGroup
			// 
			this.cpGroup.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this.ca_PagesCount,
																				  this.button9,
																				  this.label22,
																				  this.ca_NextPage,
																				  this.button8,
																				  this.label19,
																				  this.contentMorePagesConvertColumn,
																				  this.label18,
																				  this.convertContentMorePagesContent});
			this.cpGroup.Location = new System.Drawing.Point(264, 136);
			this.cpGroup.Name = "cpGroup";
			this.cpGroup.Size = new System.Drawing.Size(168, 160);
			this.cpGroup.TabIndex = 2;
			this.cpGroup.TabStop = false;
			this.cpGroup.Text = "内容分页";
			// 
			// ca_PagesCount
			// 
			this.ca_PagesCount.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(134)));
			this.ca_PagesCount.ForeColor = System.Drawing.Color.OliveDrab;
			this.ca_PagesCount.Location = new System.Drawing.Point(112, 128);
			this.ca_PagesCount.Name = "ca_PagesCount";
			this.ca_PagesCount.Size = new System.Drawing.Size(32, 16);
			this.ca_PagesCount.TabIndex = 20;
			this.ca_PagesCount.Text = "√";
			this.ca_PagesCount.Visible = false;
			// 
			// button9
			// 
			this.button9.Location = new System.Drawing.Point(24, 130);
			this.button9.Name = "button9";
			this.button9.Size = new System.Drawing.Size(80, 23);
			this.button9.TabIndex = 19;
			this.button9.Text = "设置规则";
			this.button9.Click += new System.EventHandler(this.button9_Click);
			// 
			// label22
			// 
			this.label22.Location = new System.Drawing.Point(8, 115);
			this.label22.Name = "label22";
			this.label22.Size = new System.Drawing.Size(104, 16);
			this.label22.TabIndex = 18;
			this.label22.Text = "总页数提取规则";
			// 
			// ca_NextPage
			// 
			this.ca_NextPage.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(134)));
			this.ca_NextPage.ForeColor = System.Drawing.Color.OliveDrab;
			this.ca_NextPage.Location = new System.Drawing.Point(112, 88);
			this.ca_NextPage.Name = "ca_NextPage";
			this.ca_NextPage.Size = new System.Drawing.Size(32, 16);
			this.ca_NextPage.TabIndex = 17;
			this.ca_NextPage.Text = "√";
			this.ca_NextPage.Visible = false;
			// 
			// button8
			// 
			this.button8.Location = new System.Drawing.Point(24, 85);
			this.button8.Name = "button8";
			this.button8.Size = new System.Drawing.Size(80, 23);
			this.button8.TabIndex = 16;
			this.button8.Text = "设置规则";
			this.button8.Click += new System.EventHandler(this.button8_Click);
			// 
			// label19
			// 
			this.label19.Location = new System.Drawing.Point(8, 70);
			this.label19.Name = "label19";
			this.label19.Size = new System.Drawing.Size(104, 16);
			this.label19.TabIndex = 15;
			this.label19.Text = "下页URL提取规则";
			// 
			// contentMorePagesConvertColumn
			// 
			this.contentMorePagesConvertColumn.Location = new System.Drawing.Point(104, 40);
			this.contentMorePagesConvertColumn.Name = "contentMorePagesConvertColumn";
			this.contentMorePagesConvertColumn.Size = new System.Drawing.Size(56, 21);
			this.contentMorePagesConvertColumn.TabIndex = 14;
			this.contentMorePagesConvertColumn.Text = "";
			// 
			// label18
			// 
			this.label18.Location = new System.Drawing.Point(8, 48);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(96, 16);
			this.label18.TabIndex = 13;
			this.label18.Text = "分页中内容字段：";
			// 
			// convertContentMorePagesContent
			// 
			this.convertContentMorePagesContent.Location = new System.Drawing.Point(8, 16);
			this.convertContentMorePagesContent.Name = "convertContentMorePagesContent";
			this.convertContentMorePagesContent.Size = new System.Drawing.Size(136, 24);
			this.convertContentMorePagesContent.TabIndex = 12;
			this.convertContentMorePagesContent.Text = "合并所有页内的内容";
			// 
			// pageGroup
			// 
			this.pageGroup.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.rulePan,
																					this.handSetPan,
																					this.getPagesType,
																					this.label7});
			this.pageGroup.Location = new System.Drawing.Point(8, 136);
			this.pageGroup.Name = "pageGroup";
			this.pageGroup.Size = new System.Drawing.Size(248, 160);
			this.pageGroup.TabIndex = 1;
			this.pageGroup.TabStop = false;
			this.pageGroup.Text = "分页";
			// 
			// rulePan
			// 
			this.rulePan.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this.a_Pagesize,
																				  this.a_RecordsCount,
																				  this.a_PagesCount,
																				  this.a_NextPage,
																				  this.button7,
																				  this.button6,
																				  this.button5,
																				  this.button4,
																				  this.label13,
																				  this.label12,
																				  this.label11,
																				  this.label10});
			this.rulePan.Location = new System.Drawing.Point(8, 40);
			this.rulePan.Name = "rulePan";
			this.rulePan.Size = new System.Drawing.Size(232, 104);
			this.rulePan.TabIndex = 11;
			// 
			// a_Pagesize
			// 
			this.a_Pagesize.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(134)));
			this.a_Pagesize.ForeColor = System.Drawing.Color.OliveDrab;
			this.a_Pagesize.Location = new System.Drawing.Point(208, 83);
			this.a_Pagesize.Name = "a_Pagesize";
			this.a_Pagesize.Size = new System.Drawing.Size(32, 16);
			this.a_Pagesize.TabIndex = 12;
			this.a_Pagesize.Text = "√";
			this.a_Pagesize.Visible = false;
			// 
			// a_RecordsCount
			// 
			this.a_RecordsCount.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(134)));
			this.a_RecordsCount.ForeColor = System.Drawing.Color.OliveDrab;
			this.a_RecordsCount.Location = new System.Drawing.Point(208, 58);
			this.a_RecordsCount.Name = "a_RecordsCount";
			this.a_RecordsCount.Size = new System.Drawing.Size(32, 16);
			this.a_RecordsCount.TabIndex = 11;
			this.a_RecordsCount.Text = "√";
			this.a_RecordsCount.Visible = false;
			// 
			// a_PagesCount
			// 
			this.a_PagesCount.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(134)));
			this.a_PagesCount.ForeColor = System.Drawing.Color.OliveDrab;
			this.a_PagesCount.Location = new System.Drawing.Point(208, 34);
			this.a_PagesCount.Name = "a_PagesCount";
			this.a_PagesCount.Size = new System.Drawing.Size(32, 16);
			this.a_PagesCount.TabIndex = 10;
			this.a_PagesCount.Text = "√";
			this.a_PagesCount.Visible = false;
			// 
			// a_NextPage
			// 
			this.a_NextPage.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(134)));
			this.a_NextPage.ForeColor = System.Drawing.Color.OliveDrab;
			this.a_NextPage.Location = new System.Drawing.Point(208, 11);
			this.a_NextPage.Name = "a_NextPage";
			this.a_NextPage.Size = new System.Drawing.Size(32, 16);
			this.a_NextPage.TabIndex = 9;
			this.a_NextPage.Text = "√";
			this.a_NextPage.Visible = false;
			// 
			// button7
			// 
			this.button7.Location = new System.Drawing.Point(112, 80);
			this.button7.Name = "button7";
			this.button7.Size = new System.Drawing.Size(88, 23);
			this.button7.TabIndex = 8;
			this.button7.Text = "设置规则";
			this.button7.Click += new System.EventHandler(this.button7_Click);
			// 
			// button6
			// 
			this.button6.Location = new System.Drawing.Point(112, 56);
			this.button6.Name = "button6";
			this.button6.Size = new System.Drawing.Size(88, 23);
			this.button6.TabIndex = 7;
			this.button6.Text = "设置规则";
			this.button6.Click += new System.EventHandler(this.button6_Click);
			// 
			// button5
			// 
			this.button5.Location = new System.Drawing.Point(112, 32);
			this.button5.Name = "button5";
			this.button5.Size = new System.Drawing.Size(88, 23);
			this.button5.TabIndex = 6;
			this.button5.Text = "设置规则";
			this.button5.Click += new System.EventHandler(this.button5_Click);
			// 
			// button4
			// 
			this.button4.Location = new System.Drawing.Point(112, 8);
			this.button4.Name = "button4";
			this.button4.Size = new System.Drawing.Size(88, 23);
			this.button4.TabIndex = 5;
			this.button4.Text = "设置规则";
			this.button4.Click += new System.EventHandler(this.button4_Click);
			// 
			// label13
			// 
			this.label13.Location = new System.Drawing.Point(0, 40);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(104, 16);
			this.label13.TabIndex = 4;
			this.label13.Text = "总页数提取规则";
			// 
			// label12
			// 
			this.label12.Location = new System.Drawing.Point(0, 88);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(104, 16);
			this.label12.TabIndex = 3;
			this.label12.Text = "每页记录提取规则";
			// 
			// label11
			// 
			this.label11.Location = new System.Drawing.Point(0, 64);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(104, 16);
			this.label11.TabIndex = 2;
			this.label11.Text = "总记录数提取规则";
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(0, 16);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(104, 16);
			this.label10.TabIndex = 1;
			this.label10.Text = "下页URL提取规则";
			// 
			// handSetPan
			// 
			this.handSetPan.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.endPage,
																					 this.label9,
																					 this.startPage,
																					 this.label8});
			this.handSetPan.Location = new System.Drawing.Point(8, 40);
			this.handSetPan.Name = "handSetPan";
			this.handSetPan.Size = new System.Drawing.Size(216, 80);
			this.handSetPan.TabIndex = 10;
			// 
			// endPage
			// 
			this.endPage.Location = new System.Drawing.Point(80, 24);
			this.endPage.Name = "endPage";
			this.endPage.Size = new System.Drawing.Size(120, 21);
			this.endPage.TabIndex = 13;
			this.endPage.Text = "";
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(0, 32);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(64, 16);
			this.label9.TabIndex = 12;
			this.label9.Text = "结束页数";
			// 
			// startPage
			// 
			this.startPage.Location = new System.Drawing.Point(80, 0);
			this.startPage.Name = "startPage";
			this.startPage.Size = new System.Drawing.Size(120, 21);
			this.startPage.TabIndex = 11;
			this.startPage.Text = "";
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(0, 8);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(64, 16);
			this.label8.TabIndex = 9;
			this.label8.Text = "起始页数";
			// 
			// getPagesType
			// 
			this.getPagesType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.getPagesType.Items.AddRange(new object[] {
															  "手工设置",
															  "规则提取"});
			this.getPagesType.Location = new System.Drawing.Point(88, 16);
			this.getPagesType.Name = "getPagesType";
			this.getPagesType.Size = new System.Drawing.Size(120, 20);
			this.getPagesType.TabIndex = 9;
			this.getPagesType.SelectedIndexChanged += new System.EventHandler(this.getPagesType_SelectedIndexChanged);
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(8, 24);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(80, 16);
			this.label7.TabIndex = 8;
			this.label7.Text = "分页获取方式";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.saveToDisk,
																					this.threads,
																					this.label6,
																					this.objectType,
																					this.label5,
																					this.label4,
																					this.cycQuery,
																					this.label3,
																					this.catchUrl,
																					this.label2,
																					this.catchTaskName,
																					this.label1});
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(424, 120);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "基本属性";
			// 
			// saveToDisk
			// 
			this.saveToDisk.Location = new System.Drawing.Point(224, 16);
			this.saveToDisk.Name = "saveToDisk";
			this.saveToDisk.Size = new System.Drawing.Size(192, 24);
			this.saveToDisk.TabIndex = 11;
			this.saveToDisk.Text = "应用主任务存储设置";
			// 
			// threads
			// 
			this.threads.Location = new System.Drawing.Point(360, 88);
			this.threads.Name = "threads";
			this.threads.Size = new System.Drawing.Size(56, 21);
			this.threads.TabIndex = 10;
			this.threads.Text = "1";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(288, 96);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(80, 16);
			this.label6.TabIndex = 9;
			this.label6.Text = "启用线程数：";
			// 
			// objectType
			// 
			this.objectType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.objectType.Items.AddRange(new object[] {
															"列表",
															"内容"});
			this.objectType.Location = new System.Drawing.Point(72, 88);
			this.objectType.Name = "objectType";
			this.objectType.Size = new System.Drawing.Size(144, 20);
			this.objectType.TabIndex = 8;
			this.objectType.SelectedIndexChanged += new System.EventHandler(this.objectType_SelectedIndexChanged);
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(16, 96);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(56, 16);
			this.label5.TabIndex = 7;
			this.label5.Text = "对象类型";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(224, 72);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(192, 16);
			this.label4.TabIndex = 6;
			this.label4.Text = "此参数的值只能为数字，表示页数";
			// 
			// cycQuery
			// 
			this.cycQuery.Location = new System.Drawing.Point(72, 64);
			this.cycQuery.Name = "cycQuery";
			this.cycQuery.Size = new System.Drawing.Size(144, 21);
			this.cycQuery.TabIndex = 5;
			this.cycQuery.Text = "";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(16, 72);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(56, 16);
			this.label3.TabIndex = 4;
			this.label3.Text = "循环参数";
			// 
			// catchUrl
			// 
			this.catchUrl.Location = new System.Drawing.Point(72, 40);
			this.catchUrl.Name = "catchUrl";
			this.catchUrl.Size = new System.Drawing.Size(344, 21);
			this.catchUrl.TabIndex = 3;
			this.catchUrl.Text = "";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 48);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(56, 16);
			this.label2.TabIndex = 2;
			this.label2.Text = "对象网址";
			// 
			// catchTaskName
			// 
			this.catchTaskName.Location = new System.Drawing.Point(72, 16);
			this.catchTaskName.Name = "catchTaskName";
			this.catchTaskName.Size = new System.Drawing.Size(144, 21);
			this.catchTaskName.TabIndex = 1;
			this.catchTaskName.Text = "";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(56, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "任务名称";
			// 
			// tp_Rules
			// 
			this.tp_Rules.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.groupBox3,
																				   this.groupBox2});
			this.tp_Rules.Location = new System.Drawing.Point(4, 21);
			this.tp_Rules.Name = "tp_Rules";
			this.tp_Rules.Size = new System.Drawing.Size(440, 303);
			this.tp_Rules.TabIndex = 1;
			this.tp_Rules.Text = "提取设置";
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.rules});
			this.groupBox3.Location = new System.Drawing.Point(8, 80);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(424, 216);
			this.groupBox3.TabIndex = 2;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "提取规则";
			// 
			// rules
			// 
			this.rules.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					this.cl_Name,
																					this.cl_SaveToColumn});
			this.rules.ContextMenu = this.contextMenu;
			this.rules.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rules.FullRowSelect = true;
			this.rules.GridLines = true;
			this.rules.Location = new System.Drawing.Point(3, 17);
			this.rules.Name = "rules";
			this.rules.Size = new System.Drawing.Size(418, 196);
			this.rules.TabIndex = 2;
			this.rules.Tag = "";
			this.rules.View = System.Windows.Forms.View.Details;
			this.rules.DoubleClick += new System.EventHandler(this.rules_DoubleClick);
			this.rules.SelectedIndexChanged += new System.EventHandler(this.rules_SelectedIndexChanged);
			// 
			// cl_Name
			// 
			this.cl_Name.Text = "规则名称";
			this.cl_Name.Width = 213;
			// 
			// cl_SaveToColumn
			// 
			this.cl_SaveToColumn.Text = "保存到字段";
			this.cl_SaveToColumn.Width = 166;
			// 
			// contextMenu
			// 
			this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.menuItem1,
																						this.menuItem2,
																						this.menuItem3,
																						this.menuItem4,
																						this.menuItem5});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.Text = "新建规则";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 1;
			this.menuItem2.Text = "修改规则";
			this.menuItem2.Visible = false;
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 2;
			this.menuItem3.Text = "删除选中";
			this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 3;
			this.menuItem4.Text = "-";
			// 
			// menuItem5
			// 
			this.menuItem5.Enabled = false;
			this.menuItem5.Index = 4;
			this.menuItem5.Text = "双击可修改";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.label23,
																					this.catchColumns});
			this.groupBox2.Location = new System.Drawing.Point(8, 8);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(424, 64);
			this.groupBox2.TabIndex = 1;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "提取后的内容字段";
			// 
			// label23
			// 
			this.label23.Location = new System.Drawing.Point(8, 40);
			this.label23.Name = "label23";
			this.label23.Size = new System.Drawing.Size(408, 16);
			this.label23.TabIndex = 3;
			this.label23.Text = "多个用,号分隔";
			// 
			// catchColumns
			// 
			this.catchColumns.Location = new System.Drawing.Point(8, 16);
			this.catchColumns.Name = "catchColumns";
			this.catchColumns.Size = new System.Drawing.Size(408, 21);
			this.catchColumns.TabIndex = 2;
			this.catchColumns.Text = "";
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(312, 344);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(80, 23);
			this.button1.TabIndex = 1;
			this.button1.Text = "保存规则";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(392, 344);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(64, 23);
			this.button2.TabIndex = 2;
			this.button2.Text = "关 闭";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// button3
			// 
			this.button3.Enabled = false;
			this.button3.Location = new System.Drawing.Point(232, 344);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(80, 23);
			this.button3.TabIndex = 3;
			this.button3.Text = "测试一下";
			// 
			// EditCatchTask
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(466, 375);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.button3,
																		  this.button2,
																		  this.button1,
																		  this.tabControl1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EditCatchTask";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "编辑抓取任务";
			this.tabControl1.ResumeLayout(false);
			this.tp_BaseInfo.ResumeLayout(false);
			this.cpGroup.ResumeLayout(false);
			this.pageGroup.ResumeLayout(false);
			this.rulePan.ResumeLayout(false);
			this.handSetPan.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.tp_Rules.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#region 操作方法
		/// <summary>
		/// Closes without writing anything to catchTask; rule additions and deletions exist only in
		/// the catchRules copy and are dropped.
		/// </summary>
		private void button2_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
		/// <summary>
		/// 添加一个规则
		/// </summary>
		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			EditCatchRule fm=new EditCatchRule();
			// Splitting keeps empty pieces, so "title,,date" offers three choices, one of them
			// blank, and an empty box offers a single blank choice.
			string[] catchcolumns=this.catchColumns.Text.Split(",".ToCharArray());
			if(catchcolumns!=null)
			{
				if(fm.saveToColumn.Items.Count>0)fm.saveToColumn.Items.Clear();
				for(int i=0;i<catchcolumns.Length;i++)
					fm.saveToColumn.Items.Add(catchcolumns[i]);
			}
			fm.ShowDialog();
			// A rule is appended only when the dialog leaves one in catchRule.
			if(fm.catchRule!=null)
			{
				catchRules.Add(fm.catchRule);
				LoadCatchRulesToList();
			}
			fm.Dispose();
		}

		/// <summary>
		/// 删除选中的规则
		/// </summary>
		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			// 从后往前删除，使前面的行号与catchRules的位置保持一致
			for(int i=rules.SelectedIndices.Count-1;i>=0;i--)
				catchRules.RemoveAt(rules.SelectedIndices[i]);
			// After removal the list is rebuilt, so row indices line up with catchRules again; for
			// example, with rows 1 and 3 of five selected, row 3 is removed first, then row 1.
			LoadCatchRulesToList();
		}

		/// <summary>
		/// Both panels sit at the same spot in pageGroup; index 0 (hand set) shows the start and
		/// end page boxes, index 1 (by rule) shows the four rule buttons.
		/// </summary>
		private void getPagesType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(getPagesType.SelectedIndex==0)
			{
				handSetPan.Visible=true; rulePan.Visible=false;
			}
			else
			{
				handSetPan.Visible=false; rulePan.Visible=true;
			}
		}

		private void contentHaveMorePages_CheckedChanged(object sender, System.EventArgs e)
		{
			if(this.contentHaveMorePages.Checked)
				this.cpGroup.Enabled=true;
			else
				this.cpGroup.Enabled=false;
		}

		private void isMorePages_CheckedChanged(object sender, System.EventArgs e)
		{
			if(this.isMorePages.Checked) 
				this.pageGroup.Enabled=true;
			else 
				this.pageGroup.Enabled=false;
		}

		/// <summary>
		/// Content paging is offered only for the second object type; for the first, both the
		/// checkbox and its group are disabled.
		/// </summary>
		private void objectType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(this.objectType.SelectedIndex==1)
			{
				this.contentHaveMorePages.Enabled=true;
				if(this.contentHaveMorePages.Checked)
					this.cpGroup.Enabled=true;
				else
					this.cpGroup.Enabled=false;
			}
			else
			{
				this.cpGroup.Enabled=false;
				this.contentHaveMorePages.Enabled=false;
			}
		}

		/// <summary>
		/// 检查输入，全部正确时返回null
		/// </summary>
		private string CheckInput()
		{
			// Starts as null, and += on a null string behaves like concatenation with "", so the
			// method returns null only when every check passes, otherwise all failing messages
			// joined.
			string mess=null;
			if(this.catchTaskName.Text.Trim().Equals(""))
				mess+="    任务名称不能为空；\n";
			if(this.catchUrl.Text.Trim().Equals(""))
				mess+="    对象网站不能为空；\n";
			// The loop parameter is optional; when one is given it is checked against the URL with
			// UrlQuery.IsRightQuery.
			if(this.cycQuery.Text.Trim()!="" 
				&& !UrlQuery.IsRightQuery(this.catchUrl.Text.Trim(),this.cycQuery.Text.Trim()))
				mess+="    循环参数设置不正确，请参照对象网址进行设置；\n";
			if(!Public.IsInt(this.threads.Text))
				mess+="    线程数只能输入正整数！\n";
			// Start and end pages are used, and checked, only for hand-set paging.
			if(this.isMorePages.Checked&&this.getPagesType.SelectedIndex==0
				&&(!Public.IsInt(this.startPage.Text)||!Public.IsInt(this.endPage.Text)))
				mess+="    起始和结束页数只能输入正整数；\n";
			return mess;
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			string mess=CheckInput();
			if(mess!=null)
				MessageBox.Show("因输入问题操作不能继续，请参照以下提示重新输入：\n\n"+mess);
			else
			{
				// Editing an existing task changes that same object in place.
				if(catchTask==null)
					catchTask=new Set();
                catchTask.catchTaskName=this.catchTaskName.Text.Trim();
                catchTask.catchUrl=this.catchUrl.Text.Trim();
                catchTask.cycQuerystring=this.cycQuery.Text.Trim();
                catchTask.isSave=this.saveToDisk.Checked;
                // int.Parse depends on the text having passed Public.IsInt in CheckInput.
                catchTask.threads=int.Parse(this.threads.Text);
				if(this.objectType.SelectedIndex==0)
					catchTask.catchObjectType=CatchObjectType.List;
				else
					catchTask.catchObjectType=CatchObjectType.Content;

                catchTask.isMorePages=this.isMorePages.Checked;
				// When paging is off, morePages is left unchanged and only the isMorePages flag
				// records the choice.
				if(this.isMorePages.Checked)
				{
					// An existing MorePages object is reused; the rules were loaded into this form,
					// so a rule cleared here is cleared in it too.
					if(catchTask.morePages==null)catchTask.morePages=new MorePages();
					if(this.getPagesType.SelectedIndex==0)
					{
						catchTask.morePages.getMorePagesType=GetMorePagesType.HandSet;
						// Hand-set mode stores the end page as MaxPages and the start page as
						// MinPages, and leaves any rules already in morePages untouched.
						catchTask.morePages.MaxPages=int.Parse(this.endPage.Text);
						catchTask.morePages.MinPages=int.Parse(this.startPage.Text);
					}
					else
					{
						catchTask.morePages.getMorePagesType=GetMorePagesType.Rule;
						// All four rules are assigned even when null, so a rule cleared in the
						// dialog is removed from the task.
						catchTask.morePages.pagesCountRule=pagesCountRule;
						catchTask.morePages.recordCountRule=recordsetCountRule;
						catchTask.morePages.pageSizeRule=pagesizeRule;
						catchTask.morePages.nextPageRule=nextPageRule;
					}
				}
				// Content-paging settings are written only for the content object type; for a list
				// task the existing values stay.
				if(this.objectType.SelectedIndex==1)
				{
					catchTask.contentIsMorePages=this.contentHaveMorePages.Checked;
					if(this.contentHaveMorePages.Checked)
					{
						catchTask.uniteMorePagesContent=this.convertContentMorePagesContent.Checked;
						catchTask.uniteMorePagesContentKey=this.contentMorePagesConvertColumn.Text.Trim();
						// A new MorePages is built on every save, so only the two content rules
						// set in this dialog survive.
						catchTask.contentMorePages=new MorePages();
						if(c_NextPageRule!=null)
							catchTask.contentMorePages.nextPageRule=c_NextPageRule;
						if(c_PagesCountRule!=null)
							catchTask.contentMorePages.pagesCountRule=c_PagesCountRule;
					}
				}
				catchTask.catchRules=GetCatchRules();
				// Null when the box holds no non-blank names.
				catchTask.catchColumns=GetCatchColumns();
				// This overwrites the value GetCatchRules() stored just above, so the saved rule
				// list is always this form's catchRules list, the copy that LoadCatchTask made of
				// the task's list.
				catchTask.catchRules=this.catchRules;
                this.Close();
			}
		}

		private ArrayList GetCatchRules()
		{
			return null;
		}
		/// <summary>
		/// 获取存储于字段列表
		/// </summary>
		/// <returns></returns>
		private ArrayList GetCatchColumns()
		{
			// Pieces are kept untrimmed: " title, ,date " gives [" title","date "], and ",," gives
			// null.
			if(!this.catchColumns.Text.Trim().Equals(""))
			{
				ArrayList headerRow=new ArrayList();
				//获取所有匹配项
				string[] strcol = catchColumns.Text.Split(",".ToCharArray());
				foreach (string Column in strcol ) 
				{
					if(!Column.Trim().Equals("")) headerRow.Add(Column);
				}
				if(headerRow.Count==0)return null;
				else return headerRow;
			}
			else
				return null;
		}
		//设置抓取规则
		private void button4_Click(object sender, System.EventArgs e)
		{
			// Each of the six buttons passes a key that must match one case label in SetPagesRule
			// exactly.
			SetPagesRule("NextPage");
		}
		//设置抓取规则
		private void button5_Click(object sender, System.EventArgs e)
		{
			SetPagesRule("PagesCount");
		}
		//设置抓取规则
		private void button6_Click(object sender, System.EventArgs e)
		{
			SetPagesRule("RecordsCount");
		}
		//设置抓取规则
		private void button7_Click(object sender, System.EventArgs e)
		{
			SetPagesRule("PageSize");
		}
		//设置抓取规则
		private void button8_Click(object sender, System.EventArgs e)
		{
			SetPagesRule("C_NextPage");
		}
		//设置抓取规则
		private void button9_Click(object sender, System.EventArgs e)
		{
			SetPagesRule("C_PageCount");
		}
		/// <summary>
		/// 设置分页规则
		/// </summary>
		/// <param name="prType"></param>
		private void SetPagesRule(string prType)
		{
			EditCatchRule fm=new EditCatchRule();
			// The column picker is disabled for all six paging rules.
			fm.saveToColumn.Enabled=false;
			// Each case follows the same pattern: preload the current rule, or a default name when
			// there is none, show the dialog, then take back whatever fm.catchRule holds. A null
			// result clears the rule and hides its tick label. An unknown key shows no dialog.
			switch(prType)
			{
				case "NextPage":	//URL下一页规则
					if(nextPageRule!=null) fm.catchRule=nextPageRule;
					else fm.ruleName.Text="下一页";
					fm.ShowDialog();
					nextPageRule=fm.catchRule;
					if(nextPageRule!=null) this.a_NextPage.Visible=true;else this.a_NextPage.Visible=false;
					break;
				case "PagesCount":	//总页数规则
					if(pagesCountRule!=null) fm.catchRule=pagesCountRule;
					else fm.ruleName.Text="总页数";
					fm.ShowDialog();
					pagesCountRule=fm.catchRule;
					if(pagesCountRule!=null) this.a_PagesCount.Visible=true;else this.a_PagesCount.Visible=false;
					break;
				case "RecordsCount"://记录总数规则
					if(recordsetCountRule!=null) fm.catchRule=recordsetCountRule;
					else fm.ruleName.Text="总记录数";
					fm.ShowDialog();
					recordsetCountRule=fm.catchRule;
					if(recordsetCountRule!=null) this.a_RecordsCount.Visible=true;else this.a_RecordsCount.Visible=false;
					break;
				case "PageSize"://每页记录数规则
					if(pagesizeRule!=null) fm.catchRule=pagesizeRule;
					else fm.ruleName.Text="每页记录数";
					fm.ShowDialog();
					pagesizeRule=fm.catchRule;
					if(pagesizeRule!=null) this.a_Pagesize.Visible=true;else this.a_Pagesize.Visible=false;
					break;
				case "C_NextPage"://内容下一页规则
					if(c_NextPageRule!=null) fm.catchRule=c_NextPageRule;
					else fm.ruleName.Text="下一页内容";
					fm.ShowDialog();
					c_NextPageRule=fm.catchRule;
					if(c_NextPageRule!=null) this.ca_NextPage.Visible=true;else this.ca_NextPage.Visible=false;
					break;
				case "C_PageCount"://内容总页数规则
					if(c_PagesCountRule!=null) fm.catchRule=c_PagesCountRule;
					else fm.ruleName.Text="内容总页数";
					fm.ShowDialog();
					c_PagesCountRule=fm.catchRule;
					if(c_PagesCountRule!=null) this.ca_PagesCount.Visible=true;else this.ca_PagesCount.Visible=false;
					break;
			}
			fm.Dispose();
		}

		private void rules_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}

		private void rules_DoubleClick(object sender, System.EventArgs e)
		{
			// Only the first selected row is edited.
			if(rules.SelectedItems.Count>0)
			{
				EditCatchRule fm=new EditCatchRule();
				// The row index is used as the catchRules index, which holds because
				// LoadCatchRulesToList adds rows in list order.
				fm.catchRule=(CatchRule)catchRules[rules.SelectedItems[0].Index];
				string[] catchcolumns=this.catchColumns.Text.Split(",".ToCharArray());
				if(catchcolumns!=null)
				{
					if(fm.saveToColumn.Items.Count>0)fm.saveToColumn.Items.Clear();
					for(int i=0;i<catchcolumns.Length;i++)
						fm.saveToColumn.Items.Add(catchcolumns[i]);
				}
				// Called after catchRule and the column choices have been set on the dialog.
				fm.LoadCatchRuleInfo();
				fm.ShowDialog();
				// A null result leaves the stored rule in place, unlike SetPagesRule, where null
				// clears the rule.
				if(fm.catchRule!=null)
				{
					catchRules[rules.SelectedItems[0].Index]=fm.catchRule;
					LoadCatchRulesToList();
				}
				fm.Dispose();
			}
		}
		#endregion
	}
}
