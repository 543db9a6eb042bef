/*
 * A dialog that keeps a list of proxy servers. It loads the saved list from an XML file when
 * constructed. The user can add validated entries, remove selected ones and test every entry, and
 * the list is written back only when Save is clicked. Each row holds host, port, type and a status
 * text in that order, and the add, check and save handlers rely on those column positions.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace WELVINEX.WebCatcher
{
	/// <summary>
	/// IP代理设置
	/// </summary>
	public class ProxyManage : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView proxys;
		private System.Windows.Forms.ColumnHeader cl_Host;
		private System.Windows.Forms.ColumnHeader cl_Port;
		private System.Windows.Forms.ColumnHeader cl_Type;
		private System.Windows.Forms.ColumnHeader cl_Stat;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox host;
		private System.Windows.Forms.TextBox port;
		private System.Windows.Forms.ComboBox proxyType;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.Button button4;
		private System.Windows.Forms.Button button5;
		private System.ComponentModel.Container components = null;

		public ProxyManage()
		{
			InitializeComponent();
			// Selects HTTP, the first entry, so new rows get a type without the user choosing one.
			proxyType.SelectedIndex=0;
			//读取已保存的代理
			DataTable table=Public.ReadDataTaBleFromXML(Public.ProxyDataXmlFile);
			// When no table is returned, the list starts empty.
			if(table!=null)
				Public.FillDataFromDataTableToListView(table,proxys);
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
			this.proxys = new System.Windows.Forms.ListView();
			this.cl_Host = new System.Windows.Forms.ColumnHeader();
			this.cl_Port = new System.Windows.Forms.ColumnHeader();
			this.cl_Type = new System.Windows.Forms.ColumnHeader();
			this.cl_Stat = new System.Windows.Forms.ColumnHeader();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.host = new System.Windows.Forms.TextBox();
			this.port = new System.Windows.Forms.TextBox();
			this.proxyType = new System.Windows.Forms.ComboBox();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.button4 = new System.Windows.Forms.Button();
			this.button5 = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// proxys
			// 
			this.proxys.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					 this.cl_Host,
																					 this.cl_Port,
																					 this.cl_Type,
																					 this.cl_Stat});
			this.proxys.FullRowSelect = true;
			this.proxys.GridLines = true;
			this.proxys.Location = new System.Drawing.Point(8, 8);
			this.proxys.Name = "proxys";
			this.proxys.Size = new System.Drawing.Size(384, 200);
			this.proxys.TabIndex = 0;
			this.proxys.View = System.Windows.Forms.View.Details;
			// 
			// cl_Host
			// 
			this.cl_Host.Text = "地址";
			this.cl_Host.Width = 130;
			// 
			// cl_Port
			// 
			this.cl_Port.Text = "端口";
			this.cl_Port.Width = 70;
			// 
			// cl_Type
			// 
			this.cl_Type.Text = "类型";
			this.cl_Type.Width = 70;
			// 
			// cl_Stat
			// 
			this.cl_Stat.Text = "状态";
			this.cl_Stat.Width = 90;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.button1,
																					this.proxyType,
																					this.label3,
																					this.port,
																					this.label2,
																					this.host,
																					this.label1});
			this.groupBox1.Location = new System.Drawing.Point(8, 216);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(384, 48);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "添加代理";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 22);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(32, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "地址";
			// 
			// host
			// 
			this.host.Location = new System.Drawing.Point(40, 18);
			this.host.Name = "host";
			this.host.Size = new System.Drawing.Size(104, 21);
			this.host.TabIndex = 1;
			this.host.Text = "";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(152, 22);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(32, 16);
			this.label2.TabIndex = 2;
			this.label2.Text = "端口";
			// 
			// port
			// 
			this.port.Location = new System.Drawing.Point(184, 18);
			this.port.Name = "port";
			this.port.Size = new System.Drawing.Size(48, 21);
			this.port.TabIndex = 3;
			this.port.Text = "80";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(240, 22);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(32, 16);
			this.label3.TabIndex = 4;
			this.label3.Text = "类型";
			// 
			// proxyType
			// 
			this.proxyType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.proxyType.Items.AddRange(new object[] {
															"HTTP",
															"HTTPS"});
			this.proxyType.Location = new System.Drawing.Point(272, 18);
			this.proxyType.Name = "proxyType";
			this.proxyType.Size = new System.Drawing.Size(56, 20);
			this.proxyType.TabIndex = 5;
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(332, 17);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(44, 23);
			this.button1.TabIndex = 6;
			this.button1.Text = "添加";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(8, 272);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(64, 23);
			this.button2.TabIndex = 2;
			this.button2.Text = "删除选中";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// button3
			// 
			this.button3.Location = new System.Drawing.Point(80, 272);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(64, 23);
			this.button3.TabIndex = 3;
			this.button3.Text = "检测代理";
			this.button3.Click += new System.EventHandler(this.button3_Click);
			// 
			// button4
			// 
			this.button4.Location = new System.Drawing.Point(256, 272);
			this.button4.Name = "button4";
			this.button4.Size = new System.Drawing.Size(64, 23);
			this.button4.TabIndex = 4;
			this.button4.Text = "保 存";
			this.button4.Click += new System.EventHandler(this.button4_Click);
			// 
			// button5
			// 
			this.button5.Location = new System.Drawing.Point(328, 272);
			this.button5.Name = "button5";
			this.button5.Size = new System.Drawing.Size(64, 23);
			this.button5.TabIndex = 5;
			this.button5.Text = "关 闭";
			this.button5.Click += new System.EventHandler(this.button5_Click);
			// 
			// ProxyManage
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(400, 304);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.button5,
																		  this.button4,
																		  this.button3,
																		  this.button2,
																		  this.groupBox1,
																		  this.proxys});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProxyManage";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "代理设置";
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// 检查要添加的代理，全部正确时返回null
		/// </summary>
		private string CheckInput()
		{
			string mess=null;
			if(!Public.IsIPAddress(this.host.Text.Trim()))
				mess+="    代理地址必须是IP地址；\n";
			if(!Public.IsInternetPort(this.port.Text.Trim()))
				mess+="    端口只能是1到65535之间的整数；\n";
			// Duplicates are judged by host alone (column 0), so the same IP cannot be added again
			// even with another port.
			if(Public.IsRe(this.host.Text.Trim(),0,this.proxys))
				mess+="    该代理地址已经存在；\n";
			return mess;
		}

		/// <summary>
		/// 添加代理
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			string mess=CheckInput();
			if(mess!=null)
				MessageBox.Show("因输入问题操作不能继续，请参照以下提示重新输入：\n\n"+mess);
			else
			{
				// The cell order follows the columns, and every new row starts as unchecked. The
				// port box keeps its value for the next entry.
				this.proxys.Items.Add(new ListViewItem(new string[]{this.host.Text.Trim(),this.port.Text.Trim(),this.proxyType.Text,"未检测"}));
				this.host.Text="";
			}
		}

		/// <summary>
		/// 删除选中的代理
		/// </summary>
		private void button2_Click(object sender, System.EventArgs e)
		{
			// The loop walks backward so that removing an item does not shift the selected entries
			// still to be visited.
			for(int i=this.proxys.SelectedItems.Count-1;i>=0;i--)
				this.proxys.Items.Remove(this.proxys.SelectedItems[i]);
		}

		/// <summary>
		/// 检测所有代理是否可用
		/// </summary>
		private void button3_Click(object sender, System.EventArgs e)
		{
			this.Cursor=Cursors.WaitCursor;
			foreach(ListViewItem item in this.proxys.Items)
			{
				item.SubItems[3].Text="检测中";
				// The list is repainted before the check, which blocks the UI thread, so the
				// in-progress status is visible.
				this.proxys.Update();
				if(Public.CheckProxy(item.SubItems[0].Text,item.SubItems[1].Text,item.SubItems[2].Text))
					item.SubItems[3].Text="可用";
				else
					item.SubItems[3].Text="不可用";
			}
			this.Cursor=Cursors.Default;
		}

		/// <summary>
		/// 保存代理列表
		/// </summary>
		private void button4_Click(object sender, System.EventArgs e)
		{
			// Edits reach the file only here; closing without saving discards them.
			Public.SaveDataTableToXML(Public.GetDataFromListViewToDataTable(CreateTable.Proxy(),this.proxys),Public.ProxyDataXmlFile);
		}

		private void button5_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
