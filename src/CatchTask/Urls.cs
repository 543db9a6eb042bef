using System;

namespace WELVINEX.WebCatcher.CatchTask
{
	[Serializable]
	public class Urls
	{
		/// <summary>
		/// url链接标题
		/// </summary>
		public string title = null;
		/// <summary>
		/// url的字符串
		/// </summary>
		public string url = null;
		/// <summary>
		/// url的服务状态
		/// </summary>
		public UrlsStat stat = UrlsStat.Wait;
		/// <summary>
		/// 没有服务的原因
		/// </summary>
		public string errMsg = null;

		public Urls()
		{
		}
	}
}
