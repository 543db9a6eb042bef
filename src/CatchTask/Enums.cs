namespace WELVINEX.WebCatcher.CatchTask
{
	/// <summary>
	/// 抓取的页面类型
	/// </summary>
	public enum CatchObjectType
	{
		/// <summary>
		/// 列表，每个匹配为一条记录
		/// </summary>
		List,
		/// <summary>
		/// 内容，每个页面为一条记录
		/// </summary>
		Content
	}

	/// <summary>
	/// 获取下一页的方式，与分页下拉列表的顺序一致
	/// </summary>
	public enum GetMorePagesType
	{
		HandSet,
		Rule
	}

	/// <summary>
	/// url的服务状态
	/// </summary>
	public enum UrlsStat
	{
		/// <summary>
		/// 等待抓取
		/// </summary>
		Wait,
		/// <summary>
		/// 已抓取
		/// </summary>
		Done,
		/// <summary>
		/// 抓取失败
		/// </summary>
		Failed
	}
}
