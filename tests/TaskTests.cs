/*
 * Tests of the task editing forms and the main form's task storage. A task built through the edit
 * forms is saved, read back by a new MainForm and deserialized to check its catch task and rules.
 * The edit forms' input checks, exiting and the about box are also covered.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Windows.Forms;
using WELVINEX.WebCatcher.CatchTask;
using EditTask = WELVINEX.WebCatcher.Task.EditTask;
using TaskSet = WELVINEX.WebCatcher.Task.Set;
using Xunit;

namespace WELVINEX.WebCatcher.Tests
{
	public class TaskTests
	{
		[Fact]
		public void ANewTaskWithACatchTaskAndItsRulesComesBackAfterARestart()
		{
			// The data file sits in a subfolder that does not exist yet, and the second MainForm
			// reads the task back from it.
			Public.TaskDataXmlFile = Path.Combine(UI.NewFolder(), "Catch_Data", "Catch.TaskData");
			EditTask editTask = new EditTask();
			UI.Type(editTask, "taskName", "新闻");
			UI.Click(editTask, "button1_Click");

			EditCatchTask editCatchTask = new EditCatchTask(null);
			UI.Type(editCatchTask, "catchTaskName", "列表");
			UI.Type(editCatchTask, "catchUrl", "http://127.0.0.1/list.asp?page=1");
			UI.Type(editCatchTask, "cycQuery", "page");
			// Columns are typed comma-separated and come back as 标题 then 链接.
			UI.Type(editCatchTask, "catchColumns", "标题,链接");
			foreach (string column in new[] { "标题", "链接" })
			{
				EditCatchRule editRule = new EditCatchRule();
				editRule.saveToColumn.Items.AddRange(new object[] { "标题", "链接" });
				editRule.ruleName.Text = column;
				editRule.saveToColumn.Text = column;
				UI.Type(editRule, "regex", "<a>(.*?)</a>");
				UI.Click(editRule, "button1_Click");
				// Each finished rule is added to the form's private list by hand, and
				// LoadCatchRulesToList then shows the rules in the list.
				UI.Get<ArrayList>(editCatchTask, "catchRules").Add(editRule.catchRule);
			}
			UI.Call(editCatchTask, "LoadCatchRulesToList");
			ListView rules = UI.Get<ListView>(editCatchTask, "rules");
			editCatchTask.Show();
			UI.Get<TabControl>(editCatchTask, "tabControl1").SelectedIndex = 1;
			rules.Items[0].Selected = true;
			// With the form shown and the rules tab selected, the first rule is selected and
			// removed, leaving only the rule for 链接.
			UI.Click(editCatchTask, "menuItem3_Click");
			Assert.Equal("链接", rules.Items[0].Text);
			// Confirming builds catchTask from the inputs, and ID 1 is then set by hand.
			UI.Click(editCatchTask, "button1_Click");
			editCatchTask.catchTask.catchTaskID = 1;
			editTask.task.catchTask.Add(editCatchTask.catchTask);

			MainForm form = new MainForm();
			DataTable table = UI.Get<DataTable>(form, "taskTable");
			UI.Call(form, "AddTask", TaskSet.Serialize(table.NewRow(), editTask.task));
			UI.Call(form, "SaveTaskToXml");
			form.Dispose();

			form = new MainForm();
			// The new form loads the saved file by itself, and the catch task appears two levels
			// below the task node.
			TreeNode root = UI.Get<TreeView>(form, "treeView").Nodes[0];
			Assert.Equal("新闻", root.Text);
			Assert.Equal("列表", root.Nodes[0].Nodes[0].Text);
			// Column 0 of the row holds the bytes written by Task.Set.Serialize.
			TaskSet task = TaskSet.DeSerialize((byte[])UI.Get<DataTable>(form, "taskTable").Rows[0][0]);
			Set catchTask = (Set)task.catchTask[0];
			Assert.Equal(new object[] { "标题", "链接" }, catchTask.catchColumns.ToArray());
			Assert.Single(catchTask.catchRules);
			Assert.Equal("链接", ((CatchRule)catchTask.catchRules[0]).saveToColumn);
			Assert.Equal("<a>(.*?)</a>", ((CatchRule)catchTask.catchRules[0]).regex);
			form.Dispose();
		}

		[Fact]
		public void EditingShowsWhatWasHandedInAndSaveKeepsTheChangeWhileEmptyNamesAreRefused()
		{
			EditTask editTask = new EditTask();
			// With no name entered the check returns a message, and task stays null until it is
			// assigned.
			Assert.NotNull(UI.Call(editTask, "CheckInput"));
			Assert.Null(editTask.task);
			editTask.task = new TaskSet();
			editTask.task.taskName = "旧";
			editTask.LoadTaskData();
			Assert.Equal("旧", UI.Get<TextBox>(editTask, "taskName").Text);
			UI.Type(editTask, "taskName", "新");
			// Confirming writes the new name into the existing task object.
			UI.Click(editTask, "button1_Click");
			Assert.Equal("新", editTask.task.taskName);

			CatchRule rule = UI.Rule("链接", "href=(.*)");
			EditCatchRule editRule = new EditCatchRule();
			editRule.saveToColumn.Items.AddRange(new object[] { "标题", "链接" });
			editRule.catchRule = rule;
			editRule.LoadCatchRuleInfo();
			Assert.Equal("链接", editRule.saveToColumn.Text);
			Assert.Equal("href=(.*)", UI.Get<TextBox>(editRule, "regex").Text);
			UI.Type(editRule, "regex", "");
			Assert.Contains("正则表达式不能为空", (string)UI.Call(editRule, "CheckInput"));
			editRule.saveToColumn.Enabled = false;
			editRule.saveToColumn.SelectedIndex = -1;
			UI.Type(editRule, "regex", "下一页");
			// With the column list disabled and nothing selected, a non-empty regex is enough, as
			// for a rule that saves to no column.
			Assert.Null(UI.Call(editRule, "CheckInput"));
		}

		[Fact]
		public void CatchTaskChecksRefuseBadInputButNotUnusedPageNumbers()
		{
			EditCatchTask empty = new EditCatchTask(null);
			UI.Type(empty, "catchUrl", "http://127.0.0.1/a.asp?p=1");
			UI.Type(empty, "cycQuery", "q");
			UI.Type(empty, "threads", "0");
			UI.Type(empty, "startPage", "0");
			// All problems come back in one string, one per line. The URL is filled in, so its
			// message is absent, and q is not a parameter of that URL.
			string mess = (string)UI.Call(empty, "CheckInput");
			Assert.Contains("任务名称不能为空", mess);
			Assert.Contains("循环参数设置不正确", mess);
			Assert.Contains("线程数只能输入正整数！\n", mess);
			Assert.Contains("起始和结束页数只能输入正整数", mess);
			Assert.DoesNotContain("对象网站不能为空", mess);

			Set noPaging = UI.CatchTask("http://127.0.0.1/a", CatchObjectType.List);
			Assert.Null(UI.Call(new EditCatchTask(noPaging), "CheckInput"));
			noPaging.isMorePages = true;
			noPaging.morePages = new MorePages();
			noPaging.morePages.getMorePagesType = GetMorePagesType.Rule;
			// Start and end pages are checked only for hand-set paging: rule paging passes with a
			// fresh MorePages, while hand-set paging does not.
			Assert.Null(UI.Call(new EditCatchTask(noPaging), "CheckInput"));
			noPaging.morePages.getMorePagesType = GetMorePagesType.HandSet;
			Assert.NotNull(UI.Call(new EditCatchTask(noPaging), "CheckInput"));
		}

		[Fact]
		public void ExitWithoutChangesClosesTheWindowOnce()
		{
			Public.TaskDataXmlFile = Path.Combine(UI.NewFolder(), "Catch.TaskData");
			MainForm form = new MainForm();
			int closing = 0;
			form.Closing += delegate { closing++; };
			form.Show();
			UI.Click(form, "menuItem17_Click");
			Assert.True(form.IsDisposed);
			// Exiting with nothing changed disposes the form and raises Closing exactly once.
			Assert.Equal(1, closing);
		}

		[Fact]
		public void AboutShowsTheVersion()
		{
			AboutSoft about = new AboutSoft();
			Assert.Contains(Application.ProductVersion, UI.Get<Label>(about, "version").Text);
		}
	}
}
