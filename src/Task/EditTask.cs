/*
 * A dialog that names a task. The caller may put an existing Set in task, and saving either
 * renames that object in place or creates a new one, which the caller reads after the dialog
 * closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace WELVINEX.WebCatcher.Task
{
	/// <summary>
	/// 新建或修改任务
	/// </summary>
	public class EditTask : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox taskName;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// 编辑的任务，新建时为null，保存后才生成
		/// </summary>
		public Set task = null;

		public EditTask()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 把任务的信息加载到界面
		/// </summary>
		public void LoadTaskData()
		{
			// Nothing in this form calls this method, so the caller must set task and call it
			// before showing the dialog if the current name should appear.
			if(task!=null)
				this.taskName.Text=task.taskName;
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
			this.taskName = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 20);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(56, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "任务名称";
			// 
			// taskName
			// 
			this.taskName.Location = new System.Drawing.Point(72, 16);
			this.taskName.Name = "taskName";
			this.taskName.Size = new System.Drawing.Size(208, 21);
			this.taskName.TabIndex = 1;
			this.taskName.Text = "";
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(136, 52);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(80, 23);
			this.button1.TabIndex = 2;
			this.button1.Text = "保存任务";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(216, 52);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(64, 23);
			this.button2.TabIndex = 3;
			this.button2.Text = "关 闭";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// EditTask
			// 
			this.AcceptButton = this.button1;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(296, 87);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.button2,
																		  this.button1,
																		  this.taskName,
																		  this.label1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EditTask";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "编辑任务";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// 检查输入，全部正确时返回null
		/// </summary>
		private string CheckInput()
		{
			if(this.taskName.Text.Trim().Equals(""))
				return "    任务名称不能为空；\n";
			return null;
		}

		/// <summary>
		/// 保存任务
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			string mess=CheckInput();
			if(mess!=null)
				MessageBox.Show("因输入问题操作不能继续，请参照以下提示重新输入：\n\n"+mess);
			else
			{
				// An existing task is renamed in place, so the caller's object changes as soon as
				// Save is clicked.
				if(task==null)
					task=new Set();
				task.taskName=this.taskName.Text.Trim();
				this.Close();
			}
		}

		private void button2_Click(object sender, System.EventArgs e)
		{
			// Closing leaves task as passed in, which is null for a new task.
			this.Close();
		}
	}
}
