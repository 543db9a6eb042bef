/*
 * Tests of running catch tasks against the local Site. The first test covers the main form's run:
 * task tree order, result list, status bar and XML export. The others drive Catcher through Run
 * and cover hand-set and rule paging, threads, list and content rules, failed pages and stopping.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Windows.Forms;
using WELVINEX.WebCatcher.CatchTask;
using Xunit;

namespace WELVINEX.WebCatcher.Tests
{
	public class RunTests
	{
		[Fact]
		public void RunningATaskListsEachPageAndItsResultsInTreeOrderThenExports()
		{
			// The task data file is pointed at an empty temporary folder before the form is
			// created.
			Public.TaskDataXmlFile = Path.Combine(UI.NewFolder(), "Catch.TaskData");
			using (Site site = new Site())
			{
				site.Pages["/a.html"] = "<i>苹果</i><i>梨</i>";
				site.Pages["/b.html"] = "<i>桃</i><s>3元</s>";
				Task.Set task = new Task.Set();
				task.taskName = "水果";
				Set b = UI.CatchTask(site.Root + "b.html", CatchObjectType.List, UI.Rule("名称", "<i>(.*?)</i>"), UI.Rule("价格", "<s>(.*?)</s>"));
				b.catchTaskID = 2; b.parentTask = 1;
				Set orphan = UI.CatchTask(site.Root + "c.html", CatchObjectType.List);
				orphan.catchTaskID = 3; orphan.parentTask = 9;
				Set a = UI.CatchTask(site.Root + "a.html", CatchObjectType.List, UI.Rule("名称", "<i>(.*?)</i>"));
				a.catchTaskID = 1;
				// The catch tasks are added out of order: b is a child of a, and orphan names a
				// parent 9 that does not exist. The run is expected to fetch a, then b, and never
				// orphan.
				task.catchTask.AddRange(new object[] { b, orphan, a });

				MainForm form = new MainForm();
				form.Show();
				DataTable table = UI.Get<DataTable>(form, "taskTable");
				UI.Call(form, "AddTask", Task.Set.Serialize(table.NewRow(), task));
				UI.Call(form, "TaskToTreeView");
				UI.Set(form, "currentTask", task);
				UI.Click(form, "m_Run_Click");
				System.Threading.Thread runThread = UI.Get<System.Threading.Thread>(form, "runThread");
				// Messages are pumped until the run thread ends so the form's updates are
				// processed, then once more for anything still queued.
				while (runThread.IsAlive)
					Application.DoEvents();
				Application.DoEvents();

				ListView taskings = UI.Get<ListView>(form, "taskings");
				Assert.Equal(2, taskings.Items.Count);
				Assert.Equal(site.Root + "a.html", taskings.Items[0].SubItems[1].Text);
				Assert.Equal(site.Root + "b.html", taskings.Items[1].SubItems[1].Text);
				Assert.Equal("完成", taskings.Items[1].SubItems[2].Text);
				ListView results = UI.Get<ListView>(form, "results");
				// Columns are the union in first-seen order. Page a gives the rows 苹果 and 梨 with
				// an empty 价格, and b adds 桃 with 3元, three rows in all.
				Assert.Equal(new[] { "名称", "价格" }, new[] { results.Columns[0].Text, results.Columns[1].Text });
				Assert.Equal(3, results.Items.Count);
				Assert.Equal("桃", results.Items[2].SubItems[0].Text);
				Assert.Equal("3元", results.Items[2].SubItems[1].Text);
				Assert.Equal("", results.Items[0].SubItems[1].Text);
				Assert.Equal("已抓取到3条结果", UI.Get<StatusBarPanel>(form, "resultInfo").Text);
				Assert.Equal("抓取完成", UI.Get<StatusBarPanel>(form, "statInfo").Text);
				// isChange stays set while the results are not yet exported.
				Assert.True(UI.Get<bool>(form, "isChange"));

				//写不成的导出报错，结果仍算未导出
				Assert.ThrowsAny<Exception>(() => UI.Call(form, "SaveResultToXml", UI.NewFolder()));
				Assert.True(UI.Get<bool>(form, "isChange"));
				string file = Path.Combine(UI.NewFolder(), "result.xml");
				// A successful export keeps the row order and clears isChange.
				UI.Call(form, "SaveResultToXml", file);
				DataTable saved = Public.ReadDataTaBleFromXML(file);
				Assert.Equal(3, saved.Rows.Count);
				Assert.Equal("梨", saved.Rows[1]["名称"]);
				Assert.False(UI.Get<bool>(form, "isChange"));
				form.Dispose();
			}
		}

		[Fact]
		public void HandSetPagingRunsFromTheFirstToTheLastPageThroughTheCycleUrl()
		{
			using (Site site = new Site())
			{
				// The extra q=q=1 parameter checks that only the paging parameter's value is
				// replaced.
				for (int i = 1; i <= 3; i++)
					site.Pages["/list.asp?Page=" + i + "&q=q=1"] = "<b>" + i + "</b>";
				Set task = UI.CatchTask(site.Root + "list.asp?Page=1&q=q=1", CatchObjectType.List, UI.Rule("页", "<b>(.)</b>"));
				// The parameter is given as page while the URL has Page, so the test expects a
				// case-insensitive match. Pages run from MinPages 1 to MaxPages 3.
				task.cycQuerystring = "page";
				task.isMorePages = true;
				task.morePages = new MorePages();
				task.morePages.MinPages = 1;
				task.morePages.MaxPages = 3;
				Assert.Equal(new[] { "1", "2", "3" }, new Run(task).Column("页"));
			}
		}

		[Fact]
		public void RulePagingFollowsNextLinksOrReadsThePageCount()
		{
			using (Site site = new Site())
			{
				site.Pages["/p/1.html"] = "<b>1</b><a class=next href=\"2.html\">";
				site.Pages["/p/2.html"] = "<b>2</b><a class=next href=\"/p/3.html\">";
				// The next links are relative, root-relative, and back to page 1. Each is expected
				// to resolve against the current page, and page 1 is not fetched again.
				site.Pages["/p/3.html"] = "<b>3</b><a class=next href=\"1.html\">";
				Set next = UI.CatchTask(site.Root + "p/1.html", CatchObjectType.List, UI.Rule("页", "<b>(.)</b>"));
				next.isMorePages = true;
				next.morePages = new MorePages();
				next.morePages.getMorePagesType = GetMorePagesType.Rule;
				next.morePages.nextPageRule = UI.Rule("", "class=next href=\"(.*?)\"");
				Assert.Equal(new[] { "1", "2", "3" }, new Run(next).Column("页"));

				// Each page reads 3 pages, 7 records, 3 per page.
				for (int i = 1; i <= 3; i++)
					site.Pages["/n.asp?p=" + i] = "共3页，7条，每页3条<b>" + i + "</b>";
				Set count = UI.CatchTask(site.Root + "n.asp?p=1", CatchObjectType.List, UI.Rule("页", "<b>(.)</b>"));
				count.cycQuerystring = "p";
				count.isMorePages = true;
				count.morePages = new MorePages();
				count.morePages.getMorePagesType = GetMorePagesType.Rule;
				count.morePages.pagesCountRule = UI.Rule("", "共(\\d+)页");
				Assert.Equal(new[] { "1", "2", "3" }, new Run(count).Column("页"));

				count.morePages.pagesCountRule = null;
				// Without a page-count rule the count comes from records and page size: 7 records
				// at 3 per page round up to 3 pages, as pagesCount shows.
				count.morePages.recordCountRule = UI.Rule("", "(\\d+)条，");
				count.morePages.pageSizeRule = UI.Rule("", "每页(\\d+)条");
				Assert.Equal(new[] { "1", "2", "3" }, new Run(count).Column("页"));
				Assert.Equal(3, count.morePages.pagesCount);
			}
		}

		[Fact]
		public void ThreadsShareTheCatchTasksPages()
		{
			using (Site site = new Site())
			{
				// The delay keeps requests open long enough to overlap. A MaxBusy of exactly 2
				// shows that two threads fetched at once and no more.
				site.Delay = 300;
				for (int i = 1; i <= 4; i++)
					site.Pages["/t?p=" + i] = "<b>" + i + "</b>";
				Set task = UI.CatchTask(site.Root + "t?p=1", CatchObjectType.List, UI.Rule("页", "<b>(.)</b>"));
				task.cycQuerystring = "p";
				task.threads = 2;
				task.isMorePages = true;
				task.morePages = new MorePages();
				task.morePages.MinPages = 1;
				task.morePages.MaxPages = 4;
				Run run = new Run(task);
				Assert.Equal(4, run.Rows.Count);
				Assert.Equal(2, site.MaxBusy);
			}
		}

		[Fact]
		public void ListRulesMakeARowPerMatchAndContentRulesARowPerPage()
		{
			using (Site site = new Site())
			{
				site.Pages["/list"] = "<i>a</i><u>1</u><i>b</i><u>2</u>";
				// The second rule has no group, so its values are whole matches. The nth match of
				// each rule forms the nth row.
				Run list = new Run(UI.CatchTask(site.Root + "list", CatchObjectType.List, UI.Rule("名", "<i>(.)</i>"), UI.Rule("号", "<u>.</u>")));
				Assert.Equal(new[] { "a", "b" }, list.Column("名"));
				Assert.Equal(new[] { "<u>1</u>", "<u>2</u>" }, list.Column("号"));

				site.Pages["/c1"] = "<h1>标题</h1><p>一</p><em>2</em><a n href=\"c2\">";
				site.Pages["/c2"] = "<h1>标题2</h1><p>二</p><a n href=\"c3\">";
				site.Pages["/c3"] = "<p>三</p>";
				Set content = UI.CatchTask(site.Root + "c1", CatchObjectType.Content, UI.Rule("标题", "<h1>(.*?)</h1>"), UI.Rule("正文", "<p>(.*?)</p>"));
				content.contentIsMorePages = true;
				content.contentMorePages = new MorePages();
				content.contentMorePages.nextPageRule = UI.Rule("", "<a n href=\"(.*?)\">");
				Run apart = new Run(content);
				Assert.Equal(new[] { "一", "二", "三" }, apart.Column("正文"));
				// There is one row per content page. The third page has no h1, so its 标题 is null.
				Assert.Equal(new[] { "标题", "标题2", null }, apart.Column("标题"));

				content.uniteMorePagesContent = true;
				content.uniteMorePagesContentKey = "正文";
				// With uniting on, 正文 from every page is joined into a single row.
				Assert.Equal(new[] { "一二三" }, new Run(content).Column("正文"));

				// A page count of 2 read from the first page limits the run to c1 and c2.
				content.contentMorePages.pagesCountRule = UI.Rule("", "<em>(\\d)</em>");
				Run counted = new Run(content);
				Assert.Equal(new[] { "一二" }, counted.Column("正文"));
				Assert.Equal(new[] { "标题" }, counted.Column("标题"));
				Assert.Equal(2, counted.Urls.Count);
			}
		}

		[Fact]
		public void AFailedPageIsMarkedAndTheRunGoesOn()
		{
			using (Site site = new Site())
			{
				site.Pages["/f?p=1"] = "<b>1</b>";
				site.Pages["/f?p=3"] = "<b>3</b>";
				Set task = UI.CatchTask(site.Root + "f?p=1", CatchObjectType.List, UI.Rule("页", "<b>(.)</b>"));
				task.cycQuerystring = "p";
				task.isMorePages = true;
				task.morePages = new MorePages();
				task.morePages.MinPages = 1;
				task.morePages.MaxPages = 3;
				Run run = new Run(task);
				// The 404 page is marked Failed with the status code in errMsg, and the run goes
				// on to page 3.
				Assert.Equal(new[] { "f?p=1 Done", "f?p=2 Failed", "f?p=3 Done" }, run.Stats(site.Root));
				Assert.Contains("404", ((Urls)run.Urls[1]).errMsg);
				Assert.Equal(new[] { "1", "3" }, run.Column("页"));
				// currentUrl is left as an empty string after the run.
				Assert.Empty(task.currentUrl);
			}
		}

		[Fact]
		public void StopLeavesThePagesNotYetFetchedWaiting()
		{
			using (Site site = new Site())
			{
				for (int i = 1; i <= 3; i++)
					site.Pages["/s?p=" + i] = "<b>" + i + "</b>";
				Set task = UI.CatchTask(site.Root + "s?p=1", CatchObjectType.List, UI.Rule("页", "<b>(.)</b>"));
				task.cycQuerystring = "p";
				task.isMorePages = true;
				task.morePages = new MorePages();
				task.morePages.MinPages = 1;
				task.morePages.MaxPages = 3;
				// This handler runs after Run's own handler, so the first Done page is recorded
				// before Stop. The remaining pages are reported but stay Wait.
				Run run = new Run(task, delegate (Catcher catcher, Urls url) { if (url.stat == UrlsStat.Done) catcher.Stop(); });
				Assert.Equal(new[] { "s?p=1 Done", "s?p=2 Wait", "s?p=3 Wait" }, run.Stats(site.Root));
			}
		}
	}
}
