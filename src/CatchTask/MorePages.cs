using System;
using System.Windows.Forms;

namespace WELVINEX.WebCatcher.CatchTask
{
	/// <summary>
	/// Serializable so a task can be saved as binary along with the Set that holds it.
	/// </summary>
	[Serializable]
	public class MorePages
	{
		public MorePages()
		{
		}
		public int recordCount = 0;
		public int pageSize = 0;
		public int pagesCount = 0;
		/// <summary>
		/// 获取下一页的方式，手动或规则
		/// </summary>
		public GetMorePagesType getMorePagesType = GetMorePagesType.HandSet;
		/// <summary>
		/// 记录集数量，与ListPageSize相除获取页数
		/// </summary>
		public CatchRule recordCountRule = null;
		/// <summary>
		/// 列出所有数据的前提下，列表每页默认的记录数
		/// </summary>
		public CatchRule pageSizeRule = null;
		/// <summary>
		/// 获取共有几页记录
		/// </summary>
		public CatchRule pagesCountRule = null;
		/// <summary>
		/// 获取下一页实际地址的规则
		/// </summary>
		public CatchRule nextPageRule = null;
		/// <summary>
		/// 列表时起始页
		/// </summary>
		public int MinPages = 0;
		/// <summary>
		/// 列表时结束页
		/// </summary>
		public int MaxPages = 0;

		/// <summary>
		/// 获取下一页地址
		/// </summary>
		/// <param name="currentPage">当前页数值</param>
		/// <param name="catchUrl">采集的基本URL</param>
		/// <returns></returns>
		public string GetNextPageUrl(int currentPage, string catchUrl)
		{
			// From MinPages up to the page before MaxPages the next page's URL is returned, so with
			// MinPages 1 and MaxPages 5 pages 2 to 5 follow page 1. After that the marker string
			// "END" is returned.
			if (currentPage < MaxPages && currentPage >= MinPages)
				return UrlQuery.ChangCycQueryVal(catchUrl, currentPage + 1);
			else
				return "END";
		}

	}
}
