/*
 * Shows the program title and its product version in a fixed dialog whose only action is to close
 * it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace WELVINEX.WebCatcher
{
	/// <summary>
	/// 关于软件
	/// </summary>
	public class AboutSoft : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label version;
		private System.Windows.Forms.Button button1;
		private System.ComponentModel.Container components = null;

		public AboutSoft()
		{
			InitializeComponent();
			// This is set after InitializeComponent because the designer code leaves the version
			// label empty. The number comes from Application.ProductVersion.
			this.version.Text="版本："+Application.ProductVersion;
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
			this.label1 = new System.Windows.Forms.Label();
			this.version = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold);
			this.label1.ForeColor = System.Drawing.Color.DarkSlateGray;
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(240, 24);
			this.label1.TabIndex = 0;
			this.label1.Text = "WebCatcher 网页数据抓取";
			// 
			// version
			// 
			this.version.Location = new System.Drawing.Point(16, 48);
			this.version.Name = "version";
			this.version.Size = new System.Drawing.Size(240, 16);
			this.version.TabIndex = 1;
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(192, 76);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(64, 23);
			this.button1.TabIndex = 2;
			this.button1.Text = "关 闭";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// AboutSoft
			// 
			this.AcceptButton = this.button1;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(272, 110);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.button1,
																		  this.version,
																		  this.label1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutSoft";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "关于软件";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Enter also triggers this handler, because button1 is the form's AcceptButton.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
