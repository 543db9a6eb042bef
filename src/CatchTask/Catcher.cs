/*
 * Runs one scraping task on several threads and reports progress and results through two events.
 * Run is the entry point: it first seeds a shared wait queue through AddPages on the calling
 * thread, then starts the workers and blocks until every worker has finished. Each worker takes
 * one page at a time, fetches its HTML, may queue that page's next-page link, and turns each
 * rule's regular-expression matches into rows. The queue, the known-address list and the busy
 * counter are all guarded by locking the queue object, and workers also wait on that object. Both
 * events are raised on whichever thread did the work.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace WELVINEX.WebCatcher.CatchTask
{
	/// <summary>
	/// url加入或状态改变时的委托
	/// </summary>
	public delegate void UrlsEventHandler(Catcher catcher,Urls url);
	/// <summary>
	/// 提取到一条结果时的委托，结果以字段名为键
	/// </summary>
	public delegate void ResultEventHandler(Catcher catcher,Hashtable result);

	/// <summary>
	/// 执行一个抓取任务：获取所有页面，按规则提取结果
	/// 事件在抓取线程中发生
	/// </summary>
	public class Catcher
	{
		/// <summary>
		/// 执行的抓取任务
		/// </summary>
		public Set catchTask;
		/// <summary>
		/// url加入（等待抓取）或状态改变
		/// </summary>
		public event UrlsEventHandler UrlChanged;
		/// <summary>
		/// 提取到一条结果
		/// </summary>
		public event ResultEventHandler ResultCatched;

		/// <summary>
		/// 等待抓取的页面
		/// </summary>
		private Queue waitUrls=new Queue();
		/// <summary>
		/// 已加入的页面地址，下一页规则不再重复加入
		/// </summary>
		private ArrayList knownUrls=new ArrayList();
		/// <summary>
		/// 正在抓取的线程数
		/// </summary>
		private int busy=0;
		/// <summary>
		/// This is volatile because CatchContent reads it without holding the queue lock.
		/// </summary>
		private volatile bool stop=false;

		public Catcher(Set catchTask)
		{
			this.catchTask=catchTask;
		}

		/// <summary>
		/// 执行抓取，所有线程结束后返回
		/// </summary>
		public void Run()
		{
			AddPages();
			// At least one worker runs even when the task's thread count is zero or negative.
			Thread[] threads=new Thread[Math.Max(1,catchTask.threads)];
			for(int i=0;i<threads.Length;i++)
			{
				threads[i]=new Thread(new ThreadStart(this.Work));
				threads[i].IsBackground=true;
				threads[i].Start();
			}
			foreach(Thread thread in threads)
				thread.Join();
		}

		/// <summary>
		/// 停止抓取，尚未抓取的页面保持等待状态
		/// </summary>
		public void Stop()
		{
			// The flag is set under the lock the workers wait on, and the pulse wakes every idle
			// worker so it sees the flag and returns. A worker already inside CatchPage returns
			// once that page is done.
			lock(waitUrls)
			{
				stop=true;
				Monitor.PulseAll(waitUrls);
			}
		}

		/// <summary>
		/// 按分页设置加入已知的页面
		/// </summary>
		private void AddPages()
		{
			MorePages morePages=catchTask.morePages;
			if(!catchTask.isMorePages||morePages==null)
			{
				AddUrl(catchTask.catchUrl);
				return;
			}
			// This is the address whose cycling query value changes per page. When UrlQuery
			// returns null, the start address is used unchanged.
			string cycUrl=UrlQuery.GetCanChangeCycQueryUrl(catchTask.catchUrl,catchTask.cycQuerystring);
			if(cycUrl==null)
				cycUrl=catchTask.catchUrl;
			if(morePages.getMorePagesType==GetMorePagesType.Rule)
			{
				//有下一页规则时，从每页中提取下一页的地址
				if(morePages.nextPageRule!=null)
				{
					// Only the first page is queued here. CatchPage reads each page's next link
					// and queues it, so the crawl follows the chain of links.
					AddUrl(catchTask.catchUrl);
					return;
				}
				//否则从第一页中读取总页数，或由总记录数和每页记录数算出
				string html;
				try
				{
					html=GetHtml(catchTask.catchUrl);
				}
				catch(Exception e)
				{
					// The first page is fetched here, before any worker starts. If that fetch
					// fails, it is reported as failed and nothing is queued, so the workers find
					// an empty queue and Run returns at once.
					SetStat(NewUrl(catchTask.catchUrl),UrlsStat.Failed,e.Message);
					return;
				}
				if(morePages.pagesCountRule!=null)
					morePages.pagesCount=GetRuleInt(morePages.pagesCountRule,html);
				else
				{
					morePages.recordCount=GetRuleInt(morePages.recordCountRule,html);
					morePages.pageSize=GetRuleInt(morePages.pageSizeRule,html);
					// This is ceiling division: 95 records at 20 per page gives (95+19)/20 = 5
					// pages. A page size of 0 (no match, or not an integer) leaves pagesCount
					// unchanged.
					if(morePages.pageSize>0)
						morePages.pagesCount=(morePages.recordCount+morePages.pageSize-1)/morePages.pageSize;
				}
				morePages.MinPages=1;
				morePages.MaxPages=morePages.pagesCount;
			}
			// The first address uses MinPages. GetNextPageUrl receives the page just added (page++
			// passes the number, then advances it) and returns the next address, or the text END
			// to stop.
			string url=UrlQuery.ChangCycQueryVal(cycUrl,morePages.MinPages);
			for(int page=morePages.MinPages;url!="END";url=morePages.GetNextPageUrl(page++,cycUrl))
				AddUrl(url);
		}

		/// <summary>
		/// 抓取线程：取出等待的页面抓取，直到没有页面或停止
		/// </summary>
		private void Work()
		{
			while(true)
			{
				Urls url;
				lock(waitUrls)
				{
					//其他线程抓取中的页面可能带来下一页
					while(waitUrls.Count==0&&busy>0&&!stop)
						Monitor.Wait(waitUrls);
					// The worker exits when stopped, or when the queue is empty and no worker is
					// busy, because then no page can still add more.
					if(stop||waitUrls.Count==0)
						return;
					url=(Urls)waitUrls.Dequeue();
					// The page is counted as busy before the lock is released, so idle workers
					// keep waiting while this page may still queue its next page.
					busy++;
				}
				CatchPage(url);
				lock(waitUrls)
				{
					busy--;
					// This wakes the waiters to check again. When the last busy worker finishes
					// and the queue is still empty, they all exit.
					Monitor.PulseAll(waitUrls);
				}
			}
		}

		/// <summary>
		/// 抓取一个页面并提取结果，页面失败时记录原因
		/// </summary>
		/// <param name="url">要抓取的页面</param>
		public void CatchPage(Urls url)
		{
			lock(catchTask)
				catchTask.AddCurrentUrl(url.url);
			try
			{
				string html=GetHtml(url.url);
				MorePages morePages=catchTask.morePages;
				if(catchTask.isMorePages&&morePages!=null&&morePages.getMorePagesType==GetMorePagesType.Rule&&morePages.nextPageRule!=null)
				{
					string next=GetNextUrl(morePages.nextPageRule,html,url.url);
					// Addresses that were already queued are dropped, so next links that loop back
					// end the chain.
					lock(waitUrls)
						if(next!=null&&knownUrls.Contains(next))
							next=null;
					if(next!=null)
						AddUrl(next);
				}
				if(catchTask.catchObjectType==CatchObjectType.List)
					CatchList(html);
				else
					CatchContent(html,url.url);
				SetStat(url,UrlsStat.Done,null);
			}
			catch(Exception e)
			{
				// Any failure marks this page as failed, whether it came from fetching, resolving
				// the link, extraction or an event handler. Rows already raised for the page stay
				// raised.
				SetStat(url,UrlsStat.Failed,e.Message);
			}
			finally
			{
				lock(catchTask)
					catchTask.RemoveCurrentUrl(url.url);
			}
		}

		/// <summary>
		/// 列表：每个规则的第i个匹配组成第i条结果
		/// </summary>
		private void CatchList(string html)
		{
			ArrayList rows=new ArrayList();
			foreach(CatchRule rule in catchTask.catchRules)
			{
				// Each rule's i-th match goes into row i. For example, rule A with 3 matches and
				// rule B with 2 gives 3 rows, and the third has no B column. A later rule with the
				// same column overwrites the earlier value.
				MatchCollection matches=Regex.Matches(html,rule.regex);
				for(int i=0;i<matches.Count;i++)
				{
					if(rows.Count<=i)
						rows.Add(new Hashtable());
					((Hashtable)rows[i])[rule.saveToColumn]=GetMatchValue(matches[i]);
				}
			}
			foreach(Hashtable row in rows)
				AddResult(row);
		}

		/// <summary>
		/// 内容：每页一条结果，内容分页时按设置合并或分开
		/// </summary>
		private void CatchContent(string html,string pageUrl)
		{
			Hashtable row=GetContentRow(html);
			MorePages contentMorePages=catchTask.contentMorePages;
			if(catchTask.contentIsMorePages&&contentMorePages!=null&&contentMorePages.nextPageRule!=null)
			{
				// int.MaxValue means there is no page limit. The chain then ends only on a missing
				// or repeated link, a failed page, or stop.
				int pagesCount=int.MaxValue;
				// A count rule without an integer match yields 0, so the loop does not run and
				// only the first page is used. A count of 3 fetches at most two more pages.
				if(contentMorePages.pagesCountRule!=null)
					pagesCount=GetRuleInt(contentMorePages.pagesCountRule,html);
				ArrayList pages=new ArrayList();
				pages.Add(pageUrl);
				for(int i=1;i<pagesCount&&!stop;i++)
				{
					string next=GetNextUrl(contentMorePages.nextPageRule,html,pageUrl);
					if(next==null||pages.Contains(next))
						break;
					pages.Add(next);
					// Content pages are reported to UrlChanged but never queued, so workers do not
					// fetch them separately.
					Urls url=NewUrl(next);
					try
					{
						html=GetHtml(next);
						SetStat(url,UrlsStat.Done,null);
					}
					catch(Exception e)
					{
						SetStat(url,UrlsStat.Failed,e.Message);
						break;
					}
					pageUrl=next;
					Hashtable pageRow=GetContentRow(html);
					// Uniting appends only the key column of each later page to the first row.
					// Other columns from later pages are dropped, and a page without the key adds
					// nothing.
					if(catchTask.uniteMorePagesContent)
					{
						string key=catchTask.uniteMorePagesContentKey;
						if(key!=null&&pageRow.ContainsKey(key))
							row[key]=(string)row[key]+(string)pageRow[key];
					}
					else
					{
						// Otherwise each page becomes its own row: the previous row is raised
						// here, and the last one by the final AddResult.
						AddResult(row);
						row=pageRow;
					}
				}
			}
			AddResult(row);
		}

		/// <summary>
		/// 每个规则的第一个匹配组成一条结果
		/// </summary>
		private Hashtable GetContentRow(string html)
		{
			Hashtable row=new Hashtable();
			foreach(CatchRule rule in catchTask.catchRules)
			{
				string val=GetRuleValue(rule,html);
				if(val!=null)
					row[rule.saveToColumn]=val;
			}
			return row;
		}

		/// <summary>
		/// 提取规则的值，没有匹配时返回null
		/// </summary>
		private static string GetRuleValue(CatchRule rule,string html)
		{
			if(rule==null)
				return null;
			Match match=Regex.Match(html,rule.regex);
			if(match.Success)
				return GetMatchValue(match);
			return null;
		}

		/// <summary>
		/// 有分组时取第一个分组，否则取整个匹配
		/// </summary>
		private static string GetMatchValue(Match match)
		{
			// Groups.Count includes the whole match as group 0, so a count above 1 means the
			// pattern has a capture group.
			if(match.Groups.Count>1)
				return match.Groups[1].Value;
			return match.Value;
		}

		/// <summary>
		/// 提取规则的整数值，没有或不是整数时为0
		/// </summary>
		private static int GetRuleInt(CatchRule rule,string html)
		{
			int val;
			if(int.TryParse(GetRuleValue(rule,html),out val))
				return val;
			return 0;
		}

		/// <summary>
		/// 提取下一页的地址，相对地址按当前页转换为绝对地址
		/// </summary>
		private static string GetNextUrl(CatchRule rule,string html,string pageUrl)
		{
			string val=GetRuleValue(rule,html);
			if(val==null||val.Trim()=="")
				return null;
			// A relative value is resolved against the current page's address, so b.html becomes
			// b.html in that page's directory. A value that is not a valid URI throws, and
			// CatchPage records the page as failed.
			return new Uri(new Uri(pageUrl),val.Trim()).AbsoluteUri;
		}

		/// <summary>
		/// 获取页面的内容，编码取自响应头，没有时为UTF-8
		/// </summary>
		private static string GetHtml(string url)
		{
			WebRequest request=WebRequest.Create(url);
			request.Timeout=30000;
			using(WebResponse response=request.GetResponse())
			{
				Encoding encoding=Encoding.UTF8;
				// Appending "" turns a null content type into an empty string, so the match simply
				// fails. An unknown charset name makes GetEncoding throw, and the page fails.
				Match charset=Regex.Match(response.ContentType+"","charset=([\\w-]+)",RegexOptions.IgnoreCase);
				if(charset.Success)
					encoding=Encoding.GetEncoding(charset.Groups[1].Value);
				using(StreamReader reader=new StreamReader(response.GetResponseStream(),encoding))
					return reader.ReadToEnd();
			}
		}

		/// <summary>
		/// 新建一个url并通知，不加入等待队列
		/// </summary>
		private Urls NewUrl(string url)
		{
			Urls urls=new Urls();
			urls.title=catchTask.catchTaskName;
			urls.url=url;
			// In AddUrl this runs before the enqueue, so listeners see a page before any worker
			// can take it.
			if(UrlChanged!=null)
				UrlChanged(this,urls);
			return urls;
		}

		/// <summary>
		/// 加入一个等待抓取的页面
		/// </summary>
		private void AddUrl(string url)
		{
			Urls urls=NewUrl(url);
			lock(waitUrls)
			{
				knownUrls.Add(url);
				waitUrls.Enqueue(urls);
				Monitor.PulseAll(waitUrls);
			}
		}

		private void SetStat(Urls url,UrlsStat stat,string errMsg)
		{
			// Sets the status and error text (the error is null on success), then raises
			// UrlChanged with the updated entry.
			url.stat=stat;
			url.errMsg=errMsg;
			if(UrlChanged!=null)
				UrlChanged(this,url);
		}

		private void AddResult(Hashtable row)
		{
			if(ResultCatched!=null)
				ResultCatched(this,row);
		}
	}
}
