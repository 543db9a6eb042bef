using System;
using System.Collections.Generic;
using System.Collections;

namespace WELVINEX.WebCatcher.CatchTask
{
	/// <summary>
	/// 全新的类，只做采集用
	/// </summary>
	[Serializable]
	public class Set
	{
		public Set()
		{
		}
		/// <summary>
		/// 采集任务的父节点ID
		/// 为-1则父节点为“采集任务” 
		/// </summary>
		public int parentTask = -1;
		/// <summary>
		/// 该任务的ID，只有方法生成
		/// 为-1则为新的采集任务
		/// </summary>
		public int catchTaskID = -1;
		/// <summary>
		/// 任务的名称，用来在采集列表中加以区分
		/// </summary>
		public string catchTaskName = "新任务";
		/// <summary>
		/// 抓取的地址
		/// </summary>
		public string catchUrl = null;

		public string cycQuerystring = null;

		//----------抓取对象类型---------------- 
		public CatchObjectType catchObjectType = CatchObjectType.List;//抓取的页面类型(只有一个或是一个列表)
		//----------是否需要多页式的采集 -------
		public bool isMorePages = false;
		/// <summary>
		/// This stays null until isMorePages is set, so callers have to check for null.
		/// </summary>
		public MorePages morePages = null;
		/// <summary>
		/// 当采集的任务为列表的时候，该“采集对象页面”是否需要做为多页的采集？
		/// 
		/// contentIsMorePages=true 时说明内容页要做为多页，
		///  不能数据结果中生成单一结果。可调用MorePages类来实现
		/// contentIsMorePages=false
		/// </summary>
		public bool contentIsMorePages = false;
		/// <summary>
		/// Same as morePages, but for paging within a content page. It is only meaningful when
		/// contentIsMorePages is true.
		/// </summary>
		public MorePages contentMorePages = null;
		/// <summary>
		/// true则把多页内容组合到一页中
		/// false则分开显示
		/// 示例：
		/// 详细原理参考文档
		///  我是连体结果     <--true
		///  值1      值2  
		///  连连看,靠谁给  孩子温暖          
		/// —————————————————
		///  我是分离结果PAGE1<--false
		///  值1      值2  
		///  连连看,靠谁给  孩子温暖    
		///  —————————————————
		/// PAGE2<--false
		///  我是分离结果PAGE2<--false
		///  值1      值2  
		///  不注意会拍死    孩子温暖  <br>
		///
		/// </summary>
		public bool uniteMorePagesContent = false;
		/// <summary>
		/// 组合多页面内容时会以特定关键字为依据
		/// 例如根据ID，例如ID=88（88为当前页面中记录的ID值）
		/// 来把下一页与上一页相关联
		/// </summary>
		public string uniteMorePagesContentKey = null;


		/// <summary>
		/// 采集数据的对象
		/// </summary>
		public ArrayList catchColumns = new ArrayList();

		/// <summary>
		/// 采集规则的集合
		/// </summary>
		public ArrayList catchRules = new ArrayList();

		/// <summary>
		/// 当前采集的url
		/// </summary>
		public ArrayList currentUrl = null;

		/// <summary>
		/// 记录当前的url
		/// </summary>
		/// <param name="url"></param>
		public void AddCurrentUrl(string url)
		{
			// Created lazily, so currentUrl stays null until the first URL is added.
			if (currentUrl == null)
				currentUrl = new ArrayList();
			// Duplicates are allowed. RemoveCurrentUrl removes every copy of the URL.
			currentUrl.Add(url);
		}
		/// <summary>
		/// 移除已经采集完毕的url
		/// </summary>
		/// <param name="url">移除url</param>
		public void RemoveCurrentUrl(string url)
		{
			if (currentUrl != null)
			{
				// The loop runs backwards so RemoveAt does not shift entries that have not been
				// checked yet.
				for (int i = currentUrl.Count - 1; i >= 0; i--)
				{
					if (currentUrl[i].ToString().Equals(url))
						currentUrl.RemoveAt(i);
				}
			}
		}


		/// <summary>
		/// 是否覆盖已存在的数据
		/// true 
		/// </summary>
		public bool isSameIsSaveAsNewResult = true;
		/// <summary>
		/// 是否保存数据采集模板（此功能尚未启用）
		/// </summary>
		public bool isSave = false;
		/// <summary>
		/// 采集线程的数量，默认为1
		/// </summary>
		public int threads = 1;
	}
}
