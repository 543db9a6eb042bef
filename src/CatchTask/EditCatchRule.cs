/*
 * A dialog that edits one extraction rule. The caller puts an existing rule in catchRule and fills
 * the items of saveToColumn, which this form never fills. On load, the rule's values are copied
 * into the controls. Saving replaces catchRule with a new object built from the inputs, and the
 * caller reads it after the dialog closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace WELVINEX.WebCatcher.CatchTask
{
	/// <summary>
	/// 新建或修改提取规则
	/// </summary>
	public class EditCatchRule : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		public System.Windows.Forms.TextBox ruleName;
		public System.Windows.Forms.ComboBox saveToColumn;
		private System.Windows.Forms.TextBox regex;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// 编辑的规则，新建时为null，保存后才生成
		/// </summary>
		public CatchRule catchRule = null;

		public EditCatchRule()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 把规则的信息加载到界面
		/// </summary>
		public void LoadCatchRuleInfo()
		{
			if(catchRule!=null)
			{
				this.ruleName.Text=catchRule.ruleName;
				this.regex.Text=catchRule.regex;
				// Selects the rule's column among the items the caller has added.
				Public.SetComboBoxDefaultValue(this.saveToColumn,catchRule.saveToColumn);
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
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.ruleName = new System.Windows.Forms.TextBox();
			this.saveToColumn = new System.Windows.Forms.ComboBox();
			this.regex = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 20);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(64, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "规则名称";
			// 
			// ruleName
			// 
			this.ruleName.Location = new System.Drawing.Point(80, 16);
			this.ruleName.Name = "ruleName";
			this.ruleName.Size = new System.Drawing.Size(272, 21);
			this.ruleName.TabIndex = 1;
			this.ruleName.Text = "";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 48);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(64, 16);
			this.label2.TabIndex = 2;
			this.label2.Text = "保存到字段";
			// 
			// saveToColumn
			// 
			this.saveToColumn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.saveToColumn.Location = new System.Drawing.Point(80, 44);
			this.saveToColumn.Name = "saveToColumn";
			this.saveToColumn.Size = new System.Drawing.Size(160, 20);
			this.saveToColumn.TabIndex = 3;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(16, 76);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(336, 16);
			this.label3.TabIndex = 4;
			this.label3.Text = "正则表达式（有分组时提取第一个分组）";
			// 
			// regex
			// 
			this.regex.Location = new System.Drawing.Point(16, 96);
			this.regex.Multiline = true;
			this.regex.Name = "regex";
			this.regex.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.regex.Size = new System.Drawing.Size(336, 80);
			this.regex.TabIndex = 5;
			this.regex.Text = "";
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(208, 184);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(80, 23);
			this.button1.TabIndex = 6;
			this.button1.Text = "保存规则";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(288, 184);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(64, 23);
			this.button2.TabIndex = 7;
			this.button2.Text = "关 闭";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// EditCatchRule
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(368, 216);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.button2,
																		  this.button1,
																		  this.regex,
																		  this.label3,
																		  this.saveToColumn,
																		  this.label2,
																		  this.ruleName,
																		  this.label1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EditCatchRule";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "编辑提取规则";
			this.Load += new System.EventHandler(this.EditCatchRule_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// 打开时显示传入的规则
		/// </summary>
		private void EditCatchRule_Load(object sender, System.EventArgs e)
		{
			LoadCatchRuleInfo();
		}

		/// <summary>
		/// 检查输入，全部正确时返回null
		/// </summary>
		private string CheckInput()
		{
			// mess starts as null and each failed check appends a line. Appending to null yields
			// just the text, so null is returned only when every check passes.
			string mess=null;
			if(this.ruleName.Text.Trim().Equals(""))
				mess+="    规则名称不能为空；\n";
			// The column check is skipped while the list is disabled.
			if(this.saveToColumn.Enabled&&this.saveToColumn.Text.Equals(""))
				mess+="    请选择保存到的字段；\n";
			if(this.regex.Text.Trim().Equals(""))
				mess+="    正则表达式不能为空；\n";
			return mess;
		}

		/// <summary>
		/// 保存规则
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			string mess=CheckInput();
			if(mess!=null)
				MessageBox.Show("因输入问题操作不能继续，请参照以下提示重新输入：\n\n"+mess);
			else
			{
				// 保存为新的规则，传入的规则在抓取任务保存之前不变
				catchRule=new CatchRule();
				catchRule.ruleName=this.ruleName.Text.Trim();
				catchRule.saveToColumn=this.saveToColumn.Text;
				// The expression is stored untrimmed, although emptiness is checked on the trimmed
				// text.
				catchRule.regex=this.regex.Text;
				this.Close();
			}
		}

		private void button2_Click(object sender, System.EventArgs e)
		{
			// Closing without saving leaves catchRule as it was passed in.
			this.Close();
		}
	}
}
