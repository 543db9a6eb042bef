/*
 * Shared test helpers. UI reads and writes a form's private fields and calls its handlers by name
 * through reflection. Site answers HTTP requests on the loopback address from a table keyed by
 * path and query, and counts how many requests are in progress at once. Run drives a Catcher and
 * keeps each page status and result row that its events raise. Tests in this assembly run one at a
 * time, and several of them assign the static data file paths on Public.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using WELVINEX.WebCatcher.CatchTask;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WELVINEX.WebCatcher.Tests
{
	/// <summary>
	/// 像用户一样操作窗体：读写私有控件，调用事件处理方法
	/// </summary>
	static class UI
	{
		/// <summary>
		/// Instance members of any visibility. A static field or a misspelled name makes GetField
		/// or GetMethod return null, which then throws NullReferenceException.
		/// </summary>
		const BindingFlags All = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

		public static T Get<T>(object form, string name)
		{
			return (T)form.GetType().GetField(name, All).GetValue(form);
		}

		public static void Set(object form, string name, object value)
		{
			form.GetType().GetField(name, All).SetValue(form, value);
		}

		public static object Call(object form, string method, params object[] args)
		{
			return form.GetType().GetMethod(method, All).Invoke(form, args);
		}

		public static void Click(object form, string handler)
		{
			Call(form, handler, null, EventArgs.Empty);
		}

		public static void Type(object form, string textBox, string text)
		{
			Get<Control>(form, textBox).Text = text;
		}

		/// <summary>
		/// 一个新的空目录，放测试的数据文件
		/// </summary>
		public static string NewFolder()
		{
			// The GUID in N format is 32 hex digits with no hyphens, so each call gives a separate
			// folder.
			string folder = Path.Combine(Path.GetTempPath(), "webcatcher-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			return folder;
		}

		public static int FreePort()
		{
			// Port 0 lets the system pick a free port. The listener is stopped at once so that the
			// caller can bind that number.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		public static CatchRule Rule(string column, string regex)
		{
			CatchRule rule = new CatchRule();
			rule.ruleName = column;
			rule.saveToColumn = column;
			rule.regex = regex;
			return rule;
		}

		/// <summary>
		/// Each rule's column goes into catchColumns once, in first-seen order: rules for 名称, 价格
		/// and 名称 give the columns 名称 and 价格.
		/// </summary>
		public static Set CatchTask(string url, CatchObjectType type, params CatchRule[] rules)
		{
			Set task = new Set();
			task.catchTaskName = "抓取";
			task.catchUrl = url;
			task.catchObjectType = type;
			foreach (CatchRule rule in rules)
			{
				task.catchRules.Add(rule);
				if (!task.catchColumns.Contains(rule.saveToColumn))
					task.catchColumns.Add(rule.saveToColumn);
			}
			return task;
		}
	}

	/// <summary>
	/// 测试用的网站：在127.0.0.1上按路径和查询返回页面，没有的页面返回404
	/// </summary>
	class Site : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		public readonly string Root;
		/// <summary>
		/// Page bodies keyed by the exact path and query requested, such as /f?p=1. A key that is
		/// not found gives a 404.
		/// </summary>
		public readonly Hashtable Pages = Hashtable.Synchronized(new Hashtable());
		public int Delay;
		int busy;
		/// <summary>
		/// Highest number of requests in progress at one time. It is raised under a lock because
		/// the compare and the store are two separate steps.
		/// </summary>
		public int MaxBusy;

		public Site()
		{
			Root = "http://127.0.0.1:" + UI.FreePort() + "/";
			listener.Prefixes.Add(Root);
			listener.Start();
			Thread thread = new Thread(Listen);
			thread.IsBackground = true;
			thread.Start();
		}

		void Listen()
		{
			while (true)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (Exception) { return; }
				// Each request is served on the thread pool, so a delayed request does not stop
				// the next one from being accepted.
				ThreadPool.QueueUserWorkItem(delegate { Serve(context); });
			}
		}

		void Serve(HttpListenerContext context)
		{
			int now = Interlocked.Increment(ref busy);
			lock (this) MaxBusy = Math.Max(MaxBusy, now);
			Thread.Sleep(Delay);
			string page = Pages[context.Request.Url.PathAndQuery] as string;
			Interlocked.Decrement(ref busy);
			context.Response.StatusCode = page == null ? 404 : 200;
			context.Response.ContentType = "text/html; charset=utf-8";
			byte[] body = Encoding.UTF8.GetBytes(page ?? "not found");
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}

		public void Dispose()
		{
			listener.Close();
		}
	}

	/// <summary>
	/// 执行一个抓取任务，记录url和结果
	/// </summary>
	class Run
	{
		public readonly ArrayList Urls = ArrayList.Synchronized(new ArrayList());
		public readonly ArrayList Rows = ArrayList.Synchronized(new ArrayList());

		public Run(Set task, UrlsEventHandler onUrl = null)
		{
			Catcher catcher = new Catcher(task);
			// A Urls object already in the list is not added again, so the list keeps the order in
			// which pages first raised the event.
			catcher.UrlChanged += delegate (Catcher sender, Urls url) { if (!Urls.Contains(url)) Urls.Add(url); };
			if (onUrl != null)
				catcher.UrlChanged += onUrl;
			catcher.ResultCatched += delegate (Catcher sender, Hashtable row) { Rows.Add(row); };
			catcher.Run();
		}

		/// <summary>
		/// A row with no value for the column gives null at its position.
		/// </summary>
		public string[] Column(string name)
		{
			ArrayList values = new ArrayList();
			foreach (Hashtable row in Rows)
				values.Add(row[name]);
			return (string[])values.ToArray(typeof(string));
		}

		/// <summary>
		/// The site root is removed from each URL, giving entries such as f?p=2 Failed.
		/// </summary>
		public string[] Stats(string root)
		{
			ArrayList stats = new ArrayList();
			foreach (Urls url in Urls)
				stats.Add(url.url.Replace(root, "") + " " + url.stat);
			return (string[])stats.ToArray(typeof(string));
		}
	}
}
